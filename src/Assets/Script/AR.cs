/*
 * Captures a screen-sized render of the assigned camera, crops it to a given rectangle in a new
 * Texture2D and hands that texture to a callback; the two mask objects are switched on or off
 * together. ShotPhoto starts the coroutine, which waits for the end of the frame before rendering.
 */
using UnityEngine;
using System.Collections;

public class AR : MonoBehaviour {
	public delegate void ShotPhotoSucc(Texture2D tex);
	public GameObject[] targetList;
	public Camera mainCamera;
	public GameObject nameMask;
	public GameObject appMask;
	
	public void SetMaskActive(bool value){
		NGUITools.SetActive(nameMask, value);
		NGUITools.SetActive(appMask,value);

	}

	public void ShotPhoto(Rect rect, ShotPhotoSucc succ ){
		StartCoroutine( CaptureCamera( mainCamera, rect , succ) );
	}
	 
	 private IEnumerator CaptureCamera(Camera camera, Rect rect, ShotPhotoSucc succ = null ){
		yield return new WaitForEndOfFrame();
		RenderTexture rt = new RenderTexture(Screen.width, Screen.height, 24);  
		  
		// If MSAA is enabled we need to make sure to set the targetTexture's  
		// antiAliasing to match, as it is used instead.  
		if (Application.platform == RuntimePlatform.IPhonePlayer)  
		{  
			rt.antiAliasing = QualitySettings.antiAliasing;  
			rt.useMipMap = false;  
			rt.filterMode = FilterMode.Trilinear;  
		}  
		camera.targetTexture = rt;  
		camera.Render(); 
		
		RenderTexture.active = rt;  
		Texture2D screenShot = new Texture2D((int)rect.width, (int)rect.height, TextureFormat.RGB24, false); 
		// ReadPixels copies from RenderTexture.active, so rt must be made active first; rect is in
		// screen pixels.
		screenShot.ReadPixels(rect, 0, 0);  
		screenShot.Apply();
		
		camera.targetTexture = null;  
		RenderTexture.active = null;   
		Destroy(rt);

		if(succ !=null) { succ.Invoke(screenShot);}
	}

}
