/*
 * Runs the AR session: ShowAR loads the AR prefab, stops the animation cache queue and, two
 * seconds later, hides loading and sets continuous autofocus. HideAR resets the camera to the back
 * side and destroys the prefab. In between, the class saves photos taken by the AR component,
 * switches cameras, starts and stops video capture, and passes target found or lost to the view
 * given with the last ShotPhoto call.
 */
using System;
using UnityEngine;
using System.IO;
using System.Collections;

public class ARManager : MonoBehaviour {
	private GameObject ARGO;
	public SkinInfoVO CurSkinInfoVO;
	public GameObject mainLight;
	public AR ar;
	/// <summary>
	/// Set only by ShotPhoto. It may be null, and then the found, lost and shot callbacks are
	/// skipped.
	/// </summary>
	public IARView view;
	public GameObject _curTarget;
	
	private iVidCapPro vr;
	private Capture cap;
	
	private int framesRecorded;
	
	public void ShotPhoto(Rect rect, IARView _view = null){
		view = _view;
		ar.ShotPhoto(rect,new AR.ShotPhotoSucc(ShotPhotoSucc));
	}

	public void ShotPhotoSucc(Texture2D tex){
		StartCoroutine(SavePhoto(tex));
	}
	
	private IEnumerator SavePhoto(Texture2D tex){
		// The file name comes from the hash of the current time, not from a counter.
		string hash = DateTime.Now.GetHashCode().ToString();
		string fileName= hash + ".png";
		string filePath = Common.shot.shotPath+"/"+fileName;
		byte[] bytes = tex.EncodeToPNG();
		
		File.WriteAllBytes(filePath,bytes);
		
		// Checks every 0.1 seconds until the written file is visible, and only then tells the view
		// or hands the path to the plugin.
		while( !Common.shot.FileIsExists(filePath) ){
			yield return new WaitForSeconds(0.1f);
		}
		if(view != null){
			view.ShotSucc(filePath);
		}
		// The rect covers the whole texture.
		Rect rect = new Rect(0f, 0f, (float)tex.width, (float)tex.height);
		Common.plugin.SavePhotoByPathWithRect(filePath, rect);

	}

	public void ShowAR(){
		Common.animation.StopAutoCacheQueue();
		mainLight.SetActive(false);
		GameObject go = Resources.Load<GameObject>("AR/AR");
		ARGO = NGUITools.AddChild(gameObject,go);
		ar = ARGO.GetComponent<AR>();
		cap = ARGO.GetComponent<AR>().GetComponentInChildren<Capture>();
		StartCoroutine(SetFocus());


	}
	
	private IEnumerator SetFocus(){
		yield return new WaitForSeconds(2f);
		Common.plugin.StopLoading();
		Vuforia.CameraDevice.Instance.SetFocusMode(Vuforia.CameraDevice.FocusMode.FOCUS_MODE_CONTINUOUSAUTO);
		
	}

	public void ShowNameTips(bool value){
		NGUITools.SetActive(ARGO.GetComponent<AR>().nameMask, value);

	}
	
	
	public void SetNickname(string name){
		ARGO.GetComponent<AR>().nameMask.GetComponent<ARNameMask>().text = name;
	}

	public void HideAR(){
		mainLight.SetActive(true);
		if(ARGO != null){
			// Resetting to the back camera and turning the mask on before destroying means the
			// next ShowAR starts from the back camera.
			Vuforia.CameraDevice.Instance.Stop();
	       	Vuforia.CameraDevice.Instance.Deinit();
	        Vuforia.CameraDevice.Instance.Init(Vuforia.CameraDevice.CameraDirection.CAMERA_BACK);
			ARGO.GetComponent<AR>().SetMaskActive(true);
	        Vuforia.CameraDevice.Instance.Start();

			Destroy(ARGO);
			ARGO = null;
		}
	}

	public void FoundTarget(GameObject go){
		if(view != null){
			view.hideMask();
		}
		_curTarget = go;
	}
	
	public void LostTarget(){
		if(view != null){
			view.showMask();
		}
		_curTarget = null;
	}
	
	public void SwitchCamera(IARView _view){
		// The direction is read before Stop and Deinit, because the camera is then started again
		// on the opposite side.
		Vuforia.CameraDevice.CameraDirection _direction = Vuforia.CameraDevice.Instance.GetCameraDirection();
		
		Vuforia.CameraDevice.Instance.Stop();
		Vuforia.CameraDevice.Instance.Deinit();
		switch(_direction){
			case Vuforia.CameraDevice.CameraDirection.CAMERA_DEFAULT:
			// Default counts as back, so it switches to the front camera. The mask is on only for
			// the back camera.
			case Vuforia.CameraDevice.CameraDirection.CAMERA_BACK:
				_view.showSelfMask();
	        	Vuforia.CameraDevice.Instance.Init(Vuforia.CameraDevice.CameraDirection.CAMERA_FRONT);
				ARGO.GetComponent<AR>().SetMaskActive(false);
				break;
			case Vuforia.CameraDevice.CameraDirection.CAMERA_FRONT:
				Vuforia.CameraDevice.Instance.Init(Vuforia.CameraDevice.CameraDirection.CAMERA_BACK);
				ARGO.GetComponent<AR>().SetMaskActive(true);
				break;
		}
		Vuforia.CameraDevice.Instance.Start();
		Vuforia.CameraDevice.Instance.SetFocusMode(Vuforia.CameraDevice.FocusMode.FOCUS_MODE_CONTINUOUSAUTO);
	}
	
	public void startRecord(){
		// Fetched again from the current ARGO, so recording uses the capture of the latest prefab.
		cap = ARGO.GetComponent<AR>().GetComponentInChildren<Capture>();
		cap.StartCapturing();
	}
	
	public void endRecord(){
		cap.StopCapturing();
		// The alert shows as soon as capture is told to stop, not after any save finishes.
		HandleSessionComplete();
	}
	
	public void HandleSessionComplete(){
		Common.plugin.ShowAlertMsg("录像已保存到相簿中","我知道了",0f);
		Debug.Log("RecordSessionComplete");
	}
	
}
