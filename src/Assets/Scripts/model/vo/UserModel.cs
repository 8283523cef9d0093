/*
 * Keeps the signed-in user's state and sends login, registration, binding and profile requests
 * through Common.call.Post, each paired with a callback that parses the JSON reply with LitJson.
 * Every callback except OnSetConfigSucc checks "msg", directly or through OnLoginSucc, and
 * dispatches "DATA_ERROR" with ErrorMsg.GetUserError when it is not 1. All login and registration
 * replies go through OnLoginSucc, which rebuilds the current user, sets _userId and fills the
 * injected skinModel. Profile edits stage a changed copy in _newUserInfoVO and make it current
 * only once the server accepts.
 */
using strange.extensions.mediation.impl;
using strange.extensions.command.impl;
using strange.extensions.command.api;
using strange.extensions.injector;
using strange.extensions.dispatcher.eventdispatcher.api;
using UnityEngine;
using System.Collections.Generic;
using LitJson;
public class UserModel:IUserModel
{
	/// <summary>
	/// Set only in OnLoginSucc and sent as "id" by BindPhone, BindQQ and ModifyNickName, so those
	/// calls need a successful login first.
	/// </summary>
	private string _userId;
	private UserInfoVO _curUserInfoVO;
	private string _loginBy;
	/// <summary>
	/// Staged copy for a pending edit; on an error reply it is left unused and the next request
	/// overwrites it.
	/// </summary>
	private UserInfoVO _newUserInfoVO;
    public UserModel()
    {
        
    }
	[Inject]
	public IEventDispatcher dispatcher { get; set; }
	[Inject]
	public ISkinModel skinModel { get; set;}

	public string userId{
		get{
			return _userId;
		}
	}
	public UserInfoVO curUserInfo{
		get{
			return _curUserInfoVO;
		}
		set{
			_curUserInfoVO = value;
		}
	}

	public string loginBy{
		get{
			return _loginBy;
		}
		set{
			_loginBy = value;
		}
	}

	/// <summary>
	/// 设置验证
	/// </summary>
	public void SetConfig(){
		Debug.Log("UserModel -> setVerifyPhone");
		Dictionary<string,string> post = new Dictionary<string, string>();
		post.Add("id","0");
		Common.call.Post("init/setConfig",post,OnSetConfigSucc);
	}

	/// <summary>
	/// Flags are decided by comparing string forms: "isNeedVerify" must be exactly "1" and
	/// "present" exactly "on", and any other value turns the flag off.
	/// </summary>
	void OnSetConfigSucc(string result){
		Debug.Log("UserModel -> OnSetConfigSucc");
		JsonData jResult = JsonMapper.ToObject(result);
		Debug.Log("OnSetConfigSucc:result" + result);
		int msg = (int)jResult["msg"];
		if(jResult["isNeedVerify"].ToString() == "1"){
			Common.plugin.isNeedVerify = true;
		}else{
			Common.plugin.isNeedVerify = false;
		}
		if(jResult["present"].ToString() == "on"){
			Common.app.presentObjectionable = true;
		}else{
			Common.app.presentObjectionable = false;
		}
		// A newer server version sets versionURL, for example server 12 against local 11, while an
		// equal or lower version clears it to empty.
		if((int)jResult["version"] > Common.app.versionCode){
			Common.app.versionURL = "http://www.appsite.example/appstore/nio.php";
		}else{
			Common.app.versionURL = string.Empty;
		}
		// Dispatched without looking at "msg", unlike the other callbacks.
		dispatcher.Dispatch("USER_PHONE_INITCONFIG_SUCC");
		Debug.Log("OnSetConfigSucc:result" + result);


	}

	/// <summary>
	/// 绑定手机
	/// </summary>
	/// <param name="phone">Phone.</param>
	public void BindPhone(string phone){
		Debug.Log("UserModel -> BindPhone");
		Dictionary<string,string> post = new Dictionary<string, string>();
		post.Add("id",_userId);
		post.Add("phone",phone);
		Common.call.Post("user/bindPhone",post,OnBindPhoneSucc);
	}
	
	void OnBindPhoneSucc(string result){
		Debug.Log("UserModel -> OnBindPhoneSucc");
		JsonData jResult = JsonMapper.ToObject(result);
		int msg = (int)jResult["msg"];
		// A msg of 1 means success; any other code is mapped to an error text and nothing else
		// changes.
		if(msg != 1){
			dispatcher.Dispatch("DATA_ERROR",ErrorMsg.GetUserError(msg));
			return;
		}
		dispatcher.Dispatch("USER_PHONE_BIND_SUCC");
		Debug.Log("OnBindPhoneSucc:result" + result);
	}

