/*
 * Builds and drives a layered 3D character. Each body or face part is loaded from an asset bundle,
 * attached under Model, given its own material copy and colour from the config tables, and
 * recorded in modelTypeDic under its part key; ornaments are kept separately in ornamentTypeDic.
 * parseSkinInfoVO is the entry point: it copies the skin record and sends each part through
 * parseSkinInfoVOSetSkinConfigVO to ChangeModelBySkinConfigVO, which destroys the old object and
 * builds the new one. The face methods swap textures on those parts, some only briefly through
 * short coroutines. The animation methods add, play, pause, reverse or scrub clips on the parts'
 * Animation components, sharing actionSpeed, curClip, curFrame and _oldClipName so that parts
 * rebuilt later can be posed on the same frame.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/**
 * 3D avatar形象
 **/
public class Avatar : MonoBehaviour {


	/// <summary>
	/// Root that parts, items and bubbles are parented to. It must be assigned before any part is
	/// built, and it is also the search root for the whole-model play, pause, stop and scrub
	/// methods.
	/// </summary>
	public GameObject Model;

	/// <summary>
	/// Maps a part key to its live object. Keys written here include meimao, yanjing_L, yanjing_R,
	/// zui, tou, bizi, shenti_nan or shenti_nv, toufa_nan or toufa_nv, and mianju. Building either
	/// body or either hair destroys both variants first, so at most one of each pair is stored.
	/// </summary>
	public Dictionary<string,GameObject> modelTypeDic;

	/// <summary>
	/// Closed-eye textures are loaded on the first Wink and reused by every later one.
	/// </summary>
	private Texture2D biyanTex;
	private Texture2D biyanSmallTex;
	/// <summary>
	/// Copy of the left eye's material taken at the start of Wink. IWinkEnd gives it back to both
	/// eyes.
	/// </summary>
	private Material yanjingMaterial;

	/// <summary>
	/// Clip started by the last PlayAction call. Its name is used to remove the clip from each part
	/// before the next action is added.
	/// </summary>
	private AnimationClip lastActionClip;

	/// <summary>
	/// Speed given to animation states by PlayAction and ResumeAction, and negated by BackAction.
	/// PlayAction overwrites it from the action config on each call.
	/// </summary>
	private float actionSpeed = 0.8f;

	/// <summary>
	/// Name of the clip added by setAnimationClip or playAnimation. Empty means no clip is posed,
	/// so the expression methods skip re-posing the parts they rebuild.
	/// </summary>
	private string _oldClipName = string.Empty;

	/// <summary>
	/// Maps an ornament config's type to the ornament object attached for it. It is kept apart from
	/// modelTypeDic so that replacing an ornament leaves the parts alone.
	/// </summary>
	public Dictionary<string,GameObject> ornamentTypeDic; 

	private Quaternion mRotation;

	private float mX = -180f;

	private float SpeedX = 240f;

	/// <summary>
	/// Current left-hand attachment. addLeftHand destroys it before attaching another, so at most
	/// one exists.
	/// </summary>
	private GameObject zuoshou;

	/// <summary>
	/// Current right-hand attachment, managed by addRightHand in the same way.
	/// </summary>
	private GameObject youshou;

	/// <summary>
	/// Current item, managed by addItem. playAnimation also skips this object.
	/// </summary>
	private GameObject item;

	void Awake(){

		// Both dictionaries are created in Awake so they exist before any part is built or looked
		// up.
		modelTypeDic = new Dictionary<string, GameObject>();
		ornamentTypeDic = new Dictionary<string, GameObject>();

	}

	/// <summary>
	/// Reads the Animation on the tou object itself, not on its children. It throws if tou has not
	/// been built or if that object has no Animation.
	/// </summary>
	public bool ActionIsPlaying{
		get{
			
			GameObject obj = modelTypeDic["tou"];
			return obj.GetComponent<Animation>().isPlaying;
			
		}
	}

	/**
	 * 眨眼
	 **/
	public void Wink(){
		
		// Both eye parts must already be in the dictionary; the indexer throws otherwise.
		GameObject part1 = modelTypeDic["yanjing_L"];
		GameObject part2 = modelTypeDic["yanjing_R"];

		if (biyanTex == null) {
			biyanTex = Common.asset.Load<Texture2D>("action_0","yanjing_1000","yanjing",true) as Texture2D;
		}

		if(biyanSmallTex == null){
			biyanSmallTex = Common.asset.Load<Texture2D>("action_0","yanjing_2000","yanjing",true) as Texture2D;
		}

		// The left eye's current material, with its open-eye texture, mask and colour, is copied
		// before it is changed so IWinkEnd can restore the open look. The right eye later gets
		// this same copy.
		yanjingMaterial = new Material(part1.GetComponentInChildren<Renderer>().material);

		Material temp = part1.GetComponentInChildren<Renderer>().material;
		// The closed-eye texture replaces the open one. Eye styles whose config name is in
		// smallYanjingList use the small closed-eye texture instead.
		temp.mainTexture = biyanTex;

		// The current skin's yanjing entry decides which closed-eye texture to use, so a skin
		// record must have been parsed.
		SkinConfigVO skinVO = Common.config.SkinConfig["yanjing"][_skinInfoVO.yanjing];

		if(Common.config.smallYanjingList.Contains(skinVO.name)){
			temp.mainTexture = biyanSmallTex;
		}

		// The mask texture is cleared so only the closed-eye texture is applied while the wink
		// lasts.
		temp.SetTexture("_MaskTex",null);
		
		temp = part2.GetComponentInChildren<Renderer>().material;
		temp.mainTexture = biyanTex;

		if(Common.config.smallYanjingList.Contains(skinVO.name)){
			temp.mainTexture = biyanSmallTex;
		}

		temp.SetTexture("_MaskTex",null);
		
		// The open eyes are restored 0.1 seconds of game time later.
		StartCoroutine(IWinkEnd());
	}

	/// <summary>
	/// Ends a wink by giving both eyes the material saved in Wink. This also brings back the mask
	/// texture that Wink cleared.
	/// </summary>
	IEnumerator IWinkEnd(){
		
		yield return new WaitForSeconds(0.1f); 

		GameObject part1 = modelTypeDic["yanjing_L"];
		GameObject part2 = modelTypeDic["yanjing_R"];

		part1.GetComponentInChildren<Renderer>().material = yanjingMaterial;

		part2.GetComponentInChildren<Renderer>().material = yanjingMaterial;

	}

	/**
	 * 说话
	 * */
	public void Speak(){
		
		// Puts the mouth's xiao texture variant on the existing material for 0.1 s. For example,
		// if pic were 0001, the texture loaded would be zui_0001_xiao from the style's bundle.
		SkinConfigVO preVO = Common.config.SkinConfig["zui"][curSkinInfoVO.zui];
		
		string str = "xiao";
		
		Texture2D zuiTex = Common.asset.Load<Texture2D>(preVO.bundle, "zui_" + preVO.pic + "_" + str, "pic", true) as Texture2D;
		modelTypeDic["zui"].GetComponentInChildren<Renderer>().material.mainTexture = zuiTex;
		
		StartCoroutine(ISpeakEnd());
		
	}
	
	/// <summary>
	/// Looks up the zui config again instead of reusing Speak's, so the restored texture follows
	/// the skin's current mouth style.
	/// </summary>
	IEnumerator ISpeakEnd(){

		yield return new WaitForSeconds(0.1f);
		
		SkinConfigVO preVO = Common.config.SkinConfig["zui"][curSkinInfoVO.zui];
		
		Texture2D zuiTex = Common.asset.Load<Texture2D>(preVO.bundle, "zui_" + preVO.pic, "pic", true) as Texture2D;
		modelTypeDic["zui"].GetComponentInChildren<Renderer>().material.mainTexture = zuiTex;
		
	}

