/*
 * Moves the object to the horizontal centre of the screen, dis UI units from the bottom (isTop) or
 * from the top, scaled to real pixels.
 */
using UnityEngine;

public class ARPanleMask : MonoBehaviour {
	public Camera camera;
	public bool isTop = false;
	public int dis = 1130;
	// Use this for initialization
	void Start () {
		adjustPosition();
	}
	
	private void adjustPosition(){
		UIRoot root = (UIRoot)GameObject.FindObjectOfType(typeof(UIRoot));
		// Converts UI units to pixels: activeHeight 1136 on a 2272-pixel screen gives scale 2, so
		// dis 1130 becomes 2260 pixels.
		float scale = (float)Screen.height/(float)root.activeHeight;
		float posY = 0f;
		if(isTop){
			posY = scale*dis;
		}else{
			posY = Screen.height - scale*dis;
		}
		// Only the depth of the current position is kept; x and y are replaced.
		Vector3 _screenPos =  camera.WorldToScreenPoint(transform.position);
		Vector2 _newScreenPos  = new Vector2( (float)(Screen.width/2), posY);
		Debug.Log(_newScreenPos);
		
		Vector3 camPos = Camera.main.ScreenToWorldPoint(new Vector3(_newScreenPos.x, _newScreenPos.y, _screenPos.z) );
		
		transform.position = camPos;
	}
}
