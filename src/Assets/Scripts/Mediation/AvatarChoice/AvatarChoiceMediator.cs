/*
 * Drives the avatar choice panel. When the view signals INIT, the friend model is asked for the
 * friend list, and its success event makes the view show the user, their current skin and the
 * friends. The add-friend event opens the friend add panel. Listeners are added on register before
 * view.Init and removed on remove.
 */
using UnityEngine;
using strange.extensions.dispatcher.eventdispatcher.api;

public class AvatarChoiceMediator : strange.extensions.mediation.impl.EventMediator {

    [Inject] public AvatarChoiceView view{get;set;}

    [Inject] public IFriendModel friendModel{get;set;}

    [Inject] public IUserModel userModel{get;set;}

    [Inject] public ISkinModel skinModel{get;set;}

    [Inject] public ICountModel countModel{get;set;}

    public void UpdateListener(bool toAdd){
        view.dispatcher.UpdateListener(toAdd,AvatarChoiceView.ADD_FRIEND,OnAddFriend);
        view.dispatcher.UpdateListener(toAdd,AvatarChoiceView.INIT,OnInit);
        // This listener sits on the shared friend model rather than the view, so removing it in
        // OnRemove matters.
        friendModel.dispatcher.UpdateListener(toAdd,NetworkEvent.GET_FRIEND_LIST_SUCC,OnGetFriendListSucc);
    }
    void OnGetFriendListSucc(IEvent evt){
        view.ShowSelfAndFriend(friendModel.friendList,userModel.curUserInfo,skinModel.curSkinInfoVO);
    }

    void OnInit(IEvent evt){
        friendModel.GetFriendList();
    }
    
    void OnAddFriend(IEvent evt){
        Common.ui.navigationPush("UI/Friend/FriendAddPanel");
    }

    public override void OnRegister(){
        this.UpdateListener(true);
        this.countModel.SetCountView("avatar");

        this.view.Init();
    }
    
    public override void OnRemove()
    {   
        this.UpdateListener(false);
    }
}
