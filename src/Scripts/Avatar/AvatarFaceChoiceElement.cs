/*
 * Runs the same load-and-texture pipeline as the avatar controller. In addition, each change
 * writes the chosen config's name back into the stored SkinInfoVO field named by its type, so
 * _skinInfoVO follows the current selection. parseSkinInfoVO must run before
 * ChangeModelBySkinConfigVO is called directly, because the write-back targets _skinInfoVO.
 * modelTypeDic is created in its field initializer, so no Awake is needed before use.
 */
using UnityEngine;
using System.Collections.Generic;

public class AvatarFaceChoiceElement : MonoBehaviour {
	
	public GameObject Model;
	
	SkinInfoVO _skinInfoVO;
	
	/// <summary>
	/// 뤠닸뇰composoite든샙친謹Model돨type돕ModelTypeDic櫓
	/// </summary>
	Dictionary<string,GameObject> modelTypeDic = new Dictionary<string,GameObject>();
	
	
	/// <summary>
	/// 못player_id틱북頓契SkinInfoVO，친謹int,槨stringid,database꼇愷
	/// </summary>
	public void parseSkinInfoVO(SkinInfoVO vo){
		// This is stored first because every ChangeModelBySkinConfigVO call below writes a field
		// back into this same object.
		_skinInfoVO = vo;
		//땡context：tou,meimao,yanjing櫓돨첼몸檎角계몸idname¥
		parseSkinInfoVOSetSkinConfigVO(vo,"tou");
		parseSkinInfoVOSetSkinConfigVO(vo,"meimao");
		parseSkinInfoVOSetSkinConfigVO(vo,"yanjing");
		parseSkinInfoVOSetSkinConfigVO(vo,"zui");
		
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
		// The field read here, like the field written back later, is found by name. For example,
		// the element "toufa_nv" reads the toufa_nv field, and a config whose type is "toufa_nv"
		// writes its name into that same field.
		string idx = typeof(SkinInfoVO).GetField(element).GetValue(vo) as string;
		SkinConfigVO config = Common.config.SkinConfig[element][idx];
		#endregion
		ChangeModelBySkinConfigVO(config);
	}
	
		
	/// <summary>
	/// 벵SkinConfigVO친謹못Model쫠봤寧.괏닸type槨헌瓊fModelTypeDic櫓돨높珂，땡杰쏭왜sex槨헌匡몸。
	/// </summary>
	public void ChangeModelBySkinConfigVO(SkinConfigVO vo){
		
				
		//떼record렀鍋돨친謹깻狂痙뤠닸뇰퀭돨狂痙，橙괏닸type槨헌，못modelTypeDic強속펭
		string type = vo.type;
		
		//쫠봤kit數됴돨Info櫓돨돨鑒
		typeof(SkinInfoVO).GetField(type).SetValue(_skinInfoVO, vo.name);
		
		// The old instance of this type is destroyed, and its entry is left null until the new
		// instance is stored at the end.
		if(modelTypeDic.ContainsKey(type)){
				
			Destroy(modelTypeDic[type]);
			modelTypeDic[type] = null;
			
		}
		
		//黎槨庫們胳路뀌뇰뜩몸뫘劤樓狂痙돨，矜狼횰路뀌鐵璃谿꼍路뀌첼몸角뫘劤櫓돨친謹
		if(type == "shenti_nan" || type == "shenti_nv"){
				
			// Both body variants are cleared whenever either one changes, so only one sex's body
			// stays on the model. Hair is handled the same way below.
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
		#region 낀속鑒
		// A material copy is made so the texture is set on this avatar's renderer only, not on the
		// shared asset.
		Material skinMat = (Material)Instantiate(skinPrefab);
		
		Texture2D picTexture = Resources.Load<Texture2D>("Skin/Pic/"+type+"/"+type+"_"+vo.pic);
		
		GameObject modelGO = NGUITools.AddChild(Model,modelPrefab);
		
		// Only the first Renderer in the new instance gets the textured material.
		Renderer r = modelGO.GetComponentInChildren<Renderer>();
		
		//kit친謹돨정湳뙤잚貫
		
		skinMat.mainTexture = picTexture;
		r.material = skinMat;
		
		#endregion
		
		//댐젯갼냥宮谿摧롸뙈，貢밑茄君角뎀templet뭐竟貫骸並斤돛，phse，낀역
		
		modelTypeDic[type] = modelGO;
	}
}
