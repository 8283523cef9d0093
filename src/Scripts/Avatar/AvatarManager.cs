/*
 * Coordinates the main avatar, card avatars and the views that need pictures of them. showAvatar
 * creates the MainAvatar prefab once and applies a SkinInfoVO. The change, sex and rotate methods
 * forward edits to its Avatar component, and two tween methods move the avatar between a reset
 * pose and poses from the pinch config. A head snapshot runs in stages: SnapHead sets needSnapHead
 * and starts the reset tween. When the tween finishes, the handler measures the head collider on
 * screen and starts a coroutine. At end of frame that coroutine renders the avatar camera into a
 * screen-sized RenderTexture, copies the rectangle into a Texture2D and returns it to the view.
 * The two Draw methods run the same capture on the background collider.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


/// <summary>
///  AvatarManager,connet avatar and io,and other ui object
///  needs confir to retrieve chose then send io
/// </summary>
public class AvatarManager : MonoBehaviour {
	
	///  instantiate MainAvatarGo prefabes
	public GameObject mainAvatarGO;
    ///  instantiate CardAvatar prefabes
	public GameObject cardAvatar;
	/// <summary>
	/// 첼몸목절角老狼AvatarController旗骸，鯤소获굳삥
	/// </summary>
	public Avatar avatar;
	/// <summary>
	/// This is assigned together with avatar when the prefab is first created.
	/// </summary>
	public MainAvatar mainAvatar;
	
	/// <summary>
	/// 老낚蕨醵度
	/// </summary>
	public PinchPanelView pinchView;
	/// <summary>
	/// Refreshed from avatar.curSkinInfoVO after each showAvatar and exposed through
	/// mainSkinInfoVO.
	/// </summary>
	private SkinInfoVO _mainSkinInfoVO;
	
	void Awake () {
	}
	
	
	/// <summary>
	/// SnapHead sets this and the reset-finish handler clears it, so only a reset started by
	/// SnapHead leads to a head capture.
	/// </summary>
	bool needSnapHead = false;
	//First display avatar
	/// <summary>
	///  Instantiate MainAvatar prefabes 
	/// </summary>
	public void showAvatar(SkinInfoVO skinInfoVO = null){
		
		
			// The prefab is built only when no instance exists; later calls reuse it and only
			// reapply the skin.
			if(mainAvatarGO == null){
				var mainAvatarPrefab = Resources.Load<GameObject>("Avatar/MainAvatar");
				mainAvatarGO = NGUITools.AddChild(this.gameObject,mainAvatarPrefab);
				avatar = mainAvatarGO.GetComponent<MainAvatar>().AvatarGO.GetComponent<Avatar>();
				mainAvatar = mainAvatarGO.GetComponent<MainAvatar>();
			}
			
			// A null argument falls back to Common.config.defaultSkinInfoVO. The main avatar
			// passes true as the second argument, while the card avatars pass false.
			if(skinInfoVO == null){
				avatar.parseSkinInfoVO(Common.config.defaultSkinInfoVO,true);
			}else{
				avatar.parseSkinInfoVO(skinInfoVO,true);
			}
			
			_mainSkinInfoVO = avatar.curSkinInfoVO;
			
			// The pinch panel's sex tab is refreshed only while that panel is active.
			if(pinchView != null && pinchView.gameObject.activeSelf){
				pinchView.changeSexTabByAvatarManager();
			}
	}
	
	public void hideShowAvatar(){
		// After destruction, the null check in showAvatar lets a later call build a new instance.
		// Because avatar is cleared, the forwarding methods need showAvatar to run again first.
		if(mainAvatarGO != null){
			Destroy(mainAvatarGO);
			avatar = null;
		}
	}

	//The first show card avatar
    public void showCardAvatar(SkinInfoVO skinInfoVO = null) {
		
        // Each call instantiates a new CardAvatar and overwrites the cardAvatar field; this method
        // does not destroy the earlier instance.
        var cardAvatarPrefab = Resources.Load<GameObject>("Avatar/CardAvatar");
        cardAvatar = NGUITools.AddChild(this.gameObject, cardAvatarPrefab);

		if(skinInfoVO == null){
			cardAvatar.GetComponent<CardAvatar>().AvatarGO.GetComponent<Avatar>().parseSkinInfoVO(Common.config.defaultSkinInfoVO,false);
		}else{
			cardAvatar.GetComponent<CardAvatar>().AvatarGO.GetComponent<Avatar>().parseSkinInfoVO(skinInfoVO,false);
		}
    }
    /// <summary>
	/// 뜩몸mainAvatar，친謹멕，돨idx槨獨눈똥蕨빈댐，idx槨햇됴，앎idx槨朞현온角蕨latest댐，橙돕device꿎桿橙눈댐淃裂뇰긍
	/// </summary>
	public void ChangeAvatarModelBySkinConfigVO(SkinConfigVO vo){
		// This and the next two forwarding methods dereference avatar, so they need a prior
		// showAvatar.
		avatar.ChangeModelBySkinConfigVO(vo);
	}
    /// <summary>
	/// 뜩몸mainAvatar，暠昑idx槨獨눈똥蕨빈댐，idx槨햇됴，앎idx槨朞현온角蕨latest댐，橙돕device꿎桿橙눈댐淃裂뇰긍
	/// </summary>
	public void ChangeAvatarColorBySkinColorConfigVO(SkinColorConfigVO vo){
		avatar.ChangeColorBySkinColorConfigVO(vo);
	}
	/// <summary>
	/// 뜩몸mainAvatar，朞膠idx槨獨눈똥蕨빈댐，idx槨햇됴，앎idx槨朞현온角蕨latest댐，橙돕device꿎桿橙눈댐淃裂뇰긍
	/// </summary>
	public void ChangeAvatarOrnamentBySkinOrnamentConfigVO(SkinOrnamentConfigVO vo){
		avatar.ChangeOrnamentBySkinOrnamentConfigVO(vo);
	}
	
	public void UpdateAvatarSex(string sex){
		// The sex is written to the current skin, then body and hair for that sex are loaded using
		// the default skin's indices. For example, "nv" loads shenti_nv and toufa_nv from
		// defaultSkinInfoVO and leaves the other parts unchanged.
		avatar.curSkinInfoVO.sex = sex;
		avatar.parseSkinInfoVOSetSkinConfigVO(Common.config.defaultSkinInfoVO,"shenti_"+sex);
		avatar.parseSkinInfoVOSetSkinConfigVO(Common.config.defaultSkinInfoVO,"toufa_"+sex);
	}
	
	/// <summary>
	/// avatar씹돨skininfo
	/// </summary>
	public SkinInfoVO mainSkinInfoVO{
		get{
			return _mainSkinInfoVO;
		}
		set{
			_mainSkinInfoVO = value;
		}
	}
	
	
	#region avatar뱀봤땡꽈
	
	public void RotateMainAvatar(float rotate){
		avatar.rotateModel(rotate);
	}
	#endregion
	
	#region avatar돨問땡
	/// <summary>
	/// 뜩몸4몸틱侶몸竟蕨롸땡簡땍瀝땍貫돨좆렘蕨，친謹idx槨햇됴，앎idx槨朞현온角蕨latest댐
	/// </summary>
	public void ResetMainAvatarPosition(float speed = 0.4f){
		// The reset pose is the world origin, unit scale and zero rotation. Position and scale
		// tween the avatar object, and rotation tweens its Model child. Each tween starts from the
		// current value.
		Vector3 to = new Vector3(0,0,0);
		
		Vector3 scaleSize = new Vector3(1,1,1);
		Vector3 Euler = new Vector3(0f,0f,0f);
		TweenPosition tp = avatar.gameObject.GetComponent<TweenPosition>();
		tp.duration = speed;
		tp.from = avatar.gameObject.transform.position;
		tp.to = to;
		
		tp.ResetToBeginning();
		tp.PlayForward();
		
		TweenScale ts = avatar.gameObject.GetComponent<TweenScale>();
		ts.duration = speed;
		
		ts.from = avatar.gameObject.transform.localScale;
		ts.to = scaleSize;
		
		ts.ResetToBeginning();
		ts.PlayForward();
		
		TweenRotation tr = avatar.Model.GetComponent<TweenRotation>();
		tr.duration = speed;
		tr.from = avatar.Model.transform.eulerAngles;
		tr.to = Euler;
		
		tr.ResetToBeginning();
		tr.PlayForward();
		
		// Only the rotation tween's finish calls the handler. All three tweens share the same
		// duration.
		EventDelegate.Add(tr.onFinished,OnResetMainAvatarPostionFinish);
	}
	
	#endregion
	
	#region 麟깃폘땡頓契avatar돨모怜
	public void SetMainAvatarPositionByPinch(string name){
		Dictionary<string,PinchConfigVO> pinchConfigDic = Common.config.pinchConfigDic;
		// Unknown pinch names leave the avatar where it is.
		if(!pinchConfigDic.ContainsKey(name)){
			return;
		}
		PinchConfigVO vo = pinchConfigDic[name];
		// The position is three floats joined by "&"; for example, "0&-1.5&2" gives (0,-1.5,2).
		// The scale is a single number applied to all three axes.
		string[] positionArray = vo.position.Split(new string[1] { "&" }, System.StringSplitOptions.None);
		
		Vector3 to = new Vector3(float.Parse(positionArray[0]),float.Parse(positionArray[1]),float.Parse(positionArray[2]));
		Vector3 scaleSize = new Vector3(float.Parse(vo.scale),float.Parse(vo.scale),float.Parse(vo.scale));
		
		TweenPosition tp = avatar.gameObject.GetComponent<TweenPosition>();
		tp.duration = 0.4f;
		tp.from = avatar.gameObject.transform.position;
		tp.to = to;
		
		tp.ResetToBeginning();
		tp.PlayForward();
		
		TweenScale ts = avatar.gameObject.GetComponent<TweenScale>();
		ts.duration = 0.4f;
		
		ts.from = avatar.gameObject.transform.localScale;
		ts.to = scaleSize;
		
		ts.ResetToBeginning();
		ts.PlayForward();
	}
	#endregion
	
	#region 뜩몸AVATAR，왕땍貫:
	
	IAvatarManagerDelegate snapHeadView;
	/// <summary>
	/// The view is kept so the capture coroutine can return the texture. The capture waits for the
	/// reset tween, so the head is measured in the reset pose.
	/// </summary>
	public void SnapHead(IAvatarManagerDelegate _view){
		this.snapHeadView = _view;
		//narch，shuoming，getrequest，섐藍red
		//菱性context，撩흙avatar：방avatar평貫aviod作space，마flow，방context뇜犬，뇜犬槨瘻꾀想: ，횰然掙渴
		needSnapHead = true;
		 //目標角더좆，ooc魍낚，防guding:
		 
		 Common.avatar.ResetMainAvatarPosition(0.4f);
	}
	private void OnResetMainAvatarPostionFinish(){
		if(needSnapHead){
			needSnapHead = false;
			// This requires a "tou" entry in the avatar's modelTypeDic that has a BoxCollider.
			Rect rect = BoundsToScreenRect(avatar.modelTypeDic["tou"].GetComponent<BoxCollider>().bounds);
			Debug.Log(rect);
			
			StartCoroutine(ISnapHead(mainAvatarGO.GetComponent<AvatarBGAdjust>().camera,rect));
		}
	}
	
	// Take a shot immediately
	IEnumerator ISnapHead(Camera camera,Rect rect) {
		
		Debug.Log("captureTime:"+Time.time.ToString());
		
		// The capture runs after the current frame has finished rendering.
		yield return new WaitForEndOfFrame();
		
	
		RenderTexture rt = new RenderTexture(Screen.width, Screen.height, 24);
		
		if(Application.platform == RuntimePlatform.IPhonePlayer){
			rt.antiAliasing = QualitySettings.antiAliasing;
			rt.useMipMap = false;
			rt.filterMode = FilterMode.Trilinear;
		}
		// The camera renders once into rt. Making rt active makes ReadPixels copy from it instead
		// of the screen.
		camera.targetTexture = rt;
		camera.Render();
		RenderTexture.active = rt;
	

		
		// The texture matches the rectangle size, and ReadPixels copies that rectangle from the
		// active render texture to pixel (0,0).
		Texture2D screenShot = new Texture2D((int)rect.width,(int)rect.height, TextureFormat.RGB24, false);
   		screenShot.ReadPixels(rect, 0, 0);
		screenShot.Apply();
		
		// The camera target and the active render texture are reset before rt is destroyed, so
		// later rendering does not use the destroyed texture.
		camera.targetTexture = null;
		RenderTexture.active = null;
		Destroy(rt);
		
		//텐센뇹콱菱땡context，角obj꾸鱗쌘듐角public void AvatarSnapHeadSucc()櫓삿혤，覩쌥directly快態뇹콱，角찥obj밑template
		snapHeadView.AvatarSnapHeadSucc(screenShot);

		headSnap = screenShot;
	}
	
	void OnGUI(){
	}
	
	
	Texture2D headSnap;
	public Rect BoundsToScreenRect(Bounds bounds)
	{

		// Projects the bounds' min and max corners at z=0 through the avatar camera. The x axis is
		// mirrored: rect x is Screen.width minus the min corner's screen x. With Screen.width
		// 1000, min at (600,200) and max at (400,500), the result is Rect(400,200,199,300).
		Vector3 center = mainAvatarGO.GetComponent<AvatarBGAdjust>().camera.WorldToScreenPoint(new Vector3(bounds.min.x,bounds.min.y,0));
		Vector3 size = mainAvatarGO.GetComponent<AvatarBGAdjust>().camera.WorldToScreenPoint(new Vector3(bounds.max.x,bounds.max.y,0));
		
 
		// Position the rect into the Screen.
		return new Rect(Mathf.Ceil(Screen.width-center.x),Mathf.Ceil(center.y),Mathf.Floor(center.x-size.x)-1,Mathf.Floor(size.y-center.y));
	}
	
	
	FaceDetectorView faceDetectorView;
	public void DrawAvatarByFaceDetectorView(FaceDetectorView view){
		
		faceDetectorView = view;
		
		// The background collider's bounds are used, so the picture covers the whole avatar
		// background.
		Rect rect = BoundsToScreenRect(mainAvatarGO.GetComponent<MainAvatar>().BG.GetComponent<BoxCollider>().bounds);
		Debug.Log(rect);
		
		StartCoroutine(IDrawAvatarByFaceDetectorView(mainAvatarGO.GetComponent<AvatarBGAdjust>().camera,rect));
	}
	
	IEnumerator IDrawAvatarByFaceDetectorView(Camera camera,Rect rect) {
		
		Debug.Log("captureTime:"+Time.time.ToString());
		
		yield return new WaitForEndOfFrame();
		
	
		RenderTexture rt = new RenderTexture(Screen.width, Screen.height, 24);
		
		if(Application.platform == RuntimePlatform.IPhonePlayer){
			rt.antiAliasing = QualitySettings.antiAliasing;
			rt.useMipMap = false;
			rt.filterMode = FilterMode.Trilinear;
		}
		camera.targetTexture = rt;
		camera.Render();
		RenderTexture.active = rt;
	

		
		Texture2D screenShot = new Texture2D((int)rect.width,(int)rect.height, TextureFormat.RGB24, false);
   		screenShot.ReadPixels(rect, 0, 0);
		screenShot.Apply();
		
		camera.targetTexture = null;
		RenderTexture.active = null;
		Destroy(rt);
		
		//텐센뇹콱菱땡context，角obj꾸鱗쌘듐角public void AvatarSnapHeadSucc()櫓삿혤，覩쌥directly快態뇹콱，角찥obj밑template
		//directly快態뇹콱櫓，친謹角public void AvatarSnapHeadSucc()櫓삿혤
		faceDetectorView.DrawAvatarSucc(screenShot);
	}
	
	CharacterView characterView;
	public void DrawAvatarByCharacterView(CharacterView view){
		
		characterView = view;
		
		Rect rect = BoundsToScreenRect(mainAvatarGO.GetComponent<MainAvatar>().BG.GetComponent<BoxCollider>().bounds);
		Debug.Log(rect);
		
		StartCoroutine(IDrawAvatarByCharacterView(mainAvatarGO.GetComponent<AvatarBGAdjust>().camera,rect));
	}
	
	IEnumerator IDrawAvatarByCharacterView(Camera camera,Rect rect) {
		
		Debug.Log("captureTime:"+Time.time.ToString());
		
		yield return new WaitForEndOfFrame();
		
	
		RenderTexture rt = new RenderTexture(Screen.width, Screen.height, 24);
		
		// Unlike the other captures, which set these options only on iPhone, this one sets them on
		// every platform except the OS X editor.
		if(Application.platform != RuntimePlatform.OSXEditor){
			rt.antiAliasing = QualitySettings.antiAliasing;
			rt.useMipMap = false;
			rt.filterMode = FilterMode.Trilinear;
		}
		camera.targetTexture = rt;
		camera.Render();
		RenderTexture.active = rt;
	

		
		Texture2D screenShot = new Texture2D((int)rect.width,(int)rect.height, TextureFormat.RGB24, false);
   		screenShot.ReadPixels(rect, 0, 0);
		screenShot.Apply();
		
		camera.targetTexture = null;
		RenderTexture.active = null;
		Destroy(rt);
		
		//텐센뇹콱菱땡context，角obj꾸鱗쌘듐角public void AvatarSnapHeadSucc()櫓삿혤，覩쌥directly快態뇹콱，角찥obj밑template
		//directly快態뇹콱櫓，친謹角public void AvatarSnapHeadSucc()櫓삿혤
		characterView.DrawAvatarSucc(screenShot);
	}
	#endregion
}
