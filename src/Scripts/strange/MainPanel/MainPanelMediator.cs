/*
 * Mediator for the main panel. It turns the view's button events into panel-opening events on its
 * own dispatcher and keeps the nickname field in step with the user model. OnRegister adds every
 * listener, reports the count view as "main", and then calls view.Init. View.Init dispatches INIT,
 * so OnInit runs only after the listeners exist. OnRemove removes the same listeners.
 */
using UnityEngine;
using DragonBones;
using strange.extensions.mediation.impl;
using strange.extensions.dispatcher.eventdispatcher.api;
using LitJson;

public class MainPanelMediator : EventMediator {
	
	[Inject]
	public MainPanelView view { get; set; }

	[Inject]
	public IUserModel userModel { get; set; }

	[Inject]
	public ISkinModel skinModel { get; set; }

    [Inject]
    public ICountModel countModel { get; set; }

	/// <summary>
	/// The same method both adds (true) and removes (false) every listener, so the two lists can
	/// never drift apart. Name-change success from the user model or the skin model refreshes the
	/// text field.
	/// </summary>
	public void UpdateListener( bool toAdd ){
		view.dispatcher.UpdateListener(toAdd, MainPanelView.CREATE_SKIN, OnCreateSkin );
		view.dispatcher.UpdateListener(toAdd, MainPanelView.SKIN_LIBRARY, OnSkinLibrary );
		view.dispatcher.UpdateListener(toAdd, MainPanelView.MOE_PHOTO, OnMoePhoto );
		view.dispatcher.UpdateListener(toAdd, MainPanelView.FRIEND, OnFriend );
		view.dispatcher.UpdateListener(toAdd, MainPanelView.OPTION, OnOption );
		view.dispatcher.UpdateListener(toAdd, MainPanelView.SUBMIT, OnSubmit );
		view.dispatcher.UpdateListener(toAdd, MainPanelView.INIT, OnInit );
		view.dispatcher.UpdateListener(toAdd, MainPanelView.AR, OnAR );
		userModel.dispatcher.UpdateListener(toAdd, "USER_NICKNAME_MODIFY_SUCC", OnModifyNameSucc );
		skinModel.dispatcher.UpdateListener(toAdd, "SKIN_SKINNAME_SAVE_SUCC", OnModifyNameSucc );
		// A successful skin change reuses OnNieRenBtn to hide the create-skin button once a skin
		// exists.
		skinModel.dispatcher.UpdateListener(toAdd, "SKIN_MODIFY_SUCC", OnNieRenBtn );
		view.dispatcher.UpdateListener(toAdd, MainPanelView.ANIMATION, OnAnimation );
	}

	/// <summary>
	/// Copies the current skin into Common.ar before SHOW_AR_PANEL is dispatched, then passes the
	/// user's nickname on.
	/// </summary>
	private void OnAR(IEvent evt){
		Common.plugin.ShowLoading();
		Common.ar.CurSkinInfoVO = skinModel.curSkinInfoVO;
        dispatcher.Dispatch("SHOW_AR_PANEL");
        Common.ar.SetNickname(userModel.curUserInfo.nickname);
	}

	private void OnModifyNameSucc(){
		Debug.Log("----modify Name:----");
		if( userModel.curUserInfo != null ){
			view.nameTf.transform.GetComponent<UIInput>().value = userModel.curUserInfo.nickname;
		}
	}

	/// <summary>
	/// Sends a rename only when a user is loaded and the view's nickName differs from the stored
	/// nickname, so submitting the same name makes no request.
	/// </summary>
	private void OnSubmit(){
		if ( userModel.curUserInfo != null && userModel.curUserInfo.nickname != view.nickName){
			userModel.ModifyNickName(view.nickName);
			Common.avatar.mainAvatar.SetNickname(view.nickName);
		}
	}

	private void OnOption(){
		dispatcher.Dispatch("SHOW_OPTION_PANEL");
	}

	private void OnAnimation(IEvent evt){
		dispatcher.Dispatch("SHOW_ANIMATION_PANEL");
	}

	private void OnFriend(IEvent evt){
		dispatcher.Dispatch("SHOW_FRIEND_PANEL");
	}
	private void OnMoePhoto(IEvent evt){
		dispatcher.Dispatch("SHOW_MOE_PHOTO_PANEL");
	}

	private void OnCreateSkin(IEvent evt){
        dispatcher.Dispatch("SHOW_PINCH_PANEL");
	}

	private void OnSkinLibrary(IEvent evt){
        dispatcher.Dispatch("SHOW_SKIN_CHARACTER_PANEL");
	}

	/// <summary>
	/// Runs from the INIT that view.Init dispatches. It reads curUserInfo without a null check, so
	/// a user must be loaded before the panel registers.
	/// </summary>
	private void OnInit(){
		animationCache();
		OnNieRenBtn();
		view.nameTf.GetComponent<UIInput>().value = userModel.curUserInfo.nickname;
		Common.avatar.mainAvatar.SetNickname(userModel.curUserInfo.nickname);
	}

	private void animationCache(){
	}

	/// <summary>
	/// When a skin exists, the create-skin button is hidden. Otherwise, when the guide step
	/// Common.ui.newBie is 0, the first guide overlay is shown and the step moves to 1.
	/// </summary>
	private void OnNieRenBtn(){
		if(skinModel.curSkinInfoVO != null){
			view.CreateSkinBtn.SetActive(false);
		}else if(Common.ui.newBie == 0){
			NGUITools.SetActive(view.NewB1, true);
			Common.ui.newBie = 1;
		}
	}

	public override void OnRegister(){
		UpdateListener(true);
        countModel.SetCountView("main");
        view.Init();
	}

    public override void OnRemove() {
        UpdateListener(false);
    }
}
