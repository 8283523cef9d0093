/*
 * Bridges the game to native iOS and Android code for face detection, photo and GIF saving,
 * sharing, QQ login, contacts, device IDs, alerts, loading indicators, voice playback (the Tom
 * calls) and phone verification. Most public request methods branch on Application.platform: on
 * iPhone they call an "__Internal" extern, on Android they call a Java method, usually of the same
 * name, on the current activity, and in the macOS editor several feed a fixed sample result
 * straight to the matching callback. Results come back through public methods taking one string
 * (the *Succ and Tom* methods). These store the value and pass it on to the view object that the
 * request method saved in a field, so a request has to come before its callback.
 */
using UnityEngine;
using System.Collections;
using System.Runtime.InteropServices;

public class PluginManager : MonoBehaviour
{
	/// <summary>
	/// Each extern below binds to a function linked into the iOS player itself ("__Internal"), and
	/// they are only called inside IPhonePlayer branches.
	/// </summary>
	[DllImport ("__Internal")]
	private static extern void _FaceDetector ();

	[DllImport ("__Internal")]
	private static extern void _SavePhotoByPathWithRect (string pathChar, string rectChar);

	[DllImport ("__Internal")]
	private static extern void _SendMediaContent (string filepath, int scene, string title, string desc);

	[DllImport ("__Internal")]
	private static extern void _SendWBImageContent (string filepath, string text);

	[DllImport ("__Internal")]
	private static extern void _SaveGifByPathAndCountAndDelay (string pathChar, int count, float delay);

	[DllImport ("__Internal")]
	private static extern void _SendEmoticonContent (string filepath, string thumbFilePath, int scene, string title, string desc);

	[DllImport ("__Internal")]
	private static extern void _GetQQOAuth ();

	[DllImport ("__Internal")]
	private static extern void _SendQQMessageWithImage (string filepath, int scene, string url, string title, string desc);

	[DllImport ("__Internal")]
	private static extern void _SendEmoticonQQMessage (string filepath, string thumbFilePath, int scene, string title, string desc);

	[DllImport ("__Internal")]
	private static extern void _GetContacts ();

	[DllImport ("__Internal")]
	private static extern void _GetCurrentDeviceID ();

	[DllImport ("__Internal")]
	private static extern void _ShowAlertButton (string title, string message, string confirm, string cancel);

	[DllImport ("__Internal")]
	private static extern void _ShowAlertMsg (string title, string message, string confirm, string time);

	[DllImport ("__Internal")]
	private static extern void _StopAlertMsg ();

	[DllImport ("__Internal")]
	private static extern void _ShowLoading (int type);

	[DllImport ("__Internal")]
	private static extern void _StopLoading ();

	[DllImport ("__Internal")]
	private static extern void _StartTom ();

	[DllImport ("__Internal")]
	private static extern void _StopTom ();

	[DllImport ("__Internal")]
	private static extern void _PlayTomEnd ();

	[DllImport ("__Internal")]
	private static extern void _StartRecorder ();

	[DllImport ("__Internal")]
	private static extern long _AvailableMemory ();

	[DllImport ("__Internal")]
	private static extern long _UsedMemory ();

	[DllImport ("__Internal")]
	private static extern long _VerifyPhone (string phone);

	[DllImport ("__Internal")]
	private static extern void _FilterImage (string path);

	/// <summary>
	/// Cached handles to the Java UnityPlayer class and its currentActivity; both stay null until
	/// InitAndroidClass runs, which is why every Android branch calls it before jo.Call.
	/// </summary>
	AndroidJavaClass jc;
	AndroidJavaObject jo;

	public SkinInfoVO pinchCurSkinInfoVO;

	/// <summary>
	/// Set by FaceDetectorSucc with the native face-detection result just before the face detector
	/// panel is pushed.
	/// </summary>
	public string faceBack;

	public AnimationShareView animationShareView;

	/// <summary>
	/// The views kept in these fields are stored by each request method so the matching callback
	/// knows which object to notify.
	/// </summary>
	LoginPanelView loginView;

	public string tencentOpenId;

	SetupPanelView setupView;

	FriendAddPanelView friendView;

	public string contactList;

	PhoneRegPanelView phoneRegView;
	public string currentDeviceId;