	/// <summary>
	/// 绑定Q 
	/// </summary>
	/// <param name="qq">Q.</param>
	public void BindQQ(string qq){
		Debug.Log("UserModel -> BindQQ");
		Dictionary<string,string> post = new Dictionary<string, string>();
		post.Add("id",_userId);
		post.Add("qq",qq);
		// Editing a copy keeps _curUserInfoVO unchanged until the server confirms; before any
		// login _curUserInfoVO is null, so this line throws.
		_newUserInfoVO = _curUserInfoVO.Clone();
		_newUserInfoVO.qq = qq;
		Common.call.Post("user/bindQQ",post,OnBindQQSucc);
	}
	
	void OnBindQQSucc(string result){
		Debug.Log("UserModel -> OnBindQQSucc");
		JsonData jResult = JsonMapper.ToObject(result);
		int msg = (int)jResult["msg"];
		if(msg != 1){
			dispatcher.Dispatch("DATA_ERROR",ErrorMsg.GetUserError(msg));
			return;
		}
		// Promotes the staged copy only after the server accepted the change.
		_curUserInfoVO = _newUserInfoVO;
		dispatcher.Dispatch("USER_QQ_BIND_SUCC");
		Debug.Log("OnBindQQSucc:result" + result);
	}

	/// <summary>
	/// Emails the login.
	/// </summary>
	/// <param name="email">Email.</param>
	/// <param name="password">Password.</param>
	public void EmailLogin(string email,string password){
		Debug.Log("UserModel -> EmailLogin");
		Dictionary<string,string> post = new Dictionary<string, string>();
		post.Add("email",email);
		post.Add("password",password);
		Common.call.Post("init/EmailLogin",post,OnEmailLoginSucc);
	}
	
	void OnEmailLoginSucc(string result){
		Debug.Log("UserModel -> OnEmailLoginSucc");
		// _loginBy is set before OnLoginSucc checks "msg", so it changes even when the reply is an
		// error.
		_loginBy = "Email";
		OnLoginSucc(result);
		Debug.Log("OnEmailLoginSucc:result" + result + _loginBy);
	}
	
	/// <summary>
	/// 手机登录
	/// </summary>
	/// <param name="phone">Phone.</param>
	/// <param name="password">Password.</param>
	public void PhoneLogin(string phone,string password){
		Debug.Log("UserModel -> PhoneLogin");
		Dictionary<string,string> post = new Dictionary<string, string>();
		post.Add("phone",phone);
		post.Add("password",password);
		Common.call.Post("init/PhoneLogin",post,OnPhoneLoginSucc);
	}
	
	void OnPhoneLoginSucc(string result){
		Debug.Log("UserModel -> OnPhoneLoginSucc");
		_loginBy = "Phone";
		OnLoginSucc(result);
		Debug.Log("OnPhoneLoginSucc:result" + result + _loginBy);
	}

	/// <summary>
	/// QQ注册
	/// </summary>
	/// <param name="qq">Q.</param>
	public void QQReg(string qq,string deviceId){
		Debug.Log("UserModel -> QQLogin");
		Dictionary<string,string> post = new Dictionary<string,string>();
		post.Add("qq",qq);
		post.Add("deviceid",deviceId);
		Common.call.Post("init/regQQUserInfo",post,OnQQRegSucc);
		Debug.Log("UserModel -> QQLogin");
	}
	
	void OnQQRegSucc(string result){
		Debug.Log("UserModel -> OnQQRegSucc");
		JsonData jResult = JsonMapper.ToObject(result);
		int msg = (int)jResult["msg"];
		if(msg != 1){
			dispatcher.Dispatch("DATA_ERROR",ErrorMsg.GetUserError(msg));
			return;
		}
		// "msg" is checked again inside OnLoginSucc; on success USER_PHONE_LOGIN_SUCC is
		// dispatched first, then USER_QQ_LOGIN_SUCC.
		_loginBy = "QQ";
		OnLoginSucc(result);
		dispatcher.Dispatch("USER_QQ_LOGIN_SUCC");
		Debug.Log("OnQQRegSucc:result" + result);
	}

	/// <summary>
	/// QQ登录
	/// </summary>
	/// <param name="qq">Q.</param>
	public void QQLogin(string qq){
		Debug.Log("UserModel -> QQLogin");
		Dictionary<string,string> post = new Dictionary<string,string>();
		post.Add("qq",qq);
		Common.call.Post("init/QQLogin",post,OnQQLoginSucc);
		Debug.Log("UserModel -> QQLogin");
	}
	
