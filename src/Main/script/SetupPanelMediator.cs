/*
 * Drives the settings panel by linking the view's init, logout, clear, back and QQ-bind events,
 * and the user model's success events, to handlers. These handlers show or hide the
 * account-binding buttons, restore the avatar, or end the session. OnRegister adds the listeners
 * and OnRemove removes the same list, so both stay in step. Logout clears the in-memory user,
 * deletes the cached user and QQ files, and returns to the login panel.
 */
using System.IO;
using UnityEngine;
using strange.extensions.mediation.impl;
using strange.extensions.dispatcher.eventdispatcher.api;

public class SetupPanelMediator:EventMediator
{
	[Inject]	public	SetupPanelView view{ get; set; }
	[Inject]	public	IUserModel   userModel{ get; set; }
	[Inject]	public	ISkinModel skinModel{ get; set; }
	[Inject]	public	ICountModel  	countModel {get;set;}	
	/// <summary>
	/// Passing true adds every handler below and false removes them, so changes to this list apply
	/// to both registration and removal.
	/// </summary>
	public void UpdateListener(bool toAdd)
	{
		view.dispatcher.UpdateListener(toAdd, SetupPanelView.INIT, onInit);
		view.dispatcher.UpdateListener(toAdd, SetupPanelView.LOGOUT, onLogout);
		view.dispatcher.UpdateListener(toAdd, SetupPanelView.CLEAR, onClear);
		view.dispatcher.UpdateListener(toAdd, SetupPanelView.BACK, onBack);
		view.dispatcher.UpdateListener(toAdd, SetupPanelView.QQ_BIND, onQQBind);
		userModel.dispatcher.UpdateListener(toAdd, "USER_NICKNAME_MODIFY_SUCC", OnModifyNameSucc);
		userModel.dispatcher.UpdateListener(toAdd, "USER_QQ_BIND_SUCC", onQQBindSucc);
		userModel.dispatcher.UpdateListener(toAdd, "USER_PHONE_BIND_SUCC", onPhoneBindSucc);
	}
	
	private void onBack(IEvent evt)
	{
		Common.avatar.showAvatar(skinModel.curSkinInfoVO);
		Common.avatar.mainAvatar.SetNickname(userModel.curUserInfo.nickname);
	}

	/// <summary>
	/// An open id the plugin already holds is bound through the user model directly; otherwise the
	/// plugin runs its own binding flow with the view.
	/// </summary>
	private void onQQBind()
	{
		string id=Common.plugin.tencentOpenId;
		if(id!=string.Empty)
		{
			userModel.BindQQ(id);
		}else{
			Common.plugin.BindingQQ(view);
		}
	}
	private void onPhoneBindSucc()
	{
		Common.plugin.ShowAlertMsg("手机绑定成功!","我知道了",0);
		view.phoneBtn.SetActive(false);
		view.phoneCandelBtn.SetActive(true);
	}
	/// <summary>
	/// Swaps the QQ bind button for its cancel button once the model reports success.
	/// </summary>
	private void onQQBindSucc()
	{
		Common.plugin.ShowAlertMsg("QQ绑定成功!","我知道了",0);
		view.QQBtn.SetActive(false);
		view.QQCandelBtn.SetActive(true);
	}

	/// <summary>
	/// The nickname is only applied when non-empty; the early return keeps a missing user from
	/// being dereferenced. A QQ login shows text instead of the cancel button.
	/// </summary>
	private void onInit()
	{
		Debug.Log("loginBy"+userModel.loginBy);
		UserInfoVO vo = userModel.curUserInfo;
		if(vo!=null && vo.nickname!=string.Empty){
			view.initPanel(vo.nickname);
		}
		if(vo==null) return;
		if(vo.qq!=string.Empty)
		{
			if(userModel.loginBy=="QQ")
			{
				view.QQTxtLogin.SetActive(true);
			}else{
				view.QQCandelBtn.SetActive(true);			
			}
		}else{
			view.QQBtn.SetActive(true);		
		}
		if(vo.phone!=string.Empty)
		{
			view.phoneCandelBtn.SetActive(true);
		}else{
			view.phoneBtn.SetActive(true);
		}
	}
	private void OnModifyNameSucc()
	{
		if(userModel.curUserInfo!=null)
		{	
			view.name.text = userModel.curUserInfo.nickname;
		}
	}
	/// <summary>
	/// Under the macOS editor the cache files sit beside the project data; on other platforms they
	/// sit in persistent storage.
	/// </summary>
	private void onLogout()
	{
		if(userModel.curUserInfo!=null)
		{
			userModel.curUserInfo = null;	
		}
		userModel.loginBy = string.Empty;
		string dataPath = "";
		if (Application.platform != RuntimePlatform.OSXEditor)
		{
			dataPath=Application.persistentDataPath+"//userInfo.txt";
		}
		else
		{
			dataPath=Application.dataPath+"/userInfo.txt";
		};
		if(File.Exists(dataPath))
		{
			File.Delete(dataPath);
		}
		if (Application.platform != RuntimePlatform.OSXEditor)
		{
			dataPath=Application.persistentDataPath+"//qqInfo.txt";
		}
		else
		{
			dataPath=Application.dataPath+"/qqInfo.txt";
		};
		if(File.Exists(dataPath))
		{
			File.Delete(dataPath);
		}
		Common.ui.clearAll();
		Common.ui.navigationPush("UI/Login/LoginPanel");
		Common.avatar.hideShowAvatar();
		Common.plugin.StopTom();
		Common.action.touch_enable = false;
	}
	/// <summary>
	/// Unlike logout, this also clears the version state and keeps the cached files.
	/// </summary>
	public void onClear()
	{	
		Common.ui.clearAll();
		Common.version.clear();
		Common.ui.navigationPush("UI/Login/LoginPanel");
	}

	/// <summary>
	/// Listeners are added before view.init() runs, so any event it dispatches already has a
	/// handler.
	/// </summary>
	public override void OnRegister()
	{
		UpdateListener(true);
		countModel.SetCountView("Setup");
		view.init();
	}

	public override void OnRemove()
	{
		UpdateListener(false);
	}
}