	public IAlertView alertView;

	public MainPanelView mainPanel;

	/// <summary>
	/// Gate read by StartTom through the shared Common.plugin instance; StopTom does not check it.
	/// </summary>
	public bool tomEnable;

	/// <summary>
	/// tomSource is created lazily by IPlayTom; tomPlaying is true from the moment a clip starts
	/// until Update sees it has finished.
	/// </summary>
	AudioSource tomSource;
	bool tomPlaying = false;

	/// <summary>
	/// Fetches the Java activity only once: later calls find jc already set and return, so it is
	/// cheap to call before every jo.Call.
	/// </summary>
	public void InitAndroidClass ()
	{
		UnityEngine.Debug.Log ("-----------InitAndroidClass-----------------");
		if (jc == null) {
			jc = new AndroidJavaClass ("com.unity3d.player.UnityPlayer");
			jo = jc.GetStatic<AndroidJavaObject> ("currentActivity");
		} 
	}

	public void FaceDetector ()
	{
		if (Application.platform == RuntimePlatform.IPhonePlayer) {
			_FaceDetector ();
		} else if (Application.platform == RuntimePlatform.Android) {
			Debug.Log ("-------- Android  _FaceDetector---------");
			InitAndroidClass ();
			// The activity object is passed as the first argument here and in several other
			// Android calls.
			jo.Call ("_FaceDetector", jo);
		}
	}

	/// <summary>
	/// Callback for FaceDetector: keeps the returned string in faceBack, then opens the face
	/// detector panel.
	/// </summary>
	public void FaceDetectorSucc (string back)
	{
		Debug.Log ("FaceDetectorSucc -> back: " + back);
		faceBack = back;
		Common.ui.navigationPush ("UI/FaceDetector/FaceDetectorPanel");
	}

	public void SavePhotoByPathWithRect (string path, Rect rect)
	{
		// Packs the rect into one string joined with '&', e.g. Rect(10, 20, 300, 400) becomes
		// "10&20&300&400".
		string rectString = rect.x.ToString () + "&" + rect.y.ToString () + "&" + rect.width.ToString () + "&" + rect.height.ToString ();
		if (Application.platform == RuntimePlatform.IPhonePlayer) {
			_SavePhotoByPathWithRect (path, rectString);
		} else if (Application.platform == RuntimePlatform.Android) {
			InitAndroidClass ();
			jo.Call ("_SavePhotoByPathWithRect", jo, path, rectString);
		}
	}

	/// <summary>
	/// The integer scene argument selects the share target: 1 here and 0 in ShareToWX, like
	/// InviteToQQ (0) and InviteToQZone (1).
	/// </summary>
	public void ShareToPYQ (string path)
	{
		if (Application.platform == RuntimePlatform.IPhonePlayer) {
			_SendMediaContent (path, 1, string.Empty, string.Empty);
		} else if (Application.platform == RuntimePlatform.Android) {
			InitAndroidClass ();
			jo.Call ("_SendMediaContent", path, 1);
		}
	}

	public void ShareToWX (string path)
	{
		if (Application.platform == RuntimePlatform.IPhonePlayer) {
			_SendMediaContent (path, 0, string.Empty, string.Empty);
		} else if (Application.platform == RuntimePlatform.Android) {
			InitAndroidClass ();
			jo.Call ("_SendMediaContent", path, 0);
		}
	}

	/// <summary>
	/// Only iOS has a branch; on other platforms this does nothing.
	/// </summary>
	public void ShareToWB (string path)
	{
		if (Application.platform == RuntimePlatform.IPhonePlayer) {
			_SendWBImageContent (path, string.Empty);
		}
	}

	public void SaveGifByPathAndCountAndDelay (string path, int count, float delay)
	{
		Debug.Log ("----SaveGifByPathAndCountAndDelay----path:" + path);

		// In the macOS editor the success callback runs at once with path + "animating.gif", the
		// name SaveGifSucc expects; the platform branches below do not match the editor.
		if (Application.platform == RuntimePlatform.OSXEditor) {
			SaveGifSucc (path + "animating.gif");
		}

		if (Application.platform == RuntimePlatform.IPhonePlayer) {
			_SaveGifByPathAndCountAndDelay (path, count, delay);
		} else if (Application.platform == RuntimePlatform.Android) {
			InitAndroidClass ();
			jo.Call ("_SaveGifByPathAndHashAndCountAndDelay", path, count, delay);
		}
	}

