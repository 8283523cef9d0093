/*
 * Drives a photo-editing screen built from NGUI widgets on a strange EventView. It wires clicks on
 * buttons, tabs and element entries, and raises SHARE, AVATAR_CHANGE, GET_SELF and GET_FRIEND
 * through the view's dispatcher. Replies come back through public methods such as showSelf,
 * ShowFriendSkin, setPhotoInfoVO and DrawPhotoTextureSucc. All edits go to the shared Common.photo
 * object: skins to its photo slots, expressions to editExpression or editExpression2, and
 * UpdatePhoto redraws. The isExChange flag records whether the two avatars are swapped, which
 * crosses the slots that skin1 and skin2 are written to.
 */
using System.Collections;
using UnityEngine;
using System.Collections.Generic;
using strange.extensions.mediation.api;
using strange.extensions.mediation.impl;
using strange.extensions.command.impl;
using strange.extensions.command.api;
using strange.extensions.context.api;
using strange.extensions.context.impl;
using strange.extensions.signal.impl;
using strange.extensions.pool.api;

public class PhotoEditView : EventView,IAvatarChoiceDelegate
{
	/// <summary>
	/// These string values are the event keys passed to the dispatcher, so listeners match on them
	/// exactly.
	/// </summary>
	public const string SHARE = "SHARE";	
	public const string AVATAR_CHANGE = "AVATAR_CHANGE";
    public const string GET_SELF = "GET_SELF";
    public const string GET_FRIEND = "GET_FRIEND";

    public GameObject BackBtn;
    public GameObject[] TabList;
	public GameObject PhotoTexture;
	public GameObject ElementTable;
	public GameObject ElementPanel;
	public GameObject ElementScrollView;
	
	public GameObject ShareBtn;
	public GameObject ResetBtn;
	public GameObject TitleTf;
	
	public GameObject avatar1Btn;
    public GameObject avatar2Btn;	
	public GameObject avatarChangeBtn;

    public GameObject orAvatar1CB; // 选择avatar1
    public GameObject orAvatar2CB; // 选择avatar2

    public GameObject panelScrollView;

    /// <summary>
    /// SetCurElement compares this with orAvatar1CB to send an expression edit to the first avatar
    /// or, otherwise, to the second.
    /// </summary>
    public GameObject	curOrAvatar;
    /// <summary>
    /// True while the avatar buttons sit in their tweened, swapped positions; while set, skin1 is
    /// written to the photo's second slot and skin2 to its first.
    /// </summary>
    private bool 		isExChange;
    private Texture 	CurSelfHeadTexture;
    private Texture 	curFriendheadTexture;
    

	public FriendInfoVO _curFriend;
    /// <summary>
    /// Set by OnAvatarBtn before AVATAR_CHANGE is dispatched; showSelf and ShowFriendSkin read it
    /// to decide whether the reply fills avatar 1 or avatar 2.
    /// </summary>
    public GameObject	CurAvatar;
    private GameObject	_CurTab;
    
    /// <summary>
    /// Holds every element entry built for the current tab; each tab switch destroys and rebuilds
    /// it, and SetCurElement clears toggles across it.
    /// </summary>
    private ArrayList	elementGOArray;
    private GameObject	_curElement;
    

	/// <summary>
	/// skin1 and skin2 belong to avatar buttons 1 and 2 whatever the swap state; only the photo
	/// slot they are written to changes.
	/// </summary>
	public SkinInfoVO skin1;
	public SkinInfoVO skin2;

	/// <summary>
	/// Set only in setPhotoInfoVO, so UpdatePhoto and showBGList depend on that call having
	/// happened first.
	/// </summary>
	private PhotoInfoVO _curPhotoInfoVO;
	/// <summary>
	/// Kept so the reset button can replay setPhotoInfoVO with the same data, restoring photo,
	/// title and avatar buttons.
	/// </summary>
	private PhotoEditVO _curEditVO;

	
	private static Color TAB_NORMAL_COLOR = new Color (1f, 1f, 1f);
	private static Color TAB_DOWN_COLOR = new Color (0.33f, 0.33f, 0.33f);