	/**
	 * 驱动动作
	 **/
	public void PlayAction(ActionConfigVO vo){

		// The speed is stored as a string and parsed with the current culture's number rules. Text
		// that is not a number throws before anything on the model changes.
		actionSpeed = float.Parse(vo.speed);

		bool isAdd;
		
		// The name comparison would mark a repeat of the same clip, but its result is overwritten
		// just below.
		if(lastActionClip != null){

			if(lastActionClip.name == vo.url){
				
				isAdd = false;

			}else{

				isAdd = true;
			}
			
		}else{
			isAdd = true;
		}
		
		// From here isAdd is always true. The previous clip is removed from every part and the
		// newly loaded one is added, even when the same action is repeated.
		isAdd = true;
		
		if(lastActionClip != null && isAdd){
			
			// Only parts with an Animation on the part object itself take part; parts that animate
			// only on children are skipped here and in the loop below.
			foreach (KeyValuePair<string,GameObject> pair in modelTypeDic){
				
				Animation anim = pair.Value.GetComponent<Animation>();
				
				if(anim == null){
					
					continue;
				}
				
				if(anim.GetClip(lastActionClip.name)!=null){
				
					anim.RemoveClip(lastActionClip.name);

				}
					
			}
			
		}
		
		// The action asset is a GameObject whose default Animation clip is the action.
		// obj.animation is the legacy shortcut to that Animation component.
		GameObject obj = Common.asset.Load<GameObject>(vo.bundle,vo.url,vo.sex,false) as GameObject;
		
		lastActionClip = obj.animation.clip;
		
		foreach (KeyValuePair<string,GameObject> pair in modelTypeDic){
			
			Animation anim = pair.Value.GetComponent<Animation>();
			
			if(anim == null){
				
				continue;
			}
			
		
			if(isAdd){
			
				// Every state on the part, not only the new clip, gets actionSpeed.
				anim.AddClip(lastActionClip,lastActionClip.name);
			
				foreach (AnimationState item in anim){
					
					item.speed = actionSpeed;
				}
				
			}
					
			// Play in its default mode stops the other clips on the same layer and starts this one
			// from the beginning.
			anim.Play(lastActionClip.name);
			
		}

		// Hair has its own per-style action clip. For example, with sex nan, hair model 0002 and
		// action url wave, it first tries toufa_nan_0002_wave, then falls back to
		// toufa_nan_0002_nan_daiji. If neither loads, it returns and the hair gets no action.
		Animation anim2 = modelTypeDic["toufa_" + _skinInfoVO.sex].GetComponentInChildren<Animation>();
		if(anim2){
			
			// The clip removed here is named toufa_<sex>_<action>. The clip added below takes the
			// name of whatever asset was loaded.
			if(anim2.GetClip("toufa_" + _skinInfoVO.sex + "_" + lastActionClip.name)!=null){
				
				anim2.RemoveClip("toufa_" + _skinInfoVO.sex + "_" + lastActionClip.name);
			}
			
			// Picks the hair field that matches the skin's sex to find the current hair style.
			string value = string.Empty;
			
			if(_skinInfoVO.sex == "nan"){
				value = _skinInfoVO.toufa_nan;
			}else{
				value = _skinInfoVO.toufa_nv;
			}
			
			SkinConfigVO skinVO = Common.config.SkinConfig["toufa_" + _skinInfoVO.sex][value];
			
			GameObject clip = Common.asset.Load<GameObject>(skinVO.bundle,"toufa_" + vo.sex + "_" + skinVO.model + "_" + vo.url, "model", true) as GameObject;
			if(clip == null){
				clip = Common.asset.Load<GameObject>(skinVO.bundle,"toufa_" + vo.sex + "_" + skinVO.model + "_" + vo.sex + "_daiji", "model", true) as GameObject;
			}
			if(clip == null) { 
				return;
			}
			AnimationClip item = clip.animation.clip;
			
			anim2.AddClip(item,item.name);
			
			// The hair's states share the body's action speed, so the hair stays in step with the
			// body.
			foreach (AnimationState ispeed in anim2){
				
				ispeed.speed = actionSpeed;
			}
			
			anim2.Play(item.name);
			
		}

	}

	/// <summary>
	/// Reads only the first state of the first part that has an Animation, in dictionary
	/// enumeration order, because of the two breaks. That order is not specified, so which part is
	/// read is not fixed. It returns 0 if no part has an Animation.
	/// </summary>
	public float actionTime{
		get{

			float re = 0f;

			foreach (KeyValuePair<string,GameObject> pair in modelTypeDic){
				
				Animation anim = pair.Value.GetComponent<Animation>();
				
				if(anim == null){
					
					continue;
				}
				
				foreach (AnimationState item in anim){
					
					re = item.time;
					break;
				}
				
				break;
			}

			return re;


		}
	}

	/**
	 * 恢复动作
	 **/
	public void ResumeAction(){
		
		// Resumes by restoring actionSpeed on every state. It pairs with PauseAction, which sets
		// speeds to 0 and leaves times unchanged.
		foreach (KeyValuePair<string,GameObject> pair in modelTypeDic){
			
			Animation anim = pair.Value.GetComponent<Animation>();
			
			if(anim == null){
				
				continue;
			}
			
			foreach (AnimationState item in anim){
				
				item.speed = actionSpeed;
			}
			
		}
		
	}

	/// <summary>
	/// Freezes every part's states at their current time by setting their speed to 0.
	/// </summary>
	public void PauseAction(){

		foreach (KeyValuePair<string,GameObject> pair in modelTypeDic){
			
			Animation anim = pair.Value.GetComponent<Animation>();
			
			if(anim == null){
				
				continue;
			}
			
			foreach (AnimationState item in anim){
				
				item.speed = 0;
			}
			
			
		}
	}

	/**
	 * 返回动作
	 **/
	public void BackAction(){

		// A negative speed plays every state backwards from where it is. For example, with
		// actionSpeed 0.8 the states run at -0.8.
		foreach (KeyValuePair<string,GameObject> pair in modelTypeDic){
			
			Animation anim = pair.Value.GetComponent<Animation>();
			
			if(anim == null){
				
				continue;
			}
			
			foreach (AnimationState item in anim){
				
				item.speed = - actionSpeed;
			}
			
			
		}

	}

	//设置组件表情

	public void setExpressionEye(string part,ExpressionConfigVO vo = null){
		// With a config, the part's material is replaced by a copy of Material/0001 carrying
		// yanjing_teshu_<url>; no mask texture or eye colour is set. With null, the regular eye
		// material is rebuilt from the current skin, with its mask and eye colour.
		if(vo != null){
			
			Texture2D tex = Common.asset.Load<Texture2D>(vo.bundle, "yanjing_teshu_" + vo.url, "yanjing", true) as Texture2D;
			
			Material mat = Resources.Load<Material>("Material/0001");
			
			// Instantiate gives this part its own material, so changing its texture does not
			// change the asset loaded from Resources.
			Material newMat = Instantiate(mat) as Material;
			
			newMat.mainTexture = tex;
			
			modelTypeDic[part].GetComponentInChildren<Renderer>().material = newMat;
			
		}else{
			
			string element = "yanjing";
			
			SkinConfigVO skinVO = Common.config.SkinConfig["yanjing"][curSkinInfoVO.yanjing];
			
			Texture2D tex = Common.asset.Load<Texture2D>(skinVO.bundle, "yanjing_"+skinVO.pic, "pic", true) as Texture2D;
			
			Material mat = Resources.Load<Material>("Material/" + skinVO.material);
			
			Material newMat = Instantiate(mat) as Material;
			
			Texture2D tex2 = Common.asset.Load<Texture2D>(skinVO.bundle,element + "_" + skinVO.pic + "_mengban", "pic", true) as Texture2D;
			
			newMat.mainTexture = tex;
			
			newMat.SetTexture("_MaskTex", tex2);
			
			modelTypeDic[part].GetComponentInChildren<Renderer>().material = newMat;
			
			// Eyes are kept from casting shadows, as when they are first built.
			modelTypeDic[part].GetComponentInChildren<Renderer>().castShadows = false;
			
			// The eye colour comes from the skin's yanjing_color entry, the same colour used when
			// the eyes are first built.
			SkinColorConfigVO vo2 = Common.config.SkinColorConfig["yanjing_color"][_skinInfoVO.yanjing_color];
			
			Color color = SkinColorConfigVO.getColorByVO(vo2);
			
			modelTypeDic[part].GetComponentInChildren<Renderer>().material.color = color;
			
		}
	}

