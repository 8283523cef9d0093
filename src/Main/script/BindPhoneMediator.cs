/*
 * Connects the phone-binding view to the user model. SUBMIT from the view binds the number the
 * user entered, and USER_PHONE_BIND_SUCC from the model navigates back.
 */
using strange.extensions.mediation.impl;
using strange.extensions.dispatcher.eventdispatcher.api;
using UnityEngine;

public class BindPhoneMediator : EventMediator
{
	[Inject]	public BindPhoneView 	view {get;set;}
	[Inject]	public IUserModel	userModel {get;set;}
	/// <summary>
	/// Adds the handlers when toAdd is true and removes the same ones when it is false, so
	/// OnRegister and OnRemove stay symmetric.
	/// </summary>
	public void UpdateListener(bool toAdd)
	{
		view.dispatcher.UpdateListener(toAdd, BindPhoneView.SUBMIT,onSub);
		userModel.dispatcher.UpdateListener(toAdd, "USER_PHONE_BIND_SUCC",OnBindPhoneSucc);
	}
	private void onSub()
	{
		userModel.BindPhone(view.phone.value);
	}
	private void OnBindPhoneSucc()
	{
		Common.ui.navigationBack();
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
}
