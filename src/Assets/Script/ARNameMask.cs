/*
 * On start, moves this object so it sits horizontally centred, 150 UI units below the top of the
 * screen as scaled from the UIRoot's reference height, keeping its depth from the camera; the text
 * setter writes into tf's TextMesh.
 */
using UnityEngine;

public class ARNameMask : MonoBehaviour {
	public Camera camera;
	public GameObject tf;
	
	// Use this for initialization
	void Start () {
		adjustPosition();
	}
	
	private void adjustPosition(){
		UIRoot root = (UIRoot)GameObject.FindObjectOfType(typeof(UIRoot));
		float scale = (float)Screen.height/(float)root.activeHeight;
		float y = Screen.height - scale*150f;
		Vector3 _screenPos =  camera.WorldToScreenPoint(transform.position);
		Vector2 _newScreenPos  = new Vector2( (float)(Screen.width/2), y );
		Debug.Log(_newScreenPos);
		
		Vector3 camPos = camera.ScreenToWorldPoint(new Vector3(_newScreenPos.x, _newScreenPos.y, _screenPos.z) );
		
		transform.position = camPos;
	}
	
	public string text{
		set{
			tf.GetComponent<TextMesh>().text = value;
			
		}
	}
}
