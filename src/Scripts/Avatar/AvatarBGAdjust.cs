/*
 * Stretches a background plane's local scale in Awake so that its x extent follows the camera's
 * pixel aspect ratio.
 */
using UnityEngine;

public class AvatarBGAdjust : MonoBehaviour {
	
	public Camera camera;
	public GameObject plane;
	
	// Use this for initialization
	void Awake () {
		//른첼覩쌓3j교
		float devicePlaneHeight = (float)camera.pixelWidth / camera.pixelHeight * 1.6f * 1.5f;
		// Multiplying back by height/width cancels the aspect, so z stays 2.4; a 1920x1080 camera
		// gives x about 4.27.
		float devicePlaneWidth = devicePlaneHeight * ((float)camera.pixelHeight / camera.pixelWidth);
		
		Vector3 tmpLocalScale = plane.transform.localScale;
		
		tmpLocalScale.x = devicePlaneHeight;
		tmpLocalScale.z = devicePlaneWidth;
		
		plane.transform.localScale  = tmpLocalScale;
	}
}
