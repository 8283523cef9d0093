/*
 * Builds a card from an avatar, a background and a watermark style, then captures it as a texture.
 * Awake gets the Avatar component. SetSkinInfo applies a skin and plays an action chosen by the
 * main avatar's sex. The Change methods set layout, background colour and watermark from
 * CardConfigVO codes. DrawByCard measures the background renderer on screen with even-aligned
 * bounds. It then starts an end-of-frame capture through cardCamera and passes the result to the
 * card.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CardFactory : MonoBehaviour {
	public GameObject avatarGO;
	public Camera cardCamera; 
	
	/// <summary>
	/// 깃，角원북놔，角놔덕狼캥櫓，opencvhighgui，
	/// </summary>
    public GameObject style1;
	public GameObject style2;
	public GameObject bg;
	
	public Avatar avatar;
    void Awake () {
		avatar = avatarGO.GetComponent<Avatar>();
	}

	public void SetSkinInfo(SkinInfoVO  vo = null){
        
		
		if(vo == null){
			avatar.parseSkinInfoVO(Common.config.defaultSkinInfoVO,false);
		}else{
			avatar.parseSkinInfoVO(vo,false);
		}
		
		// The action is chosen by the main avatar's sex from Common.avatar, not by the vo applied
		// above, with type "0000".
		ActionConfigVO config = Common.action.getActionConfigVOBySexAndType(Common.avatar.mainSkinInfoVO.sex,"0000",false);
		avatar.PlayAction(config);
	}

	
	#region 
	public void ChangeBG(CardConfigVO vo){
		
		// Codes other than "1", "2" and "3" leave the layout unchanged. Style 1 narrows the
		// background in x and places the avatar lower at scale 0.38. Styles 2 and 3 place the
		// avatar at x -2.6 and x 2.6 at scale 0.32.
		switch(vo.code){
            case "1":
				bg.transform.localScale = bgStyleScale1;
				avatarGO.transform.localPosition = avatarStylePosition1;
				avatarGO.transform.localScale = avatarStyleScale1;
                break;
            case "2":
				bg.transform.localScale = bgStyleScale2;
				avatarGO.transform.localPosition = avatarStylePosition2;
				avatarGO.transform.localScale = avatarStyleScale2;
                break;
            case "3":
				bg.transform.localScale = bgStyleScale3;
				avatarGO.transform.localPosition = avatarStylePosition3;
				avatarGO.transform.localScale = avatarStyleScale3;
                break;
        }
	}
	
	public void ChangeColor(CardConfigVO vo){
		// The code is "r_g_b" in 0–255; for example, "255_128_0" gives the colour (1, 0.502, 0).
		string[] color = vo.code.Split("_"[0]);
		
		Color c = new Color(float.Parse(color[0])/255,float.Parse(color[1])/255,float.Parse(color[2])/255);
		
		bg.renderer.material.color = c;
		
	}
	
	public void ChangePic(CardConfigVO vo){
		Texture2D pic = Common.asset.Load<Texture2D>(vo.bundle,vo.code,"shuiyin",true) as Texture2D;
		
		Renderer[] r = style2.GetComponentsInChildren<Renderer>();
		foreach(Renderer rr in r){
			// The code "shuiyin_1" makes every watermark renderer transparent and leaves its
			// texture unchanged. Any other code sets opaque white and applies the loaded texture.
			if(vo.code == "shuiyin_1"){
				rr.material.color = Alpha;
			}else{
				rr.material.color = White;
				rr.material.mainTexture = pic;	
			}
		}
	}
	#endregion
	
	
	static Color White = new Color(1,1,1,1); 
	static Color Alpha = new Color(1,1,1,0); 
	static Vector3 bgStyleScale1 = new Vector3(0.6f,1,1);
	static Vector3 bgStyleScale2 = new Vector3(1,1,0.6f);
	static Vector3 bgStyleScale3 = new Vector3(1,1,0.6f);
	
	static Vector3 avatarStylePosition1 = new Vector3(0,-1.6f,0);
	static Vector3 avatarStyleScale1 = new Vector3(0.38f,0.38f,0.38f);
	static Vector3 avatarStylePosition2 = new Vector3(-2.6f,-2.6f,0);
	static Vector3 avatarStyleScale2 = new Vector3(0.32f,0.32f,0.32f);
	static Vector3 avatarStylePosition3 = new Vector3(2.6f,-2.6f,0);
	static Vector3 avatarStyleScale3 = new Vector3(0.32f,0.32f,0.32f);
	
	
	public Rect BoundsToScreenRect(Bounds bounds)
	{
		Vector3 center = cardCamera.WorldToScreenPoint(new Vector3(bounds.min.x,bounds.min.y,0));
		Vector3 size = cardCamera.WorldToScreenPoint(new Vector3(bounds.max.x,bounds.max.y,0));
		
		// Each edge is moved one pixel inward and then rounded to even numbers. With Screen.width
		// 1000, min at (600,201) and max at (400,500): reali 401 becomes 402, realj is 202, width
		// is 198, and height 297 becomes 296.
		int reali = (int)Mathf.Ceil(Screen.width-center.x)+1;
		int realj = (int)Mathf.Ceil(center.y)+1;
		
		int width = (int)Mathf.Floor(center.x-size.x)-2;
		int height = (int)Mathf.Floor(size.y-center.y)-2;
		
		if(reali%2>0) reali++;
		if(realj%2>0) realj++;
		
		if(width%2>0) width--;
		if(height%2>0) height--;
		
		// Position the rect into the Screen.
		 return new Rect(reali,realj,width,height);
	}
	
	public void DrawByCard(MoePhotoCard card){
		// The rectangle is computed now, while the capture itself waits for the end of the frame.
		StartCoroutine(IDrawByCard(cardCamera,BoundsToScreenRect(bg.renderer.bounds),card));
	}
	
	IEnumerator IDrawByCard(Camera camera,Rect rect,MoePhotoCard card) {
		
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
		
		// If card is null, the captured texture is not passed to any card.
		if(card!=null){
			card.DrawCardTexture(screenShot);
		}
		
	}
}
