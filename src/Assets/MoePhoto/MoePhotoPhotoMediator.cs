/*
 * Connects the photo browser view to the user, skin and friend models. Showing self fills avatar 1
 * and, while no friend is set, requests the friend list. The first star friend is then shown and
 * its skin requested. The skin result either fills avatar 2 and opens GaoXiaoTab, or is handed to
 * the view's ShowFriendSkin. Edit and share read the chosen photo from
 * MoePhotoPhotoElement.current.
 */
using UnityEngine;
using strange.extensions.mediation.impl;
using strange.extensions.dispatcher.eventdispatcher.api;

public class MoePhotoPhotoMediator : EventMediator
{
    [Inject]
    public MoePhotoPhotoView view { get; set; }

    [Inject]
    public IUserModel userModel { get; set; }

    [Inject]
    public ISkinModel skinModel { get; set; }

    [Inject]
    public IFriendModel friendModel { get; set; }

    public void UpdateListener(bool toAdd)
    {
        this.view.dispatcher.UpdateListener(toAdd, MoePhotoPhotoView.PHOTO_EDIT, OnPhotoEdit);
        this.view.dispatcher.UpdateListener(toAdd, MoePhotoPhotoView.PHOTO_SHARE, OnPhotoShare);
        this.view.dispatcher.UpdateListener(toAdd, MoePhotoPhotoView.SHOW_SELF, OnShowSelf);
        this.view.dispatcher.UpdateListener(toAdd, MoePhotoPhotoView.AVATAR_CHANGE, OnAvatarChange);
        this.view.dispatcher.UpdateListener(toAdd, MoePhotoPhotoView.GET_FRIEND, OnGetFriend);

        this.skinModel.dispatcher.UpdateListener(toAdd, "GET_SKIN_INFO_SUCC", OnGetFriendSkinSucc);


        this.friendModel.dispatcher.UpdateListener(toAdd, "GET_FRIEND_LIST_SUCC", OnGetFriendListSucc);
    }


    /// <summary>
    /// The skin model's success event is heard no matter what requested it; results are dropped
    /// while the view's parent is inactive.
    /// </summary>
    void OnGetFriendSkinSucc(IEvent evt)
    {
        if (!this.view.gameObject.transform.parent.gameObject.activeSelf)
        {
            return;
        }

        // On the first-friend path, avatar 2 is filled directly without going through CurAvatar,
        // and then GaoXiaoTab is opened.
        if (this.view.showFirstFriend)
        {
            this.view.showFirstFriend = false;
            this.view.skin2 = evt.data as SkinInfoVO;
            Common.photo.photo.avatar2SkinInfoVO = this.view.skin2;
            Common.photo.photo.avatar2Name = this.view._curFriend.name;
            this.view.setAvatarBtnContent(this.view.avatar2Btn, this.view._curFriend.name, this.view.skin2.id);
            this.view.SetCurTab(this.view.GaoXiaoTab);
        }
        else
        {
            this.view.ShowFriendSkin(evt.data as SkinInfoVO);
        }

    }

    void OnGetFriend(IEvent evt)
    {
        // Requests the skin for the view's current friend; the answer comes back as
        // GET_SKIN_INFO_SUCC.
        this.skinModel.GetSkinInfoById(this.view._curFriend.skinid);
    }

    void OnAvatarChange(IEvent evt)
    {
        this.dispatcher.Dispatch("SHOW_AVATER_CHOICE_PANEL", this.view);
    }

    void OnGetFriendListSucc(IEvent evt)
    {


        // Acts only while a first friend is pending, and assumes the "star" list has at least one
        // entry.
        if (this.view.showFirstFriend)
        {
            FriendInfoVO vo = this.friendModel.friendList["star"][0] as FriendInfoVO;
            this.view.ShowFriend(vo);
        }
    }
    void OnShowSelf(IEvent evt)
    {
        this.view.selfName = this.userModel.curUserInfo.nickname;
        this.view.selfSkinInfoVO = this.skinModel.curSkinInfoVO;

        this.view.setAvatarBtnContent(this.view.avatar1Btn, this.userModel.curUserInfo.nickname, this.skinModel.curSkinInfoVO.id);
        this.view.skin1 = this.skinModel.curSkinInfoVO;
        Common.photo.photo.SetAvatarSkinInfo(this.skinModel.curSkinInfoVO);
        Common.photo.photo.ShowAvatar1Name(this.userModel.curUserInfo.nickname);

        // _curFriend stays null until a friend is picked, so the friend list is requested only
        // while none is set.
        if (this.view._curFriend == null)
        {
            this.view.showFirstFriend = true;
            this.friendModel.GetFriendList();
        }
    }
    void OnPhotoShare(IEvent evt)
    {
        Debug.Log("!!!!!!!!!!!!!!!!!!!!!curPhotoInfoVO->id:" + MoePhotoPhotoElement.current.curPhotoInfoVO.id);

        this.dispatcher.Dispatch("SHOW_SAVE_SHARE_PANEL", MoePhotoPhotoElement.current.curPhotoInfoVO);
    }

    void OnPhotoEdit(IEvent evt)
    {
        // Bundles the tapped photo with the two avatar buttons' current labels and textures for
        // the edit panel.
        PhotoEditVO vo = new PhotoEditVO();
        vo.photo = MoePhotoPhotoElement.current.curPhotoInfoVO;

        vo.name1 = this.view.avatar1Btn.transform.Find("Label").GetComponent<UILabel>().text;
        vo.name2 = this.view.avatar2Btn.transform.Find("Label").GetComponent<UILabel>().text;
        vo.texture1 = this.view.avatar1Btn.GetComponent<UITexture>().mainTexture;
        vo.texture2 = this.view.avatar2Btn.GetComponent<UITexture>().mainTexture;

        this.dispatcher.Dispatch("SHOW_PHOTO_EDIT_PANEL", vo);
    }

    public override void OnRegister()
    {
        this.UpdateListener(true);
        this.view.Init();
    }

    public override void OnRemove()
    {
        this.UpdateListener(false);
    }
}
