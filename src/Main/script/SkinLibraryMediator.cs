/*
 * Links the skin library view to the skin model. GET_SKIN_LIST from the view asks the model to
 * load skins. The model's GET_SKIN_LIST_SUCC passes skinList back to view.ShowSkinList, and BACK
 * shows the avatar for the model's current skin.
 */
using strange.extensions.mediation.impl;
using strange.extensions.dispatcher.eventdispatcher.api;
using UnityEngine;

public class SkinLibraryMediator : EventMediator 
{
	[Inject]	public SkinLibraryView view {get;set;}
	[Inject]	public ISkinModel skinModel {get;set;}
	
	public void UpdateListener(bool toAdd)
	{
		view.dispatcher.UpdateListener(toAdd, SkinLibraryView.GET_SKIN_LIST, OnGetSkinList);
		view.dispatcher.UpdateListener(toAdd, SkinLibraryView.BACK, onBack);
		skinModel.dispatcher.UpdateListener(toAdd, "GET_SKIN_LIST_SUCC", OnGetSkinListSucc);
	}
	
	private void onBack(IEvent evt)
	{
		Common.avatar.showAvatar(skinModel.curSkinInfoVO);
	}
	
	private void OnGetSkinListSucc(IEvent evt)
	{
		view.ShowSkinList(skinModel.skinList);	
	}
	
	private void OnGetSkinList(IEvent evt)
	{
		skinModel.GetSkinList();
	}

	public override void OnRegister()
	{
		// Listeners must be in place before view.Init, because Init dispatches GET_SKIN_LIST and
		// an unheard request would never load the list.
		UpdateListener(true);
		view.Init();
	}

	public override void OnRemove()
	{
		UpdateListener(false);
	}
}
