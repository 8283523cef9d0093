/*
 * Builds a photo scene of one or two avatars in front of a background, and captures that scene as
 * a texture. Photo settings arrive as '&'-joined strings, either all at once through
 * setPhotoInfoVO or through the individual properties. Each setter stores its string and pushes
 * the parsed values to the Avatar components, the item holder or the background renderer. The
 * per-part setters rewrite one slot of those shared strings, and a part's expression slot decides
 * whether its direction is applied. In edit mode, Update moves and scales the avatar group from
 * keyboard, drag and wheel input, and drawPhotoTexture renders the camera cropped to the
 * background's screen rectangle.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MoePhotoFactory : MonoBehaviour {
	/// <summary>
	/// Renders the capture, and is also used both to map the background bounds to screen pixels and
	/// to cast the edit-mode pointer rays.
	/// </summary>
	public Camera maincamera;
	/// <summary>
	/// The background object: its renderer bounds set the capture rectangle, and its material
	/// receives the texture chosen by the bg property.
	/// </summary>
	public GameObject bgGO;
	public GameObject avatarGO;
	public GameObject avatar2GO;
	/// <summary>
	/// Parent for the prop model built by the item property, which keeps one model at a time under
	/// it.
	/// </summary>
	public GameObject itemGO;
	/// <summary>
	/// The group that edit-mode input and the position and scale properties move and resize.
	/// </summary>
	public GameObject avatarItemGO;

	private RenderTexture renderTexture;
	private Texture2D _ScreenShotTex2D;

	/// <summary>
	/// Multiplies keyboard steps and mouse-drag pixel deltas, and is scaled by Time.deltaTime in
	/// Update.
	/// </summary>
	private float _moveSpeed = 2;
	private float _scaleSpeed = 40;

	private Rect _rect;
	public GameObject nameTf;
	/// <summary>
	/// Kept so ShowAvatar2Name can rebuild the label with both names after only the second one
	/// changes.
	/// </summary>
	private string avatar1Name;
	public string avatar2Name;

	/// <summary>
	/// Stored so the show2 setter can reapply it to the second avatar whenever that avatar is shown
	/// again.
	/// </summary>
	public SkinInfoVO avatarSkinInfoVO;
	public SkinInfoVO avatar2SkinInfoVO;

	private Vector3 _oldMousePosition;
	/// <summary>
	/// Set only when a left press starts over the object named "BG", and cleared on release, so a
	/// drag that starts elsewhere moves nothing.
	/// </summary>
	private bool _isMove = false;
	/// <summary>
	/// Gates all keyboard, drag and wheel handling in Update.
	/// </summary>
	public bool IS_EDIT = false;

	private GameObject _itemModel;
	private string _item;
	private string _bg;
	private string _position;
	private string _scale;
	/// <summary>
	/// "1" shows the second avatar; any other value hides it and clears its skin.
	/// </summary>
	private string _show2 = string.Empty;
	private string _action = string.Empty;
	private string _action2 = string.Empty;
	/// <summary>
	/// Four '0'/'1' slots in the order yanjing_R, yanjing_L, zui, meimao, for whether each face
	/// part is active.
	/// </summary>
	private string _faceactive = "1&1&1&1";
	private string _faceactive2 = "1&1&1&1";
	/// <summary>
	/// Four direction slots in the same part order as _faceactive.
	/// </summary>
	private string _direction = "center&center&center&center";
	private string _direction2 = "center&center&center&center";
	/// <summary>
	/// Six expression slots: yanjing_R, yanjing_L, zui, meimao, mianju, shenti. An empty slot means
	/// no expression, and only then is the matching direction slot (among the first four) applied.
	/// </summary>
	private string _expression = "&&&&&";
	private string _expression2 = "&&&&&";

	public PhotoInfoVO CurPhotoInfoVO;

	void Awake () {

	}

	// Use this for initialization
	void Start () {
		// Caches the background's capture rectangle at startup for the log below; drawPhotoTexture
		// recomputes the rectangle on every capture.
		_rect = BoundsToScreenRect(bgGO.renderer.bounds);
		Debug.Log(_rect);
	}

	/// <summary>
	/// Writes the name label as the first name plus a fixed suffix. If the second avatar is shown,
	/// it then rewrites the label through ShowAvatar2Name so that both names appear.
	/// </summary>
	public void ShowAvatar1Name(string name) {
		avatar1Name = name;
		nameTf.transform.Find("tf").gameObject.GetComponent<TextMesh>().text = name + "@捏偶";
		if(show2 == "1"){
			ShowAvatar2Name(avatar2Name);
		}
	}

	public void ShowAvatar2Name(string name) {
		// An empty name yields a label with only the first name, which is how hiding the second
		// avatar drops its name.
		if(name == string.Empty){
			nameTf.transform.Find("tf").gameObject.GetComponent<TextMesh>().text = avatar1Name + "@捏偶";
		}else{
			nameTf.transform.Find("tf").gameObject.GetComponent<TextMesh>().text = avatar1Name + "&" + name + "@捏偶";
		}
	}

	public void SetAvatarSkinInfo(SkinInfoVO vo) {
		avatarSkinInfoVO = vo;
		// The second argument of false is passed the same way at every parseSkinInfoVO call in
		// this class.
		avatarGO.GetComponent<Avatar>().parseSkinInfoVO(vo, false);
	}

	public void SetAvatar2SkinInfo(SkinInfoVO vo) {
		avatar2SkinInfoVO = vo;
		avatar2GO.GetComponent<Avatar>().parseSkinInfoVO(avatar2SkinInfoVO, false);
	}

	/// <summary>
	/// Converts the background's world bounds to a pixel Rect for ReadPixels. Screen x is taken as
	/// Screen.width minus the projected min x, width as min.x minus max.x, and height as max.y
	/// minus min.y. The rectangle is inset by one pixel on each side, and every value is forced
	/// even. Example: Screen.width 800, min (600.3, 100.2), max (200.7, 500.9) gives left
	/// ceil(199.7)+1=201→202, top 102, w floor(399.6)-2=397→396, h 398.
	/// </summary>
	public Rect BoundsToScreenRect(Bounds bounds){
		// Only the x and y of the bounds corners matter here; z is flattened to 0 before
		// projection.
		Vector3 cen = new Vector3(bounds.min.x,bounds.min.y,0);
		Vector3 ext = new Vector3(bounds.max.x,bounds.max.y,0);
		
		var min = maincamera.WorldToScreenPoint(cen);
		var max = maincamera.WorldToScreenPoint(ext);
		
		int left = (int)Mathf.Ceil(Screen.width - min.x) + 1;
		int top = (int)Mathf.Ceil(min.y) + 1;
		int w = (int)Mathf.Floor(min.x - max.x) - 2;
		int h = (int)Mathf.Floor(max.y - min.y) - 2;
		
		// Left and top are rounded up to even and width and height down to even, so the cropped
		// area never grows past the inset box.
		if(left%2 > 0) left = left + 1;
		if(top%2 > 0) top = top + 1;
		if(w%2 > 0) w = w - 1;
		if(h%2 > 0) h = h - 1;
		
		return new Rect(left,top,w,h);
	}

	// Update is called once per frame
	void Update () {
		if(IS_EDIT == true) {
			// Translate uses the object's local axes. Up and Down move along local y, Left moves
			// +x (left times a negative speed) and Right moves -x.
			if (Input.GetKey(KeyCode.UpArrow)) {
				avatarItemGO.transform.Translate(Vector3.up * _moveSpeed * Time.deltaTime);
			}
			if (Input.GetKey(KeyCode.DownArrow)) {
				avatarItemGO.transform.Translate(Vector3.up * -_moveSpeed * Time.deltaTime);
			}
			if (Input.GetKey(KeyCode.LeftArrow)) {
				avatarItemGO.transform.Translate(Vector3.left * -_moveSpeed * Time.deltaTime);
			}

			if (Input.GetKey(KeyCode.RightArrow)) {
				avatarItemGO.transform.Translate(Vector3.left * _moveSpeed * Time.deltaTime);
			}

			// A press only starts a drag when the ray hits the object named "BG". The method then
			// returns, so drag movement and the wheel check begin on the next frame.
			if (Input.GetMouseButtonDown(0)) {
				Ray ray = maincamera.ScreenPointToRay (Input.mousePosition);
				RaycastHit hit;
				if (Physics.Raycast (ray, out hit) && hit.transform.gameObject.name == "BG") {
					_isMove = true;
				}
				_oldMousePosition = Input.mousePosition;
				return;
			}
			else if (Input.GetMouseButton(0)) {
				// The drag continues only if it started over BG. Each frame it also needs the
				// pointer to still be over BG, or that frame's movement is skipped.
				if(_isMove == false) {
					return;
				}
				Ray ray = maincamera.ScreenPointToRay (Input.mousePosition);
				RaycastHit hit;
				if (Physics.Raycast (ray, out hit) && hit.transform.gameObject.name == "BG") {
					// Deltas are in screen pixels since the last applied frame. A positive x delta
					// moves along Vector3.left (local -x), and a positive y delta moves along
					// local +y.
					float x = Input.mousePosition.x - _oldMousePosition.x;
					float y = Input.mousePosition.y - _oldMousePosition.y;
					_oldMousePosition = Input.mousePosition;
					avatarItemGO.transform.Translate(Vector3.left * x * _moveSpeed * Time.deltaTime);
					avatarItemGO.transform.Translate(Vector3.up * y * _moveSpeed * Time.deltaTime);
				}
			}
			// This runs after the press/hold branch, so a release always ends the drag, even when
			// the pointer has left BG.
			if (Input.GetMouseButtonUp(0)) {
				_isMove = false;
			}
			
			if (Input.GetAxis("Mouse ScrollWheel") != 0) {
				Ray ray = maincamera.ScreenPointToRay (Input.mousePosition);
				RaycastHit hit;
				
				if (Physics.Raycast (ray, out hit) && hit.transform.gameObject.name == "BG") {
					// Adds the raw wheel axis to the current x scale and applies it to all three
					// axes, so any uneven scale becomes uniform. Example: scale 1.0 and wheel 0.1
					// gives (1.1, 1.1, 1.1).
					float num = avatarItemGO.transform.localScale.x + Input.GetAxis("Mouse ScrollWheel");
					avatarItemGO.transform.localScale = new Vector3(num, num, num);
				}
			}
		}

	}

	/// <summary>
	/// Starts the capture coroutine. The result reaches succ only after the end of the current
	/// frame, not before this method returns.
	/// </summary>
	public void drawPhotoTexture(DrawPhotoTextureSucc succ) {
		StartCoroutine(CaptureCamera(maincamera, BoundsToScreenRect(bgGO.renderer.bounds), succ)) ;
	}

	/// <summary>
	/// Waits for the end of the frame, then renders the camera into a screen-sized RenderTexture.
	/// It reads rect from that texture into an RGB24 Texture2D, restores the camera and active
	/// target, destroys the RenderTexture, and passes the texture to succ. rect must lie within
	/// Screen.width by Screen.height, because ReadPixels reads from the active RenderTexture.
	/// </summary>
	IEnumerator CaptureCamera (Camera camera, Rect rect, DrawPhotoTextureSucc succ) {
		// wait for graphics to render
		yield return new WaitForEndOfFrame() ;

		RenderTexture rt = new RenderTexture(Screen.width, Screen.height, 24) ;
		// In the macOS editor the RenderTexture keeps its default anti-aliasing, mip and filter
		// settings; on all other platforms it follows the quality setting's anti-aliasing.
		if (Application.platform != RuntimePlatform.OSXEditor) {
			rt.antiAliasing = QualitySettings.antiAliasing ;
			rt.useMipMap = false ;
			rt.filterMode = FilterMode.Trilinear;
		}

		camera.targetTexture = rt;
		camera.Render() ;
		RenderTexture.active = rt;

		// The texture is exactly the rectangle's size, and ReadPixels writes it at (0,0). Apply
		// uploads the pixels so the texture can be drawn.
		Texture2D screenShot = new Texture2D ((int)rect.width, (int)rect.height, TextureFormat.RGB24, false);
		screenShot.ReadPixels (rect, 0,0);
		screenShot.Apply ();

		camera.targetTexture = null;
		RenderTexture.active = null;
		GameObject.Destroy(rt) ;
		// The last capture is also kept in _ScreenShotTex2D; it is replaced, not destroyed, on the
		// next capture.
		_ScreenShotTex2D = screenShot;
		succ( _ScreenShotTex2D);
	}

	/// <summary>
	/// Applies one editor choice to the first avatar. A "direction" choice clears the mianju slot
	/// and the chosen part's expression first, because direction setters do nothing while that
	/// part's expression slot is set. "bg" changes the background, and "mianju" sets only the
	/// mianju slot. Any other type clears mianju and then sets the named part's expression; a
	/// yanjing choice needs part yanjing_R or yanjing_L.
	/// </summary>
	public void ChangeExpression(ExpressionConfigVO vo){
		if(vo.type == "direction") {
			setAvatarMianjuExpression();
			switch (vo.part) {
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
		}else if(vo.type == "bg"){
			bg = vo.name;
		}else if(vo.type == "mianju"){
			setAvatarMianjuExpression(vo.name);
		}else {
			setAvatarMianjuExpression();
			if(vo.type == "yanjing") {
				if(vo.part == "yanjing_R"){
					setAvatarRightEyeExpression(vo.name);
				}
				if(vo.part == "yanjing_L"){
					setAvatarLeftEyeExpression(vo.name);
				}
			}
			if(vo.type == "zui") {
				setAvatarZuiExpression(vo.name);
			}
			if(vo.type == "meimao") {
				setAvatarMeimaoExpression(vo.name);
			}
		}
	}

	/// <summary>
	/// Same dispatch as ChangeExpression, applied to the second avatar's expression and direction
	/// strings. The "bg" case writes the single shared background.
	/// </summary>
	public void ChangeExpression2(ExpressionConfigVO vo){
		if(vo.type == "direction") {
			setAvatar2MianjuExpression();
			switch (vo.part) {
			case "yanjing_R":
				setAvatar2RightEyeExpression();
				
				setAvatar2RightEyeDirection(vo.direction);
				break;
			case "yanjing_L":
				setAvatar2LeftEyeExpression();
				setAvatar2LeftEyeDirection(vo.direction);
				break;
			case "zui":
				setAvatar2ZuiExpression();
				setAvatar2ZuiDirection(vo.direction);
				break;
			case "meimao":
				setAvatar2MeimaoExpression();
				setAvatar2MeimaoDirection(vo.direction);
				break;
			}
		}else if(vo.type == "bg"){
			bg = vo.name;
		}else if(vo.type == "mianju"){
			setAvatar2MianjuExpression(vo.name);
		}else {
			setAvatar2MianjuExpression();
			if(vo.type == "yanjing") {
				if(vo.part == "yanjing_R"){
					setAvatar2RightEyeExpression(vo.name);
				}
				if(vo.part == "yanjing_L"){
					setAvatar2LeftEyeExpression(vo.name);
				}
			}
			if(vo.type == "zui") {
				setAvatar2ZuiExpression(vo.name);
			}
			if(vo.type == "meimao") {
				setAvatar2MeimaoExpression(vo.name);
			}
		}
	}

	/// <summary>
	/// Setting an unchanged value returns at once, so skin and label are not reapplied. "1" shows
	/// the second name and applies the stored skin, or the config default when none is stored. Any
	/// other value removes the second name and passes a null skin to hide the avatar.
	/// </summary>
	public string show2
	{
		get
		{
			return _show2;
		}
		set
		{
			if(_show2 == value){
				return;
			}
			_show2 = value;
			if(value == "1") {
				ShowAvatar2Name(avatar2Name);
				if(avatar2SkinInfoVO != null) {
					avatar2GO.GetComponent<Avatar>().parseSkinInfoVO(avatar2SkinInfoVO, false);
				}else{
					avatar2GO.GetComponent<Avatar>().parseSkinInfoVO(Common.config.defaultSkinInfoVO, false);
				}
			}else{
				ShowAvatar2Name(string.Empty);
				avatar2GO.GetComponent<Avatar>().parseSkinInfoVO(null, false);
			}
		}
	}

	/// <summary>
	/// Expects "key&amp;count": key selects the action entry in PhotoConfig, whose bundle and url
	/// load a prefab whose animation clip goes to the first avatar, and count must parse as an int.
	/// An empty string has no skip here, unlike action2.
	/// </summary>
	public string action
	{
		get
		{
			return _action;
		}
		set
		{
			_action = value;
			string[] actionArr = value.Split("&"[0]);
			PhotoConfigVO photoConfigVO = Common.config.PhotoConfig["action"][actionArr[0]];
			GameObject actionPrefab = Common.asset.Load<GameObject>(photoConfigVO.bundle, "action_" + photoConfigVO.url, "action", true) as GameObject;
			AnimationClip actionClip = actionPrefab.animation.clip;
			avatarGO.GetComponent<Avatar>().setAnimationClip(actionClip, int.Parse(actionArr[1]));
		}
	}

	public string action2
	{
		get
		{
			return _action2;
		}
		set
		{
			// The value is stored even when empty, and an empty value returns without touching the
			// second avatar's animation.
			_action2 = value;
			if(_action2 == string.Empty){
				return;
			}
			string[] actionArr = _action2.Split("&"[0]);
			PhotoConfigVO photoConfigVO = Common.config.PhotoConfig["action"][actionArr[0]];
			GameObject actionPrefab = Common.asset.Load<GameObject>(photoConfigVO.bundle, "action_" + photoConfigVO.url, "action", true) as GameObject;
			AnimationClip actionClip = actionPrefab.animation.clip;
			avatar2GO.GetComponent<Avatar>().setAnimationClip(actionClip, int.Parse(actionArr[1]));
		}
	}

	public string item
	{
		get
		{
			return _item;
		}
		set
		{
			// The previous model is destroyed before the lookup. An unknown key therefore leaves
			// no item model, while _item still holds that key.
			_item = value;
			if(_itemModel != null){
				Destroy(_itemModel);
				_itemModel = null;
			}
			PhotoConfigVO photoConfigVO = null;
			if(Common.config.PhotoConfig["item"].ContainsKey(value)) {
				photoConfigVO = Common.config.PhotoConfig["item"][value];
			}else{
				Debug.Log("miss PhotoConfig->item: " + value);
				return;
			}
			GameObject itemPrefab = Common.asset.Load<GameObject>(photoConfigVO.bundle, "item_" + photoConfigVO.url, "item", true) as GameObject;
			// NGUITools.AddChild instantiates the prefab under itemGO, and the returned instance
			// is kept so the next change can destroy it.
			_itemModel = NGUITools.AddChild(itemGO,itemPrefab);
		}
	}

	public string bg
	{
		get
		{
			return _bg;
		}
		set
		{
			// _bg is stored before the lookup. With an unknown key the getter reports that key
			// while the previous texture stays on the background.
			_bg = value;
			PhotoConfigVO photoConfigVO = null;
			if(Common.config.PhotoConfig["bg"].ContainsKey(value)) {
				photoConfigVO = Common.config.PhotoConfig["bg"][value];
			}else{
				Debug.Log("miss PhotoConfig->bg: " + value);
				return;
			}
			Texture bgTexture = Common.asset.Load<Texture>(photoConfigVO.bundle, "bg_" + photoConfigVO.url, "bg", true) as Texture;
			bgGO.renderer.material.mainTexture = bgTexture;
		}
	}

	public string position
	{
		get
		{
			return _position;
		}
		set
		{
			// Expects three floats "x&y&z", parsed with float.Parse, and sets the world position
			// of the avatar group.
			_position = value;
			string[] positionArr = value.Split("&"[0]);
			Vector3 positionVec = new Vector3(float.Parse(positionArr[0]), float.Parse(positionArr[1]), float.Parse(positionArr[2]));
			avatarItemGO.transform.position = positionVec;
		}
	}

	/// <summary>
	/// Reading this also rewrites _position from the current transform, so after edit-mode moves
	/// the position getter returns the moved spot only once this has been read.
	/// </summary>
	public Vector3 positionVec
	{
		get
		{
			_position = avatarItemGO.transform.position.x + "&" + avatarItemGO.transform.position.y + "&" + avatarItemGO.transform.position.z;
			return avatarItemGO.transform.position;
		}
	}

	public string scale
	{
		// Returns the live x scale rather than _scale, so wheel zooming in edit mode shows up
		// here.
		get
		{
			Vector3 s = avatarItemGO.transform.localScale;
			return s.x.ToString();
		}
		set
		{
			_scale = value;
			// A single number is applied to all three axes.
			Vector3 scaleVec = new Vector3(float.Parse(_scale), float.Parse(_scale), float.Parse(_scale));
			avatarItemGO.transform.localScale = scaleVec;
		}
	}
	
	public string faceactive
	{
		get
		{
			return _faceactive;
		}
		set
		{
			// Needs at least four slots; each slot equal to "1" activates its part, and any other
			// value deactivates it.
			_faceactive = value;
			string[] faceactiveArr = value.Split("&"[0]);
			if(faceactiveArr[0] == "1"){
				setAvatarFaceActive("yanjing_R", true);
			}else{
				setAvatarFaceActive("yanjing_R", false);
			}
			if(faceactiveArr[1] == "1"){
				setAvatarFaceActive("yanjing_L", true);
			}else{
				setAvatarFaceActive("yanjing_L", false);
			}
			if(faceactiveArr[2] == "1"){
				setAvatarFaceActive("zui", true);
			}else{
				setAvatarFaceActive("zui", false);
			}
			if(faceactiveArr[3] == "1"){
				setAvatarFaceActive("meimao", true);
			}else{
				setAvatarFaceActive("meimao", false);
			}
		}
	}

	/// <summary>
	/// Rewrites one slot of _faceactive and forwards the flag to the first avatar. A part name
	/// outside the switch keeps index 0 and so writes the yanjing_R slot, while the Avatar call
	/// still receives that name.
	/// </summary>
	public void setAvatarFaceActive(string part, bool active){
		string[] _faceactiveArr = _faceactive.Split("&"[0]);
		int a = 0;
		switch(part){
		case "yanjing_R":
			a = 0;
			break;
		case "yanjing_L":
			a = 1;
			break;
		case "zui":
			a = 2;
			break;
		case "meimao":
			a = 3;
			break;
		}
		// Stored as "1" or "0", so the string can be read back by the faceactive setter.
		string _active = "0";
		if(active){
			_active = "1";
		}
		_faceactiveArr[a] = _active;
		_faceactive = _faceactiveArr[0] + "&" + _faceactiveArr[1] + "&" + _faceactiveArr[2] + "&" + _faceactiveArr[3];
		
		avatarGO.GetComponent<Avatar>().setPartActive(part, active);
	}

	public string faceactive2
	{
		get
		{
			return _faceactive2;
		}
		set
		{
			// Same four-slot format and order as faceactive, applied to the second avatar through
			// setAvatar2FaceActive.
			_faceactive2 = value;
			string[] faceactive2Arr = value.Split("&"[0]);
			if(faceactive2Arr[0] == "1"){
				setAvatar2FaceActive("yanjing_R", true);
			}else{
				setAvatar2FaceActive("yanjing_R", false);
			}
			if(faceactive2Arr[1] == "1"){
				setAvatar2FaceActive("yanjing_L", true);
			}else{
				setAvatar2FaceActive("yanjing_L", false);
			}
			if(faceactive2Arr[2] == "1"){
				setAvatar2FaceActive("zui", true);
			}else{
				setAvatar2FaceActive("zui", false);
			}
			if(faceactive2Arr[3] == "1"){
				setAvatar2FaceActive("meimao", true);
			}else{
				setAvatar2FaceActive("meimao", false);
			}
		}
	}
	
	/// <summary>
	/// Mirror of setAvatarFaceActive for _faceactive2 and the second avatar, with the same index-0
	/// fallback.
	/// </summary>
	public void setAvatar2FaceActive(string part, bool active){
		string[] _faceactive2Arr = _faceactive2.Split("&"[0]);
		int a = 0;
		switch(part){
		case "yanjing_R":
			a = 0;
			break;
		case "yanjing_L":
			a = 1;
			break;
		case "zui":
			a = 2;
			break;
		case "meimao":
			a = 3;
			break;
		}
		string _active = "0";
		if(active){
			_active = "1";
		}
		_faceactive2Arr[a] = _active;
		_faceactive2 = _faceactive2Arr[0] + "&" + _faceactive2Arr[1] + "&" + _faceactive2Arr[2] + "&" + _faceactive2Arr[3];
		
		avatar2GO.GetComponent<Avatar>().setPartActive(part, active);
	}

	public string direction
	{
		get
		{
			return _direction;
		}
		set
		{
			// The whole string is stored first, then each of the four slots is applied through its
			// part setter. A part whose expression slot is set skips its setter, so the Avatar
			// keeps its previous direction for that part.
			_direction = value;
			string[] directionArr = value.Split("&"[0]);
			setAvatarRightEyeDirection(directionArr[0]);
			setAvatarLeftEyeDirection(directionArr[1]);
			setAvatarZuiDirection(directionArr[2]);
			setAvatarMeimaoDirection(directionArr[3]);
		}
	}

	/// <summary>
	/// Does nothing while expression slot 0 (yanjing_R) is non-empty; otherwise writes direction
	/// slot 0 and turns the first avatar's right eye. Example: with _expression
	/// "smile&amp;&amp;&amp;&amp;&amp;" this call returns without any change.
	/// </summary>
	public void setAvatarRightEyeDirection(string direction)
	{
		string[] _expressionArr = _expression.Split("&"[0]);
		if(_expressionArr[0] != string.Empty){
			return;
		}
		string[] _directionArr = _direction.Split("&"[0]);
		_directionArr[0] = direction;
		_direction = _directionArr[0] + "&" + _directionArr[1] + "&" + _directionArr[2] + "&" + _directionArr[3];
		avatarGO.GetComponent<Avatar>().setEyeDirection("yanjing_R", direction);
	}

	public void setAvatarLeftEyeDirection(string direction)
	{
		string[] _expressionArr = _expression.Split("&"[0]);
		if(_expressionArr[1] != string.Empty){
			return;
		}
		string[] _directionArr = _direction.Split("&"[0]);
		_directionArr[1] = direction;
		_direction = _directionArr[0] + "&" + _directionArr[1] + "&" + _directionArr[2] + "&" + _directionArr[3];
		avatarGO.GetComponent<Avatar>().setEyeDirection("yanjing_L", direction);
	}
	
	/// <summary>
	/// Guarded by expression slot 2 in the same way; zui directions go through setZuiDirection,
	/// which takes no part name.
	/// </summary>
	public void setAvatarZuiDirection(string direction)
	{
		string[] _expressionArr = _expression.Split("&"[0]);
		if(_expressionArr[2] != string.Empty){
			return;
		}
		string[] _directionArr = _direction.Split("&"[0]);
		_directionArr[2] = direction;
		_direction = _directionArr[0] + "&" + _directionArr[1] + "&" + _directionArr[2] + "&" + _directionArr[3];
		avatarGO.GetComponent<Avatar>().setZuiDirection(direction);
	}
	
	/// <summary>
	/// Guarded by expression slot 3; writes direction slot 3 and the meimao direction.
	/// </summary>
	public void setAvatarMeimaoDirection(string direction)
	{
		string[] _expressionArr = _expression.Split("&"[0]);
		if(_expressionArr[3] != string.Empty){
			return;
		}
		string[] _directionArr = _direction.Split("&"[0]);
		_directionArr[3] = direction;
		_direction = _directionArr[0] + "&" + _directionArr[1] + "&" + _directionArr[2] + "&" + _directionArr[3];
		avatarGO.GetComponent<Avatar>().setMeimaoDirection(direction);
	}

	public string direction2
	{
		get
		{
			return _direction2;
		}
		set
		{
			// Same as direction, against _expression2 and the second avatar.
			_direction2 = value;
			string[] direction2Arr = value.Split("&"[0]);
			setAvatar2RightEyeDirection(direction2Arr[0]);
			setAvatar2LeftEyeDirection(direction2Arr[1]);
			setAvatar2ZuiDirection(direction2Arr[2]);
			setAvatar2MeimaoDirection(direction2Arr[3]);
		}
	}
	
	/// <summary>
	/// Second-avatar version of setAvatarRightEyeDirection, gated by _expression2 slot 0.
	/// </summary>
	public void setAvatar2RightEyeDirection(string direction)
	{
		string[] _expression2Arr = _expression2.Split("&"[0]);
		if(_expression2Arr[0] != string.Empty){
			return;
		}
		string[] _direction2Arr = _direction2.Split("&"[0]);
		_direction2Arr[0] = direction;
		_direction2 = _direction2Arr[0] + "&" + _direction2Arr[1] + "&" + _direction2Arr[2] + "&" + _direction2Arr[3];
		avatar2GO.GetComponent<Avatar>().setEyeDirection("yanjing_R", direction);
	}
	
	public void setAvatar2LeftEyeDirection(string direction)
	{
		string[] _expression2Arr = _expression2.Split("&"[0]);
		if(_expression2Arr[1] != string.Empty){
			return;
		}
		string[] _direction2Arr = _direction2.Split("&"[0]);
		_direction2Arr[1] = direction;
		_direction2 = _direction2Arr[0] + "&" + _direction2Arr[1] + "&" + _direction2Arr[2] + "&" + _direction2Arr[3];
		avatar2GO.GetComponent<Avatar>().setEyeDirection("yanjing_L", direction);
	}
	
	/// <summary>
	/// Gated by _expression2 slot 2.
	/// </summary>
	public void setAvatar2ZuiDirection(string direction)
	{
		string[] _expression2Arr = _expression2.Split("&"[0]);
		if(_expression2Arr[2] != string.Empty){
			return;
		}
		string[] _direction2Arr = _direction2.Split("&"[0]);
		_direction2Arr[2] = direction;
		_direction2 = _direction2Arr[0] + "&" + _direction2Arr[1] + "&" + _direction2Arr[2] + "&" + _direction2Arr[3];
		avatar2GO.GetComponent<Avatar>().setZuiDirection(direction);
	}
	
	/// <summary>
	/// Gated by _expression2 slot 3.
	/// </summary>
	public void setAvatar2MeimaoDirection(string direction)
	{
		string[] _expression2Arr = _expression2.Split("&"[0]);
		if(_expression2Arr[3] != string.Empty){
			return;
		}
		string[] _direction2Arr = _direction2.Split("&"[0]);
		_direction2Arr[3] = direction;
		_direction2 = _direction2Arr[0] + "&" + _direction2Arr[1] + "&" + _direction2Arr[2] + "&" + _direction2Arr[3];
		avatar2GO.GetComponent<Avatar>().setMeimaoDirection(direction);
	}


	public string expression
	{
		get
		{
			return _expression;
		}
		set
		{
			// Needs six slots. Each is applied in order through its part setter, which rewrites
			// its own slot, so the final string equals the input rejoined from its first six
			// slots.
			_expression = value;
			string[] expressionArr = value.Split("&"[0]);
			setAvatarRightEyeExpression(expressionArr[0]);
			setAvatarLeftEyeExpression(expressionArr[1]);
			setAvatarZuiExpression(expressionArr[2]);
			setAvatarMeimaoExpression(expressionArr[3]);
			setAvatarMianjuExpression(expressionArr[4]);
			setAvatarShentiExpression(expressionArr[5]);
		}
	}


	/// <summary>
	/// The default empty argument clears the slot and passes null to the Avatar. A non-empty name
	/// must be a key under "yanjing" in ExpressionConfig, or the dictionary lookup throws after the
	/// slot has already been written.
	/// </summary>
	public void setAvatarRightEyeExpression ( string expression = "")
	{
		string[] _expressionArr = _expression.Split("&"[0]);
		_expressionArr[0] = expression;
		_expression = _expressionArr[0] + "&" + _expressionArr[1] + "&" + _expressionArr[2] + "&" + _expressionArr[3] + "&" + _expressionArr[4] + "&" + _expressionArr[5];
		if(expression == string.Empty){
			avatarGO.GetComponent<Avatar>().setExpressionEye("yanjing_R", null);
			return;
		}
		ExpressionConfigVO expressionVO = Common.config.ExpressionConfig["yanjing"][expression];
		avatarGO.GetComponent<Avatar>().setExpressionEye("yanjing_R", expressionVO);
	}
	
	public void setAvatarLeftEyeExpression ( string expression = "")
	{
		string[] _expressionArr = _expression.Split("&"[0]);
		_expressionArr[1] = expression;
		_expression = _expressionArr[0] + "&" + _expressionArr[1] + "&" + _expressionArr[2] + "&" + _expressionArr[3] + "&" + _expressionArr[4] + "&" + _expressionArr[5];
		if(expression == string.Empty){
			avatarGO.GetComponent<Avatar>().setExpressionEye("yanjing_L", null);
			return;
		}
		ExpressionConfigVO expressionVO = Common.config.ExpressionConfig["yanjing"][expression];
		avatarGO.GetComponent<Avatar>().setExpressionEye("yanjing_L", expressionVO);
	}
	
	/// <summary>
	/// Same pattern for slot 2 under the "zui" config group.
	/// </summary>
	public void setAvatarZuiExpression ( string expression = "")
	{
		string[] _expressionArr = _expression.Split("&"[0]);
		_expressionArr[2] = expression;
		_expression = _expressionArr[0] + "&" + _expressionArr[1] + "&" + _expressionArr[2] + "&" + _expressionArr[3] + "&" + _expressionArr[4] + "&" + _expressionArr[5];
		if(expression == string.Empty){
			avatarGO.GetComponent<Avatar>().setExpressionZui(null);
			return;
		}
		ExpressionConfigVO expressionVO = Common.config.ExpressionConfig["zui"][expression];
		avatarGO.GetComponent<Avatar>().setExpressionZui(expressionVO);
	}
	
	/// <summary>
	/// Same pattern for slot 3 under "meimao".
	/// </summary>
	public void setAvatarMeimaoExpression ( string expression = "")
	{
		string[] _expressionArr = _expression.Split("&"[0]);
		_expressionArr[3] = expression;
		_expression = _expressionArr[0] + "&" + _expressionArr[1] + "&" + _expressionArr[2] + "&" + _expressionArr[3] + "&" + _expressionArr[4] + "&" + _expressionArr[5];
		if(expression == string.Empty){
			avatarGO.GetComponent<Avatar>().setExpressionMeimao(null);
			return;
		}
		ExpressionConfigVO expressionVO = Common.config.ExpressionConfig["meimao"][expression];
		avatarGO.GetComponent<Avatar>().setExpressionMeimao(expressionVO);
	}
	
	/// <summary>
	/// Slot 4, config group "mianju". ChangeExpression calls this with no argument to drop the
	/// mianju before any part change.
	/// </summary>
	public void setAvatarMianjuExpression ( string expression = "")
	{
		string[] _expressionArr = _expression.Split("&"[0]);
		_expressionArr[4] = expression;
		_expression = _expressionArr[0] + "&" + _expressionArr[1] + "&" + _expressionArr[2] + "&" + _expressionArr[3] + "&" + _expressionArr[4] + "&" + _expressionArr[5];
		if(expression == string.Empty){
			avatarGO.GetComponent<Avatar>().setExpressionMianju(null);
			return;
		}
		ExpressionConfigVO expressionVO = Common.config.ExpressionConfig["mianju"][expression];
		avatarGO.GetComponent<Avatar>().setExpressionMianju(expressionVO);
	}
	
	/// <summary>
	/// Slot 5, config group "shenti". Being outside the first four slots, it gates no direction.
	/// </summary>
	public void setAvatarShentiExpression ( string expression = "")
	{
		string[] _expressionArr = _expression.Split("&"[0]);
		_expressionArr[5] = expression;
		_expression = _expressionArr[0] + "&" + _expressionArr[1] + "&" + _expressionArr[2] + "&" + _expressionArr[3] + "&" + _expressionArr[4] + "&" + _expressionArr[5];
		if(expression == string.Empty){
			avatarGO.GetComponent<Avatar>().setExpressionShenti(null);
			return;
		}
		ExpressionConfigVO expressionVO = Common.config.ExpressionConfig["shenti"][expression];
		avatarGO.GetComponent<Avatar>().setExpressionShenti(expressionVO);
	}

	public string expression2
	{
		get
		{
			return _expression2;
		}
		set
		{
			// Same as expression, for the second avatar's six slots.
			_expression2 = value;
			string[] expression2Arr = value.Split("&"[0]);
			setAvatar2RightEyeExpression(expression2Arr[0]);
			setAvatar2LeftEyeExpression(expression2Arr[1]);
			setAvatar2ZuiExpression(expression2Arr[2]);
			setAvatar2MeimaoExpression(expression2Arr[3]);
			setAvatar2MianjuExpression(expression2Arr[4]);
			setAvatar2ShentiExpression(expression2Arr[5]);
		}
	}
	
	
	/// <summary>
	/// Second-avatar version of setAvatarRightEyeExpression, writing _expression2 slot 0.
	/// </summary>
	public void setAvatar2RightEyeExpression ( string expression = "")
	{
		string[] _expression2Arr = _expression2.Split("&"[0]);
		_expression2Arr[0] = expression;
		_expression2 = _expression2Arr[0] + "&" + _expression2Arr[1] + "&" + _expression2Arr[2] + "&" + _expression2Arr[3] + "&" + _expression2Arr[4] + "&" + _expression2Arr[5];
		if(expression == string.Empty){
			avatar2GO.GetComponent<Avatar>().setExpressionEye("yanjing_R", null);
			return;
		}
		ExpressionConfigVO expressionVO = Common.config.ExpressionConfig["yanjing"][expression];
		avatar2GO.GetComponent<Avatar>().setExpressionEye("yanjing_R", expressionVO);
	}
	
	public void setAvatar2LeftEyeExpression ( string expression = "")
	{
		string[] _expression2Arr = _expression2.Split("&"[0]);
		_expression2Arr[1] = expression;
		_expression2 = _expression2Arr[0] + "&" + _expression2Arr[1] + "&" + _expression2Arr[2] + "&" + _expression2Arr[3] + "&" + _expression2Arr[4] + "&" + _expression2Arr[5];
		if(expression == string.Empty){
			avatar2GO.GetComponent<Avatar>().setExpressionEye("yanjing_L", null);
			return;
		}
		ExpressionConfigVO expressionVO = Common.config.ExpressionConfig["yanjing"][expression];
		avatar2GO.GetComponent<Avatar>().setExpressionEye("yanjing_L", expressionVO);
	}
	
	/// <summary>
	/// _expression2 slot 2, "zui" group.
	/// </summary>
	public void setAvatar2ZuiExpression ( string expression = "")
	{
		string[] _expression2Arr = _expression2.Split("&"[0]);
		_expression2Arr[2] = expression;
		_expression2 = _expression2Arr[0] + "&" + _expression2Arr[1] + "&" + _expression2Arr[2] + "&" + _expression2Arr[3] + "&" + _expression2Arr[4] + "&" + _expression2Arr[5];
		if(expression == string.Empty){
			avatar2GO.GetComponent<Avatar>().setExpressionZui(null);
			return;
		}
		ExpressionConfigVO expressionVO = Common.config.ExpressionConfig["zui"][expression];
		avatar2GO.GetComponent<Avatar>().setExpressionZui(expressionVO);
	}
	
	/// <summary>
	/// _expression2 slot 3, "meimao" group.
	/// </summary>
	public void setAvatar2MeimaoExpression ( string expression = "")
	{
		string[] _expression2Arr = _expression2.Split("&"[0]);
		_expression2Arr[3] = expression;
		_expression2 = _expression2Arr[0] + "&" + _expression2Arr[1] + "&" + _expression2Arr[2] + "&" + _expression2Arr[3] + "&" + _expression2Arr[4] + "&" + _expression2Arr[5];
		if(expression == string.Empty){
			avatar2GO.GetComponent<Avatar>().setExpressionMeimao(null);
			return;
		}
		ExpressionConfigVO expressionVO = Common.config.ExpressionConfig["meimao"][expression];
		avatar2GO.GetComponent<Avatar>().setExpressionMeimao(expressionVO);
	}
	
	/// <summary>
	/// _expression2 slot 4, "mianju" group.
	/// </summary>
	public void setAvatar2MianjuExpression ( string expression = "")
	{
		string[] _expression2Arr = _expression2.Split("&"[0]);
		_expression2Arr[4] = expression;
		_expression2 = _expression2Arr[0] + "&" + _expression2Arr[1] + "&" + _expression2Arr[2] + "&" + _expression2Arr[3] + "&" + _expression2Arr[4] + "&" + _expression2Arr[5];
		if(expression == string.Empty){
			avatar2GO.GetComponent<Avatar>().setExpressionMianju(null);
			return;
		}
		ExpressionConfigVO expressionVO = Common.config.ExpressionConfig["mianju"][expression];
		avatar2GO.GetComponent<Avatar>().setExpressionMianju(expressionVO);
	}
	
	/// <summary>
	/// _expression2 slot 5, "shenti" group.
	/// </summary>
	public void setAvatar2ShentiExpression ( string expression = "")
	{
		string[] _expression2Arr = _expression2.Split("&"[0]);
		_expression2Arr[5] = expression;
		_expression2 = _expression2Arr[0] + "&" + _expression2Arr[1] + "&" + _expression2Arr[2] + "&" + _expression2Arr[3] + "&" + _expression2Arr[4] + "&" + _expression2Arr[5];
		if(expression == string.Empty){
			avatar2GO.GetComponent<Avatar>().setExpressionShenti(null);
			return;
		}
		ExpressionConfigVO expressionVO = Common.config.ExpressionConfig["shenti"][expression];
		avatar2GO.GetComponent<Avatar>().setExpressionShenti(expressionVO);
	}

	/// <summary>
	/// Applies a saved photo. expression is set before direction so that the direction setters
	/// check the new expression slots. show2 is applied before the second avatar's fields, so its
	/// skin is in place before they are set. Those fields are applied only when show2 is "1".
	/// </summary>
	public void setPhotoInfoVO(PhotoInfoVO vo) {
		CurPhotoInfoVO = vo;
		this.action = vo.action;
		this.position = vo.position;
		this.scale = vo.scale;
		this.item = vo.item;
		this.bg = vo.bg;
		this.faceactive = vo.faceactive;
		this.expression = vo.expression;
		this.direction = vo.direction;

		this.show2 = vo.show2;
		if(vo.show2 == "1") {
			this.action2 = vo.action2;
			this.faceactive2 = vo.faceactive2;
			this.expression2 = vo.expression2;
			this.direction2 = vo.direction2;
		}
	}

	void OnGUI() {
	}

	//重置状态
	public void reset() {
		// Only the backing strings return to their defaults, so a following setPhotoInfoVO runs
		// the show2 setter instead of skipping an unchanged value. Avatars, background, item model
		// and the position and scale fields are not touched here.
		_show2 = string.Empty;
		_action = string.Empty;
		_action2 = string.Empty;
		_bg = string.Empty;
		_direction = "center&center&center&center";
		_direction2 = "center&center&center&center";
		_expression = "&&&&&";
		_expression2 = "&&&&&";
		_faceactive = "1&1&1&1";
		_faceactive2 = "1&1&1&1";
		_item = string.Empty;
	}

	/// <summary>
	/// Only "1" selects the first avatar; any other index changes the second.
	/// </summary>
	public void setAvatarSex(string index,string sex) {
		if(index == "1"){
			avatarGO.GetComponent<Avatar>().changeSex(sex);
		}else{
			avatar2GO.GetComponent<Avatar>().changeSex(sex);
		}
	}



	/// <summary>
	/// Callback that receives the cropped capture once CaptureCamera has finished.
	/// </summary>
	public delegate void DrawPhotoTextureSucc(Texture2D tex);
}