	public void setExpressionZui(ExpressionConfigVO vo = null){
		
		// A special mouth texture is put onto the existing material. Null brings back zui_<pic>
		// for the current mouth style.
		if(vo != null){
			
			Texture2D tex = Common.asset.Load<Texture2D>(vo.bundle, "zui_teshu_" + vo.url, "zui", true) as Texture2D;
			
			modelTypeDic["zui"].GetComponentInChildren<Renderer>().material.mainTexture = tex;
			
		}else{

			SkinConfigVO skinVO = Common.config.SkinConfig["zui"][curSkinInfoVO.zui];
			
			Texture2D tex = Common.asset.Load<Texture2D>(skinVO.bundle, "zui_" + skinVO.pic,"pic", true) as Texture2D;
			
			modelTypeDic["zui"].GetComponentInChildren<Renderer>().material.mainTexture = tex;
			
		}
		
	}
	
	public void setExpressionMeimao(ExpressionConfigVO vo = null){
		
		// Same pattern for the eyebrows: a meimao_teshu_<url> texture, or meimao_<pic> from the
		// current skin when vo is null.
		if(vo != null){
			
			Texture2D tex = Common.asset.Load<Texture2D>(vo.bundle, "meimao_teshu_" + vo.url, "meimao", true) as Texture2D;
			
			modelTypeDic["meimao"].GetComponentInChildren<Renderer>().material.mainTexture = tex;
			
		}else{

			SkinConfigVO skinVO = Common.config.SkinConfig["meimao"][curSkinInfoVO.meimao];

			Texture2D tex = Common.asset.Load<Texture2D>(skinVO.bundle, "meimao_" + skinVO.pic,"pic", true) as Texture2D;
			
			modelTypeDic["meimao"].GetComponentInChildren<Renderer>().material.mainTexture = tex;
			
		}
		
	}

	public void setExpressionMianju(ExpressionConfigVO vo = null){
		
		// Showing a mask hides the renderers of both eyes, the eyebrows and the mouth. The mask
		// object is created on the first call and reused on later calls, which only change its
		// texture.
		if(vo != null){
			
			setPartActive("yanjing_R", false);

			setPartActive("yanjing_L", false);
			
			setPartActive("meimao", false);
			
			setPartActive("zui", false);
			
			GameObject mianjuPrefb = null;

			if(!modelTypeDic.ContainsKey("mianju")){
			
				// The mask model always comes from the same bundle and prefab; only its texture
				// depends on the config.
				GameObject obj = Common.asset.Load<GameObject>("expression_1", "shi_mianju_0000", "model", true) as GameObject;
				
				mianjuPrefb = NGUITools.AddChild(Model,obj);
				
				
				modelTypeDic["mianju"] = mianjuPrefb;

			}else{


				mianjuPrefb = modelTypeDic["mianju"];

			}

			Texture2D tex = Common.asset.Load<Texture2D>(vo.bundle, "shi_mianju_" + vo.url, "mianju", true) as Texture2D;

			mianjuPrefb.GetComponentInChildren<Renderer>().material.mainTexture = tex;

			// With no clip posed there is nothing to match. Otherwise the mask's animations get
			// curClip frozen at curFrame, so it lines up with the rest of the posed model.
			if(_oldClipName == string.Empty){
				return;
			}
			
			Animation[] anims = mianjuPrefb.GetComponentsInChildren<Animation>();
			
			foreach (Animation anim in anims){
				
				anim.animation.AddClip(curClip,curClip.name);
				
				anim.Play(curClip.name);
				
				foreach (AnimationState item in anim){
					
					item.speed = 0;
					
					// Converts frames to seconds as frame times length over frameRate. For
					// example, curFrame 15 on a 2 s clip at 30 fps gives 15*2/30 = 1 s.
					item.time = curFrame * curClip.length/curClip.frameRate;
					
				}
				
			}
			
		}else{

			// Removing the mask only happens if one exists. The face renderers are turned back on,
			// and the mask object is destroyed and dropped from the dictionary.
			if(modelTypeDic.ContainsKey("mianju")){

				setPartActive("yanjing_R", true);
				
				setPartActive("yanjing_L", true);
				
				setPartActive("meimao", true);
				
				setPartActive("zui", true);

				Destroy(modelTypeDic["mianju"]);
				
				modelTypeDic.Remove("mianju");
				
			}

		}
		
	}

