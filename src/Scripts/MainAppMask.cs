/*
 * Moves this object to a screen point offset 48 units from the left and 100 from the bottom,
 * scaled by Screen.height over the UIRoot active height. The point is converted back to world
 * space at the object's current depth, once, in Start.
 */
using UnityEngine;

public class MainAppMask : MonoBehaviour {
	
	public Camera camera;
	
	// Use this for initialization
	void Start () {
		adjustPosition();
	}

	void adjustPosition(){
		
		UIRoot root = UnityEngine.Object.FindObjectOfType<UIRoot>();
		
		//loginScene角ngui槨1384*768，親狼목맥몹짐脊틈北샙렘
		float currentScaleFormActiveHeight = (float)Screen.height/(float)root.activeHeight;
			
		// For example, Screen.height 1536 with activeHeight 768 gives a scale of 2, so the target
		// point is (96,200).
		float bottomMaskSize = currentScaleFormActiveHeight*100;
		float leftMaskSize = currentScaleFormActiveHeight*48;
		//맡貂matching눈fn
		Vector3 pos=camera.WorldToScreenPoint(this.transform.position);
		//관혤匡눈
     	Vector2 posBottomLeft = new Vector2(leftMaskSize,bottomMaskSize);
		Debug.Log(posBottomLeft);
		
		Vector3 posInWorld=camera.ScreenToWorldPoint(new Vector3(posBottomLeft.x,posBottomLeft.y,pos.z));
		
		this.transform.position = posInWorld;
	
	}
}