	/// <summary>
	/// Renames the finished file by replacing every "animating" in the full path with "animated",
	/// e.g. ".../gif/animating.gif" becomes ".../gif/animated.gif"; in the editor a bundled
	/// demoGif.gif from StreamingAssets is copied there instead. File.Copy and File.Move throw if
	/// newPath already exists, so CreateGifSucc is only reached after the file is in place.
	/// </summary>
	public void SaveGifSucc (string filePath)
	{
		string newPath = filePath.Replace ("animating", "animated");
		if (Application.platform == RuntimePlatform.OSXEditor) {
			string streamingAssetsPath = Application.streamingAssetsPath + "/demoGif.gif";
			Common.shot.CopyFileToFile (streamingAssetsPath, newPath);
		} else {
			Common.shot.MoveFileToFile (filePath, newPath);
		}
		Common.animation.CreateGifSucc (newPath);
	}

	public void ShareAnimationToWX (string gifFilePath, string thumbFilePath)
	{
		if (Application.platform == RuntimePlatform.IPhonePlayer) {
			_SendEmoticonContent (gifFilePath, thumbFilePath, 0, string.Empty, string.Empty);
		} else if (Application.platform == RuntimePlatform.Android) {
			InitAndroidClass ();
			jo.Call ("_SendEmoticonContent", gifFilePath, thumbFilePath, 0);
		}
	}

	/// <summary>
	/// Starts a QQ login; setupView is cleared so GetTencentOAuthSucc sends the result to the login
	/// view rather than treating it as a bind.
	/// </summary>
	public void GetQQOAuth (LoginPanelView view)
	{
		Debug.Log ("GetQQOAuth");
		loginView = view;
		setupView = null;
        //真机模式
		if (Application.platform == RuntimePlatform.IPhonePlayer) {
			_GetQQOAuth ();
		} else if (Application.platform == RuntimePlatform.Android) {
			InitAndroidClass ();
			jo.Call ("_GetQQToken");
		}
        //编辑器调试自动登录
        else if (Application.platform == RuntimePlatform.OSXEditor) {
            GetTencentOAuthSucc("0123456789ABCDEF0123456789ABCDEF,IMEI:000000000000001");
        }
	}