	public void Init ()
	{
		UIEventListener.Get (BackBtn).onClick += OnBackBtn;
		
		foreach (GameObject tab in TabList) {
			tab.GetComponentInChildren<UILabel> ().color = TAB_NORMAL_COLOR;
			UIEventListener.Get (tab).onClick += OnTab;
		}
		
		elementGOArray = new ArrayList ();
		
		UIEventListener.Get (ShareBtn).onClick += OnShareBtn;
		UIEventListener.Get (ResetBtn).onClick += OnResetBtn;

        UIEventListener.Get(avatar1Btn).onClick += OnAvatarBtn; // 点击头像
        UIEventListener.Get(avatar2Btn).onClick += OnAvatarBtn; // 点击头像

        UIEventListener.Get(avatarChangeBtn).onClick += OnAvatarChangeBtn; // 点击头像交换按钮

        UIEventListener.Get(orAvatar1CB).onClick += OnOrAvatarCB; // 点击头像合集
        UIEventListener.Get(orAvatar2CB).onClick += OnOrAvatarCB; // 点击头像合集
        
        // Both toggle values are set explicitly so the checkboxes agree with curOrAvatar from the
        // start.
        curOrAvatar	= orAvatar1CB; // 默认编辑自己
        orAvatar1CB.GetComponent<UIToggle>().value = true;
        orAvatar2CB.GetComponent<UIToggle>().value = false;

        // With an empty show2, all avatar and swap controls are hidden, and the element scroll
        // view is moved and clipped to a fixed spot with scrolling turned off.
        if(Common.photo.photo.show2 == string.Empty) {
            NGUITools.SetActive(avatar1Btn, false);
			NGUITools.SetActive(avatar2Btn, false);
			NGUITools.SetActive(avatarChangeBtn, false);
			NGUITools.SetActive(orAvatar1CB, false);
			NGUITools.SetActive(orAvatar2CB, false);
			panelScrollView.transform.localPosition = new Vector3(-170f, 560f, 0);
			panelScrollView.GetComponent<UIPanel>().clipOffset = new Vector2(0f, -170f);
			panelScrollView.GetComponent<UIScrollView>().enabled = false;
        }
		// _CurTab is still null here, so SetCurTab passes its early return and builds the first
		// element list.
		SetCurTab(TabList[0]);
	}

	/// <summary>
	/// Both toggles are written so exactly one checkbox is on, whichever was clicked.
	/// </summary>
	private void OnOrAvatarCB(GameObject go) {
        curOrAvatar = go;
        if (go== orAvatar1CB) {
            orAvatar1CB.GetComponent<UIToggle>().value = true;
            orAvatar2CB.GetComponent<UIToggle>().value = false;
        } else {
            orAvatar1CB.GetComponent<UIToggle>().value = false;
            orAvatar2CB.GetComponent<UIToggle>().value = true;
        }
    }

	private void OnAvatarChangeBtn(GameObject go) {

		// Matches Init, which hides the swap button when show2 is empty.
		if(Common.photo.photo.show2 == string.Empty) { return; }

        // Each press flips the swap. Forward plays both tweens and writes skin2 to slot one and
        // skin1 to slot two; the reverse branch restores the original pairing before the redraw.
        if(!isExChange) {
			isExChange = true;
            avatar1Btn.GetComponent<TweenPosition>().PlayForward();
            avatar2Btn.GetComponent<TweenPosition>().PlayForward();
            Common.photo.photo.SetAvatarSkinInfo(skin2);
			Common.photo.photo.SetAvatar2SkinInfo(skin1);
        } else {
			isExChange = false;
            avatar1Btn.GetComponent<TweenPosition>().PlayReverse();
            avatar2Btn.GetComponent<TweenPosition>().PlayReverse();
			Common.photo.photo.SetAvatarSkinInfo(skin1);
			Common.photo.photo.SetAvatar2SkinInfo(skin2);
        }
		UpdatePhoto();
		
    }

    /// <summary>
    /// The texture is stored before dispatching because showSelf reads CurSelfHeadTexture when it
    /// fills the button.
    /// </summary>
    public void ChoiceAvatarSelf(Texture headTexture)
    {
        CurSelfHeadTexture = headTexture;
        dispatcher.Dispatch(GET_SELF);
    }

