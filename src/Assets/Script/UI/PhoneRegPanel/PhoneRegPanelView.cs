/*
 * Registration form that accepts only an email-shaped value in the phone field, plus a non-empty
 * password typed the same way twice. Valid input is stored in uservo, and the plugin is then asked
 * for the device id with this view as the target. SUBMIT is dispatched from phoneReg or
 * verifyPhoneSucc, and the mediator reads uservo when it arrives.
 */
using UnityEngine;
using strange.extensions.mediation.impl;
using strange.extensions.dispatcher.eventdispatcher.api;
using System.Text.RegularExpressions;


public class PhoneRegPanelView : EventView
{
    public const string INIT = "INIT";
    public const string SUBMIT = "SUBMIT";


    public UIInput phone;
    public UIInput pwd;
    public UIInput pwd2;
    public GameObject sub_btn;
    public GameObject back_btn;
    public GameObject login_btn;

    public UserInfoVO uservo;


    internal void init()
    {
        UIEventListener.Get(this.sub_btn).onClick += this.onSubBtnClick;
        UIEventListener.Get(this.back_btn).onClick += this.onBackBtnClick;
        UIEventListener.Get(this.login_btn).onClick += this.onLoginBtnClick;

        // uservo is created here and filled in on submit; the mediator reads it when SUBMIT
        // arrives.
        uservo = new UserInfoVO();
    }

    void onBackBtnClick(GameObject go)
    {
        Common.ui.navigationBack();
    }

    void onLoginBtnClick(GameObject go)
    {
        Common.ui.navigationPush("UI/Login/PhoneLoginPanel");
    }

    void onSubBtnClick(GameObject go)
    {
        if (phone.value != string.Empty && Regex.IsMatch(phone.value, "^\\w+([-+.]\\w+)*@\\w+([-.]\\w+)*\\.\\w+([-.]\\w+)*$"))
        {
            uservo.email = phone.value;
        }
        else
        {
            Common.plugin.ShowAlertMsg("您的邮箱输入有误","我知道了",0);
            phone.isSelected = true;
            return;
        }
        // An empty password, or one that differs from pwd2, stops here with an alert.
        if (pwd.value !=string.Empty && pwd.value == pwd2.value)
        {
            uservo.password = pwd.value;
        }
        else 
        {
            Common.plugin.ShowAlertMsg("您输入的密码有误", "我知道了", 0);
            pwd.isSelected = true;
            return;
        }
        // Submission continues only when phoneReg or verifyPhoneSucc is called, since both
        // dispatch SUBMIT.
        Common.plugin.GetCurrentDeviceID(this);
    }

    public void phoneReg()
    {
        dispatcher.Dispatch(SUBMIT);
    }

    public void verifyPhoneSucc()
    {
        Debug.Log("verifyPhoneSucc");
        dispatcher.Dispatch(SUBMIT);
    }
}