	//设置身体是否是绝对肤色
	public void setExpressionShenti(ExpressionConfigVO vo = null){
		
		if(vo != null){
			
			// vo.url is split on underscores: the first piece selects the body table and the
			// second the style. For example, nan_0005 looks up SkinConfig["shenti_nan"]["0005"].
			string []arrs = vo.url.Split("_"[0]);
			
			SkinConfigVO skinVO = Common.config.SkinConfig["shenti_" + arrs[0]][arrs[1]];
			
			// Both body variants are destroyed before the new body is built, so only one body is
			// stored at a time.
			if(modelTypeDic.ContainsKey("shenti_nan")){
				Destroy(modelTypeDic["shenti_nan"]);
				
				modelTypeDic.Remove("shenti_nan");
			}
			if(modelTypeDic.ContainsKey("shenti_nv")){
				Destroy(modelTypeDic["shenti_nv"]);
				
				modelTypeDic.Remove("shenti_nv");
			}
			
			GameObject obj = Common.asset.Load<GameObject>(skinVO.bundle,skinVO.type + "_" + skinVO.model, "model", true) as GameObject;

			Material mat = Resources.Load<Material>("Material/" + skinVO.material);

			// Two materials are prepared. The config's material with the body texture goes on the
			// <type>_<model> mesh. A Material/0000 copy with <type>_0000 from bundle <type>_1 goes
			// on the <type>_0000 mesh, which later takes the body colour.
			Material mat2 = Resources.Load<Material>("Material/0000");
			
			Material newMat = Instantiate(mat) as Material;

			Material newMat2 = Instantiate(mat2) as Material;

			Texture2D tex = Common.asset.Load<Texture2D>(skinVO.bundle,skinVO.type + "_" + skinVO.pic, "pic", true) as Texture2D;

			newMat.mainTexture = tex;

			// _TransMap is given the same texture as the main texture.
			newMat.SetTexture("_TransMap", tex);

			Texture2D tex2 = Common.asset.Load<Texture2D>(skinVO.type + "_1",skinVO.type + "_0000", "pic", true) as Texture2D;

			newMat2.mainTexture = tex2;
			
			newMat2.SetTexture("_TransMap", tex2);



			GameObject preVO = NGUITools.AddChild(Model,obj);

			// With colliders enabled, the body gets a fixed box centred 6 units up.
			if(_isCollider){
				
				BoxCollider collider = preVO.AddComponent<BoxCollider>();
				
				collider.size = new Vector3(3,3.5F,3);
				
				collider.center = new Vector3(0,6,0);
			}

			// The body prefab must contain children named <type>_0000 and <type>_<model>. Find
			// returns null otherwise, and .gameObject then throws.
			GameObject childObj = preVO.transform.Find(skinVO.type + "_0000").gameObject;

			SkinnedMeshRenderer renderer = childObj.GetComponentInChildren<SkinnedMeshRenderer>();
			renderer.material = newMat2;

			GameObject childObj2 = preVO.transform.Find(skinVO.type + "_" + skinVO.model).gameObject;

			SkinnedMeshRenderer renderer2 = childObj2.GetComponentInChildren<SkinnedMeshRenderer>();

			renderer2.material = newMat;


			// Stored under skinVO.type, which must equal shenti_<arrs[0]> for the re-posing lookup
			// below to find it.
			modelTypeDic[skinVO.type] = preVO;

			SkinColorConfigVO vo2 = Common.config.SkinColorConfig["shenti_color"][_skinInfoVO.shenti_color];
		
			Color color = SkinColorConfigVO.getColorByVO(vo2);

			renderer.material.color = color;


			// Hair and ornaments attached to bones of the destroyed body went with it, so they are
			// rebuilt on the new body. The hair style is read through reflection from the field
			// toufa_<sex>.
			SkinConfigVO skinVO3 = Common.config.SkinConfig["toufa_" + curSkinInfoVO.sex][typeof(SkinInfoVO).GetField("toufa_" + curSkinInfoVO.sex).GetValue(curSkinInfoVO) as string];

			ChangeModelBySkinConfigVO(skinVO3);

			// Both an empty string and the literal text null mean no ornament.
			if(_skinInfoVO.glass != string.Empty && _skinInfoVO.glass != "null"){
			
				SkinOrnamentConfigVO vo3 = Common.config.SkinOrnamentConfig["glass"][_skinInfoVO.glass];
				
				ChangeOrnamentBySkinOrnamentConfigVO(vo3);
			
			}

			if(_skinInfoVO.huzi != string.Empty  && _skinInfoVO.huzi != "null"){
			
				SkinOrnamentConfigVO vo4 = Common.config.SkinOrnamentConfig["huzi"][_skinInfoVO.huzi];
				
				ChangeOrnamentBySkinOrnamentConfigVO(vo4);
			
			}
			
			// With no clip posed, the new body keeps its default pose. Otherwise it is frozen on
			// curClip at curFrame like the rest of the model.
			if(_oldClipName == string.Empty){
				return;
			}
			
			GameObject childObjTemp = modelTypeDic["shenti_" + arrs[0]];
			
			Animation[] anims = childObjTemp.GetComponentsInChildren<Animation>();
			
			foreach (Animation anim in anims){
				
				anim.animation.AddClip(curClip,curClip.name);
				
				anim.Play(curClip.name);
				
				foreach (AnimationState item in anim){
					
					item.speed = 0;
					
					item.time = curFrame * curClip.length/curClip.frameRate;
					
				}
				
			}

			
		}else{

			// Without a config, the regular body for the current sex is rebuilt from the skin
			// record and, if a clip is set, posed on the current frame.
			if(curSkinInfoVO.sex == "nan"){
				parseSkinInfoVOSetSkinConfigVO(curSkinInfoVO,"shenti_nan");
				
				if(_oldClipName == string.Empty){
					return;
				}
				
				GameObject childObjTemp = modelTypeDic["shenti_" + "nan"];
				
				Animation[] anims = childObjTemp.GetComponentsInChildren<Animation>();
				
				foreach (Animation anim in anims){
					
					anim.animation.AddClip(curClip,curClip.name);
					
					anim.Play(curClip.name);
					
					foreach (AnimationState item in anim){
						
						item.speed = 0;
						
						item.time = curFrame * curClip.length/curClip.frameRate;
						
					}
					
				}


				
			}else{
				parseSkinInfoVOSetSkinConfigVO(curSkinInfoVO,"shenti_nv");
				
				if(_oldClipName == string.Empty){
					return;
				}
				
				GameObject childObjTemp = modelTypeDic["shenti_" + "nv"];
				
				Animation[] anims = childObjTemp.GetComponentsInChildren<Animation>();
				
				foreach (Animation anim in anims){
					
					anim.animation.AddClip(curClip,curClip.name);
					
					anim.Play(curClip.name);
					
					foreach (AnimationState item in anim){
						
						item.speed = 0;
						
						item.time = curFrame * curClip.length/curClip.frameRate;
						
					}
					
				}

			}

		}
		
	}

	/// <summary>
	/// Maps the direction to a texture suffix: up to u, down to d, left to l, right to r. Center
	/// uses the plain textures. Any other value leaves the suffix empty, so the names become
	/// yanjing_&lt;pic&gt;_ and yanjing_&lt;pic&gt;__mengban.
	/// </summary>
	public void setEyeDirection(string part,string direction){

		SkinConfigVO vo = Common.config.SkinConfig["yanjing"][curSkinInfoVO.yanjing];
		
		string suffix = string.Empty;
		
		switch (direction)
		{
			case "center":
			suffix = "center";
				break;
			
			case "up":
			suffix = "u";
				break;
			
			case "down":
				suffix = "d";
				break;
			
			case "left":
			suffix = "l";
				break;
			
			case "right":
			suffix = "r";
				break;
		}
		
	
		
		Texture2D tex;
		Texture2D tex2;
		
		if(suffix != "center"){

			tex = Common.asset.Load<Texture2D>(vo.bundle, "yanjing_"+vo.pic + "_" + suffix,"pic", true) as Texture2D;

			tex2 = Common.asset.Load<Texture2D>(vo.bundle, "yanjing_"+vo.pic + "_" + suffix + "_mengban", "pic", true) as Texture2D;
			
		}else{

			tex = Common.asset.Load<Texture2D>(vo.bundle, "yanjing_"+vo.pic,"pic", true) as Texture2D;

			tex2 = Common.asset.Load<Texture2D>(vo.bundle, "yanjing_"+vo.pic + "_mengban", "pic", true) as Texture2D;
			
		}

		// Texture, mask, shadow and colour are set on the existing material of the given eye part,
		// so only that eye changes.
		modelTypeDic[part].GetComponentInChildren<Renderer>().material.mainTexture = tex;

		modelTypeDic[part].GetComponentInChildren<Renderer>().material.SetTexture("_MaskTex",tex2);

		modelTypeDic[part].GetComponentInChildren<Renderer>().castShadows = false;

		// The eye colour is reapplied from the skin record each time the look direction changes.
		SkinColorConfigVO vo2 = Common.config.SkinColorConfig["yanjing_color"][_skinInfoVO.yanjing_color];
		
		Color color = SkinColorConfigVO.getColorByVO(vo2);
		
		modelTypeDic[part].GetComponentInChildren<Renderer>().material.color = color;
		
	}
	
	/// <summary>
	/// For the mouth, up picks the xiao texture, down picks ku, and center picks the plain one.
	/// </summary>
	public void setZuiDirection(string direction){
		
		SkinConfigVO vo = Common.config.SkinConfig["zui"][curSkinInfoVO.zui];
		
		string suffix = string.Empty;
		
		switch (direction)
		{
			case "center":
				suffix = "center";
				break;
			
			case "up":
				suffix = "xiao";
				break;
			
			case "down":
				suffix = "ku";
				break;
		}

		Texture2D tex;
		
		if(suffix != "center"){

			tex = Common.asset.Load<Texture2D>(vo.bundle, "zui_"+vo.pic + "_" + suffix, "pic",true) as Texture2D;
			
		}else{

			tex = Common.asset.Load<Texture2D>(vo.bundle, "zui_"+vo.pic, "pic",true) as Texture2D;

		}

		modelTypeDic["zui"].GetComponentInChildren<Renderer>().material.mainTexture = tex;

	}

	/// <summary>
	/// For the eyebrows, up picks the nu texture, down picks ku, and center picks the plain one.
	/// </summary>
	public void setMeimaoDirection(string direction){

		SkinConfigVO vo = Common.config.SkinConfig["meimao"][curSkinInfoVO.meimao];
		
		string suffix = string.Empty;
		
		switch (direction)
		{
			case "center":
				suffix = "center";
				break;

			case "up":
				suffix = "nu";
				break;
			
			case "down":
				suffix = "ku";
				break;
		}
		
		
		Texture2D tex;
		
		if(suffix != "center"){

			tex = Common.asset.Load<Texture2D>(vo.bundle, "meimao_"+vo.pic+ "_" + suffix,"pic", true) as Texture2D;
			
		}else{

			tex = Common.asset.Load<Texture2D>(vo.bundle, "meimao_"+vo.pic,"pic", true) as Texture2D;

		}

		modelTypeDic["meimao"].GetComponentInChildren<Renderer>().material.mainTexture = tex;
		
	}