	// 设置自己的内容
    public void showSelf(UserInfoVO user, SkinInfoVO skin)
    {
		// The clicked button always gets the label and head, but isExChange picks the photo slot.
		// Example: with the avatars swapped and avatar1Btn clicked, skin1 goes to
		// SetAvatar2SkinInfo.
		if(CurAvatar == avatar1Btn) {
			skin1 = skin;
			Common.photo.photo.ShowAvatar1Name (user.nickname);
			if(!isExChange)
			{
				Common.photo.photo.SetAvatarSkinInfo(skin1);
			} else {
				Common.photo.photo.SetAvatar2SkinInfo(skin1);
			}
            setAvatarBtnContent (avatar1Btn, user.nickname, skin.id, CurSelfHeadTexture);
		} else {
			// Only the second-slot branch also assigns avatar2Name directly before calling
			// ShowAvatar2Name.
			Common.photo.photo.avatar2Name 	= user.nickname;
			Common.photo.photo.ShowAvatar2Name (user.nickname);
			skin2						 	= skin;
			if(!isExChange) {				
				Common.photo.photo.SetAvatar2SkinInfo(skin2);
			} else {
				Common.photo.photo.SetAvatarSkinInfo(skin2);
			}
            setAvatarBtnContent (avatar2Btn, user.nickname, skin.id, CurSelfHeadTexture);
		}
		UpdatePhoto();
    }
    
    public void UpdatePhoto()
    {
		// Redraws from _curPhotoInfoVO and passes this GameObject to the draw call.
		Common.photo.drawPhotoByEditPanel (_curPhotoInfoVO, this.gameObject);
    }
        
    // 设置朋友的内容
    public void ChoiceAvatarFriend(FriendInfoVO vo, Texture headTexture)
	{
		// Friend and texture are stored first because ShowFriendSkin reads both after GET_FRIEND
		// is dispatched.
		curFriendheadTexture = headTexture;		
		_curFriend = vo;
		dispatcher.Dispatch (PhotoEditView.GET_FRIEND);
	}

	public void ShowFriendSkin(SkinInfoVO vo)
	{
        // The button is filled before the slot check. If no friend texture was stored, the head is
        // downloaded by the friend's skinid.
        setAvatarBtnContent(CurAvatar, _curFriend.name,_curFriend.skinid, curFriendheadTexture);
		if(CurAvatar == avatar1Btn) {
			Common.photo.photo.ShowAvatar1Name (_curFriend.name);
			skin1 = vo;
			if(!isExChange)
			{
				Common.photo.photo.SetAvatarSkinInfo(skin1);
			} else {
				Common.photo.photo.SetAvatar2SkinInfo(skin1);
			}
		} else {
			Common.photo.photo.avatar2Name 	= _curFriend.name;
			Common.photo.photo.ShowAvatar2Name (_curFriend.name);
			skin2						 	= vo;
			if(!isExChange) {				
				Common.photo.photo.SetAvatar2SkinInfo(skin2);
			} else {
				Common.photo.photo.SetAvatarSkinInfo(skin2);
			}
		}
		UpdatePhoto();
	}

    /// <summary>
    /// Needs a child named "Label" carrying a UILabel. A non-null texture is shown at once; a null
    /// texture starts a coroutine that downloads the head by skinID.
    /// </summary>
    public void setAvatarBtnContent(GameObject go, string name,string skinID, Texture texture = null)
    {	
        UILabel label = go.transform.Find("Label").GetComponent<UILabel>();
		label.text = name;
        
		if(texture != null) {
			go.GetComponent<UITexture>().mainTexture = texture;
		} else {			
			StartCoroutine(LoadAvatarHead(go,skinID));
		}
        
    }
	
