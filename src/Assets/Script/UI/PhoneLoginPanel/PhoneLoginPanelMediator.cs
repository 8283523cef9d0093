/*
 * Sends the phone login view's form to the user model, choosing email or phone login from the
 * view's type, and hides the panel on USER_PHONE_LOGIN_SUCC. Listeners are added before the view
 * is initialised and are removed on removal.
 */
using UnityEngine;
using strange.extensions.mediation.impl;
using strange.extensions.dispatcher.eventdispatcher.api;


public class PhoneLoginPanelMediator : EventMediator
{
    [Inject]
    public PhoneLoginPanelView view { get; set; }

    [Inject]
    public IUserModel userModel { get; set; }

    public void UpdateListener(bool toAdd)
    {
        view.dispatcher.UpdateListener(toAdd, PhoneLoginPanelView.SUBMIT, OnPhoneLogin);
        userModel.dispatcher.UpdateListener(toAdd, "USER_PHONE_LOGIN_SUCC", OnUserLoginSucc);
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

    void OnPhoneLogin()
    {
        // view.type is set by the view's submit handler just before it dispatches SUBMIT, so it
        // matches the current input.
        if (view.type == "email")
        {
            userModel.EmailLogin(view.phone.value, view.pwd.value);
        }
        else
        {
            userModel.PhoneLogin(view.phone.value, view.pwd.value);
        }
    }

    void OnUserLoginSucc(IEvent evt)
    {
        Common.ui.hide("UI/Login/PhoneLoginPanel", true);

    }


}