	/// <summary>
	/// Only the first renderer found in the part is toggled; the object and its animations stay
	/// active. Unknown part keys are ignored.
	/// </summary>
	public void setPartActive(string part,bool active){
		if(modelTypeDic.ContainsKey(part)){
			modelTypeDic[part].GetComponentInChildren<Renderer>().enabled = active;
		}
	}

	/// <summary>
	/// Writes the ornament name into the SkinInfoVO field named vo.type through reflection, so a
	/// public field with that name must exist. Any existing ornament of that type is then removed.
	/// An empty name stops after the removal.
	/// </summary>
	public void ChangeOrnamentBySkinOrnamentConfigVO(SkinOrnamentConfigVO vo){
		
		string element = vo.type;
		
		typeof(SkinInfoVO).GetField(element).SetValue(_skinInfoVO,vo.name);
		
		if(ornamentTypeDic.ContainsKey(element)){
			if(ornamentTypeDic[element] != null){
				Destroy(ornamentTypeDic[element]);
				
			}
			
			ornamentTypeDic.Remove(element);
		}

		if(vo.name == string.Empty){
			return;
		}
		
		GameObject obj;
		// Ornaments for shenti attach to whichever body exists. Others attach to <body>_<sex>; for
		// example, body toufa with sex nv uses toufa_nv.
		if(vo.body == "shenti"){
			if(modelTypeDic.ContainsKey("shenti_nan")){
				obj = modelTypeDic["shenti_nan"];
			}else{
				obj = modelTypeDic["shenti_nv"];
			}
		}else{
			obj = modelTypeDic[vo.body + "_" + _skinInfoVO.sex];
		}
		

		// The indexer above already throws for a missing key, so this log only fires for an entry
		// that is present but null or destroyed.
		if(obj == null) Debug.Log("miss: body -> " + vo.body + "_" + _skinInfoVO.sex);

		// avatarPartDic maps a part id to a bone path under the body. The ornament is parented to
		// that bone so it follows the animation.
		AvatarPartVO avatarPartVO = Common.config.avatarPartDic[vo.part];

		GameObject crossObj = obj.transform.Find(avatarPartVO.path).gameObject;

		GameObject preVO = Common.asset.Load<GameObject>(vo.bundle,element + "_" + vo.model, "model", true) as GameObject;

		Material mat = Resources.Load<Material>("Material/" + vo.material);
		
		Material newMat = Instantiate(mat) as Material;
		
		Texture2D tex = Common.asset.Load<Texture2D>(vo.bundle,element + "_" + vo.pic, "pic", true) as Texture2D;


		
		GameObject objTemp = NGUITools.AddChild(crossObj,preVO);

		Renderer renderer = objTemp.GetComponentInChildren<Renderer>();

		renderer.castShadows = false;
		
		newMat.mainTexture = tex;

		// Material 0000 also gets the texture in _TransMap; other materials only get the main
		// texture.
		if(vo.material == "0000"){
			newMat.SetTexture("_TransMap",tex);
		}
		
		renderer.material = newMat;

		
		ornamentTypeDic[element] = objTemp;
	}

	/// <summary>
	/// Records the colour name on the skin through reflection, then recolours only the objects for
	/// that colour type. Hair gets its main colour and _SpecColor; shenti_color tints the head, the
	/// nose if present, and the body's _0000 mesh; yanjing_color tints both eyes. Other types only
	/// update the record.
	/// </summary>
	public void ChangeColorBySkinColorConfigVO(SkinColorConfigVO vo){
		string element = vo.type;
		
		typeof(SkinInfoVO).GetField(element).SetValue(_skinInfoVO,vo.name);

		GameObject preVO = null;

		Color color = SkinColorConfigVO.getColorByVO(vo);

		Color color2 = SkinColorConfigVO.getColor2ByVO(vo);
		
		if(element == "toufa_color"){

			string model = string.Empty;
			
			if(_skinInfoVO.sex == "nan"){
				
				model = Common.config.SkinConfig["toufa_nan"][_skinInfoVO.toufa_nan].model;
				
			}else{

				model = Common.config.SkinConfig["toufa_nv"][_skinInfoVO.toufa_nv].model;

			}



			preVO = modelTypeDic["toufa_" + _skinInfoVO.sex].transform.Find("toufa_" + _skinInfoVO.sex + "_" + model).gameObject;

			preVO.GetComponentInChildren<Renderer>().material.color = color;
			preVO.GetComponentInChildren<Renderer>().material.SetColor("_SpecColor",color2);
		}

		if(element == "shenti_color"){

			preVO = modelTypeDic["tou"];
			
			preVO.GetComponentInChildren<Renderer>().material.color = color;

			if (modelTypeDic.ContainsKey("bizi")){
				preVO = modelTypeDic["bizi"];
				
				preVO.GetComponentInChildren<Renderer>().material.color = color;
			}

			preVO = modelTypeDic["shenti_" + _skinInfoVO.sex].transform.Find("shenti_" + _skinInfoVO.sex + "_0000").gameObject;

			preVO.GetComponentInChildren<Renderer>().material.color = color;
		}

		if(element == "yanjing_color"){

			preVO = modelTypeDic["yanjing_R"];
			
			preVO.GetComponentInChildren<Renderer>().material.color = color;

			preVO = modelTypeDic["yanjing_L"];
			
			preVO.GetComponentInChildren<Renderer>().material.color = color;
		}

	}

	/// <summary>
	/// Setting this swaps the record without rebuilding anything; parseSkinInfoVO is what rebuilds
	/// the model.
	/// </summary>
	public SkinInfoVO curSkinInfoVO{
		get{
			return _skinInfoVO;
		}
		set{
			
			_skinInfoVO = value;
			
		}
	}


	/// <summary>
	/// Does nothing until a skin has been parsed. It then rebuilds every part with the new sex.
	/// Because the default argument is used, _isCollider goes back to false.
	/// </summary>
	public void changeSex(string sex){
		
		if(_skinInfoVO == null){
			return;
		}
		
		_skinInfoVO.sex = sex;
		
		parseSkinInfoVO(_skinInfoVO);
		
	}

	private SkinInfoVO _skinInfoVO;
	private bool _isCollider;
	public void parseSkinInfoVO(SkinInfoVO vo = null,bool isCollider = false){

		_isCollider = isCollider;

		// Null hides every part and forgets the skin and the posed clip, but leaves the objects in
		// the dictionary.
		if(vo == null){

			_skinInfoVO = null;

			_oldClipName = string.Empty;

			foreach (KeyValuePair<string,GameObject> pair in modelTypeDic){

				NGUITools.SetActive(pair.Value,false);
			}

			return;


		}

		// Reflection writes during the rebuild go to this new record, not to the caller's vo.
		_skinInfoVO = new SkinInfoVO();
		_skinInfoVO.parseByVO(vo);

		// Order matters. Face parts come first. The body must come before the hair, because hair
		// is parented to a body bone; building the body also rebuilds the hair and ornaments. tou
		// and bizi come last and take the body colour.
		parseSkinInfoVOSetSkinConfigVO(vo,"meimao");
		parseSkinInfoVOSetSkinConfigVO(vo,"yanjing");
		parseSkinInfoVOSetSkinConfigVO(vo,"zui");
		if (vo.sex == "nan"){
			
			parseSkinInfoVOSetSkinConfigVO(vo,"shenti_nan");

			parseSkinInfoVOSetSkinConfigVO(vo,"toufa_nan");
			
		}else{
			
			parseSkinInfoVOSetSkinConfigVO(vo,"shenti_nv");

			parseSkinInfoVOSetSkinConfigVO(vo,"toufa_nv");
			
		}
		parseSkinInfoVOSetSkinConfigVO(vo,"tou");
		parseSkinInfoVOSetSkinConfigVO(vo,"bizi");

	}

