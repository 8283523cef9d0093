/*
 * Login form for a phone number or email plus a password. On submit it checks that both fields are
 * filled and that the account is either exactly eleven digits or email-shaped, records which one
 * in type, then dispatches SUBMIT.
 */
using UnityEngine;
using strange.extensions.dispatcher.eventdispatcher.api;
using strange.extensions.mediation.impl;
using System.Text.RegularExpressions;


public class PhoneLoginPanelView : EventView
{
    public const string INIT = "INIT";
    public const string SUBMIT = "SUBMIT";

    public UIInput phone;
    public UIInput pwd;
    public GameObject sub_btn;
    public GameObject back_btn;

    public string type;

    [Inject]
    public IEventDispatcher dispatcher { get; set; }

    internal void init()
    {
        UIEventListener.Get(this.sub_btn).onClick += onSubBtnClick;
        UIEventListener.Get(this.back_btn).onClick += this.onBackBtnClick;
    }

    void onBackBtnClick(GameObject go)
    {
        Common.ui.navigationBack();
    }

    void onSubBtnClick(GameObject go)
    {
        if (phone.value == string.Empty)
        {
            Common.plugin.ShowAlertMsg("手机号或者邮箱不能为空", "我知道了", 0);
            phone.isSelected = true;
            return;
        }
        if (pwd.value == string.Empty)
        {
            Common.plugin.ShowAlertMsg("登录密码不能为空", "我知道了", 0);
            pwd.isSelected = true;
            return;
        }
        
        if (!Regex.IsMatch(phone.value,"^\\d{11}$") && !Regex.IsMatch(phone.value,"^\\w+([-+.]\\w+)*@\\w+([-.]\\w+)*\\.\\w+([-.]\\w+)*$"))
        {
            Common.plugin.ShowAlertMsg("您的手机号或者邮箱输入有误", "我知道了", 0);
            phone.isSelected = true;
            return;
        }
        // An eleven-digit string has no @, so it never matches the email pattern, and the order of
        // these checks does not change type.
        if (Regex.IsMatch(phone.value, "^\\w+([-+.]\\w+)*@\\w+([-.]\\w+)*\\.\\w+([-.]\\w+)*$"))
        {
            type =  "email";
        }
        else
        {
            type = "phone";
        }
        dispatcher.Dispatch(SUBMIT);
    }
}
