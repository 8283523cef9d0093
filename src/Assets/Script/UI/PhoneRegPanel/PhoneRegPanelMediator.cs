/*
 * Registers a user from the registration view. On USER_REG_SUCC it saves the new user to
 * userInfo.txt in the same line format the login uses, dispatches SHOW_VERSION_PANEL and hides the
 * login and registration panels.
 */
using UnityEngine;
using strange.extensions.mediation.impl;
using strange.extensions.dispatcher.eventdispatcher.api;
using System.IO;

public class PhoneRegPanelMediator : EventMediator
{
    [Inject]
    public PhoneRegPanelView view { get; set; }

    [Inject]
    public IUserModel userModel { get; set; }

    public void UpdateListener(bool toAdd)
    {
        view.dispatcher.UpdateListener(toAdd, PhoneRegPanelView.SUBMIT, OnPhoneReg);
        userModel.dispatcher.UpdateListener(toAdd, "USER_REG_SUCC", OnUserRegSucc);
    }

    public override void OnRegister()
    {
        UpdateListener(true);
        view.init();
    }

    public override void OnRemove()
    {
        UpdateListener(false);
    }

    void OnPhoneReg()
    {
        // Copies the plugin's device id onto the view's user before sending it to the model; the
        // view asks the plugin for that id before SUBMIT.
        view.uservo.deviceid = Common.plugin.currentDeviceId;
        userModel.RegUserInfo(view.uservo);
    }

    void OnUserRegSucc(IEvent evt)
    {
        StreamWriter sw;
        string userPath = string.Empty;
        
        if ( Application.platform == RuntimePlatform.OSXEditor )
        {
            userPath = Application.dataPath + "/userInfo.txt";
        }
        else
        {
            userPath = Application.persistentDataPath + "//userInfo.txt";
        }
    
        FileInfo fileInfo = new FileInfo(userPath);
        // Overwrites any earlier file. LoginPanelMediator.OnPhoneLogin later reads this line and,
        // with an email and password set, logs in by email.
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
