/*
 * Connects the AR panel's view events to the app. A shot-share event is re-dispatched as
 * SHOW_SAVE_SHARE_PANEL with the view's saved photo path, and a back event restores the avatar.
 * OnRegister adds listeners before calling view.Init, and OnRemove takes them off through the same
 * UpdateListener switch.
 */
using UnityEngine;

public class ARMediator : strange.extensions.mediation.impl.EventMediator {

    [Inject] public ARView view{get;set;}

    [Inject] public ISkinModel skinModel{get;set;}

    [Inject] public IUserModel userModel{get;set;}

    [Inject] public ICountModel countModel{get;set;}

    public void UpdateListener(bool toAdd){
        this.view.dispatcher.UpdateListener(toAdd,ARView.BACK,this.OnBack);
        this.view.dispatcher.UpdateListener(toAdd,ARView.SHOT_SHARE,this.OnShotShare);
    }

    void OnShotShare(strange.extensions.dispatcher.eventdispatcher.api.IEvent evt){
        this.dispatcher.Dispatch("SHOW_SAVE_SHARE_PANEL",this.view.ShotSharePath);
    }

    /// <summary>
    /// Puts the avatar back with the current skin and nickname, since opening the AR panel hid it.
    /// </summary>
    void OnBack(strange.extensions.dispatcher.eventdispatcher.api.IEvent evt){
        Common.avatar.showAvatar(this.skinModel.curSkinInfoVO);
        Common.avatar.mainAvatar.SetNickname(this.userModel.curUserInfo.nickname);
    }

    public override void OnRegister(){
        this.UpdateListener(true);
        this.countModel.SetCountView("AR");
        this.view.Init();
    }
    
    public override void OnRemove()
    {   
        this.UpdateListener(false);
        
    }
}
