/*
 * Connects the card screen's view to the card, skin, user and count models. View events trigger
 * model calls or app-wide dispatches, and the card model's success event fills the view with the
 * fetched or default card. OnRegister adds the listeners before calling view.init, and OnRemove
 * removes the same set.
 */
using UnityEngine;
using strange.extensions.mediation.impl;
using strange.extensions.dispatcher.eventdispatcher.api;

public class MoePhotoMediator : EventMediator
{
    [Inject]
    public MoePhotoView view { get; set; }

    [Inject]
    public ICardModel cardModel { get; set; }

    [Inject]
    public ISkinModel skinModel { get; set; }

    [Inject]
    public IUserModel userModel{ get; set; }

	[Inject]
	public ICountModel countModel{get;set;}

    /// <summary>
    /// One method both adds and removes every listener, so a new subscription belongs here so that
    /// it is undone on removal.
    /// </summary>
    public void UpdateListener(bool toAdd)
    {
        this.view.dispatcher.UpdateListener(toAdd, "BACK", OnBack);
        this.view.dispatcher.UpdateListener(toAdd, "GET_CARD", OnGetCard);
        this.view.dispatcher.UpdateListener(toAdd, "CARD_EDIT_SAVE_SHARE", onCardEditSaveShare);
        this.view.dispatcher.UpdateListener(toAdd, "CHANGE_AVATAR", OnChangeAvatar);

        this.cardModel.dispatcher.UpdateListener(toAdd, "GET_CARD_INFO_USERID_SUCC", onGetCardInfoByUserIdSucc);
    }

    /// <summary>
    /// Leaving restores the shared avatar to the user's current skin and nickname.
    /// </summary>
    void OnBack(IEvent evt)
    {
        Common.avatar.showAvatar(this.skinModel.curSkinInfoVO);
        Common.avatar.mainAvatar.SetNickname(this.userModel.curUserInfo.nickname);
    }

    void OnGetCard(IEvent evt)
    {
        this.cardModel.GetCardInfoByUserId();
    }

    void OnChangeAvatar(IEvent evt)
    {
        this.dispatcher.Dispatch("SHOW_AVATER_CHOICE_PANEL", this.view.photoView);
    }

    void onGetCardInfoByUserIdSucc(IEvent evt)
    {
        this.view.cardGO.GetComponent<MoePhotoCard>().SetName(this.userModel.curUserInfo.nickname);
        // When the model holds no card, the config default is shown instead.
        if (this.cardModel.curCardInfoVO == null)
        {
            this.view.ShowCurCard(Common.config.defaultCardInfoVO);
        }
        else
        {
            this.view.ShowCurCard(this.cardModel.curCardInfoVO);
        }
    }

    void onCardEditSaveShare(IEvent evt)
    {
        // The saved record is the edit panel's current card, and the event's data is passed
        // unchanged to the share panel.
        CardInfoVO newCardInfo = this.view.cardEditPanel.GetComponent<MoePhotoCardEditView>().curCardInfoVO;
        this.cardModel.SaveCardInfo(newCardInfo);
        this.dispatcher.Dispatch("SHOW_SAVE_SHARE_PANEL", evt.data);
    }

    public override void OnRegister()
    {
        this.UpdateListener(true);
        this.countModel.SetCountView("MoePhoto");
        this.view.init();
    }

    public override void OnRemove()
    {
        this.UpdateListener(false);
    }
}
