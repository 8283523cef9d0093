/*
 * Connects the pinch panel to the skin, friend and count models. The view's SAVE event saves the
 * current avatar skin and head snapshot, either as the player's own skin or for the friend held in
 * view._curFriend, and the matching success event navigates back. GET_FRIEND_SKIN requests the
 * friend's skin, and the GET_SKIN_INFO_SUCC reply shows that skin and resets the tabs. Listeners
 * are added in OnRegister and removed in OnRemove through one UpdateListener, so both sides stay
 * matched.
 */
using UnityEngine;

public class PinchPanelMediator : strange.extensions.mediation.impl.EventMediator {

    [Inject]
    public PinchPanelView view { get; set; }

    [Inject]
    public IUserModel userModel { get; set; }

    [Inject]
    public ISkinModel skinModel { get; set; }

    [Inject]
    public IFriendModel friendModel { get; set; }

    [Inject]
    public ICountModel countModel { get; set; }

    public void UpdateListener(bool toAdd)
    {
        view.dispatcher.UpdateListener(toAdd, PinchPanelView.SAVE, onSave);
        view.dispatcher.UpdateListener(toAdd, PinchPanelView.GET_FRIEND_SKIN, OnGetFriendSkin);
        skinModel.dispatcher.UpdateListener(toAdd, "SKIN_MODIFY_SUCC", OnSkinModifySucc);
        skinModel.dispatcher.UpdateListener(toAdd, "GET_SKIN_INFO_SUCC", OnGetFriendSkinSucc);
        friendModel.dispatcher.UpdateListener(toAdd, "FRIEND_ADD_SUCC", OnSaveFriendSkinSucc);
        view.dispatcher.UpdateListener(toAdd, PinchPanelView.RESET_SKIN, onResetSkin);
    }

    private void onResetSkin(strange.extensions.dispatcher.eventdispatcher.api.IEvent evt)
    {
        Common.avatar.showAvatar(skinModel.curSkinInfoVO);
    }
    public override void OnRegister()
    {
        UpdateListener(true);
        countModel.SetCountView("Pinch");

        view.Init();
    }

    public override void OnRemove()
    {
        UpdateListener(false);
    }

    private void OnGetFriendSkinSucc(strange.extensions.dispatcher.eventdispatcher.api.IEvent evt)
    {
        SkinInfoVO skinInfoVO = evt.data as SkinInfoVO;
        Common.avatar.showAvatar(skinInfoVO);
        // Tabs are set with updateSex false, so the shown skin's sex only updates the toggles and
        // isn't pushed back onto the avatar.
        if (skinInfoVO.sex == "nan")
        {
            view.setCurSexTab(view.tab_nan, false);
        }
        else
        {
            view.setCurSexTab(view.tab_nv, false);
        }

        view.setCurTab(view.tabList[0], false);
    }

    private void OnGetFriendSkin(strange.extensions.dispatcher.eventdispatcher.api.IEvent evt)
    {
        skinModel.GetSkinInfoById(view._curFriend.skinid);
    }

    private void OnSkinModifySucc()
    {
        // The event is ignored while the panel is inactive; otherwise touch input, turned off by
        // ShowPinchPanelCommand, is turned back on before leaving.
        if (view.gameObject.activeSelf == false)
        {
            return;
        }
        Common.action.touch_enable = true;
        Common.ui.navigationBack();

        animationCache();
    }

    private void animationCache()
    {
    }

    private void OnSaveFriendSkinSucc()
    {
        
        Common.ui.navigationBack();
        Common.avatar.hideShowAvatar();
    }

    private void onSave()
    {
        if (view._curFriend == null)
        {
            skinModel.SaveSkin(Common.avatar.avatar.curSkinInfoVO, view.curHeadSnap);
        }
        else
        {
            friendModel.SaveSkin(view._curFriend, Common.avatar.avatar.curSkinInfoVO, view.curHeadSnap);
        }
        
        
    }
}
