/*
 * Connects the add-friend panel to the friend and user models. View events for init, phone add, QQ
 * invite and phone list each become a model or plugin call. Model success events feed results back
 * to the view or trigger alerts and navigation. Listeners are attached in OnRegister before
 * view.init, so an INIT dispatched there is handled, and they are removed in OnRemove.
 */
using strange.extensions.mediation.impl;
using UnityEngine;
using strange.extensions.dispatcher.eventdispatcher.api;
using strange.extensions.context.api;

public class FriendAddPanelMediator : EventMediator
{
	[Inject]
	public FriendAddPanelView view{ get; set; }
	
	[Inject]
	public IUserModel userModel { get; set; }
	
	[Inject]
	public IFriendModel friendModel { get; set; }

    [Inject]
    public ICountModel countModel { get; set; }

    public FriendAddPanelMediator(){}
	
	public void UpdateListener(bool toAdd)
	{
		view.dispatcher.UpdateListener(toAdd, FriendAddPanelView.INIT, onInit);
		view.dispatcher.UpdateListener(toAdd, FriendAddPanelView.ADDPHONE, addPhone);
		view.dispatcher.UpdateListener(toAdd, FriendAddPanelView.ADDQQ, addQQ);
		view.dispatcher.UpdateListener(toAdd, FriendAddPanelView.GETPHONELIST, getPhoneList);
		friendModel.dispatcher.UpdateListener(toAdd, "FRIEND_JUDGE_PHONE_SUCC", judgePhoneSucc);	
		friendModel.dispatcher.UpdateListener(toAdd, "GET_ADD_FRIEND_LIST_SUCC", getPhoneListSucc);	
		
	}

	/// <summary>
	/// Contacts are requested only for a logged-in user, and the view is passed so the plugin can
	/// report back to it.
	/// </summary>
	private void onInit()
	{
		if(userModel.curUserInfo!=null)
		{
			view.phoneClicked = true;
			Common.plugin.GetContacts(view);
		}
	}
	private void addPhone(IEvent evt)
	{
		PhoneConfigVO pvo = evt.data as PhoneConfigVO;

		friendModel.judgePhoneFriend(pvo);
	}

	private void getPhoneList(IEvent evt)
	{
		friendModel.GetAddFriendList(view.phoneNumber);
	}


	private void getPhoneListSucc(IEvent evt)
	{
		view.getPhoneListSucc(friendModel.friendAddList);
	}
	private void addQQ(IEvent evt)
	{
        // A user with a QQ value gets an invite, and anyone else, including no logged-in user, is
        // sent to the setup panel.
        if (userModel.curUserInfo != null && userModel.curUserInfo.qq != string.Empty)
        {
            Common.plugin.InviteToQQ("");
        }
        else
        {
            Common.ui.navigationPush("UI/Setup/SetMainPanel");
        }
	}

	private void judgePhoneSucc(IEvent evt)
	{
		// Starting from an empty object means data that is not a FriendInfoVO still reaches the
		// status check instead of a null reference.
		FriendInfoVO vo = new FriendInfoVO();
		if(evt.data is FriendInfoVO)
		{
			vo = evt.data as FriendInfoVO;
		}

        // Status "0" shows a prompt and opens the pinch panel for that friend. Any other status,
        // including null, alerts success and navigates back.
        if (vo.status == "0")
        {
            Common.plugin.ShowAlertMsg("给好友捏一个角色吧", "我知道了");
            dispatcher.Dispatch("SHOW_PINCH_PANEL", vo);
        }
        else
        {
            Common.plugin.ShowAlertMsg("加好友成功，查看好友角色吧", "我知道了");
            Common.ui.navigationBack();
        }





	}

    public override void OnRegister()
	{
		UpdateListener(true);

        countModel.SetCountView("FriendADD");
		view.init();
	}
	
	public override void OnRemove()
	{
		UpdateListener(false);
	}
}