	void OnQQLoginSucc(string result){
		Debug.Log("UserModel -> OnQQLoginSucc");
		JsonData jResult = JsonMapper.ToObject(result);
		int msg = (int)jResult["msg"];
		if(msg != 1){
			dispatcher.Dispatch("DATA_ERROR",ErrorMsg.GetUserError(msg));
			return;
		}
		_loginBy = "QQ";
		OnLoginSucc(result);
		dispatcher.Dispatch("USER_QQ_LOGIN_SUCC");
		Debug.Log("OnQQLoginSucc:result" + result);
	}
	
	/// <summary>
	/// Shared handler for every login-style reply: it replaces the current user from "userinfo",
	/// takes the user id from it, then syncs the current skin and the skin list held by skinModel.
	/// </summary>
	void OnLoginSucc(string result){
		Debug.Log(result);
		JsonData jResult = JsonMapper.ToObject(result);
		int msg = (int)jResult["msg"];
		if(msg != 1){
			dispatcher.Dispatch("DATA_ERROR",ErrorMsg.GetUserError(msg));
			return;
		}
		//用户信息
		_curUserInfoVO = new UserInfoVO();
		_curUserInfoVO.parse(jResult["userinfo"]);
		_userId = _curUserInfoVO.id;
		//当前皮肤信息
		if(jResult["skininfo"].ToString() != string.Empty){
			if(skinModel.curSkinInfoVO == null){
				skinModel.curSkinInfoVO = new SkinInfoVO();
			}
			skinModel.curSkinInfoVO.parse(jResult["skininfo"]);
		}else{
			skinModel.curSkinInfoVO = null;
		}
		//皮肤列表
		if(jResult["skinlist"].ToString() != string.Empty){
			if(skinModel.skinList == null){
				skinModel.skinList = new List<SkinListVO>();
			}
			int count = jResult["skinlist"].Count;
			skinModel.skinList.Clear();
			for(int i = 0; i < count; i++){
				SkinListVO skinListVO = new SkinListVO();
				skinListVO.parse(jResult["skinlist"][i]);
				skinModel.skinList.Add(skinListVO);
			}
		}
		// Sent on every successful login path, including email, QQ and registration, not only
		// phone login.
		dispatcher.Dispatch("USER_PHONE_LOGIN_SUCC");
	}


	/// <summary>
	/// 修改昵称
	/// </summary>
	/// <param name="nickname">Nickname.</param>
	public void ModifyNickName(string nickname){
		Debug.Log("UserModel -> modifyNickName");
		Dictionary<string,string> post = new Dictionary<string, string>();
		post.Add("id",_userId);
		post.Add("nickname",nickname);
		// Same staging as BindQQ: the nickname only becomes current in OnModifyNickNameSucc.
		_newUserInfoVO = _curUserInfoVO.Clone();
		_newUserInfoVO.nickname = nickname;
		Common.call.Post("user/modifyNickName",post,OnModifyNickNameSucc);
	}
	
	void OnModifyNickNameSucc(string result){
		Debug.Log("UserModel -> OnModifyNickNameSucc");
		JsonData jResult = JsonMapper.ToObject(result);
		int msg = (int)jResult["msg"];
		if(msg != 1){
			dispatcher.Dispatch("DATA_ERROR",ErrorMsg.GetUserError(msg));
			return;
		}
		_curUserInfoVO = _newUserInfoVO;
		dispatcher.Dispatch("USER_NICKNAME_MODIFY_SUCC");
		Debug.Log("OnModifyNickNameSucc:result" + result);
	}

	/// <summary>
	/// 用户注册
	/// </summary>
	/// <param name="vo">User info vO.</param>
	public void RegUserInfo(UserInfoVO vo){
		Debug.Log("UserModel -> RegUserInfo");
		Dictionary<string,string> post = new Dictionary<string, string>();
		post.Add("nickname",vo.nickname);
		post.Add("password",vo.password);
		post.Add("qq",vo.qq);
		post.Add("email",vo.email);
		post.Add("phone",vo.phone);
		post.Add("deviceid",vo.deviceid);
		// The passed object is staged, but on success the current user is rebuilt from the reply's
		// "userinfo" by OnLoginSucc.
		_newUserInfoVO = vo;
		Common.call.Post("user/regUserInfo",post,OnRegUserInfoSucc);
	}
	
	void OnRegUserInfoSucc(string result){
		Debug.Log("UserModel -> OnRegUserInfoSucc");
		JsonData jResult = JsonMapper.ToObject(result);
		int msg = (int)jResult["msg"];
		if(msg != 1){
			dispatcher.Dispatch("DATA_ERROR",ErrorMsg.GetUserError(msg));
			return;
		}
		// A successful registration counts as an email login, and listeners get
		// USER_PHONE_LOGIN_SUCC before USER_REG_SUCC.
		_loginBy = "Email";
		OnLoginSucc(result);
		dispatcher.Dispatch("USER_REG_SUCC");
		Debug.Log("OnRegUserInfoSucc:result" + result);
	}
}
