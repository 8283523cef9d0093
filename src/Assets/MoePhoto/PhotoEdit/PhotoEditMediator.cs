/*
 * Connects PhotoEditView to the skin, user and count models. The view's events request the user's
 * own data, a friend's skin, the avatar chooser or a share. The mediator answers by calling back
 * into the view or by dispatching panel events. The same listener list is added on register and
 * removed on remove.
 */
using UnityEngine;
using strange.extensions.mediation.impl;
using strange.extensions.command.impl;
using strange.extensions.dispatcher.eventdispatcher.api;

public class PhotoEditMediator :  EventMediator
{

	[Inject]
	public PhotoEditView view {get;set;}
    [Inject]
    public ISkinModel skinModel { get; set; }
    [Inject]
    public IUserModel userModel { get; set; }
    [Inject]
    public ICountModel countModel { get; set; }

    public void UpdateListener (bool toAdd)
	{        
        view.dispatcher.UpdateListener (toAdd, PhotoEditView.SHARE, OnShare);
        view.dispatcher.UpdateListener (toAdd, PhotoEditView.GET_SELF, OnGetSelf);
        view.dispatcher.UpdateListener (toAdd, PhotoEditView.AVATAR_CHANGE, OnAvatarChange);
        view.dispatcher.UpdateListener(toAdd, PhotoEditView.GET_FRIEND, OnGetFriend);        
        skinModel.dispatcher.UpdateListener (toAdd, "GET_SKIN_INFO_SUCC",OnGetFriendSkinSucc);        
    }

    private void OnAvatarChange (IEvent evt)
    {
        dispatcher.Dispatch ("SHOW_AVATER_CHOICE_PANEL",view);
    }

	private void OnGetFriendSkinSucc(IEvent evt)
	{
		// Skin results come from the shared skin model, so any result that arrives while the view
		// is hidden is dropped.
		if(!view.gameObject.activeSelf) {
            return;
        }

		view.ShowFriendSkin(evt.data as SkinInfoVO);
	}
	
    private void OnGetFriend(IEvent evt)
    {
		// The reply arrives as GET_SKIN_INFO_SUCC and is handled by OnGetFriendSkinSucc.
		skinModel.GetSkinInfoById(view._curFriend.skinid);
    }

	private void OnGetSelf(IEvent evt){
        view.showSelf(userModel.curUserInfo, skinModel.curSkinInfoVO);
	}

	private void OnShare (IEvent evt)
	{
		// Copies the current photo state field by field, including the second figure's fields, and
		// takes the title input's text as the description.
		PhotoInfoVO photo = new PhotoInfoVO ();
		photo.action = Common.photo.photo.action;
		photo.item = Common.photo.photo.item;
		photo.bg = Common.photo.photo.bg;

		photo.position = Common.photo.photo.position;
		photo.scale = Common.photo.photo.scale;
        photo.faceactive = Common.photo.photo.faceactive;

        photo.expression = Common.photo.photo.expression;
        photo.direction = Common.photo.photo.direction;        

		// 双人
		photo.show2 = Common.photo.photo.show2;
		photo.action2 = Common.photo.photo.action2;

        photo.faceactive2 = Common.photo.photo.faceactive2;
        photo.expression2 = Common.photo.photo.expression2;
        photo.direction2 = Common.photo.photo.direction2;
        
		photo.desc = view.TitleTf.GetComponent<UIInput> ().value;

		dispatcher.Dispatch ("SHOW_SAVE_SHARE_PANEL", photo);
	}

	public override void OnRegister ()
	{
		// Listeners are added before Init, so any event the view dispatches during Init reaches
		// its handler.
		UpdateListener (true);
        countModel.SetCountView("PhotoEdit");
        view.Init ();
    }

	public override void OnRemove ()
	{
		UpdateListener (false);
	}

}