	/// <summary>
	/// Reads the field named element from vo through reflection; the literal text null leaves that
	/// part as it is. An unknown value becomes a placeholder with an empty name, which
	/// ChangeModelBySkinConfigVO treats as removing the part, and the skin id is logged.
	/// </summary>
	public void parseSkinInfoVOSetSkinConfigVO(SkinInfoVO vo,string element){
		Dictionary<string,SkinConfigVO> tempDic = Common.config.SkinConfig[element];

		string value = typeof(SkinInfoVO).GetField(element).GetValue(vo) as string;

		if(value == "null"){
			return;
		}
		
		SkinConfigVO tempVO = null;


		if(!Common.config.SkinConfig[element].ContainsKey(value)){
			tempVO = new SkinConfigVO();

			tempVO.type = element;

			tempVO.name = string.Empty;

			Debug.Log("ERROR: " + element + ":" + vo.id);
		}else{
			tempVO = Common.config.SkinConfig[element][value];
		}
		
		
		ChangeModelBySkinConfigVO(tempVO);

	}

	/**
	 * 设置皮肤部份驱动的动作
	 **/
	public void setAnimationClip(AnimationClip clip,int frame){

		// Poses every Animation under Model, including hands, items and bubbles, on one frame of
		// clip at speed 0. curClip and curFrame are kept so parts built later can be posed the
		// same way.
		curClip = clip;

		curFrame = frame;

		Animation[] anims = Model.GetComponentsInChildren<Animation>();


		foreach (Animation anim in anims){

			// Only the clip this class added last is removed; any other clips stay on the
			// component.
			if(_oldClipName != string.Empty && anim.animation.GetClip(_oldClipName)!= null){
				//先移除已有动作
				anim.animation.RemoveClip(_oldClipName);
				
				
			}

			anim.animation.AddClip(clip,clip.name);

			anim.Play(clip.name);

			foreach (AnimationState item in anim){

				item.speed = 0;

				// For example, frame 30 of a 1.5 s clip at 30 fps gives 30*1.5/30 = 1.5 s.
				item.time = frame * clip.length/clip.frameRate;

			}

		}



		_oldClipName = clip.name;

	}