	/// <summary>
	/// On a download error it only logs, so the button keeps its current texture; on success it
	/// replaces mainTexture.
	/// </summary>
	private IEnumerator LoadAvatarHead(GameObject go,string skinID)
	{		
		WWW www = new WWW("http://www.avatar-photos.example/moe/uploads/face/face_"+skinID+".jpg");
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


	private void OnAvatarBtn(GameObject go)
	{
		CurAvatar = go;
		dispatcher.Dispatch (AVATAR_CHANGE);
	}

	private void OnShareBtn (GameObject go)
	{
		dispatcher.Dispatch (SHARE);
	}

    /// <summary>
    /// Every frame each tab is moved to the element panel's world y, keeping its own x and z, so
    /// the tabs follow the panel as it scrolls.
    /// </summary>
    private void Update ()
    {
        foreach (GameObject go in TabList) {
            Vector3 pos = go.transform.position;
			pos.y = ElementPanel.transform.position.y;
			go.transform.position = pos;
		}
	}

	private void OnResetBtn (GameObject go)
	{		
		// Replays the stored edit data, which redraws the photo and resets title, skins and avatar
		// buttons.
		setPhotoInfoVO(_curEditVO);
	}

	private void OnBackBtn (GameObject go)
	{		
		Common.ui.navigationBack ();
	}

	private void OnTab (GameObject go)
	{		
		SetCurTab (go);
	}

	/// <summary>
	/// Reselecting the current tab only re-asserts its toggle and keeps the list. Otherwise all
	/// tabs are reset, the new one gets the down color, and the number after the first underscore
	/// in its GameObject name picks the list. Example: "Tab_3" parses to 3 and shows "zui". Numbers
	/// outside 1 to 6 leave the old list in place.
	/// </summary>
	public void SetCurTab (GameObject tab)
    {        
		if(_CurTab==tab) {            
			tab.GetComponent<UIToggle>().Set(true);
			return;
		}
		_CurTab = tab;
        foreach (GameObject go in TabList)
        {
            go.GetComponentInChildren<UILabel>().color = TAB_NORMAL_COLOR;            
            go.GetComponent<UIToggle>().Set(false);
        }
        _CurTab.GetComponentInChildren<UILabel> ().color = TAB_DOWN_COLOR;
		_CurTab.GetComponent<UIToggle> ().Set (true);
        // "_"[0] is the char '_'; a name without an underscore, or with a non-numeric second
        // piece, throws at the next line.
        string[] tabName = _CurTab.name.Split("_"[0]);
		switch (int.Parse(tabName[1])) {
			case 1:
				showYanjingElement("yanjing_R");
				break;
			case 2:
				showYanjingElement("yanjing_L");
				break;
			case 3:
				showElement ("zui");
				break;
			case 4:
				showElement ("meimao");
				break;
			case 5:
				showBGList ();
				break;
            case 6:
                showElement("mianju");
                break;
		}
	}

    private void showBGList()
    {
        // Each show method first resets the scroll, destroys the old entries and empties
        // elementGOArray, so entries never accumulate across tabs.
        ElementScrollView.GetComponent<UIScrollView>().ResetPosition();
        foreach (GameObject go in elementGOArray)
        {
            Destroy(go);
        }
        elementGOArray.Clear();

		GameObject prefabs = Resources.Load<GameObject> ("UI/PhotoEdit/PhotoEditElement");
        Dictionary<string, PhotoConfigVO> bgConfig = Common.config.PhotoConfig["bg"];
        // Every '&'-separated name must be a key in the "bg" config, or the dictionary lookup
        // throws.
        string[] bgArray = _curPhotoInfoVO.bglist.Split("&"[0]);

        foreach (string bg in bgArray)
        {
            GameObject element = NGUITools.AddChild(ElementTable, prefabs);

            // Background entries are new ExpressionConfigVO objects of type "bg" that copy bundle,
            // name and url from the config.
            ExpressionConfigVO vo = new ExpressionConfigVO();
            PhotoConfigVO _temp = bgConfig[bg];
            vo.bundle = _temp.bundle;
            vo.type = "bg";
            vo.name = _temp.name;
            vo.url = _temp.url;
            
            element.GetComponent<PhotoEditElement>().setVO(vo);
            UIEventListener.Get(element).onClick += OnElementClick;
            elementGOArray.Add(element);
        }
        // Asks the UITable to lay out the new children on its next update.
        ElementTable.GetComponent<UITable>().repositionNow = true;
    }

    private void showElement(string part)
    {
		ElementScrollView.GetComponent<UIScrollView> ().ResetPosition ();		
		foreach (GameObject go in elementGOArray) {
			Destroy(go);
		}
		elementGOArray.Clear();

		GameObject prefabs = Resources.Load<GameObject> ("UI/PhotoEdit/PhotoEditElement");

        // Only "zui" and "meimao" get the three direction entries ahead of their config entries.
        if (part == "zui" || part == "meimao")
        {
			addDirectionElement(part, "up", prefabs);
			addDirectionElement(part, "down", prefabs);
			addDirectionElement(part, "center", prefabs);
        } 

		Dictionary<string, ExpressionConfigVO> expressionConfig = Common.config.ExpressionConfig[part];
		foreach (KeyValuePair<string,ExpressionConfigVO> pair in expressionConfig) {
			GameObject element = NGUITools.AddChild(ElementTable, prefabs);
			// The config's own VO objects are shared, so writing part here changes them for every
			// later reader.
			pair.Value.part = part;
			element.GetComponent<PhotoEditElement>().setVO(pair.Value);
			UIEventListener.Get (element).onClick += OnElementClick;
			elementGOArray.Add(element);
		}
		ElementTable.GetComponent<UITable> ().repositionNow = true;
	}
    
	/// <summary>
	/// Both eye tabs read the same "yanjing" config. The part argument ("yanjing_R" or "yanjing_L")
	/// written into each shared VO is what tells them apart, and five direction entries come first.
	/// </summary>
	private void showYanjingElement(string part)
    {
		ElementScrollView.GetComponent<UIScrollView> ().ResetPosition ();
		foreach (GameObject go in elementGOArray) {
			Destroy(go);
		}
		elementGOArray.Clear();

		GameObject prefabs = Resources.Load<GameObject> ("UI/PhotoEdit/PhotoEditElement");
		addDirectionElement(part, "right", prefabs);
		addDirectionElement(part, "left", prefabs);
		addDirectionElement(part, "up", prefabs);
		addDirectionElement(part, "down", prefabs);
		addDirectionElement(part, "center", prefabs);		
		
        Dictionary<string, ExpressionConfigVO> expressionConfig 
            = Common.config.ExpressionConfig["yanjing"];

		foreach (KeyValuePair<string,ExpressionConfigVO> pair in expressionConfig) {
			GameObject element = NGUITools.AddChild(ElementTable, prefabs);
			pair.Value.part = part;
			element.GetComponent<PhotoEditElement>().setVO(pair.Value);
			UIEventListener.Get (element).onClick += OnElementClick;
			elementGOArray.Add(element);
		}
		ElementTable.GetComponent<UITable> ().repositionNow = true;
	}
	
	/// <summary>
	/// Direction entries are built in code with the fixed bundle "expression_1" rather than taken
	/// from config.
	/// </summary>
	private void addDirectionElement(string part, string direction, GameObject prefabs) {
        ExpressionConfigVO vo = new ExpressionConfigVO();
        vo.type = "direction";
        vo.bundle = "expression_1";
		vo.part = part;
        vo.direction = direction;
        GameObject element = NGUITools.AddChild(ElementTable, prefabs);
		UIEventListener.Get (element).onClick += OnElementClick;
		element.GetComponent<PhotoEditElement>().setVO(vo);
		elementGOArray.Add(element);
	}


	void OnElementClick(GameObject go)
	{   
		SetCurElement (go);
	}
	
	/// <summary>
	/// Clicking the selected element again only re-asserts its toggle and sends no edit. A new
	/// element clears every toggle, selects itself, and sends its VO to editExpression or
	/// editExpression2 depending on curOrAvatar.
	/// </summary>
	private void SetCurElement (GameObject element)
    {       
        if (_curElement == element) {
			_curElement.GetComponent<UIToggle>().Set(true);
			return;
		}

        _curElement = element;

        foreach (GameObject go in elementGOArray)
        {  
           go.GetComponent<UIToggle>().Set(false);
        }
        _curElement.GetComponent<UIToggle>().Set(true);

        ExpressionConfigVO vo = _curElement.GetComponent<PhotoEditElement>().vo;
        if (curOrAvatar == orAvatar1CB)
        {
            Common.photo.editExpression(vo);
        }
        else
        {
            Common.photo.editExpression2(vo);
        }
    }

	/// <summary>
	/// The photo is drawn before skin1 and skin2 are read back from Common.photo.photo. The avatar
	/// buttons get an empty skin ID, so only the given textures decide what heads show.
	/// </summary>
	public void setPhotoInfoVO( PhotoEditVO vo)
	{		
		_curEditVO = vo;
		_curPhotoInfoVO = vo.photo;
		Common.photo.drawPhotoByEditPanel (_curPhotoInfoVO, this.gameObject);
		TitleTf.GetComponent<UIInput> ().value = _curPhotoInfoVO.desc;
		skin1				= Common.photo.photo.avatarSkinInfoVO;
		skin2				= Common.photo.photo.avatar2SkinInfoVO;		
        setAvatarBtnContent(avatar1Btn, vo.name1, string.Empty, vo.texture1);
        setAvatarBtnContent(avatar2Btn, vo.name2, string.Empty, vo.texture2);
	}

	public void DrawPhotoTextureSucc(Texture2D tex)
	{
		// Replaces the displayed photo with the rendered texture.
		PhotoTexture.GetComponent<UITexture> ().mainTexture = tex;
	}
}
