/*
 * Connects the login panel to the user model. The view's phone and QQ buttons lead to automatic
 * logins from credentials saved in a local text file, or to registration or QQ OAuth when nothing
 * usable is saved. On a phone or QQ login success, the model's current user is written back to a
 * file and SHOW_VERSION_PANEL is dispatched before the login and registration panels are hidden.
 * OnRegister requests config first, then subscribes, then initialises the view; OnRemove
 * unsubscribes the same listeners.
 */
using UnityEngine;
using strange.extensions.mediation.impl;
using strange.extensions.dispatcher.eventdispatcher.api;
using System.IO;


public class LoginPanelMediator :EventMediator
{    

    [Inject]
    public LoginPanelView view { get; set; }
    [Inject]
    public IUserModel userModel { get; set; }
	[Inject]
	public ISkinModel skinModel { get; set; }

    /// <summary>
    /// Adding and removing use one list, so the two stay symmetric. QQ success goes to the same
    /// handler as phone success, and that handler picks the file by userModel.loginBy.
    /// </summary>
    public void UpdateListener(bool toAdd)
    {
        view.dispatcher.UpdateListener(toAdd, LoginPanelView.PHONE_LOGIN, OnPhoneLogin);
        view.dispatcher.UpdateListener(toAdd, LoginPanelView.QQ_LOGIN, OnQQLogin);
        view.dispatcher.UpdateListener(toAdd, LoginPanelView.TEST, OnTest);
        userModel.dispatcher.UpdateListener(toAdd, "USER_PHONE_LOGIN_SUCC", OnUserPhoneLoginSucc);
        userModel.dispatcher.UpdateListener(toAdd, "USER_QQ_LOGIN_SUCC", OnUserPhoneLoginSucc);
        userModel.dispatcher.UpdateListener(toAdd, "USER_PHONE_INITCONFIG_SUCC", OnUserPhoneInitSucc);
    }

    public override void OnRegister()
    {
        userModel.SetConfig();
        UpdateListener(true);
        view.Init();
    }

    /// <summary>
    /// Handles USER_PHONE_INITCONFIG_SUCC, which follows SetConfig, and lets the view offer an
    /// update.
    /// </summary>
    public void OnUserPhoneInitSucc()
    {
        view.setConfig();
    }

    void OnTest()
    {
        byte[] init = new byte[5];
		skinModel.GetMatchSkin(init);
    }

    public override void OnRemove()
    {
        UpdateListener(false);
    }

    void OnPhoneLogin()
    {
        StreamReader sr = null;
        string userPath = string.Empty;
        
        // In the macOS editor the file lives in the project data folder; elsewhere it lives in the
        // persistent data folder.
        if ( Application.platform == RuntimePlatform.OSXEditor )
        {
            userPath = Application.dataPath + "/userInfo.txt";
        }
        else
        {
            userPath = Application.persistentDataPath + "//userInfo.txt";
        }
		
		// When ShotManager.IsWriteComplete is false for the file, the user is sent to
		// registration.
		if (ShotManager.IsWriteComplete(userPath))
		{
			sr = File.OpenText(userPath);
	        string temp = null;
            UserInfoVO userinfoVo = new UserInfoVO();

	        // Only the first line is read. It holds the comma-separated fields written by
	        // OnUserPhoneLoginSucc or PhoneRegPanelMediator.OnUserRegSucc: id, nickname, password,
	        // qq, phone, deviceid and email.
	        if ((temp = sr.ReadLine()) != null)
	        {
	            string[] data = temp.Split(","[0]);
                userinfoVo.parseByConfig(data);	            
	        }
            Debug.Log(userinfoVo.email);
            Debug.Log(userinfoVo.phone);
	        sr.Close();
	        sr.Dispose();
            // Choice order: with nothing saved, go to registration; phone plus password wins over
            // email plus password; any other mix does nothing.
            if (userinfoVo.phone == string.Empty && userinfoVo.password == string.Empty && userinfoVo.email ==string.Empty )
            {
                Common.ui.navigationPush("UI/Login/PhoneRegPanel");
            }
			else if (userinfoVo.phone != string.Empty && userinfoVo.password != string.Empty)
			{
				userModel.PhoneLogin(userinfoVo.phone,userinfoVo.password);
			}
            else if (userinfoVo.email != string.Empty && userinfoVo.password != string.Empty)
            {
                userModel.EmailLogin(userinfoVo.email, userinfoVo.password);
            }
		}
		else
		{
			Common.ui.navigationPush("UI/Login/PhoneRegPanel");
		}
    }

    void OnQQLogin(IEvent evt)
    {
        Debug.Log("On mediator QQLogin");
        // evt.data is the bool passed to LoginPanelView.onQQLogin. True means the plugin already
        // holds the openId and device id restored from qqInfo.txt.
        bool flag = (bool)evt.data;
        if (flag)
        {
            userModel.QQReg(Common.plugin.tencentOpenId, Common.plugin.currentDeviceId);
        }
        else
        {
            // Otherwise reuses an openId already in the plugin, or starts OAuth with the view as
            // the target.
            string tempOpenId = Common.plugin.tencentOpenId;
            if (tempOpenId != string.Empty)
            {
                userModel.QQReg(tempOpenId, Common.plugin.currentDeviceId);
            }
            else
            {
                Common.plugin.GetQQOAuth(this.view);
            }            
        }
    }

    void OnUserPhoneLoginSucc(IEvent evt)
    {
        Debug.Log("OnUserPhoneLoginSucc");
        StreamWriter sw;

        string userPath = string.Empty;

        if (Application.platform == RuntimePlatform.OSXEditor)
        {
            userPath = Application.dataPath + "/userInfo.txt";
        }
        else
        {
            userPath = Application.persistentDataPath + "//userInfo.txt";
        }
        // QQ logins save to qqInfo.txt instead of userInfo.txt; LoginPanelView's QQ button reads
        // that file.
        if (userModel.loginBy == "QQ")
        {
            if (Application.platform == RuntimePlatform.OSXEditor)
            {
                userPath = Application.dataPath + "/qqInfo.txt";
            }
            else
            {
                userPath = Application.persistentDataPath + "//qqInfo.txt";
            }
        }
        FileInfo fileInfo = new FileInfo(userPath);
        // CreateText replaces any earlier content, so the file holds only the latest user line.
        sw = fileInfo.CreateText();
        UserInfoVO userinfoVo = userModel.curUserInfo;
        sw.WriteLine(userinfoVo.id + "," + userinfoVo.nickname + "," + userinfoVo.password + "," + userinfoVo.qq + "," + userinfoVo.phone + "," + userinfoVo.deviceid + "," + userinfoVo.email);
        //关闭流
        sw.Close();
        sw.Dispose();

        dispatcher.Dispatch("SHOW_VERSION_PANEL");

        Common.ui.hide("UI/Login/LoginPanel", true);
        Common.ui.hide("UI/Login/PhoneRegPanel", true);
    }
}