	/// <summary>
	/// Writes vo.name into the skin field named vo.type, destroys the part stored under that key,
	/// and stops if the name is empty. Otherwise it builds the part in a branch for its kind: body,
	/// eyes, hair, mouth, eyebrows or any other part. Finally tou and bizi take the body colour.
	/// </summary>
	public void ChangeModelBySkinConfigVO(SkinConfigVO vo){

		string element = vo.type;
		
		typeof(SkinInfoVO).GetField(element).SetValue(_skinInfoVO,vo.name);

		if(modelTypeDic.ContainsKey(element)){
		
			Destroy(modelTypeDic[element]);

			modelTypeDic.Remove(element);
		}

		if(vo.name == string.Empty){
			return;
		}

		if(element == "shenti_nan" || element == "shenti_nv"){
			if(modelTypeDic.ContainsKey("shenti_nan")){
				Destroy(modelTypeDic["shenti_nan"]);
				
				modelTypeDic.Remove("shenti_nan");
			}
			if(modelTypeDic.ContainsKey("shenti_nv")){
				Destroy(modelTypeDic["shenti_nv"]);
				
				modelTypeDic.Remove("shenti_nv");
			}
			GameObject obj = Common.asset.Load<GameObject>(vo.bundle,element + "_" + vo.model, "model", true) as GameObject;

			Material mat = Resources.Load<Material>("Material/" + vo.material);

			Material mat2 = Resources.Load<Material>("Material/0000");
			
			Material newMat = Instantiate(mat) as Material;
			
			Material newMat2 = Instantiate(mat2) as Material;
			
			Texture2D tex = Common.asset.Load<Texture2D>(vo.bundle,element + "_" + vo.pic, "pic", true) as Texture2D;
			
			newMat.mainTexture = tex;
			
			newMat.SetTexture("_TransMap", tex);
			
			// The base body mesh texture is always <element>_0000 from bundle <element>_0,
			// whatever style is chosen.
			Texture2D tex2 = Common.asset.Load<Texture2D>(element + "_0",element + "_0000", "pic", true) as Texture2D;

			newMat2.mainTexture = tex2;
			
			newMat2.SetTexture("_TransMap", tex2);


			
			GameObject preVO = NGUITools.AddChild(Model,obj);

			// With colliders enabled, a fixed box is added centred 6 units up.
			if(_isCollider){
				
				BoxCollider collider = preVO.AddComponent<BoxCollider>();
				
				collider.size = new Vector3(3,3.5F,3);
				
				collider.center = new Vector3(0,6,0);
			}
			
			GameObject childObj = preVO.transform.Find(element + "_0000").gameObject;
			
			SkinnedMeshRenderer renderer = childObj.GetComponentInChildren<SkinnedMeshRenderer>();
			renderer.material = newMat2;
			
			GameObject childObj2 = preVO.transform.Find(element + "_" + vo.model).gameObject;
			
			SkinnedMeshRenderer renderer2 = childObj2.GetComponentInChildren<SkinnedMeshRenderer>();
			
			renderer2.material = newMat;
			
			
			modelTypeDic[element] = preVO;

			SkinColorConfigVO vo2 = Common.config.SkinColorConfig["shenti_color"][_skinInfoVO.shenti_color];
			
			Color color = SkinColorConfigVO.getColorByVO(vo2);
			
			renderer.material.color = color;


			// This recursive call goes through the hair branch, which reattaches the hair to the
			// new body.
			SkinConfigVO skinVO3 = Common.config.SkinConfig["toufa_" + curSkinInfoVO.sex][typeof(SkinInfoVO).GetField("toufa_" + curSkinInfoVO.sex).GetValue(curSkinInfoVO) as string];
			
			ChangeModelBySkinConfigVO(skinVO3);
			
			if(_skinInfoVO.glass != string.Empty && _skinInfoVO.glass != "null"){
				
				SkinOrnamentConfigVO vo3 = Common.config.SkinOrnamentConfig["glass"][_skinInfoVO.glass];
				
				ChangeOrnamentBySkinOrnamentConfigVO(vo3);
				
			}
			
			if(_skinInfoVO.huzi != string.Empty && _skinInfoVO.huzi != "null"){
				
				SkinOrnamentConfigVO vo4 = Common.config.SkinOrnamentConfig["huzi"][_skinInfoVO.huzi];
				
				ChangeOrnamentBySkinOrnamentConfigVO(vo4);
				
			}

		}else if(element == "yanjing"){

			// Eyes are a left and right pair named yanjing_<model>_L and _R from bundle yanjing_0.
			// No part is stored under plain yanjing, so the Destroy at the top finds nothing and
			// the pair is removed here instead.
			if(modelTypeDic.ContainsKey("yanjing_L")){
				Destroy(modelTypeDic["yanjing_L"]);
				
				modelTypeDic.Remove("yanjing_L");
			}
			if(modelTypeDic.ContainsKey("yanjing_R")){
				Destroy(modelTypeDic["yanjing_R"]);
				
				modelTypeDic.Remove("yanjing_R");
			}
			
			GameObject obj = Common.asset.Load<GameObject>("yanjing_0",element + "_" + vo.model + "_L", "model", true) as GameObject;
			
			GameObject obj2 = Common.asset.Load<GameObject>("yanjing_0",element + "_" + vo.model + "_R", "model", true) as GameObject;


			Material mat = Resources.Load<Material>("Material/" + vo.material);
			
			Material newMat = Instantiate(mat) as Material;
			
			Texture2D tex = Common.asset.Load<Texture2D>(vo.bundle,element + "_" + vo.pic, "pic", true) as Texture2D;

			Texture2D tex2 = Common.asset.Load<Texture2D>(vo.bundle,element + "_" + vo.pic + "_mengban", "pic", true) as Texture2D;






			GameObject preVOL = NGUITools.AddChild(Model, obj);

			GameObject preVOR = NGUITools.AddChild(Model, obj2);



			newMat.mainTexture = tex;
			
			newMat.SetTexture("_MaskTex", tex2);


			// Both eyes are given the same newMat.
			preVOL.GetComponentInChildren<Renderer>().material = newMat;

			preVOL.GetComponentInChildren<Renderer>().castShadows = false;


			preVOR.GetComponentInChildren<Renderer>().material = newMat;

			preVOR.GetComponentInChildren<Renderer>().castShadows = false;
			
			modelTypeDic["yanjing_L"] = preVOL;
			modelTypeDic["yanjing_R"] = preVOR;

			SkinColorConfigVO vo2 = Common.config.SkinColorConfig["yanjing_color"][_skinInfoVO.yanjing_color];
			
			Color color = SkinColorConfigVO.getColorByVO(vo2);
			
			// A one-time flag forces white eyes and writes a fixed colour name into the skin
			// record. The flag is cleared, so only this build is affected.
			if(Common.ResetAvatarYanjingColorNow){
				
				color = new Color(1,1,1);
				
				Common.ResetAvatarYanjingColorNow = false;
				
				typeof(SkinInfoVO).GetField("yanjing_color").SetValue(_skinInfoVO,"9999");
				
			}
			
			preVOL.GetComponentInChildren<Renderer>().material.color = color;
			
			preVOR.GetComponentInChildren<Renderer>().material.color = color;
			
		}else if(element == "toufa_nan" || element == "toufa_nv"){
		
			// Both hair variants are removed so a sex change does not leave the other variant
			// behind.
			if(modelTypeDic.ContainsKey("toufa_nan")){
				Destroy(modelTypeDic["toufa_nan"]);
				
				modelTypeDic.Remove("toufa_nan");
			}
			
			if(modelTypeDic.ContainsKey("toufa_nv")){
				Destroy(modelTypeDic["toufa_nv"]);
				
				modelTypeDic.Remove("toufa_nv");
			}
			
			GameObject obj = Common.asset.Load<GameObject>(vo.bundle,element + "_" + vo.model, "model", true) as GameObject;

			Material mat = Resources.Load<Material>("Material/" + vo.material);
			
			Material newMat = Instantiate(mat) as Material;
			
			Texture2D tex = Common.asset.Load<Texture2D>(vo.bundle,element + "_" + vo.pic, "pic", true) as Texture2D;
			
			// Hair is parented to the body bone at avatarPartDic["0003"], so a body must already
			// be in the dictionary.
			AvatarPartVO avatarPartVO = Common.config.avatarPartDic["0003"];
			
			GameObject crossObj;

			if(modelTypeDic.ContainsKey("shenti_nan")){

				 crossObj = modelTypeDic["shenti_nan"].transform.Find(avatarPartVO.path).gameObject;
				
			}else{

				crossObj = modelTypeDic["shenti_nv"].transform.Find(avatarPartVO.path).gameObject;
				
			}
			
			GameObject objTemp = NGUITools.AddChild(crossObj,obj);

			Renderer renderer = objTemp.GetComponentInChildren<Renderer>();
			
			newMat.mainTexture = tex;

			if(vo.material == "0000"){
				newMat.SetTexture("_TransMap",tex);
			}
			
			renderer.material = newMat;

			modelTypeDic[element] = objTemp;

			// The hair collider is centred 6 units below the hair object.
			if(_isCollider){
				
				BoxCollider collider = objTemp.AddComponent<BoxCollider>();
				
				collider.size = new Vector3(3,4,3);
				
				collider.center = new Vector3(0,-6,0);
			}


			
			// The hair gets the main colour and the specular colour from the skin's toufa_color
			// entry.
			SkinColorConfigVO vo2 = Common.config.SkinColorConfig["toufa_color"][_skinInfoVO.toufa_color];
			
			Color color = SkinColorConfigVO.getColorByVO(vo2);

			Color color2 = SkinColorConfigVO.getColor2ByVO(vo2);

			objTemp.GetComponentInChildren<Renderer>().material.color = color;
			objTemp.GetComponentInChildren<Renderer>().material.SetColor("_SpecColor", color2);

			// The toushi and maozi ornaments from the record are re-applied after every hair
			// build.
			if(_skinInfoVO.toushi != string.Empty && _skinInfoVO.toushi != "null"){
				
				SkinOrnamentConfigVO vo3 = Common.config.SkinOrnamentConfig["toushi"][_skinInfoVO.toushi];
				
				ChangeOrnamentBySkinOrnamentConfigVO(vo3);
				
			}

			if(_skinInfoVO.maozi != string.Empty  && _skinInfoVO.maozi != "null"){
				
				SkinOrnamentConfigVO vo4 = Common.config.SkinOrnamentConfig["maozi"][_skinInfoVO.maozi];
				
				ChangeOrnamentBySkinOrnamentConfigVO(vo4);
				
			}
			

			
		}else if(element == "zui"){
			
			// Mouth and eyebrow models come from the fixed bundles zui_0 and meimao_0, while their
			// textures come from the style's bundle. Their key equals element, so the Destroy at
			// the top already removed the old one.
			GameObject obj = Common.asset.Load<GameObject>("zui_0",element + "_" +  vo.model, "model", true) as GameObject;

			Material mat = Resources.Load<Material>("Material/" + vo.material);
			
			Material newMat = Instantiate(mat) as Material;
			
			Texture2D tex = Common.asset.Load<Texture2D>(vo.bundle,element + "_" + vo.pic, "pic", true) as Texture2D;
			
			GameObject objTemp = NGUITools.AddChild(Model,obj);
			
			Renderer renderer = objTemp.GetComponentInChildren<Renderer>();

			renderer.castShadows = false;
			
			newMat.mainTexture =  tex;
			
			renderer.material = newMat;
			
			modelTypeDic[element] = objTemp;

		}else if(element == "meimao"){
			
			GameObject obj = Common.asset.Load<GameObject>("meimao_0",element + "_" +  vo.model, "model", true) as GameObject;

			Material mat = Resources.Load<Material>("Material/" + vo.material);
			
			Material newMat = Instantiate(mat) as Material;
			
			Texture2D tex = Common.asset.Load<Texture2D>(vo.bundle,element + "_" + vo.pic, "pic", true) as Texture2D;
			
			GameObject objTemp = NGUITools.AddChild(Model,obj);
			
			Renderer renderer = objTemp.GetComponentInChildren<Renderer>();

			renderer.castShadows = false;
			
			newMat.mainTexture =  tex;
			
			renderer.material = newMat;
			
			modelTypeDic[element] = objTemp;
		}else{

			
			// Every other part, such as tou and bizi, is built from the style's own bundle and
			// attached directly under Model.
			GameObject obj = Common.asset.Load<GameObject>(vo.bundle,element + "_" +  vo.model, "model", true) as GameObject;

			Material mat = Resources.Load<Material>("Material/" + vo.material);
			
			Material newMat = Instantiate(mat) as Material;
			
			Texture2D tex = Common.asset.Load<Texture2D>(vo.bundle,element + "_" + vo.pic, "pic", true) as Texture2D;
			
			GameObject objTemp = NGUITools.AddChild(Model,obj);

			Renderer renderer = objTemp.GetComponentInChildren<Renderer>();

			renderer.castShadows = false;

			newMat.mainTexture =  tex;

			if(vo.material == "0000"){
				newMat.SetTexture("_TransMap",tex);
			}

			renderer.material = newMat;

			modelTypeDic[element] = objTemp;
		}

		if(element == "tou"){


			GameObject preVO = modelTypeDic["tou"];

			// With colliders enabled, the head gets a 10-unit box centred 11.2 units up.
			if(_isCollider){
					
				BoxCollider collider = preVO.AddComponent<BoxCollider>();

				collider.size = new Vector3(10,10,10);

				collider.center = new Vector3(0,11.2F,0);
			}

		
			// tou and bizi share the body colour so the skin tone matches across parts.
			SkinColorConfigVO vo2 = Common.config.SkinColorConfig["shenti_color"][_skinInfoVO.shenti_color];
		
			Color color = SkinColorConfigVO.getColorByVO(vo2);
			
			preVO.GetComponentInChildren<Renderer>().material.color = color;
			
		}


		if(element == "bizi"){
			
			GameObject preVO = modelTypeDic["bizi"];
			
			SkinColorConfigVO vo2 = Common.config.SkinColorConfig["shenti_color"][_skinInfoVO.shenti_color];
			
			Color color = SkinColorConfigVO.getColorByVO(vo2);
			
			preVO.GetComponentInChildren<Renderer>().material.color = color;
			
		}

		
	}
	
