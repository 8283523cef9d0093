/*
 * Places a name label centred horizontally, 100 units (scaled by UI height) above the bottom of
 * the screen, since screen y starts at the bottom. The write-only text property sets the TextMesh
 * on tf.
 */
using UnityEngine;

public class MainNameMask : MonoBehaviour {
	
	public Camera camera;
	public GameObject tf;
	
	// Use this for initialization
	void Start () {
		adjustPosition();
	}
	
	public string text{
		set{
			tf.GetComponent<TextMesh>().text = value;
		}
	}
	
	void adjustPosition(){
		
		UIRoot root = UnityEngine.Object.FindObjectOfType<UIRoot>();
		
		//loginScene角ngui槨1384*768，親狼목맥몹짐脊틈北샙렘
		float currentScaleFormActiveHeight = (float)Screen.height/(float)root.activeHeight;
			
		
		// For example, a scale of 2 on a screen 1025 wide gives the point (512,200), because
		// Screen.width/2 is integer division.
		float topMaskSize = currentScaleFormActiveHeight*100;
		
		//맡貂matching눈fn
		Vector3 pos=camera.WorldToScreenPoint(this.transform.position);
		//관혤匡눈
     	Vector2 posTop = new Vector2(Screen.width/2,topMaskSize);
		Debug.Log(posTop);
		
		Vector3 posInWorld=camera.ScreenToWorldPoint(new Vector3(posTop.x,posTop.y,pos.z));
		
		this.transform.position = posInWorld;
	
	}
}
