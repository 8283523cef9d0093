/*
 * Photo browser with four top tabs and, under one of them, four sub tabs. Each choice loads that
 * type's PhotoInfoVO entries from config, optionally dropping objectionable ones, and Update then
 * builds list elements lazily as the visible area needs them. Two avatar buttons set whose skins
 * and names are drawn into the photos through Common.photo.photo. skin1 and skin2 belong to the
 * buttons, while isExChange says whether they are drawn into swapped slots. Avatar choices arrive
 * through the IAvatarChoiceDelegate methods or the mediator, and each one re-queues the visible
 * photos.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using strange.extensions.mediation.impl;

public class MoePhotoPhotoView : EventView, IAvatarChoiceDelegate
{
    /// <summary>
    /// Names of events this view dispatches; the mediator subscribes to them.
    /// </summary>
    public const string SHOW_SELF = "SHOW_SELF";
    public const string PHOTO_EDIT = "PHOTO_EDIT";
    public const string PHOTO_SHARE = "PHOTO_SHARE";
    public const string AVATAR_CHANGE = "AVATAR_CHANGE";
    public const string GET_FRIEND = "GET_FRIEND";

    /// <summary>
    /// Photo type codes passed to Common.config.GetPhotoInfoConfigByType.
    /// </summary>
    public const string PHOTO_JIE_RI = "02";
    public const string PHOTO_GAO_XIAO = "01";
    public const string PHOTO_HU_DONG = "00";
    public const string PHOTO_SHI_AI = "03";
    public const string PHOTO_GAO_XING = "04";
    public const string PHOTO_NAN_GUO = "05";
    public const string PHOTO_ZHAO_HU = "06";
    public GameObject JieRiTab;
    public GameObject XingQingTab;
    public GameObject GaoXiaoTab;
    public GameObject HuDongTab;

    public GameObject XingQingTabPanel;
    public GameObject ShiAiTab;
    public GameObject GaoXingTab;
    public GameObject NanGuoTab;
    public GameObject ZhaoHuTab;

    public GameObject Table;

    public GameObject ScrollView;
    public GameObject ScrollBar;


    public GameObject photoContainer;

    public GameObject hudongAvatarPanel;
    public GameObject avatar1Btn;
    public GameObject avatar2Btn;

    public GameObject avatarChangeBtn;

    /// <summary>
    /// When true, the buttons are tweened into swapped places, skin1 is drawn in the photo's second
    /// avatar slot and skin2 in the first.
    /// </summary>
    private bool isExChange = false;


    private GameObject _curTab;

    /// <summary>
    /// Live list elements in index order: element k shows photoInfoVOList[k], which addNextItem
    /// relies on to pick the next entry.
    /// </summary>
    private ArrayList photoElementGOList;
    private List<PhotoInfoVO> photoInfoVOList;
    /// <summary>
    /// Start index for AddNextPage; it is reset to 0 on each reload.
    /// </summary>
    private int photoStartIndex;

    /// <summary>
    /// Starting guess for an element's height; Update replaces it with the last element's widget
    /// height.
    /// </summary>
    private float itemHeight = 630f;
    private float scrollViewHeight;
    private float scrollOffset;

    private GameObject _CurXingQingTab;

    /// <summary>
    /// The avatar button that the next choice applies to.
    /// </summary>
    public GameObject CurAvatar;

    /// <summary>
    /// Skins attached to avatar buttons 1 and 2, independent of the swap state.
    /// </summary>
    public SkinInfoVO skin1;
    public SkinInfoVO skin2;

    /// <summary>
    /// Set when a friend is shown outside the first-friend flow, so that ShowFriendSkin opens
    /// HuDongTab once the skin arrives.
    /// </summary>
    public bool shouldTabHudong = false;

    /// <summary>
    /// Null until a friend is chosen; the mediator uses that to decide whether to load the first
    /// friend.
    /// </summary>
    public FriendInfoVO _curFriend;
    /// <summary>
    /// True while the first star friend is being loaded automatically.
    /// </summary>
    public bool showFirstFriend = false;

    /// <summary>
    /// The user's own name and skin, set by the mediator on SHOW_SELF and used when the user picks
    /// themselves.
    /// </summary>
    public string selfName;
    public SkinInfoVO selfSkinInfoVO;

    /// <summary>
    /// Creates the two lists that Update and the loaders use, so it must run before them. It also
    /// hooks the tab and avatar buttons and hides both sub panels.
    /// </summary>
    public void Init()
    {
        UIEventListener.Get(this.JieRiTab).onClick += OnTab;
        UIEventListener.Get(this.XingQingTab).onClick += OnTab;
        UIEventListener.Get(this.GaoXiaoTab).onClick += OnTab;
        UIEventListener.Get(this.HuDongTab).onClick += OnTab;

        NGUITools.SetActive(this.XingQingTabPanel, false);
        NGUITools.SetActive(this.hudongAvatarPanel, false);

        UIEventListener.Get(this.ShiAiTab).onClick += this.OnXingQingTab;
        UIEventListener.Get(this.GaoXingTab).onClick += this.OnXingQingTab;
        UIEventListener.Get(this.NanGuoTab).onClick += this.OnXingQingTab;
        UIEventListener.Get(this.ZhaoHuTab).onClick += this.OnXingQingTab;

        this.photoElementGOList = new ArrayList();
        this.photoInfoVOList = new List<PhotoInfoVO>();

        EventDelegate.Add(this.ScrollBar.GetComponent<UIScrollBar>().onChange, this.OnScrollBarChange);

        UIEventListener.Get(this.avatar1Btn).onClick += OnAvatarBtn;
        UIEventListener.Get(this.avatar2Btn).onClick += OnAvatarBtn;

        UIEventListener.Get(this.avatarChangeBtn).onClick += OnAvatarChangeBtn;
    }


    /// <summary>
    /// Toggles the swap: it tweens both buttons forward or back, hands skin1 and skin2 to the
    /// opposite photo slots, then redraws.
    /// </summary>
    void OnAvatarChangeBtn(GameObject go)
    {
        if (!this.isExChange)
        {
            this.isExChange = true;
            this.avatar1Btn.GetComponent<TweenPosition>().PlayForward();
            this.avatar2Btn.GetComponent<TweenPosition>().PlayForward();

            Common.photo.photo.SetAvatarSkinInfo(skin2);
            Common.photo.photo.SetAvatar2SkinInfo(skin1);
        }
        else
        {
            this.isExChange = false;
            this.avatar1Btn.GetComponent<TweenPosition>().PlayReverse();
            this.avatar2Btn.GetComponent<TweenPosition>().PlayReverse();

            Common.photo.photo.SetAvatarSkinInfo(skin1);
            Common.photo.photo.SetAvatar2SkinInfo(skin2);
        }

        this.UpdatePhoto();
    }


    private void OnScrollBarChange()
    {
    }


    private void OnTab(GameObject go)
    {
        this.SetCurTab(go);
    }

    /// <summary>
    /// Clicking the current tab only re-asserts its toggle and does not reload. Otherwise all four
    /// toggles are cleared, both sub panels hidden and the container's top anchor reset to -60
    /// before the chosen tab sets its own layout. XingQingTab moves it to -122 and HuDongTab to
    /// -286 to make room for their panels.
    /// </summary>
    public void SetCurTab(GameObject tab)
    {
        if (this._curTab == tab)
        {
            tab.GetComponent<UIToggle>().Set(true);
            return;
        }

        this.JieRiTab.GetComponent<UIToggle>().Set(false);
        this.XingQingTab.GetComponent<UIToggle>().Set(false);
        this.GaoXiaoTab.GetComponent<UIToggle>().Set(false);
        this.HuDongTab.GetComponent<UIToggle>().Set(false);

        this._curTab = tab;
        this._curTab.GetComponent<UIToggle>().Set(true);

        NGUITools.SetActive(this.XingQingTabPanel, false);
        NGUITools.SetActive(this.hudongAvatarPanel, false);
        this.photoContainer.GetComponent<UIWidget>().topAnchor.absolute = -60;
        // Dispatch is by GameObject name, so renaming a tab object in the scene makes its click
        // load nothing.
        switch (this._curTab.name)
        {
            case "JieRiTab":
                this.showPhotoByType(PHOTO_JIE_RI);
                break;

            case "XingQingTab":
                this.showXingQingTab();
                break;

            case "GaoXiaoTab":
                this.showPhotoByType(PHOTO_GAO_XIAO);
                break;

            case "HuDongTab":
                this.showPhotoByType(PHOTO_HU_DONG);
                this.showHudongPanel();
                break;
        }


        this.updateScrollBar();
    }


    private void showHudongPanel()
    {
        NGUITools.SetActive(this.hudongAvatarPanel, true);
        this.photoContainer.GetComponent<UIWidget>().topAnchor.absolute = -286;
    }

    /// <summary>
    /// Destroys all current elements and rebuilds only the data list; Update then creates elements
    /// for it. When Common.app.presentObjectionable is false, entries whose objectionable is "1"
    /// are skipped.
    /// </summary>
    private void showPhotoByType(string type)
    {
        this.ScrollView.GetComponent<UIScrollView>().ResetPosition();

        foreach (GameObject go in this.photoElementGOList)
        {
            NGUITools.Destroy(go);
        }

        this.photoElementGOList.Clear();

        this.photoInfoVOList.Clear();
        Dictionary<string, PhotoInfoVO> dict = Common.config.GetPhotoInfoConfigByType(type);
        foreach (KeyValuePair<string, PhotoInfoVO> kvp in dict)
        {
            if (!Common.app.presentObjectionable && kvp.Value.objectionable == "1")
            {
                continue;
            }
            this.photoInfoVOList.Add(kvp.Value);
        }

        // Cached viewport height used by Update's add and remove thresholds.
        this.scrollViewHeight = this.ScrollView.GetComponent<UIPanel>().height;

        this.photoStartIndex = 0;
    }


    /// <summary>
    /// Once the lists exist and hold photos, this adds or trims at most one element per frame, so
    /// the element list follows the scroll position.
    /// </summary>
    private void Update()
    {
        if (this.photoInfoVOList.Count == 0)
        {
            return;
        }

        this.scrollOffset = this.ScrollView.GetComponent<UIPanel>().clipOffset.y;

        if (this.photoElementGOList.Count == 0)
        {
            this.addNextItem();
        }
        else
        {
            GameObject lastGo = this.photoElementGOList[this.photoElementGOList.Count - 1] as GameObject;
            // Taking the height from a live element means addNextItem spaces new elements by the
            // real prefab height.
            this.itemHeight = lastGo.GetComponent<UIWidget>().height;
            float lastStart = -(lastGo.transform.localPosition.y + this.itemHeight / 2);
            // With the last element at index i, its top lastStart is i*itemHeight, and another is
            // added while i*itemHeight < -scrollOffset + scrollViewHeight. For height 630,
            // viewport 1000 and offset 0, tops 0 and 630 pass but 1260 does not, so three elements
            // exist, the last starting beyond the viewport height.
            if ((lastStart + this.itemHeight) < -this.scrollOffset + this.scrollViewHeight + this.itemHeight)
            {
                this.addNextItem();
            }

            // Trims the last element once its top lies more than one item height past that limit,
            // keeping at least one element. For example, with limit 1000 and height 630, an
            // element starting at 1890 is removed.
            if (lastStart > -this.scrollOffset + this.scrollViewHeight + this.itemHeight && this.photoElementGOList.Count > 1)
            {
                this.removeLastItem();
            }
        }
    }



    private void removeFirstItem()
    {
        if (this.photoElementGOList.Count == 0)
        {
            return;
        }

        GameObject go = this.photoElementGOList[0] as GameObject;
        this.photoElementGOList.RemoveAt(0);
        UnityEngine.Object.Destroy(go);
    }

    /// <summary>
    /// Removing from the end keeps the list contiguous from index 0.
    /// </summary>
    private void removeLastItem()
    {
        if (this.photoElementGOList.Count == 0)
        {
            return;
        }

        GameObject go = this.photoElementGOList[this.photoElementGOList.Count - 1] as GameObject;
        this.photoElementGOList.RemoveAt(this.photoElementGOList.Count - 1);
        UnityEngine.Object.Destroy(go);
    }


    /// <summary>
    /// Creates element i, where i is the current count, from photoInfoVOList[i] and centers it at
    /// -(i*h + h/2). For i 2 and h 630 that is y -1575, so element tops fall at 0, 630 and 1260
    /// below the table origin. Both delegates are wired before Common.photo.startQueue runs the
    /// draws.
    /// </summary>
    private void addNextItem()
    {
        int i = this.photoElementGOList.Count;
        if (i >= this.photoInfoVOList.Count)
        {
            return;
        }

        GameObject prefab = Resources.Load<GameObject>("UI/MoePhoto/MoePhotoPhotoElement");
        GameObject newObj = NGUITools.AddChild(this.Table, prefab);

        Vector3 vec3 = new Vector3(0, -(i * this.itemHeight + this.itemHeight / 2), 0);
        newObj.transform.localPosition = vec3;

        newObj.GetComponent<MoePhotoPhotoElement>().SetPhotoInfoVO(this.photoInfoVOList[i]);

        EventDelegate.Set(newObj.GetComponent<MoePhotoPhotoElement>().onEdit, this.OnElementEdit);
        EventDelegate.Set(newObj.GetComponent<MoePhotoPhotoElement>().onShare, this.OnElementShare);

        this.photoElementGOList.Add(newObj);

        Common.photo.startQueue();
    }


    /// <summary>
    /// Builds up to five elements from photoStartIndex, clamped to the list length; a start of 10
    /// in a list of 12 gives indices 10 and 11. UITable.Reposition places them instead of explicit
    /// positions.
    /// </summary>
    private void AddNextPage()
    {
        if (this.photoStartIndex >= this.photoInfoVOList.Count)
        {
            return;
        }

        int end = this.photoStartIndex + 5;
        if (end > this.photoInfoVOList.Count)
        {
            end = this.photoInfoVOList.Count;
        }

        for (int i = this.photoStartIndex; i < end; i++)
        {
            PhotoInfoVO photoInfoVO = this.photoInfoVOList[i];
            GameObject prefab = Resources.Load<GameObject>("UI/MoePhoto/MoePhotoPhotoElement");
            GameObject newObj = NGUITools.AddChild(this.Table, prefab);
            newObj.GetComponent<MoePhotoPhotoElement>().SetPhotoInfoVO(photoInfoVO);

            EventDelegate.Set(newObj.GetComponent<MoePhotoPhotoElement>().onEdit, this.OnElementEdit);
            EventDelegate.Set(newObj.GetComponent<MoePhotoPhotoElement>().onShare, this.OnElementShare);

            this.photoElementGOList.Add(newObj);
        }
        Common.photo.startQueue();
        this.Table.GetComponent<UITable>().Reposition();
    }

    /// <summary>
    /// The mediator reads MoePhotoPhotoElement.current for the tapped photo, which the element sets
    /// just before invoking this.
    /// </summary>
    void OnElementEdit()
    {
        this.dispatcher.Dispatch(PHOTO_EDIT);
    }

    void OnElementShare()
    {
        this.dispatcher.Dispatch(PHOTO_SHARE);
    }

    /// <summary>
    /// Opening this tab selects ZhaoHuTab with update forced, so the sub tab reloads even if it was
    /// already current.
    /// </summary>
    private void showXingQingTab()
    {
        NGUITools.SetActive(this.XingQingTabPanel, true);
        this.SetCurXingQingTab(this.ZhaoHuTab, true);
        this.photoContainer.GetComponent<UIWidget>().topAnchor.absolute = -122;
    }

    private void OnXingQingTab(GameObject go)
    {
        this.SetCurXingQingTab(go);
    }

    /// <summary>
    /// Same pattern as SetCurTab for the four sub tabs; update bypasses the early return.
    /// </summary>
    private void SetCurXingQingTab(GameObject tab, bool update = false)
    {
        if (this._CurXingQingTab == tab && !update)
        {
            tab.GetComponent<UIToggle>().Set(true);
            return;
        }
        
        this.ShiAiTab.GetComponent<UIToggle>().Set(false);
        this.GaoXingTab.GetComponent<UIToggle>().Set(false);
        this.NanGuoTab.GetComponent<UIToggle>().Set(false);
        this.ZhaoHuTab.GetComponent<UIToggle>().Set(false);

        this._CurXingQingTab = tab;
        this._CurXingQingTab.GetComponent<UIToggle>().Set(true);

        switch (this._CurXingQingTab.name)
        {
            case "ShiAiTab":
                this.showPhotoByType(PHOTO_SHI_AI);
                break;

            case "GaoXingTab":
                this.showPhotoByType(PHOTO_GAO_XING);
                break;

            case "NanGuoTab":
                this.showPhotoByType(PHOTO_NAN_GUO);
                break;

            case "ZhaoHuTab":
                this.showPhotoByType(PHOTO_ZHAO_HU);
                break;
        }
    }

    /// <summary>
    /// Re-queues every live element for drawing after any avatar change, then starts the queue
    /// once.
    /// </summary>
    private void UpdatePhoto()
    {
        foreach (GameObject go in this.photoElementGOList)
        {
            go.GetComponent<MoePhotoPhotoElement>().UpdatePhoto();
        }
        Common.photo.startQueue();
    }
    public void updateScrollBar()
	{
		this.ScrollView.GetComponent<UIScrollView>().UpdatePosition();
	}


    private void OnAvatarBtn(GameObject go)
    {
        this.CurAvatar = go;

        this.dispatcher.Dispatch(AVATAR_CHANGE);
    }

    /// <summary>
    /// When a texture is given, it is shown directly and nothing is downloaded. Otherwise the head
    /// image is fetched by skinID and set on go inside the download callback.
    /// </summary>
    public void setAvatarBtnContent(GameObject go, string name, string skinID, Texture texture = null)
    {
        UILabel label = go.transform.Find("Label").GetComponent<UILabel>();
        label.text = name;

        if (texture != null)
        {
            go.GetComponent<UITexture>().mainTexture = texture;
            return;
        }

        Common.call.Download("http://www.photo-host.example/moe/uploads/face/face_" + skinID + ".jpg", delegate(WWW www) {
            go.GetComponent<UITexture>().mainTexture = www.texture;
        });
    }

    /// <summary>
    /// Coroutine form of the same download: it logs the error text on failure, otherwise sets the
    /// texture if one was decoded.
    /// </summary>
    IEnumerator LoadAvatarHead(GameObject go, string skinID)
    {
        WWW www = new WWW("http://www.photo-host.example/moe/uploads/face/face_" + skinID + ".jpg");
        yield return www;

        if (www.error != null)
        {
            Debug.Log(www.error);
        }
        else if (www.texture != null)
        {
            go.GetComponent<UITexture>().mainTexture = www.texture;
        }
    }

    /// <summary>
    /// Applies the user's own skin to whichever button is CurAvatar. The slot follows isExChange:
    /// button 1 normally feeds the first slot, but the second when swapped, and button 2 the
    /// reverse.
    /// </summary>
    public void ChoiceAvatarSelf(Texture headTexture)
    {
        if (this.CurAvatar == this.avatar1Btn)
        {
            Common.photo.photo.ShowAvatar1Name(this.selfName);

            this.skin1 = this.selfSkinInfoVO;
            if (!this.isExChange)
            {
                Common.photo.photo.SetAvatarSkinInfo(this.skin1);
            }
            else
            {
                Common.photo.photo.SetAvatar2SkinInfo(this.skin1);
            }
            this.setAvatarBtnContent(this.avatar1Btn, this.selfName, this.selfSkinInfoVO.id, headTexture);
        }
        else
        {
            Common.photo.photo.avatar2Name = this.selfName;
            Common.photo.photo.ShowAvatar2Name(this.selfName);

            this.skin2 = this.selfSkinInfoVO;
            if (!this.isExChange)
            {
                Common.photo.photo.SetAvatar2SkinInfo(this.skin2);
            }
            else
            {
                Common.photo.photo.SetAvatarSkinInfo(this.skin2);
            }
            this.setAvatarBtnContent(this.avatar2Btn, this.selfName, this.selfSkinInfoVO.id, headTexture);
        }
        this.UpdatePhoto();
    }

    /// <summary>
    /// Only records the friend. The skin is requested through the mediator and comes back to
    /// ShowFriendSkin, which downloads the head image by skin id, so headTexture is not used here.
    /// </summary>
    public void ChoiceAvatarFriend(FriendInfoVO vo, Texture headTexture)
    {
        this._curFriend = vo;

        this.dispatcher.Dispatch(GET_FRIEND);
    }

    /// <summary>
    /// Targets avatar button 2. Outside the first-friend flow it sets shouldTabHudong so that
    /// HuDongTab opens once the skin arrives.
    /// </summary>
    public void ShowFriend(FriendInfoVO vo)
    {
        this._curFriend = vo;

        if (!this.showFirstFriend)
        {
            this.shouldTabHudong = true;
        }

        this.CurAvatar = this.avatar2Btn;
        this.dispatcher.Dispatch(GET_FRIEND);
    }

    /// <summary>
    /// Called once a friend's skin has loaded. Like ChoiceAvatarSelf, it routes the skin by
    /// CurAvatar and isExChange, then either opens HuDongTab when flagged or redraws the current
    /// photos.
    /// </summary>
    public void ShowFriendSkin(SkinInfoVO vo)
    {
        this.setAvatarBtnContent(this.CurAvatar, this._curFriend.name, this._curFriend.skinid);

        if (this.CurAvatar == this.avatar1Btn)
        {
            Common.photo.photo.ShowAvatar1Name(this._curFriend.name);

            this.skin1 = vo;
            if (!this.isExChange)
            {
                Common.photo.photo.SetAvatarSkinInfo(this.skin1);
            }
            else
            {
                Common.photo.photo.SetAvatar2SkinInfo(this.skin1);
            }
        }
        else
        {
            Common.photo.photo.avatar2Name = this._curFriend.name;
            Common.photo.photo.ShowAvatar2Name(this._curFriend.name);

            this.skin2 = vo;
            if (!this.isExChange)
            {
                Common.photo.photo.SetAvatar2SkinInfo(this.skin2);
            }
            else
            {
                Common.photo.photo.SetAvatarSkinInfo(this.skin2);
            }        
        }

        if (this.shouldTabHudong)
        {
            this.shouldTabHudong = false;
            this.SetCurTab(this.HuDongTab);
        }
        else
        {
            this.UpdatePhoto();
        }        
    }

    /// <summary>
    /// Starts the mediator's SHOW_SELF handling, which fills avatar 1 with the user's skin.
    /// </summary>
    public void ShowSelf()
    {
        this.dispatcher.Dispatch(SHOW_SELF);
    }
}
