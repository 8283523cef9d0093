/*
 * Validates a phone number typed into the bind-phone screen and raises SUBMIT for its mediator
 * once the number has been verified. init wires the back and submit buttons and dispatches INIT.
 * Submit rejects anything that is not exactly eleven digits with an alert and puts focus back on
 * the input. Otherwise it hands the number to Common.plugin, with this view as the callback
 * target. verifyPhoneSucc is the public entry point that dispatches SUBMIT.
 */
using UnityEngine;
using System.Text.RegularExpressions;
using strange.extensions.mediation.impl;
using strange.extensions.dispatcher.eventdispatcher.api;

public class BindPhoneView : EventView
{
	public const string INIT = "INIT";
	public GameObject backBtn;
	public GameObject submitBtn;
	public UIInput phone;


	public const string BACK 	= "BACK";
	public const string SUBMIT 	= "SUBMIT";
	[Inject]
	public IEventDispatcher dispatcher{get;set;}

	internal void init()
	{
		UIEventListener.Get(backBtn).onClick += onBackBtnClick;
		UIEventListener.Get(submitBtn).onClick += onSubmitBtnClick;
		dispatcher.Dispatch(BindPhoneView.INIT);
	}
	private void onSubmitBtnClick(GameObject go)
	{
		// Example: "12345" fails the eleven-digit pattern, as does any entry containing spaces or
		// a leading plus sign.
		if(phone.value==string.Empty || !Regex.IsMatch(phone.value,"^\\d{11}$"))
		{
			Common.plugin.ShowAlertMsg("您的手机号输入有误","我知道了",0);
			phone.isSelected=true;
		}else{
			Common.plugin.VerifyPhoneByReg(phone.value,this);
		}
	}
	public void verifyPhoneSucc()
	{
		dispatcher.Dispatch(BindPhoneView.SUBMIT);
	}
	private void onBackBtnClick(GameObject go)
	{
		Common.ui.navigationBack();
	}
}