    /// <summary>
    /// 绑定QQ
    /// </summary>
    /// <param name="view"></param>
    public void BindingQQ(SetupPanelView view)
    {
        // A non-null setupView makes GetTencentOAuthSucc call onQQBind instead of the login view;
        // it stays set until the next GetQQOAuth call.
        setupView = view;
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            _GetQQOAuth();
        }
        else if (Application.platform == RuntimePlatform.Android)
        {
            InitAndroidClass();
            jo.Call("_GetQQToken");
        }
        else if (Application.platform == RuntimePlatform.OSXEditor)
        {
            GetTencentOAuthSucc("0123456789ABCDEF0123456789ABCDEF,MEI:000000000000002");
        }
    }

	public void GetTencentOAuthSucc (string returnMsg)
	{
		Debug.Log ("returnMsg:" + returnMsg);
		// The text is split on commas and parts 0 and 1 are stored, so "abc,xyz" gives
		// tencentOpenId "abc" and currentDeviceId "xyz"; text without a comma makes msgArr[1]
		// throw IndexOutOfRangeException, and parts after the second are ignored.
		string[] msgArr = returnMsg.Split ("," [0]);
		tencentOpenId = msgArr [0];
		currentDeviceId = msgArr [1];
        if (setupView != null)
        {
            setupView.onQQBind();
        }
        else
        {
            loginView.onQQLogin(false);
        }
	}

	public void InviteToQQ (string path)
	{
		if (Application.platform == RuntimePlatform.IPhonePlayer) {
			_SendQQMessageWithImage (path, 0, "http://share.example", "title", "desc");
		} else if (Application.platform == RuntimePlatform.Android) {
			InitAndroidClass ();
			jo.Call ("_SendQQMessageWithImage", path, 0, "http://share.example", "title", "desc");
		}
	}

	public void InviteToQZone (string path)
	{
		if (Application.platform == RuntimePlatform.IPhonePlayer) {
			_SendQQMessageWithImage (path, 1, "http://share.example", "title", "desc");
		} else if (Application.platform == RuntimePlatform.Android) {
			InitAndroidClass ();
			jo.Call ("_SendQQMessageWithImage", path, 1, "http://share.example", "title", "desc");
		}
	}

	public void ShareEmoticonToQQ (string gifFilePath, string thumbFilePath)
	{
		if (Application.platform == RuntimePlatform.IPhonePlayer) {
			_SendEmoticonQQMessage (gifFilePath, thumbFilePath, 0, string.Empty, string.Empty);
		} else if (Application.platform == RuntimePlatform.Android) {
			InitAndroidClass ();
			jo.Call ("_SendEmoticonQQMessage", gifFilePath);
		}
	}

	/// <summary>
	/// Stores the requesting view so GetContactsSucc can call it back; the editor sample is a list
	/// of name:number entries each followed by a comma.
	/// </summary>
	public void GetContacts (FriendAddPanelView view)
	{
        //真机模式
		friendView = view;
		if (Application.platform == RuntimePlatform.IPhonePlayer) {
			_GetContacts ();
		} else if (Application.platform == RuntimePlatform.Android) {
			InitAndroidClass ();
			jo.Call ("_GetContacts");
		}
        //编辑器调试模式
        else if (Application.platform == RuntimePlatform.OSXEditor)
        {
            GetContactsSucc("a:12345678912,b:14725836914,c:96385274174,d:12398745698,");
        }
	}

	public void GetContactsSucc (string contactList)
	{
		Debug.Log ("contactList:" + contactList);
		// An empty string is treated as denied contact permission and only shows an alert;
		// friendView is not called in that case.
		if (contactList == string.Empty) {
			ShowAlertMsg ("对不起，您已禁止本应用的通讯录权限，请在安全中心-捏偶中开启");
		} else {
			// this. is needed because the parameter shadows the field of the same name.
			this.contactList = contactList;
			friendView.getContacts (true);
		}
	}

	public void GetCurrentDeviceID (PhoneRegPanelView view)
	{
		phoneRegView = view;
		if (Application.platform == RuntimePlatform.IPhonePlayer) {
			_GetCurrentDeviceID ();
		} else if (Application.platform == RuntimePlatform.OSXEditor) {
			GetCurrentDeviceIDSucc ("pc-1234567890");
		} else if (Application.platform == RuntimePlatform.Android) {
			InitAndroidClass ();
			jo.Call ("_GetCurrentDeviceID");
		}
	}

	public void GetCurrentDeviceIDSucc (string currentDeviceId)
	{
		Debug.Log ("currentDeviceId:" + currentDeviceId);
		this.currentDeviceId = currentDeviceId;
		// The ID is stored even when no registration view is waiting; phoneReg runs only if
		// GetCurrentDeviceID supplied one.
		if (phoneRegView != null) {
			phoneRegView.phoneReg ();
		}
	}

	/// <summary>
	/// Unlike the other Android calls this has no platform check and returns the Java method's
	/// string result directly.
	/// </summary>
	public string GetAndroidRAM ()
	{
		InitAndroidClass ();
		return jo.Call<string> ("_GetRAMSize");
	}

	public void ShowAlertButton (IAlertView alertView, string message, string confirm, string cancel)
	{
		Debug.Log ("----------unity---ShowAlertButton--------------");
		// alertView has to be stored before the editor shortcut below, which calls
		// GetAlertButtonSucc at once as if the user had confirmed.
		this.alertView = alertView;
		if (Application.platform == RuntimePlatform.OSXEditor) {
			GetAlertButtonSucc ("succ");
		}
		if (Application.platform == RuntimePlatform.IPhonePlayer) {
			_ShowAlertButton (string.Empty, message, confirm, cancel);
		} else if (Application.platform == RuntimePlatform.Android) {
			InitAndroidClass ();
			jo.Call ("_ShowAlertButton", jo, string.Empty, message, confirm, cancel);
		}
	}

	public void GetAlertButtonSucc (string str)
	{
		Debug.Log ("---GetAlertButtonSucc----" + str);
		if (alertView != null) {
			alertView.getAlertSucc ();
		}
	}

	/// <summary>
	/// On iOS confirm and time (as text, "0" by default) are passed through; the Android call
	/// receives only the empty title and the message.
	/// </summary>
	public void ShowAlertMsg (string message, string confirm = "我知道了", float time = 0)
	{
		Debug.Log ("----------unity---ShowAlertMsg--------------" + message);
		if (Application.platform == RuntimePlatform.IPhonePlayer) {

			_ShowAlertMsg (string.Empty, message, confirm, time.ToString ());
		} else if (Application.platform == RuntimePlatform.Android) {
			InitAndroidClass ();
			jo.Call ("_ShowAlertMsg", jo, string.Empty, message);
		}
	}

	public void StopAlertMsg ()
	{
        // iOS only; elsewhere a no-op.
        if (Application.platform == RuntimePlatform.IPhonePlayer) {

            _StopAlertMsg();
        } 
	}

	public void ShowLoading ()
	{
		// Fixed loading style passed only to the iOS call; Android gets just the activity.
		int type = 1;

		if (Application.platform == RuntimePlatform.IPhonePlayer) {
			_ShowLoading (type);
		} else if (Application.platform == RuntimePlatform.Android) {
			InitAndroidClass ();
			jo.Call ("_ShowLoading", jo);
		}
	}

	public void StopLoading ()
	{
		if (Application.platform == RuntimePlatform.IPhonePlayer) {
			_StopLoading ();
		} else if (Application.platform == RuntimePlatform.Android) {
			InitAndroidClass ();
			jo.Call ("_StopLoading", jo);
		}
	}

	public void StartTom ()
	{
		// Reads tomEnable through Common.plugin rather than this instance.
		if (!Common.plugin.tomEnable) {
			return;
		}

		Debug.Log ("----------unity---START TOM--------------");
		if (Application.platform == RuntimePlatform.IPhonePlayer) {
			_StartTom ();
		} else if (Application.platform == RuntimePlatform.Android) {
			InitAndroidClass ();
			jo.Call ("_StartTom", jo);
		}
	}

	public void StopTom ()
	{
		Debug.Log ("-----------unity--STOP TOM--------------");
		if (Application.platform == RuntimePlatform.IPhonePlayer) {
			_StopTom ();
		} else if (Application.platform == RuntimePlatform.Android) {
			InitAndroidClass ();
			jo.Call ("_StopTom", jo);
		}
	}

    /// <summary>
    /// TomStartListen and TomStopListen ignore their argument and only call the matching
    /// Common.action method.
    /// </summary>
    public void TomStartListen(string str)
    {
        Debug.Log("--unity-----TomStartListen------");
        Common.action.PlayMainAvatarStartListen();
    }
    public void TomStopListen(string str)
    {
        Debug.Log("--unity------TomStopListen-----");
        Common.action.PlayMainAvatarStopListen();
    }

	/// <summary>
	/// Starts the playback sequence: recording starts, the avatar starts speaking, and IPlayTom
	/// loads and plays the audio file whose path is str; Update later ends the sequence.
	/// </summary>
	public void TomStartPlay (string str)
	{
        
        Common.plugin.mainPanel.startRecord();
		Debug.Log ("-unity----TomStartPlay-----" + str);
		Common.action.MainAvatarStartSpeak ();
		StartCoroutine (IPlayTom (str));
	}

	IEnumerator IPlayTom (string str)
	{
		WWW www = new WWW ("file://" + str);
		yield return www;
		if (www.error != null) {
			Debug.Log ("IPlayTom->error: " + www.error);
		} else {
			Debug.Log ("IPlayTom->succ: " + www.audioClip);
			// Playback starts half a second after loading.
			yield return new WaitForSeconds (0.5f);
			// An existing AudioSource is reused; a new one gets min 500 / max 501 linear rolloff,
			// which keeps volume at full for a listener within 500 units.
			tomSource = gameObject.GetComponent<AudioSource> ();
			if (tomSource == null) {
				tomSource = gameObject.AddComponent<AudioSource> ();
				tomSource.minDistance = 500;
				tomSource.maxDistance = 501;
				tomSource.volume = 1;
				tomSource.rolloffMode = AudioRolloffMode.Linear;
				tomSource.transform.position = transform.position;
			}
			tomSource.clip = www.GetAudioClip (false);
			tomSource.Play ();
			www.Dispose ();
			// Set only after Play, so Update never sees a source that has not started yet.
			tomPlaying = true;
		}
	}

	/// <summary>
	/// Stops recording half a second after playback ends.
	/// </summary>
	IEnumerator IStopRecord ()
	{
		yield return new WaitForSeconds (0.5f);
		Common.plugin.mainPanel.stopRecord ();
	}

	/// <summary>
	/// Polls once per frame for the end of playback; clearing tomPlaying first makes the end
	/// sequence run once per clip. TomStopPlay ends playback early through the same path, since a
	/// stopped source reports isPlaying false.
	/// </summary>
	void Update ()
	{
		if (tomPlaying) {
			if (!tomSource.isPlaying) {
				StartCoroutine (IStopRecord ());
				tomPlaying = false;
				Common.action.MainAvatarStopSpeak ();
				if (Application.platform == RuntimePlatform.IPhonePlayer) {
					_PlayTomEnd ();
				}
				if (Application.platform == RuntimePlatform.Android) {
					Debug.Log ("----unity -- _PlayTomEnd----");
					InitAndroidClass ();
					jo.Call ("_PlayTomEnd", jo);
				}
			}
		}
	}
    

	/// <summary>
	/// Ignores its argument; stopping a playing clip lets Update run the usual end sequence on the
	/// next frame.
	/// </summary>
	public void TomStopPlay (string str)
	{
		if (tomSource != null) {
			tomSource.Stop ();
		}
	}

	//录屏接口

	public void StartScreenRecorder ()
	{
		// iOS only; no-op elsewhere.
		if (Application.platform == RuntimePlatform.IPhonePlayer) {
			_StartRecorder ();
		}
	}

	/// <summary>
	/// Returns the native long as a double on iOS and a fixed 1024 on every other platform.
	/// </summary>
	public double GetAvailableMemory ()
	{
		if (Application.platform == RuntimePlatform.IPhonePlayer) {
			return _AvailableMemory ();
		}
		return 1024;
	}

	/// <summary>
	/// verifyIsReg marks an outstanding VerifyPhoneByReg request; VerifyPhoneSucc acts only while
	/// it is true and then clears it.
	/// </summary>
	bool verifyIsReg = false;

	public bool isNeedVerify;

	public BindPhoneView bindPhoneView;

	public void VerifyPhoneByReg (string phone, BindPhoneView view)
	{
		verifyIsReg = true;
		bindPhoneView = view;
		// When isNeedVerify is false the native check is skipped and success is reported at once
		// to the view just stored.
		if (!isNeedVerify) {
			VerifyPhoneSucc (string.Empty);
			return;
		}

		if (Application.platform == RuntimePlatform.IPhonePlayer) {
			_VerifyPhone (phone);
		} else if (Application.platform == RuntimePlatform.OSXEditor) {
			VerifyPhoneSucc (string.Empty);
		} else if (Application.platform == RuntimePlatform.Android) {
			InitAndroidClass ();
			jo.Call ("_VerifyPhoneByReg", jo, phone);
		}
	}

	/// <summary>
	/// The value argument is ignored; a callback with no pending request, or a second callback for
	/// the same request, does nothing.
	/// </summary>
	public void VerifyPhoneSucc (string value)
	{
		if (verifyIsReg) {
			verifyIsReg = false;
			bindPhoneView.verifyPhoneSucc ();
		}
	}

	public SaveShareView saveShareView;

	public void FilterImage (string path, SaveShareView _saveShareView)
	{
		// Stored so FilterImageSucc can hand the filtered path to this view.
		saveShareView = _saveShareView;
		if (Application.platform == RuntimePlatform.IPhonePlayer) {
			_FilterImage (path);
		} else if (Application.platform == RuntimePlatform.Android) {
			InitAndroidClass ();
			jo.Call ("_GPUImage", jo, path);
		}
	}

	/// <summary>
	/// Forwards the filtered image path to the view saved by the last FilterImage call.
	/// </summary>
	public void FilterImageSucc (string path)
	{
		saveShareView.filterImageSucc (path);
	}
}
