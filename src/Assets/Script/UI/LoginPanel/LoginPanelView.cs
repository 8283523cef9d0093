/*
 * Login screen view: btn1 starts QQ login, btn2 shows a confirm alert, and btn3 dispatches
 * PHONE_LOGIN to the mediator. QQ login reuses the openId and device id from qqInfo.txt when both
 * are present, and otherwise asks the plugin for OAuth with this view as the target. The view is
 * also handed to the alert calls, and getAlertSucc opens the version URL.
 */
using UnityEngine;
using strange.extensions.mediation.impl;
using System.IO;


public class LoginPanelView : EventView, IAlertView
{
    public const string BTN1_CLICK = "BTN1_CLICK";
    public const string PHONE_LOGIN = "PHONE_LOGIN";
    public const string QQ_LOGIN = "QQ_LOGIN";
    public const string SWW = "SWW";
    public const string TEST = "TEST";

    public GameObject btn1;
    public GameObject btn2;
    public GameObject btn3;

    public GameObject sww;

    public UserInfoVO uservo;

    public void Init()
    {
        UIEventListener.Get(this.btn1).onClick += this.onBtn1Click;
        UIEventListener.Get(this.btn2).onClick += this.onBtn2Click;
        UIEventListener.Get(this.btn3).onClick += this.onBtn3Click;

    }

    void onSwwClick(GameObject go)
    {
        dispatcher.Dispatch(SWW);
    }

    void onBtn1Click(GameObject go)
    {
        Debug.Log("QQ Btn Click ");
        StreamReader sr = null;
        string userPath = string.Empty;
        if (Application.platform == RuntimePlatform.OSXEditor)
        {
            userPath = Application.dataPath + "/qqInfo.txt";
        }
        else
        {
            userPath = Application.persistentDataPath + "//qqInfo.txt";
        }
		if (ShotManager.IsWriteComplete(userPath))
		{
			sr = File.OpenText(userPath);
	        string temp = null;
            UserInfoVO qqinfoVo = new UserInfoVO();

	        if ((temp = sr.ReadLine()) != null)
	        {
	            string[] data = temp.Split(","[0]);
                qqinfoVo.parseByConfig(data);
	        }

	        sr.Close();
	        sr.Dispose();
            // Restored values go into the plugin before dispatch, because the mediator's true
            // branch reads them from there.
            if (qqinfoVo.qq != string.Empty && qqinfoVo.deviceid != string.Empty)
            {
                Common.plugin.tencentOpenId = qqinfoVo.qq;
                Common.plugin.currentDeviceId = qqinfoVo.deviceid;
                this.onQQLogin(true);
            }
            else
            {
                Common.plugin.GetQQOAuth(this);
            }
		}
		else
		{
			Common.plugin.GetQQOAuth(this);
		}
    }

    void onBtn2Click(GameObject go)
    {        
        Common.plugin.ShowAlertButton(this, "message", "确定", "取消");
    }

    void onBtn3Click(GameObject go)
    {
        dispatcher.Dispatch(PHONE_LOGIN);
    }

    /// <summary>
    /// When the plugin's openId equals the failure text, shows an alert and dispatches nothing;
    /// otherwise passes the flag on as QQ_LOGIN.
    /// </summary>
    public void onQQLogin(bool flag)
    {
        if (Common.plugin.tencentOpenId == "登录失败")
        {
            Common.plugin.ShowAlertMsg("对不起，授权失败，请重试", "我知道了", 0);
            return;
        }
        Debug.Log(QQ_LOGIN);
        
        dispatcher.Dispatch(QQ_LOGIN, flag);
    }

    public void getAlertSucc()
    {
        Application.OpenURL(Common.app.versionURL);
    }


    /// <summary>
    /// Called by the mediator after config loads. A non-empty versionURL triggers an update prompt;
    /// getAlertSucc opens that same URL.
    /// </summary>
    public void setConfig()
    {
        if (Common.app.versionURL != string.Empty)
        {
            Common.plugin.ShowAlertButton(this, "版本有更新哦，请升级新版本吧", "前往", "取消");
        }
    }

}
