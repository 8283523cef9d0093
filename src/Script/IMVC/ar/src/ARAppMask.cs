/*
 * On start, places this object 28 UI units from the left edge and 150 below the top of the screen,
 * scaled from the UIRoot's reference height, keeping its depth from the camera.
 */
using UnityEngine;

public class ARAppMask : MonoBehaviour {
	public Camera camera;
	void Start () {
		adjustPosition();
	}
	
	private void adjustPosition(){
		UIRoot root = (UIRoot)GameObject.FindObjectOfType(typeof(UIRoot));
		float scale = (float)Screen.height/(float)root.activeHeight;
		float posY = Screen.height - scale*150f;
		float posX = scale*28f;
		Vector3 _screenPos =  camera.WorldToScreenPoint(transform.position);
		Vector2 _newScreenPos  = new Vector2( posX,posY );
		Debug.Log(_newScreenPos);
		
		Vector3 camPos = camera.ScreenToWorldPoint(new Vector3(_newScreenPos.x, _newScreenPos.y, _screenPos.z) );
		
		transform.position = camPos;
	}
}
