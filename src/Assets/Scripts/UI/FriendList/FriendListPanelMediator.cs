/*
 * Connects the friend list panel to the friend, skin and user models. INIT and friend-added events
 * both request the friend list, and the list success event refreshes the view. Summoning a friend
 * requests that friend's skin, and on success the AR panel opens. Pinch and interaction presses
 * are relayed to other panels, and BACK restores the user's own skin and nickname on the main
 * avatar.
 */
using strange.extensions.mediation.impl;
using UnityEngine;
using strange.extensions.dispatcher.eventdispatcher.api;
using strange.extensions.context.api;

public class FriendListPanelMediator : EventMediator
{
	[Inject]
	public FriendListPanelView view{ get; set; }
	
	[Inject]
	public IFriendModel friendModel { get; set; }
	
	[Inject]
	public ISkinModel skinModel { get; set; }
	
	[Inject]
	public IUserModel userModel { get; set; }

    [Inject]
    public ICountModel countModel { get; set; }

    public FriendListPanelMediator(){}
	
	public void UpdateListener(bool toAdd)
	{
		view.dispatcher.UpdateListener(toAdd, "INIT", onInit);
        view.dispatcher.UpdateListener(toAdd, "BACK", onBack);
		view.dispatcher.UpdateListener(toAdd, "ZHAOHUAN", onZhaoHuan);
		view.dispatcher.UpdateListener(toAdd, "HUDONG", onHuDong);
        view.dispatcher.UpdateListener(toAdd, "NIEREN", OnNieRen);

		friendModel.dispatcher.UpdateListener(toAdd, "GET_FRIEND_LIST_SUCC", OnGetFriendListSucc);
		friendModel.dispatcher.UpdateListener(toAdd, "FRIEND_ADD_SUCC", OnAddFriendSucc);
		
		skinModel.dispatcher.UpdateListener(toAdd, "GET_SKIN_INFO_SUCC", OnGetSkinInfoSucc);
	}

    private void OnNieRen(IEvent evt)
    {
        dispatcher.Dispatch("SHOW_PINCH_PANEL", evt.data);
    }

	private void onHuDong(IEvent evt)
	{
		dispatcher.Dispatch("SHOW_MOE_PHOTO_PANEL",evt.data);
	}
	private void onZhaoHuan(IEvent evt)
	{
		
		// fvo is null when the data is not a FriendInfoVO, and then the skinid read throws.
		FriendInfoVO fvo = evt.data as FriendInfoVO;

		skinModel.GetSkinInfoById(fvo.skinid);
	}

	private void OnGetSkinInfoSucc(IEvent evt)
	{
		// GET_SKIN_INFO_SUCC can come from other skin requests, so only a summon started from this
		// view, with the panel visible, opens AR.
		if(!view.startZhaoHuan)
			return;
		
		if(!view.gameObject.activeSelf)
			return;
		
		Common.ar.CurSkinInfoVO = evt.data as SkinInfoVO;
		dispatcher.Dispatch("SHOW_AR_PANEL");
		
		// The nickname comes from the friend the view marked as current, and it is set after the
		// AR panel is requested.
		Common.ar.SetNickname(view.CurFriendInfoVO.name);
		
		// Cleared so that later skin info events do not reopen AR.
		view.startZhaoHuan = false;
	}

    private void onBack(IEvent evt)
    {
        Common.avatar.showAvatar(skinModel.curSkinInfoVO);
        Common.avatar.mainAvatar.SetNickname(userModel.curUserInfo.nickname);
	}
	
	private void OnAddFriendSucc()
	{
		updateFriendList();
	}

	private void onInit(IEvent evt)
	{
		updateFriendList();
	}

	private void OnGetFriendListSucc(IEvent evt)
	{	 
		// The search list is updated even while the panel is hidden, but the visible list is
		// redrawn only while it is active.
		view.searchFriendlist = friendModel.friendList;
		
		if(view.gameObject.activeSelf)
		{
			view.initFriend(friendModel.friendList);
		}			
	}
	
	private void updateFriendList()
	{
		friendModel.GetFriendList();
	}
	
    public override void OnRegister()
	{
		UpdateListener(true);

        countModel.SetCountView("FriendList");
        view.init();
	}
	
	public override void OnRemove()
	{
		UpdateListener(false);
	}
}
