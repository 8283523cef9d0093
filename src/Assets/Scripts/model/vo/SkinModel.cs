/*
 * Holds the user's skins and exchanges them with the skin server. Each public method builds a form
 * and posts it through Common.call with a private callback. The callback parses the JSON reply,
 * stores results in the public lists or curSkinInfoVO, and dispatches an event name on the
 * injected dispatcher. A msg other than 1 dispatches DATA_ERROR with ErrorMsg.GetSkinError's
 * result; matching alone sends its own event for -5, -6 and -7. Saving is a chain: SaveSkin keeps
 * the skin and its PNG head in fields, and the add or modify reply fills the skin's id. Only then
 * is the head uploaded under that id.
 */
using UnityEngine;
using System.Collections.Generic;
using strange.extensions.dispatcher.eventdispatcher.api;
using LitJson;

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
	/// <summary>
	/// 正在保存的皮肤和它的头像
	/// </summary>
	SkinInfoVO _saveSkinInfoVO;
	/// <summary>
	/// PNG bytes of the head from the last SaveSkin, sent by onSkinSaved once the server returns an
	/// id. Only one save may be in flight, since a later SaveSkin overwrites this field and
	/// _saveSkinInfoVO before the earlier reply is read.
	/// </summary>
	byte[] _curFace;

	public SkinModel(){}

	[Inject]
	public IEventDispatcher dispatcher {get; set;}
	/// <summary>
	/// Supplies the userid sent with the list, save, set-current and delete requests.
	/// </summary>
	[Inject]
	public IUserModel userModel {get; set;}

	public SkinInfoVO curSkinInfoVO {get; set;}
	/// <summary>
	/// Each list reply rebuilds skinList and skinModelList together, so index i of both is the same
	/// server skin; skinInfoList holds only the last match result.
	/// </summary>
	public List<SkinListVO> skinList {get; set;}
	public List<SkinInfoVO> skinInfoList {get; set;}
	public List<SkinInfoVO> skinModelList {get; set;}

	/// <summary>
	/// 获得自己的皮肤列表(人物库的4个位置)
	/// </summary>
	public void GetSkinList(){
		Debug.Log("SkinModel -> GetSkinList");
		Dictionary<string,string> data = new Dictionary<string, string>();
		data.Add("userid", userModel.userId);
		Common.call.Post("skin/getSkinList", data, OnGetSkinListSucc);
	}
	void OnGetSkinListSucc(string result){
		Debug.Log("SkinModel -> OnGetSkinListSucc");
		JsonData jd = JsonMapper.ToObject(result);
		// The cast needs msg to be a JSON integer; a missing key or another type throws before any
		// event is dispatched.
		int msg = (int)jd["msg"];
		if(msg != 1){
			dispatcher.Dispatch("DATA_ERROR", ErrorMsg.GetSkinError(msg));
			return;
		}
		// The lists are replaced, not cleared, so a reference kept from an earlier reply still
		// shows the old skins.
		skinList = new List<SkinListVO>();
		skinModelList = new List<SkinInfoVO>();
		// When skinlist reads as an empty string the loop is skipped, and the four slots below are
		// all null.
		if(jd["skinlist"].ToString() != string.Empty){
			int count = jd["skinlist"].Count;
			for(int i = 0; i < count; i++){
				SkinListVO lvo = new SkinListVO();
				lvo.parse(jd["skinlist"][i]);
				skinList.Add(lvo);
				// Each entry is parsed twice: once as a SkinListVO, and once through parseSkin as
				// a SkinInfoVO with nick and current.
				skinModelList.Add(parseSkin(jd["skinlist"][i]));
			}
		}
		// Pads to the four library slots: one skin gives [skin, null, null, null]. Five skins stay
		// five, since nothing trims the list.
		while(skinModelList.Count < 4){
			skinModelList.Add(null);
		}
		// The event carries no data; listeners read skinList and skinModelList from this model.
		dispatcher.Dispatch("GET_SKIN_LIST_SUCC");
		Debug.Log("OnGetSkinListSucc:result" + result);
	}

	/// <summary>
	/// 按id获得皮肤(好友的皮肤), 不改变当前皮肤
	/// </summary>
	public void GetSkinInfoById(string id){
		Debug.Log("SkinModel -> GetSkinInfoById");
		Dictionary<string,string> data = new Dictionary<string, string>();
		data.Add("id", id);
		Common.call.Post("skin/getSkinInfoById", data, OnGetSkinInfoByIdSucc);
	}
	void OnGetSkinInfoByIdSucc(string result){
		Debug.Log("SkinModel -> OnGetSkinInfoByIdSucc");
		JsonData jd = JsonMapper.ToObject(result);
		int msg = (int)jd["msg"];
		if(msg != 1){
			dispatcher.Dispatch("DATA_ERROR", ErrorMsg.GetSkinError(msg));
			return;
		}
		// The friend's skin goes out only as event data and is not stored, so curSkinInfoVO is
		// untouched.
		dispatcher.Dispatch("GET_SKIN_INFO_SUCC", parseSkin(jd["skininfo"]));
		Debug.Log("OnGetSkinInfoByIdSucc:result" + result);
	}

	/// <summary>
	/// 上传人脸照片, 获得相似的皮肤
	/// </summary>
	public void GetMatchSkin(byte[] face){
		Debug.Log("SkinModel -> GetMatchSkin");
		Dictionary<string, byte[]> dataBytes = new Dictionary<string, byte[]>();
		dataBytes.Add("face", face);
		// The photo is sent as raw bytes under the field face, not as a form string.
		Common.call.UploadBytes("skin/matchSkinSimilar", dataBytes, OnGetMatchSkinSucc);
	}
	void OnGetMatchSkinSucc(string result){
		Debug.Log("SkinModel -> OnGetMatchSkinSucc");
		JsonData jd = JsonMapper.ToObject(result);
		int msg = (int)jd["msg"];
		// These three codes dispatch SKIN_MATCH_SIMILAR_ERROR with no data. GetSkinError is still
		// called, but its return value is dropped.
		if(msg == -5 || msg == -6 || msg == -7){
			ErrorMsg.GetSkinError(msg);
			dispatcher.Dispatch("SKIN_MATCH_SIMILAR_ERROR");
			return;
		}
		if(msg != 1){
			dispatcher.Dispatch("DATA_ERROR", ErrorMsg.GetSkinError(msg));
			return;
		}
		skinInfoList = new List<SkinInfoVO>();
		// Unlike the list reply, skinlist is read as an array with no empty-string check, and
		// nothing pads it.
		int count = jd["skinlist"].Count;
		for(int i = 0; i < count; i++){
			skinInfoList.Add(parseSkin(jd["skinlist"][i]));
		}
		dispatcher.Dispatch("SKIN_MATCH_SIMILAR_SUCC");
		Debug.Log("OnGetMatchSkinSucc:result" + result);
	}

	/// <summary>
	/// 保存皮肤: 没有id时新增, 否则修改; 然后保存头像
	/// </summary>
	public void SaveSkin(SkinInfoVO vo,Texture2D head){
		// Encoded before the request so the PNG is ready for the face upload that follows the save
		// reply.
		_curFace = head.EncodeToPNG();
		_saveSkinInfoVO = vo;
		Dictionary<string,string> data = new Dictionary<string, string>();
		data.Add("userid", userModel.userId);
		data.Add("sex", vo.sex);
		data.Add("toufa_nan", vo.toufa_nan);
		data.Add("toufa_nv", vo.toufa_nv);
		data.Add("tou", vo.tou);
		data.Add("meimao", vo.meimao);
		data.Add("shenti_nan", vo.shenti_nan);
		data.Add("shenti_nv", vo.shenti_nv);
		data.Add("yanjing", vo.yanjing);
		data.Add("zui", vo.zui);
		data.Add("toufa_color", vo.toufa_color);
		data.Add("shenti_color", vo.shenti_color);
		data.Add("yanjing_color", vo.yanjing_color);
		data.Add("huzi", vo.huzi);
		data.Add("glass", vo.glass);
		data.Add("toushi", vo.toushi);
		data.Add("maozi", vo.maozi);
		data.Add("bizi", vo.bizi);
		// An id equal to string.Empty selects addSkin. Any other id, null included, selects
		// modifySkin with that id added to the form.
		if(vo.id == string.Empty){
			Debug.Log("SkinModel -> addSkin");
			Common.call.Post("skin/addSkin", data, OnAddSkinSucc);
		}else{
			Debug.Log("SkinModel -> modifySkin");
			data.Add("id", vo.id);
			Common.call.Post("skin/modifySkin", data, OnModifySkinSucc);
		}
	}
	void OnAddSkinSucc(string result){
		Debug.Log("SkinModel -> OnAddSkinSucc");
		if(onSkinSaved(result)){
			// A new skin sends SKIN_ADD_SUCC and then SKIN_MODIFY_SUCC, so modification listeners
			// also react to additions.
			dispatcher.Dispatch("SKIN_ADD_SUCC");
			dispatcher.Dispatch("SKIN_MODIFY_SUCC");
		}
	}
	void OnModifySkinSucc(string result){
		Debug.Log("SkinModel -> OnModifySkinSucc");
		if(onSkinSaved(result)){
			dispatcher.Dispatch("SKIN_MODIFY_SUCC");
		}
	}
	/// <summary>
	/// Shared by add and modify. It returns false after DATA_ERROR. Otherwise it copies the reply's
	/// skinid, version and current into the saved skin, makes it current when current is "1", and
	/// starts the face upload. The caller's events fire before that upload answers.
	/// </summary>
	bool onSkinSaved(string result){
		JsonData jd = JsonMapper.ToObject(result);
		int msg = (int)jd["msg"];
		if(msg != 1){
			dispatcher.Dispatch("DATA_ERROR", ErrorMsg.GetSkinError(msg));
			return false;
		}
		_saveSkinInfoVO.id = jd["skinid"].ToString();
		_saveSkinInfoVO.version = jd["version"].ToString();
		_saveSkinInfoVO.current = jd["current"].ToString();
		if(_saveSkinInfoVO.current == "1"){
			// A new SkinInfoVO filled through parseByVO becomes current, rather than
			// _saveSkinInfoVO itself.
			curSkinInfoVO = new SkinInfoVO();
			curSkinInfoVO.parseByVO(_saveSkinInfoVO);
		}
		Dictionary<string,string> data = new Dictionary<string, string>();
		Dictionary<string, byte[]> dataBytes = new Dictionary<string, byte[]>();
		data.Add("id", _saveSkinInfoVO.id);
		dataBytes.Add("face", _curFace);
		// Uses the id just returned, so a new skin's face can only be uploaded after addSkin
		// answers.
		Common.call.UploadBytesAndString("skin/saveSkinFace", data, dataBytes, OnSaveSkinFaceSucc);
		Debug.Log("onSkinSaved:result" + result);
		return true;
	}
	void OnSaveSkinFaceSucc(string result){
		Debug.Log("SkinModel -> OnSaveSkinFaceSucc");
		JsonData jd = JsonMapper.ToObject(result);
		int msg = (int)jd["msg"];
		if(msg != 1){
			dispatcher.Dispatch("DATA_ERROR", ErrorMsg.GetSkinError(msg));
			return;
		}
		// The last event of a save chain; a failed upload sends DATA_ERROR instead, after the save
		// events have already fired.
		dispatcher.Dispatch("SKIN_SAVE_FACE_SUCC");
	}

	/// <summary>
	/// 设为当前皮肤
	/// </summary>
	public void SetCurrentSkin(string id){
		Debug.Log("SkinModel -> SetCurrentSkin");
		Dictionary<string,string> data = new Dictionary<string, string>();
		data.Add("userid", userModel.userId);
		data.Add("id", id);
		Common.call.Post("skin/saveSkinCurrent", data, OnSetCurrentSkinSucc);
	}
	void OnSetCurrentSkinSucc(string result){
		Debug.Log("SkinModel -> OnSetCurrentSkinSucc");
		JsonData jd = JsonMapper.ToObject(result);
		int msg = (int)jd["msg"];
		if(msg != 1){
			dispatcher.Dispatch("DATA_ERROR", ErrorMsg.GetSkinError(msg));
			return;
		}
		// The reply's skininfo becomes current, not a lookup of the id that was sent.
		curSkinInfoVO = parseSkin(jd["skininfo"]);
		dispatcher.Dispatch("SKIN_CURRENT_SAVE_SUCC");
		Debug.Log("OnSetCurrentSkinSucc:result" + result);
	}

	/// <summary>
	/// 保存皮肤的昵称
	/// </summary>
	public void SetSkinNickName(SkinInfoVO vo){
		Debug.Log("SkinModel -> SetSkinNickName");
		Dictionary<string,string> data = new Dictionary<string, string>();
		data.Add("id", vo.id);
		data.Add("nick", vo.nick);
		Common.call.Post("skin/saveSkinName", data, OnSetSkinNickNameSucc);
	}
	void OnSetSkinNickNameSucc(string result){
		Debug.Log("SkinModel -> OnSetSkinNickNameSucc");
		JsonData jd = JsonMapper.ToObject(result);
		int msg = (int)jd["msg"];
		if(msg != 1){
			dispatcher.Dispatch("DATA_ERROR", ErrorMsg.GetSkinError(msg));
			return;
		}
		dispatcher.Dispatch("SKIN_SKINNAME_SAVE_SUCC");
	}

	/// <summary>
	/// 删除皮肤(当前皮肤不能删除)
	/// </summary>
	public void DeleteSkin(string id){
		Debug.Log("SkinModel -> DeleteSkin");
		Dictionary<string,string> data = new Dictionary<string, string>();
		data.Add("userid", userModel.userId);
		data.Add("id", id);
		Common.call.Post("skin/deleteSkin", data, OnDeleteSkinSucc);
	}
	void OnDeleteSkinSucc(string result){
		Debug.Log("SkinModel -> OnDeleteSkinSucc");
		JsonData jd = JsonMapper.ToObject(result);
		int msg = (int)jd["msg"];
		if(msg != 1){
			dispatcher.Dispatch("DATA_ERROR", ErrorMsg.GetSkinError(msg));
			return;
		}
		// No local list changes here; the removal shows only after another GetSkinList.
		dispatcher.Dispatch("SKIN_DELETE_SUCC");
	}

	/// <summary>
	/// 解析皮肤数据, 带昵称和是否当前
	/// </summary>
	SkinInfoVO parseSkin(JsonData data){
		SkinInfoVO vo = new SkinInfoVO();
		// vo.parse reads the shared fields; nick and current are read here, and a missing key
		// throws.
		vo.parse(data);
		vo.nick = data["nick"].ToString();
		vo.current = data["current"].ToString();
		return vo;
	}
}
