/*
 * Bridges the nickname screen and the user model. SUBMIT from the view sends the label's current
 * text to ModifyNickName, and USER_NICKNAME_MODIFY_SUCC from the model navigates back.
 * Registration adds the listeners, records the view name with the count model, then initialises
 * the view; removal detaches the same listeners.
 */
using strange.extensions.mediation.impl;
using strange.extensions.dispatcher.eventdispatcher.api;
using UnityEngine;

public class ModifyNameMediator : EventMediator 
{
	[Inject]	public ModifyNameView	view {get;set;}
	[Inject]	public IUserModel		userModel {get;set;}
	[Inject]	public ICountModel  	countModel {get;set;}
	public void UpdateListener(bool toAdd)
	{
		view.dispatcher.UpdateListener(toAdd, ModifyNameView.SUBMIT, onSub);
		userModel.dispatcher.UpdateListener(toAdd, "USER_NICKNAME_MODIFY_SUCC", OnModifyNameSucc);
	}
	private void onSub()
	{
		// Reads the label at dispatch time, after ModifyNameView has already excluded the prompt
		// text.
		userModel.ModifyNickName(view.txtNickName.text);
	}
	private void OnModifyNameSucc()
	{
		Common.ui.navigationBack();
	}

	public override void OnRegister()
	{
		UpdateListener(true);
		countModel.SetCountView("ModifyName");
		view.init();
	}

	public override void OnRemove()
	{
		UpdateListener(false);
	}
}