	// Update is called once per frame
	void Update () {

	}

	/// <summary>
	/// Clip and frame from the last setAnimationClip call, used to pose parts rebuilt afterwards.
	/// </summary>
	AnimationClip curClip;

	int curFrame;

	/**
	 * 旋转模型
	 **/

	public void rotateModel(float rotate){

		// Rotates about the local Y axis by the given degrees. Rotations add up across calls.
		Model.transform.Rotate(0, rotate, 0);
		
	}

	/**
	 * 添加左手
	 **/
	public GameObject addLeftHand(GameObject prefabs = null){

		// The old left-hand object is always destroyed first. A null prefab just clears it and
		// returns null; otherwise the prefab is parented to the body bone at
		// avatarPartDic["0000"].
		if(zuoshou != null){
			Destroy(zuoshou);
			zuoshou = null;
		}

		if(prefabs == null){
			return zuoshou;
		}
		
		GameObject crossObj = null;
		if(modelTypeDic.ContainsKey("shenti_nan")){
			crossObj = modelTypeDic["shenti_nan"];
		}else{
			crossObj = modelTypeDic["shenti_nv"];
		}

		AvatarPartVO avatarPartVO = Common.config.avatarPartDic["0000"];

		GameObject crossObj2 = crossObj.transform.Find(avatarPartVO.path).gameObject;
		
		zuoshou = NGUITools.AddChild(crossObj2,prefabs);
		
		return zuoshou;
		
	}

	/**
	 * 添加右手
	 **/
	public GameObject addRightHand(GameObject prefabs = null){
		
		// Same as addLeftHand, using the bone at avatarPartDic["0001"].
		if(youshou != null){
			Destroy(youshou);
			youshou = null;
		}

		if(prefabs == null){
			return youshou;
		}

		GameObject crossObj = null;
		if(modelTypeDic.ContainsKey("shenti_nan")){
			crossObj = modelTypeDic["shenti_nan"];
		}else{
			crossObj = modelTypeDic["shenti_nv"];
		}

		AvatarPartVO avatarPartVO = Common.config.avatarPartDic["0001"];

		GameObject crossObj2 = crossObj.transform.Find(avatarPartVO.path).gameObject;
		
		youshou = NGUITools.AddChild(crossObj2,prefabs);
		
		return youshou;
		
	}
	
	/**
	 * 添加道具
	 **/
	public GameObject addItem(GameObject prefabs = null){

		// The item is parented directly under Model, not to a bone, so it does not follow the
		// animation.
		if(item != null){
			Destroy(item);
			item = null;
		}

		if(prefabs == null){
			return item;
		}
		
		item = NGUITools.AddChild(Model,prefabs);
		
		return item;
		
	}

	GameObject teshu;
	/// <summary>
	/// Attaches to the bone whose part id the caller passes. The id must be a key in avatarPartDic,
	/// or the lookup throws.
	/// </summary>
	public GameObject addTeshu(GameObject prefabs = null,string part = ""){
		if(teshu != null){
			Destroy(teshu);
			teshu = null;
		}
		
		if(prefabs == null){
			return teshu;
		}
		
		GameObject crossObj = null;
		if(modelTypeDic.ContainsKey("shenti_nan")){
			crossObj = modelTypeDic["shenti_nan"];
		}else{
			crossObj = modelTypeDic["shenti_nv"];
		}

		AvatarPartVO avatarPartVO = Common.config.avatarPartDic[part];
		
		GameObject crossObj2 = crossObj.transform.Find(avatarPartVO.path).gameObject;
		teshu = NGUITools.AddChild(crossObj2,prefabs);
		
		return teshu;
		
	}

	GameObject qipao;
	/// <summary>
	/// The bubble replaces any previous one and is parented under Model.
	/// </summary>
	public GameObject addQipao(GameObject prefabs = null){
		
		if(qipao != null){
			Destroy(qipao);
			qipao = null;
		}
		
		if(prefabs == null){
			return qipao;
		}
		
		qipao = NGUITools.AddChild(Model,prefabs);
		
		return qipao;
		
	}
	
	/**
	 * 播放动作
	 */
	public void playAnimation(AnimationClip clip){
		
		// Works like setAnimationClip, but leaves the time unchanged. It skips animations whose
		// parent is named youshou or zuoshou, as well as the teshu and item objects themselves.
		Animation[] anims = Model.GetComponentsInChildren<Animation>();
		
		foreach (Animation anim in anims){

			if(anim.gameObject.transform.parent.gameObject.name == "youshou" || anim.gameObject.transform.parent.gameObject.name == "zuoshou" || anim.gameObject == teshu || anim.gameObject == item){
				continue;
			}

			if(_oldClipName != string.Empty && anim.animation.GetClip(_oldClipName)!= null){
				//先移除已有动作
				anim.animation.RemoveClip(_oldClipName);
				
				
			}
			
			
			anim.animation.AddClip(clip,clip.name);
			
			anim.Play(clip.name);
			
			foreach (AnimationState state in anim){
				
				state.speed = 0;
			}
			
		}


		_oldClipName = clip.name;
		
	}

	/**
	 * 播放
	 **/
	public void play(){

		// Every state under Model runs at a fixed 0.5, not at actionSpeed.
		Animation[] anims = Model.GetComponentsInChildren<Animation>();
		
		foreach (Animation anim in anims){

			foreach (AnimationState item in anim){
				
				item.speed = 0.5f;

			}
			
		}

	}

	/**
	 * 暂停
	 **/
	public void pause(){

		// Freezes every state under Model at its current time.
		Animation[] anims = Model.GetComponentsInChildren<Animation>();
		
		foreach (Animation anim in anims){
			
			foreach (AnimationState item in anim){
				
				item.speed = 0;
				
			}
			
		}

	}


	/**
	 * 终止
	 **/
	public void stop(){

		// Freezes every state and rewinds it to time 0.
		Animation[] anims = Model.GetComponentsInChildren<Animation>();
		
		foreach (Animation anim in anims){
			
			foreach (AnimationState item in anim){
				
				item.speed = 0;
				
				item.time = 0;
				
			}
			
		}

	}


	/// <summary>
	/// time is a seconds value in text, parsed with the current culture. For example, "1.5" freezes
	/// every state at 1.5 s. Text that is not a number throws on the first state, after its speed
	/// has already been set to 0.
	/// </summary>
	public void playToTime(string time){

		Animation[] anims = Model.GetComponentsInChildren<Animation>();
		
		foreach (Animation anim in anims){
			
			foreach (AnimationState item in anim){
				
				item.speed = 0;
				
				item.time = float.Parse(time);
				
			}
			
		}


	}

}
