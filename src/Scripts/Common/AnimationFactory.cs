/*
 * Drives an editable puppet animation scene: loads an item prefab and its hand and special
 * attachments from the asset bundle chosen by path, and keeps their Animation states and the
 * Avatar component in step for play, pause, stop and seek. As playback passes timeline entries, it
 * applies expression changes, and it lets the keyboard and mouse move and scale avatarItemGO. It
 * also renders the background area through the main camera into textures, either as one cover
 * image or as a frame sequence. Expression and direction state are kept as '&'-joined slot
 * strings. The whole setup is loaded through setAnimationInfoVO, whose call order matters because
 * path must be set before any bundle load.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AnimationFactory : MonoBehaviour
{
	/// <summary>
	/// Callback that receives the single texture captured by drawCoverImage.
	/// </summary>
	public delegate void drawCoverImageSucc(Texture2D tex);
	public GameObject avatarGO;
	public GameObject itemGO;
	public GameObject rightGO;
	public GameObject leftGO;
	public GameObject teshuGO;
	public GameObject avatarItemGO;
	public Camera maincamera;
	public GameObject bgGO;
	public GameObject avatarNameTf;
	private float _moveSpeed = 2.0f;//默认移动速度。
	private float _scaleSpeed = 10.0f;//默认缩放速度。
	private Vector3 _oldMousePosition;//鼠标按下时记下的位置。
	private bool _isMove = false;//是否移动触发。
	/// <summary>
	/// Four '&amp;'-separated slots in the order the direction setter applies them: right eye, left
	/// eye, zui, meimao.
	/// </summary>
	private string _direction = "center&center&center&center";
	/// <summary>
	/// Five '&amp;' give six empty slots; slots 0-4 are named at the expression setter and slot 5
	/// is only carried along when the string is rebuilt. An empty slot means no expression override
	/// for that part.
	/// </summary>
	private string _expression = "&&&&&";
	private string _teshu = string.Empty;
	private string _scale = string.Empty;
	private string _step = string.Empty;
	private string _timeline = string.Empty;
	private string _left;
	private string _right;
	/// <summary>
	/// The curTime seen on the previous tick, used to notice when playback wraps back to an earlier
	/// time.
	/// </summary>
	private float lastTime;
	private bool isDrawingAnimation = false;
	/// <summary>
	/// Frames collected during drawAnimation; created there and handed on when stop ends the
	/// capture.
	/// </summary>
	private ArrayList texArray;
	/// <summary>
	/// Seconds of clip time advanced per step in stepped mode: totalTime / (step + 1).
	/// </summary>
	private float stepTime = 0;
	private float startTime = 0;
	private float duringTime = 0;
	private float lastStepTime = 0;
	public void ShowAvatarName(string name)
	{
		// Writes into the TextMesh on the child named "tf", with a fixed suffix appended.
		avatarNameTf.transform.Find("tf").gameObject.GetComponent<TextMesh>().text = name + "@捏偶";
	}
	//重置，清空动画，复原
	public void cleanClip()
	{
		// Resets the avatar to the Tpose clip from Resources and detaches both hand attachments;
		// the special attachment and item are left in place.
		GameObject clipGO = Resources.Load<GameObject>("AnimationFactory/Tpose");
		AnimationClip clip = clipGO.animation.clip;
		avatarGO.GetComponent<Avatar>().playAnimation(clip);
		avatarGO.GetComponent<Avatar>().addLeftHand(null);
		avatarGO.GetComponent<Avatar>().addRightHand(null);
	}
	public void drawCoverImage(drawCoverImageSucc succ)
	{
		// Hides the name label so it is not part of the cover image; drawAnimation shows it again.
		NGUITools.SetActive(avatarNameTf, false);
		StartCoroutine(CaptureCamera(maincamera, BoundsToScreenRect(bgGO.renderer.bounds), succ));
	}
	IEnumerator CaptureCamera(Camera camera, Rect rect, drawCoverImageSucc succ = null)
	{
		// Waiting for end of frame lets the scene finish its frame before the extra render into
		// the texture.
		yield return new WaitForEndOfFrame ();
		// The texture is screen-sized so that rect, which is in screen pixels, can be read
		// straight from it.
		RenderTexture rt = new RenderTexture (Screen.width, Screen.height, 24);
		if (Application.platform != RuntimePlatform.OSXEditor) {
			rt.antiAliasing = QualitySettings.antiAliasing;
			rt.useMipMap = false;
			rt.filterMode = FilterMode.Trilinear;
		}
		camera.targetTexture = rt;
		camera.Render ();
		// ReadPixels reads from the active RenderTexture, so it must be made active before the
		// read.
		RenderTexture.active = rt;
		Texture2D screenShot = new Texture2D ((int)rect.width, (int)rect.height, TextureFormat.RGB24, false);
		screenShot.ReadPixels (rect, 0, 0);
		screenShot.Apply ();
		
		// Restores on-screen rendering and releases the temporary texture; without this the camera
		// would keep drawing into a destroyed target.
		camera.targetTexture = null;
		RenderTexture.active = null;
		Destroy (rt);
		// With a callback this is a one-shot cover capture; without one, the frame is appended to
		// texArray, which only drawAnimation creates.
		if (succ != null) {
			succ(screenShot);
		}else{
			texArray.Add (screenShot);
		}
		// Together with DrawNextAnimationFrame this forms the capture loop: capture, advance one
		// step, capture again, until stop clears the flag.
		if (isDrawingAnimation) {
			StartCoroutine(DrawNextAnimationFrame()); 
		}
	}
	
	/// <summary>
	/// Projects the bounds' min and max corners (at z = 0) to screen space and returns Rect(x, y,
	/// width, height). The code treats the projected min corner as lying to the right of the max
	/// corner, so the width is min.x - max.x. Every value is then forced even: an odd origin is
	/// moved up and an odd size is moved down, so the rect stays inside the area.
	/// </summary>
	public Rect BoundsToScreenRect(Bounds bounds)
	{
		Vector3 cameraBoundsMin = maincamera.WorldToScreenPoint(new Vector3(bounds.min.x, bounds.min.y, 0));
		Vector3 cameraBoundsMax = maincamera.WorldToScreenPoint(new Vector3(bounds.max.x, bounds.max.y, 0));
		// Example: Screen.width 1000, min corner at x 800, max corner at x 200 gives xMin = 200 +
		// 1 = 201, made even as 202, and width = 600 - 2 = 598.
		float xMin = Mathf.Ceil(Screen.width - cameraBoundsMin.x) + 1;
		float yMin = Mathf.Ceil(cameraBoundsMin.y) + 1;
		float xMax = Mathf.Floor(cameraBoundsMin.x - cameraBoundsMax.x) - 2;
		float yMax = Mathf.Floor(cameraBoundsMax.y - cameraBoundsMin.y) - 2;
		if((int)xMin%2 > 0){
			xMin ++;
		}
		if((int)yMin%2 > 0){
			yMin ++;
		}
		if((int)xMax%2 > 0){
			xMax --;
		}
		if((int)yMax%2 > 0){
			yMax --;
		}
		return new Rect(xMin, yMin, xMax, yMax);
	}
	
	public void drawAnimation()
	{
		// stop rewinds every state to time 0 and, if an earlier capture is running, reports its
		// frames before texArray is replaced.
		stop ();
		NGUITools.SetActive(avatarNameTf, true);
		texArray = new ArrayList ();
		isDrawingAnimation = true;
		if (_step != "0") {
			// Example: totalTime "4" and step "3" give stepTime 1, so frames are taken at clip
			// times 1, 2, 3 and so on. _step must hold an integer string for this parse.
			stepTime = float.Parse(totalTime)/(int.Parse(_step)+1);
			startTime = Time.time;
			duringTime = 0;
			lastStepTime = 0;
		}
		StartCoroutine(DrawNextAnimationFrame());
	}
	IEnumerator DrawNextAnimationFrame()
	{
		// Does nothing when step is "0"; only the stepped mode advances here.
		if (_step != "0") {
			yield return new WaitForEndOfFrame ();
			Debug.Log ("playNextStep");
			Animation ani = itemGO.GetComponent<Animation>();
			string time = string.Empty;
			// Every state on itemGO advances by the same step; time keeps the last state's value
			// for the Avatar seek and the end test.
			foreach (AnimationState state in ani)
			{
				state.time += stepTime;
				time = state.time.ToString();
			}
			avatarGO.GetComponent<Avatar>().playToTime(time);
			lastStepTime = Time.time;
			// Passing the clip length ends the sequence; stop then hands texArray to
			// Common.animation.drawAnimationSucc.
			if (float.Parse(time)>float.Parse(totalTime)) {
				stop();
			}else{
				float curTimeF = float.Parse(curTime);
				// curTime is taken modulo the clip length, so a smaller value than last time means
				// playback wrapped. The expressions are then cleared and every timeline entry is
				// marked unapplied, so the entries fire again on the next pass.
				if (curTimeF<lastTime) {
					//表情复位
					setAvatarMianjuExpression();
					setAvatarRightEyeExpression();
					setAvatarLeftEyeExpression();
					setAvatarZuiExpression();
					setAvatarMeimaoExpression();
					foreach(AnimationTimeLineVO vo in timeLineVOListCopy)
					{
						vo.isApply = false;
					}
				}
				// Applies each entry whose time has been reached and that has not fired yet in
				// this pass. Entries are applied in list order.
				foreach(AnimationTimeLineVO vo in timeLineVOListCopy)
				{
					if (vo.time <= curTimeF && !vo.isApply) {
						editExpression(vo.expressionConfigVO);
						vo.isApply = true;
					}
				}
				lastTime = curTimeF;
				if (isDrawingAnimation) {
					// Starting the next capture continues the loop; CaptureCamera restarts this
					// coroutine once it has taken its frame.
					StartCoroutine(CaptureCamera(maincamera, BoundsToScreenRect(bgGO.renderer.bounds))); 
				}
			}
		}
	}
	void Update()
	{
		if(itemGO != null && _isPlaying)
		{
			if (_step != "0") {
				// In stepped play each step is held for twice stepTime of real time. That is half
				// speed, matching the 0.5 speed used by continuous play.
				duringTime = Time.time - lastStepTime;
				if (duringTime >= stepTime * 2) {
					Animation ani = itemGO.GetComponent<Animation>();
					string time = string.Empty;
					foreach (AnimationState state in ani)
					{
						state.time += stepTime;
						time = state.time.ToString();
					}
					
					avatarGO.GetComponent<Avatar> ().playToTime (time);
					lastStepTime = Time.time;
					if (float.Parse (time) > float.Parse (totalTime)) {
						stop ();
					}
				} else {
					// Returning here also skips the keyboard and mouse handling below until the
					// next step is due.
					return;
				}
			}
			// The same wrap check and timeline application as in DrawNextAnimationFrame, run every
			// frame during continuous play.
			float curTimeF = float.Parse(curTime);
			if (curTimeF<lastTime) {
				//表情复位
				setAvatarMianjuExpression();
				setAvatarRightEyeExpression();
				setAvatarLeftEyeExpression();
				setAvatarZuiExpression();
				setAvatarMeimaoExpression();
				foreach(AnimationTimeLineVO vo in timeLineVOListCopy)
				{
					vo.isApply = false;
				}
			}
			foreach(AnimationTimeLineVO vo in timeLineVOListCopy)
			{
				if (vo.time <= curTimeF && !vo.isApply) {
					editExpression(vo.expressionConfigVO);
					vo.isApply = true;
				}
			}
			lastTime = curTimeF;
			if (isDrawingAnimation) {
				StartCoroutine(CaptureCamera(maincamera, BoundsToScreenRect(bgGO.renderer.bounds))); 
			}
		}
		
		//--------------------键盘控制人偶位置------------------//
		if(Input.GetKey(KeyCode.UpArrow))
			avatarItemGO.transform.Translate(Vector3.up*_moveSpeed*Time.deltaTime);//向上移动
		if(Input.GetKey(KeyCode.DownArrow))
			avatarItemGO.transform.Translate(Vector3.up*_moveSpeed*-Time.deltaTime);//向下移动
		if(Input.GetKey(KeyCode.LeftArrow))
			avatarItemGO.transform.Translate(Vector3.left*_moveSpeed*-Time.deltaTime);//向左移动
		if(Input.GetKey(KeyCode.RightArrow))
			avatarItemGO.transform.Translate(Vector3.left*_moveSpeed*Time.deltaTime);//向右移动
		
		//----------------------鼠标操作---------------------//
		if(Input.GetMouseButtonDown(0))
		{
			// A drag only starts when the press lands on an object named "BG"; the press position
			// is stored either way.
			Ray ray = maincamera.ScreenPointToRay(Input.mousePosition);
			RaycastHit hit;
			if(Physics.Raycast(ray, out hit))
			{
				if (hit.transform.gameObject.name == "BG") {
					_isMove = true;
					
				}
			}
			_oldMousePosition = Input.mousePosition;//记住点击时的点
			return;
		}
		if(Input.GetMouseButton(0))
		{
			if (!_isMove) {
				return;
			}
			Ray ray = maincamera.ScreenPointToRay(Input.mousePosition);
			RaycastHit hit;
			if(Physics.Raycast(ray, out hit))
			{
				if (hit.transform.gameObject.name == "BG") {
					// Movement uses the change in mouse position since the last frame, and only
					// while the ray still hits "BG". The x movement goes through Vector3.left, so
					// it runs against the mouse's screen x.
					float xx = Input.mousePosition.x - _oldMousePosition.x;
					float yy = Input.mousePosition.y - _oldMousePosition.y;
					_oldMousePosition = Input.mousePosition;
					avatarItemGO.transform.Translate(Vector3.left*xx*_moveSpeed*Time.deltaTime);//x轴移动
					avatarItemGO.transform.Translate(Vector3.up*yy*_moveSpeed*Time.deltaTime);//y轴移动
				}
				
			}
		}
		if(Input.GetMouseButtonUp(0))
		{
			_isMove = false;
		}
		//鼠标滚轮控制人物大小。
		if(Input.GetAxis("Mouse ScrollWheel")!=0)
		{
			Ray ray = maincamera.ScreenPointToRay(Input.mousePosition);
			RaycastHit hit;
			if(Physics.Raycast(ray, out hit))
			{
				if (hit.transform.gameObject.name == "BG") {
					// Scaling is uniform and is based on the current x scale; each scroll unit
					// changes the size by _scaleSpeed * deltaTime.
					float _size = avatarItemGO.transform.localScale.x;
					_size += Input.GetAxis("Mouse ScrollWheel")*_scaleSpeed*Time.deltaTime;
					avatarItemGO.transform.localScale = new Vector3(_size, _size, _size);
				}
			}
		}
	}
	
	/// <summary>
	/// Set by play and cleared by pause and stop; Update only advances playback and timeline
	/// expressions while this is true.
	/// </summary>
	private bool _isPlaying = false;//定义是否在播放中
	public void play()
	{
		if(itemGO == null)
		{
			return;
		}
		_isPlaying = true;
		// Stepped mode only sets up the step timing here; Update then advances the animation by
		// hand, so the state speeds stay at 0.
		if (_step != "0") {
			stepTime = float.Parse (totalTime) / (int.Parse (_step) + 1);
			startTime = Time.time;
			duringTime = 0;
			lastStepTime = 0;
			return;
		}

		//动画播放
		Animation ani = itemGO.GetComponent<Animation>();
		// Continuous mode runs the item, hand and special attachments and the avatar together at
		// half speed.
		foreach (AnimationState state in ani )
		{	
			state.speed = 0.5f;
		}
		
		if (leftGO != null) {
			ani = leftGO.GetComponent<Animation>();
			if(ani != null)
			{
				foreach(AnimationState state in ani )
				{
					state.speed = 0.5f;
				}
			}
		}
		if (rightGO != null) {
			ani = rightGO.GetComponent<Animation>();
			if(ani != null)
			{
				foreach(AnimationState state in ani )
				{
					state.speed = 0.5f;
				}
			}
		}
		if (teshuGO != null) {
			ani = teshuGO.GetComponent<Animation>();
			if(ani != null)
			{
				foreach(AnimationState state in ani )
				{
					state.speed = 0.5f;
				}
			}
		}
		avatarGO.GetComponent<Avatar>().play ();

	}
	
	public static long UnixTimeStempNow()
	{
		// Tick difference divided by 10,000,000 ticks per second gives whole seconds since
		// 1970-01-01.
		return (DateTime.UtcNow.Ticks - DateTime.Parse("1970-01-01 00:00:00").Ticks) / 10000000;
	}
	
	public void pause()
	{
		if(itemGO == null)
		{
			return;
		}
		_isPlaying = false;
		
		//动画播放
		Animation ani = itemGO.GetComponent<Animation>();
		// Speed 0 freezes each state at its current time, so play resumes from the same point.
		foreach (AnimationState state in ani )
		{	
			state.speed = 0;
		}
		
		if (leftGO != null) {
			ani = leftGO.GetComponent<Animation>();
			if(ani != null)
			{
				foreach(AnimationState state in ani )
				{
					state.speed = 0;
				}
			}
		}
		if (rightGO != null) {
			ani = rightGO.GetComponent<Animation>();
			if(ani != null)
			{
				foreach(AnimationState state in ani )
				{
					state.speed = 0;
				}
			}
		}
		if (teshuGO != null) {
			ani = teshuGO.GetComponent<Animation>();
			if(ani != null)
			{
				foreach(AnimationState state in ani )
				{
					state.speed = 0;
				}
			}
		}
		avatarGO.GetComponent<Avatar>().pause ();
	}
	
	public void stop()
	{
		if(itemGO == null)
		{
			return;
		}
		_isPlaying = false;
		
		//动画播放
		Animation ani = itemGO.GetComponent<Animation>();
		// Unlike pause, this also rewinds every state to time 0.
		foreach (AnimationState state in ani )
		{	
			state.speed = 0;
			state.time = 0;
		}
		
		if (leftGO != null) {
			ani = leftGO.GetComponent<Animation>();
			if(ani != null)
			{
				foreach(AnimationState state in ani )
				{
					state.speed = 0;
					state.time = 0;
				}
			}
		}
		if (rightGO != null) {
			ani = rightGO.GetComponent<Animation>();
			if(ani != null)
			{
				foreach(AnimationState state in ani )
				{
					state.speed = 0;
					state.time = 0;
				}
			}
		}
		if (teshuGO != null) {
			ani = teshuGO.GetComponent<Animation>();
			if(ani != null)
			{
				foreach(AnimationState state in ani )
				{
					state.speed = 0;
					state.time = 0;
				}
			}
		}
		avatarGO.GetComponent<Avatar>().stop ();
		// Ends a running frame capture and delivers the frames gathered so far.
		if (isDrawingAnimation) {
			isDrawingAnimation = false;
			Common.animation.drawAnimationSucc (texArray, false);
		}
	}

	/// <summary>
	/// Seeks every attached animation and the avatar to the parsed time and leaves them frozen
	/// there. It does nothing while no item is loaded.
	/// </summary>
	public void playToTime(string time)
	{
		if(itemGO == null)
		{
			return;
		}
		//动画播放
		Animation ani = itemGO.GetComponent<Animation>();
		foreach (AnimationState state in ani )
		{	
			state.speed = 0;
			state.time = float.Parse(time);
		}
		
		if (leftGO != null) {
			ani = leftGO.GetComponent<Animation>();
			if(ani != null)
			{
				foreach(AnimationState state in ani )
				{
					state.speed = 0;
					state.time = float.Parse(time);
				}
			}
		}
		if (rightGO != null) {
			ani = rightGO.GetComponent<Animation>();
			if(ani != null)
			{
				foreach(AnimationState state in ani )
				{
					state.speed = 0;
					state.time = float.Parse(time);
				}
			}
		}
		if (teshuGO != null) {
			ani = teshuGO.GetComponent<Animation>();
			if(ani != null)
			{
				foreach(AnimationState state in ani )
				{
					state.speed = 0;
					state.time = float.Parse(time);
				}
			}
		}
		avatarGO.GetComponent<Avatar>().playToTime(time);
	}
	public void editExpression(ExpressionConfigVO vo)
	{
		// Direction entries first clear the mask and that part's expression, because the direction
		// setters do nothing while the part has an expression set.
		if (vo.type == "direction") {
			setAvatarMianjuExpression();
			switch(vo.part)
			{
			case "yanjing_R":
				setAvatarRightEyeExpression();
				setAvatarRightEyeDirection(vo.direction);
				break;
			case "yanjing_L":
				setAvatarLeftEyeExpression();
				setAvatarLeftEyeDirection(vo.direction);
				break;
			case "zui":
				setAvatarZuiExpression();
				setAvatarZuiDirection(vo.direction);
				break;
			case "meimao":
				setAvatarMeimaoExpression();
				setAvatarMeimaoDirection(vo.direction);
				break;
			}
		}else if(vo.type == "mianju"){
			setAvatarMianjuExpression(vo.name);
		}else{
			// Any other type clears the mask and then sets the named expression on the part the
			// type and part select.
			setAvatarMianjuExpression();
			if(vo.type == "yanjing"){
				if(vo.part == "yanjing_R")
				{
					setAvatarRightEyeExpression(vo.name);
				}
				if(vo.part == "yanjing_L")
				{
					setAvatarLeftEyeExpression(vo.name);
				}
			}
			if(vo.type == "zui")
			{
				setAvatarZuiExpression(vo.name);
			}
			if(vo.type == "meimao")
			{
				setAvatarMeimaoExpression(vo.name);
			}
		}
	}
	//左右眼的方向都控制，左右是相反（视向）
	public string direction 
	{  
		// Getter returns the stored string, which may hold directions that the setters skipped.
		get
		{
			return _direction;
		}
		set
		{
			// The value must have at least four '&'-separated parts. It is stored first, so slots
			// whose part has an expression keep the new text even though that part's direction is
			// not applied.
			_direction = value;
			string[] directionStr = value.Split ("&"[0]);
			setAvatarRightEyeDirection(directionStr[0]);
			setAvatarLeftEyeDirection(directionStr[1]);
			setAvatarZuiDirection(directionStr[2]);
			setAvatarMeimaoDirection(directionStr[3]);
		}
	}
	
	public void setAvatarRightEyeDirection(string direction)
	{
		// An expression on the right eye takes priority over its direction, so the call is
		// dropped.
		string[] expressionStr = _expression.Split ("&"[0]);
		if (expressionStr [0] != string.Empty) {
			return;
		}
		// Rebuilds the four-slot string with only slot 0 replaced; the three setters below do the
		// same for slots 1, 2 and 3.
		string[] directionStr = _direction.Split ("&"[0]);
		directionStr [0] = direction;
		_direction = directionStr [0] + "&" + directionStr [1] + "&" + directionStr [2] + "&" + directionStr [3];
		avatarGO.GetComponent<Avatar>().setEyeDirection("yanjing_R", direction);
	}
	
	public void setAvatarLeftEyeDirection(string direction)
	{
		string[] expressionStr = _expression.Split ("&"[0]);
		if (expressionStr [1] != string.Empty) {
			return;
		}
		string[] directionStr = _direction.Split ("&"[0]);
		directionStr [1] = direction;
		_direction = directionStr [0] + "&" + directionStr [1] + "&" + directionStr [2] + "&" + directionStr [3];
		avatarGO.GetComponent<Avatar>().setEyeDirection("yanjing_L", direction);
	}
	
	public void setAvatarZuiDirection(string direction)
	{
		string[] expressionStr = _expression.Split ("&"[0]);
		if (expressionStr [2] != string.Empty) {
			return;
		}
		string[] directionStr = _direction.Split ("&"[0]);
		directionStr [2] =direction;
		_direction = directionStr [0] + "&" + directionStr [1] + "&" + directionStr [2] + "&" + directionStr [3];
		avatarGO.GetComponent<Avatar>().setZuiDirection(direction);
	}
	
	public void setAvatarMeimaoDirection(string direction)
	{
		string[] expressionStr = _expression.Split ("&"[0]);
		if (expressionStr [3] != string.Empty) {
			return;
		}
		string[] directionStr = _direction.Split ("&"[0]);
		directionStr [3] =direction;
		_direction = directionStr [0] + "&" + directionStr [1] + "&" + directionStr [2] + "&" + directionStr [3];
		avatarGO.GetComponent<Avatar>().setMeimaoDirection(direction);
	}
	
	public string expression
	{  
		get
		{
			return _expression;
		}
		set
		{
			// Each setter below rebuilds the string through index 5, so the value needs at least
			// six '&'-separated parts.
			_expression = value;
			//0-rightEye,1-leftEye,2-zui,3-meimao,4-mianju
			string[] expressionStr = value.Split ("&"[0]);
			setAvatarRightEyeExpression(expressionStr[0]);
			setAvatarLeftEyeExpression(expressionStr[1]);
			setAvatarZuiExpression(expressionStr[2]);
			setAvatarMeimaoExpression(expressionStr[3]);
			setAvatarMianjuExpression(expressionStr[4]);
		}
	}
	
	public void setAvatarRightEyeExpression(string expression = "")
	{
		string[] expressionStr = _expression.Split ("&"[0]);
		// Replaces slot 0 and rebuilds all six slots. An empty name clears the eye's expression;
		// otherwise the name is looked up in the "yanjing" config table, which both eyes share.
		expressionStr [0] = expression;
		_expression = expressionStr [0] + "&" + expressionStr [1] + "&" + expressionStr [2] + "&" + expressionStr [3] + "&" + expressionStr [4]
			+ "&" + expressionStr [5];
		if (expression == string.Empty) {
			avatarGO.GetComponent<Avatar>().setExpressionEye("yanjing_R", null);
			return;
		}
		ExpressionConfigVO vo = Common.config.ExpressionConfig["yanjing"][expression];
		avatarGO.GetComponent<Avatar>().setExpressionEye("yanjing_R", vo);
	}
	
	public void setAvatarLeftEyeExpression(string expression = "")
	{
		string[] expressionStr = _expression.Split ("&"[0]);
		expressionStr [1] = expression;
		_expression = expressionStr [0] + "&" + expressionStr [1] + "&" + expressionStr [2] + "&" + expressionStr [3] + "&" + expressionStr [4] + "&" + expressionStr [5];
		if (expression == string.Empty) {
			avatarGO.GetComponent<Avatar>().setExpressionEye("yanjing_L", null);
			return;
		}
		ExpressionConfigVO vo = Common.config.ExpressionConfig["yanjing"][expression];
		avatarGO.GetComponent<Avatar>().setExpressionEye("yanjing_L", vo);
	}
	
	public void setAvatarZuiExpression(string expression = "")
	{
		string[] expressionStr = _expression.Split ("&"[0]);
		expressionStr [2] =expression;
		_expression = expressionStr [0] + "&" + expressionStr [1] + "&" + expressionStr [2] + "&" + expressionStr [3] + "&" + expressionStr [4] + "&" + expressionStr [5];
		if (expression == string.Empty) {
			avatarGO.GetComponent<Avatar>().setExpressionZui(null);
			return;
		}
		ExpressionConfigVO vo = Common.config.ExpressionConfig["zui"][expression];
		avatarGO.GetComponent<Avatar>().setExpressionZui(vo);
	}
	
	public void setAvatarMeimaoExpression(string expression = "")
	{
		string[] expressionStr = _expression.Split ("&"[0]);
		expressionStr [3] =expression;
		_expression = expressionStr [0] + "&" + expressionStr [1] + "&" + expressionStr [2] + "&" + expressionStr [3] + "&" + expressionStr [4] + "&" + expressionStr [5];
		if (expression == string.Empty) {
			avatarGO.GetComponent<Avatar>().setExpressionMeimao(null);
			return;
		}
		ExpressionConfigVO vo = Common.config.ExpressionConfig["meimao"][expression];
		avatarGO.GetComponent<Avatar>().setExpressionMeimao(vo);
	}
	
	/// <summary>
	/// Slot 4 holds the mask, which editExpression clears before any non-mask expression is
	/// applied.
	/// </summary>
	public void setAvatarMianjuExpression(string expression = "")
	{
		string[] expressionStr = _expression.Split ("&"[0]);
		expressionStr [4] =expression;
		_expression = expressionStr [0] + "&" + expressionStr [1] + "&" + expressionStr [2] + "&" + expressionStr [3] + "&" + expressionStr [4] + "&" + expressionStr [5];
		if (expression == string.Empty) {
			avatarGO.GetComponent<Avatar>().setExpressionMianju(null);
			return;
		}
		ExpressionConfigVO vo = Common.config.ExpressionConfig["mianju"][expression];
		avatarGO.GetComponent<Avatar>().setExpressionMianju(vo);
	}

	public void SetAvatarSkinInfo(SkinInfoVO skinInfoVO)
	{
		// Passes false as the second argument to Avatar.parseSkinInfoVO.
		avatarGO.GetComponent<Avatar>().parseSkinInfoVO(skinInfoVO, false);
	}
	public string left 
	{
		get
		{
			return _left;
		}
		set
		{
			// An empty value detaches the left hand. Any other value loads the prefab named bundle
			// name + "_" + value, so path must be set first. The local itemGO here hides the
			// field, so the loaded item is not affected.
			_left = value;
			if (left == string.Empty) {
				leftGO = avatarGO.GetComponent<Avatar>().addLeftHand(null);
				return;
			}
			GameObject itemGO = Common.asset.Load<GameObject>(bundleVO.bundle, bundleVO.name + "_" + _left, bundleVO.name, true) as GameObject;
			leftGO = avatarGO.GetComponent<Avatar>().addLeftHand(itemGO);
			//动画播放
			Animation ani = leftGO.GetComponent<Animation>();
			if(ani != null)
			{
				foreach(AnimationState state in ani )
				{
					state.speed = 0;
				}
			}
		}
	}

	public string right 
	{
		get
		{
			return _right;
		}
		set
		{
			_right = value;
			if (right == string.Empty) {
				rightGO = avatarGO.GetComponent<Avatar>().addRightHand(null);
				return;
			}
			GameObject itemGO = Common.asset.Load<GameObject>(bundleVO.bundle, bundleVO.name + "_" + _right, bundleVO.name, true) as GameObject;
			rightGO = avatarGO.GetComponent<Avatar>().addRightHand(itemGO);
			//动画播放
			Animation ani = rightGO.GetComponent<Animation>();
			if(ani != null)
			{
				foreach(AnimationState state in ani )
				{
					state.speed = 0;
				}
			}
		}
	}
	public string teshu 
	{
		get
		{
			return _teshu;
		}
		set
		{
			// The value is "suffix&argument": the suffix picks the prefab in the bundle, and the
			// argument is passed on to Avatar.addTeshu.
			_teshu = value;
			if (teshu == string.Empty) {
				teshuGO = avatarGO.GetComponent<Avatar>().addTeshu(null, string.Empty);
				return;
			}
			string[] teshuStr = _teshu.Split ("&"[0]);
			GameObject itemGO = Common.asset.Load<GameObject>(bundleVO.bundle, bundleVO.name + "_" + teshuStr[0], bundleVO.name, true) as GameObject;
			teshuGO = avatarGO.GetComponent<Avatar>().addTeshu(itemGO, teshuStr[1]);
			//动画播放
			Animation ani = teshuGO.GetComponent<Animation>();
			if(ani != null)
			{
				foreach(AnimationState state in ani )
				{
					state.speed = 0;
				}
			}
		}
	}

	AnimationBundleVO bundleVO;
	private string _path;
	public string path 
	{
		get
		{
			return _path;
		}
		set
		{
			_path = value;
			// Every later bundle load (left, right, teshu, item) reads bundleVO, so this must be
			// assigned first.
			bundleVO = Common.config.animationBundleDic[_path];
		}
	}
	
	private string _item;
	public string item 
	{
		get
		{
			return _item;
		}
		set
		{
			_item = value;
			// Any earlier item is destroyed before the new one is loaded; an empty value leaves no
			// item, which makes play, pause, stop and playToTime return at once.
			if (itemGO != null) {
				Destroy(itemGO);
				itemGO = null;
			}
			if (item == string.Empty) {
				return;
			}
			GameObject prefab = Common.asset.Load<GameObject>(bundleVO.bundle, bundleVO.name + "_" + _item, bundleVO.name, true) as GameObject;
			itemGO = NGUITools.AddChild(avatarItemGO, prefab);
			//动画播放
			Animation ani = itemGO.GetComponent<Animation>();
			foreach (AnimationState state in ani )
			{	
				state.speed = 0;
			}

			// Also loads the bundle's base model and plays its clip on the avatar.
			GameObject tpositionModel = Common.asset.Load<GameObject>(bundleVO.bundle, bundleVO.name, bundleVO.name, true) as GameObject;
			AnimationClip clip = tpositionModel.animation.clip;
			avatarGO.GetComponent<Avatar>().playAnimation(clip);
		}
	}
	
	public string curTime
	{
		get
		{
			if(itemGO == null)
			{
				return "0";
			}
			Animation ani = itemGO.GetComponent<Animation>();
			// Returns the first non-zero state time, wrapped by the clip length; for example 5.5
			// on a 4-second clip gives "1.5". It returns "0" when there is no item or all times
			// are zero.
			foreach (AnimationState state in ani )
			{
				if (state.time != 0) {
					float timeF = state.time % itemGO.GetComponent<Animation> ().clip.length;
					return timeF.ToString();
				}
			}
			return "0";
		}
	}

	public string totalTime
	{
		get
		{
			if(itemGO == null)
			{
				return "0";
			}
			// Clip length of the item's default clip, as a string.
			return itemGO.GetComponent<Animation>().clip.length.ToString ();
		}
	}

	//avatarItemGO的本地位置
	private string _position;
	public string position 
	{
		get
		{
			return _position;
		}
		set
		{
			_position = value;
			// The value is "x&y&z" and must have three parts that parse as floats.
			string[] positionStr = value.Split ("&"[0]);
			Vector3 position = new Vector3(float.Parse(positionStr[0]), float.Parse(positionStr[1]), float.Parse(positionStr[2]));
			avatarItemGO.transform.localPosition = position;
		}
	}
	public Vector3 positionVec
	{
		get
		{
			// Reading this refreshes the stored position string from the live transform, so drags
			// show up in position afterwards.
			_position = avatarItemGO.transform.localPosition.x.ToString () + "&" + avatarItemGO.transform.localPosition.y.ToString () 
				+ "&"+ avatarItemGO.transform.localPosition.z.ToString ();
			return avatarItemGO.transform.localPosition;
		}
	}
	//avatarItemGO的本地缩放
	public string scale 
	{
		get
		{
			// Getter reads the live x scale, so wheel scaling is reflected; the setter applies one
			// parsed value to all three axes.
			return avatarItemGO.transform.localScale.x.ToString ();
		}
		set
		{
			_scale = value;
			Vector3 scale = new Vector3(float.Parse(_scale), float.Parse(_scale), float.Parse(_scale));
			avatarItemGO.transform.localScale = scale;
		}
	}

	public string step 
	{
		get
		{
			return _step;
		}
		set
		{
			_step = value;
		}
	}

	private List<AnimationTimeLineVO> timeLineVOListCopy;
	private List<AnimationTimeLineVO> timeLineVOList;
	public string timeline 
	{
		get
		{
			return _timeline;
		}
		set
		{
			_timeline = value;
			if (timeLineVOList == null) {
				timeLineVOList = new List<AnimationTimeLineVO>();
			}
			timeLineVOList.Clear ();
			// Entries are separated by '#' and their fields by '&'. Parsing stops at the first
			// empty entry, so a trailing '#' is harmless, but anything after an empty entry is
			// dropped.
			string[] vos = _timeline.Split ("#"[0]);
			foreach(string voStr in vos)
			{
				if (voStr == string.Empty) {
					break;
				}
				string[] strs = voStr.Split("&"[0]);
				AnimationTimeLineVO vo = new AnimationTimeLineVO();
				vo.parse(strs);
				timeLineVOList.Add(vo);
			}
			timeLineVOListCopy = new List<AnimationTimeLineVO>();
			// After this both fields refer to the same list, so isApply flags set during playback
			// are stored on the parsed entries themselves.
			timeLineVOListCopy = timeLineVOList;
		}
	}

	public void setAnimationInfoVO(AnimationInfoVO _vo)
	{
		vo = _vo;
		// The order is needed: path before right, left, teshu and item because they read bundleVO,
		// and item before playToTime because playToTime returns at once without an item.
		cleanClip ();
		path = vo.path;
		right = vo.right;
		left = vo.left;
		teshu = vo.teshu;
		position = vo.position;
		scale = vo.scale;
		timeline = vo.timeline;
		item = vo.item;
		playToTime (vo.snap);
		step = vo.step;
	}
	
	public AnimationInfoVO vo;
}
