/*
 * Builds an avatar from skin configuration. For each body-part type it loads a model prefab,
 * parents it under Model, and gives it a new copy of the configured material textured with the
 * configured picture. parseSkinInfoVO walks a fixed list of part names and reads each part's index
 * from the SkinInfoVO field with the same name, using reflection. It looks up the matching
 * SkinConfigVO and passes it to ChangeModelBySkinConfigVO. modelTypeDic holds the current instance
 * per type, so a later change can destroy the old instance first. Awake creates that dictionary,
 * so it must run before any change call.
 */
using UnityEngine;
using System.Collections.Generic;

public class AvatarController : MonoBehaviour {
	
	public GameObject Model;
	
	/// <summary>
	/// 뤠닸뇰composoite든샙친謹Model돨idx돕ModelTypeDic櫓
	/// </summary>
	Dictionary<string,GameObject> modelTypeDic;
	
	SkinInfoVO _skinInfoVO;
	
	void Awake () {
		modelTypeDic = new Dictionary<string,GameObject>();
	}
		
	/// <summary>
	/// 벵SkinConfigVO친謹못Model쫠봤寧.괏닸idx槨헌瓊fModelTypeDic눔왯櫓돨높珂
	/// </summary>
	public void ChangeModelBySkinConfigVO(SkinConfigVO vo){
		
		//떼record렀鍋돨친謹깻狂痙뤠닸뇰퀭돨狂痙，橙괏닸idx槨헌，못modelTypeDic強속펭
		string type = vo.type;
		
		// Replacing a type destroys its previous instance. The key stays in the dictionary with a
		// null value until the new instance is stored at the end of this method.
		if(modelTypeDic.ContainsKey(type)){
			Destroy(modelTypeDic[type]);
			modelTypeDic[type] = null;
		}
		
		//邱槨庫們胳路뀌뇰뜩몸뫘劤樓狂痙돨，矜狼횰路뀌鐵璃谿꼍路뀌첼몸角뫘劤櫓돨친謹
		if(type == "shenti_nan" || type == "shenti_nv"){
				
			// Body models for both sexes are cleared together, so switching from shenti_nan to
			// shenti_nv also removes the other-sex body. The hair block below does the same for
			// toufa_nan and toufa_nv.
			if(modelTypeDic.ContainsKey("shenti_nan")){
				Destroy(modelTypeDic["shenti_nan"]);
				modelTypeDic["shenti_nan"] = null;
			}
			
			if(modelTypeDic.ContainsKey("shenti_nv")){
				Destroy(modelTypeDic["shenti_nv"]);
				modelTypeDic["shenti_nv"] = null;
			}
		}
			
		//땅돕頭랙뇰뜩몸샘뇟id槨獨눈댐돨，덜許鑒높珂딱돌무，矜狼路뀌鐵璃깻쌘덜가뫘劤路뀌무愷
		if(type == "toufa_nan" || type == "toufa_nv"){
			
			if(modelTypeDic.ContainsKey("toufa_nan")){
				Destroy(modelTypeDic["toufa_nan"]);
				modelTypeDic["toufa_nan"] = null;
			}
			
			if(modelTypeDic.ContainsKey("toufa_nv")){
				Destroy(modelTypeDic["toufa_nv"]);
				modelTypeDic["toufa_nv"] = null;
			}
		}
		
		//譚친謹articat속潼돕친謹돨refrences
		GameObject modelPrefab = Resources.Load<GameObject>("Skin/Model/"+type+"/"+type+"_"+vo.model);
		Material skinPrefab = Resources.Load<Material>("Skin/Materials/"+vo.material);
		// The material is instantiated so that setting mainTexture changes only this copy, not the
		// material asset loaded from Resources.
		Material skinMat = (Material)Instantiate(skinPrefab);
		Texture2D picTexture = Resources.Load<Texture2D>("Skin/Pic/"+type+"/"+type+"_"+vo.pic);
		
		GameObject modelGO = NGUITools.AddChild(Model,modelPrefab);
			
		// Only the first Renderer found under the new instance receives the material.
		Renderer r = modelGO.GetComponentInChildren<Renderer>();
		
		//댐젯갼냥슥빳
		skinMat.mainTexture = picTexture;
		r.material = skinMat;
			
		modelTypeDic[type] = modelGO;
	}

	/// <summary>
	/// 뗍혤SkinInfoVO洸종，굳돕AvatarController Model案뙤珂，친謹composotie돨狂
	/// 않疼북角뎀뺭duang櫓긍서。
	/// </summary>
	public void parseSkinInfoVO(SkinInfoVO vo){
		
		_skinInfoVO = vo;
		
		//땡context：tou,meimao,yanjing櫓돨첼몸檎角계몸idname¥
		parseSkinInfoVOSetSkinConfigVO(vo,"tou");
		parseSkinInfoVOSetSkinConfigVO(vo,"meimao");
		parseSkinInfoVOSetSkinConfigVO(vo,"yanjing");
		parseSkinInfoVOSetSkinConfigVO(vo,"zui");
		
		// Any sex value other than "nan" loads the nv body and hair.
		if(vo.sex == "nan"){
			parseSkinInfoVOSetSkinConfigVO(vo,"shenti_nan");
			parseSkinInfoVOSetSkinConfigVO(vo,"toufa_nan");
		}else{
			parseSkinInfoVOSetSkinConfigVO(vo,"shenti_nv");
			parseSkinInfoVOSetSkinConfigVO(vo,"toufa_nv");
		}
		
		
	}
	
	/// <summary>
	/// 뗍혤SkinInfoVO櫓돨SkinConfig첼몸친謹，깻卵freme君白槨SkinConfigVO삿혤idx뇰뜩몸친謹，瀝疼home君白槨AvatarModelReferences櫓삿혤model,material,pic돨path，槨去隔麟깃狼珂句Model
	/// </summary>
	public void parseSkinInfoVOSetSkinConfigVO(SkinInfoVO vo, string element){
		
		Dictionary<string,SkinConfigVO> skinConfigDic = Common.config.SkinConfig[element];
		
		#region 뜩몸Idx빈
		// element must be the exact name of a SkinInfoVO field holding a string. Its value is the
		// key into that element's config dictionary.
		string idx = typeof(SkinInfoVO).GetField(element).GetValue(vo) as string;
		SkinConfigVO config = Common.config.SkinConfig[element][idx];
		#endregion
		ChangeModelBySkinConfigVO(config);
	}
}
