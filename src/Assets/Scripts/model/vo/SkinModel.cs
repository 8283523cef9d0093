using UnityEngine;
using System.Collections.Generic;
using strange.extensions.dispatcher.eventdispatcher.api;

/// <summary>
/// 皮肤数据模式
/// </summary>
public interface ISkinModel
{
	IEventDispatcher dispatcher{get; set;}
	SkinInfoVO curSkinInfoVO{get; set;}
	List<SkinListVO> skinList{get; set;}
	List<SkinInfoVO> skinInfoList{get; set;}
	List<SkinInfoVO> skinModelList{get; set;}
	void GetSkinList();
	void GetSkinInfoById(string id);
	void GetMatchSkin(byte[] face);
	void SaveSkin(SkinInfoVO vo,Texture2D head);
	void SetCurrentSkin(string id);
	void SetSkinNickName(SkinInfoVO vo);
	void DeleteSkin(string id);
}

public class SkinModel : ISkinModel
{
	public SkinModel(){}

	[Inject]
	public IEventDispatcher dispatcher {get; set;}
	[Inject]
	public IUserModel userModel {get; set;}

	public SkinInfoVO curSkinInfoVO {get; set;}
	public List<SkinListVO> skinList {get; set;}
	public List<SkinInfoVO> skinInfoList {get; set;}
	public List<SkinInfoVO> skinModelList {get; set;}

	public void GetSkinList(){
		Debug.Log("SkinModel -> GetSkinList");
	}

	public void GetSkinInfoById(string id){
		Debug.Log("SkinModel -> GetSkinInfoById");
	}

	public void GetMatchSkin(byte[] face){
		Debug.Log("SkinModel -> GetMatchSkin");
	}

	public void SaveSkin(SkinInfoVO vo,Texture2D head){
		Debug.Log("SkinModel -> SaveSkin");
	}

	public void SetCurrentSkin(string id){
		Debug.Log("SkinModel -> SetCurrentSkin");
	}

	public void SetSkinNickName(SkinInfoVO vo){
		Debug.Log("SkinModel -> SetSkinNickName");
	}

	public void DeleteSkin(string id){
		Debug.Log("SkinModel -> DeleteSkin");
	}
}
