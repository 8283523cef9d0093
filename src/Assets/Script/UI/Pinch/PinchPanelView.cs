/*
 * Runs the avatar pinch panel. Category tabs fill elementDetailTable with generated items for
 * colours, model variants or ornaments read from Common.config, and clicking an item applies it to
 * the avatar through Common.avatar. Every list builder shares elementItemGOList and destroys the
 * previous items first, except when showElementOrnament is called with isMaozi. The chosen sex tab
 * decides which hair and body lists appear. Dragging inside touchRect rotates the avatar each
 * frame. Saving first snaps the head into curHeadSnap and then dispatches SAVE for the mediator,
 * while going back after any item click asks for confirmation.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class PinchPanelView : strange.extensions.mediation.impl.EventView , IAvatarManagerDelegate, IAlertView
{
    public const string SAVE = "SAVE";
    public const string GET_FRIEND_SKIN = "GET_FRIEND_SKIN";
    public const string RESET_SKIN = "RESET_SKIN"; //恢复为MainSkin

    public GameObject[] tabList;
    public GameObject elementDetailTable;

    public GameObject tab_nan;
    public GameObject tab_nv;
    public GameObject backBtn;
    public GameObject saveBtn;

    public GameObject elementPanel; //详细调整的界面

    public GameObject photoBtn; //照相机按钮

    private ArrayList elementItemGOList;

    /// <summary>
    /// Set by any item click, even a re-click of the selected item; it makes the back button ask
    /// for confirmation.
    /// </summary>
    private bool onPinched = false;

    public GameObject NewB2;
    public GameObject NewB2Mask1;
    public GameObject NewB2Mask2;

    /// <summary>
    /// Set by changeNewBieTo3ByFaceDetectorView so that the next OnEnable snaps the head, as it
    /// does when newBie is 2.
    /// </summary>
    private bool viewShouldChangeNewBIeTo3 = false;

    private Rect touchRect;  //用于捏脸的触摸区域（区分转动和调色）



    /// <summary>
    /// Filled by AvatarSnapHeadSucc and read by the mediator when it handles SAVE, so it has to be
    /// set before SAVE is dispatched.
    /// </summary>
    public Texture2D curHeadSnap;


    void OnEnable()
    {
        // When newBie is 2 or the face detector asked for it, IBack makes the same SnapHead call
        // that the save button makes, after a delay.
        if (Common.ui.newBie == 2 || viewShouldChangeNewBIeTo3 == true)
        {
            StartCoroutine(IBack());
        }
        changeSexTabByAvatarManager();
    }
    public void changeNewBieTo3ByFaceDetectorView()
    {
        viewShouldChangeNewBIeTo3 = true;
        Common.ui.newBie = 2;
    }
    public void changeSexTabByAvatarManager()
    {
        if (Common.avatar.mainSkinInfoVO.sex == "nan")
        {
            setCurSexTab(tab_nan, false);
        }
        else
        {
            setCurSexTab(tab_nv, false);
        }
    }

    private IEnumerator IBack()
    {
        // The 0.6 s wait comes before the snapshot; SnapHead receives this view as its delegate.
        yield return new WaitForSeconds(0.6f);
        Common.avatar.SnapHead(this);
    }

    public void Init()
    {
        // Init reads _curFriend, so showFriend has to run before it for the friend branch to
        // apply; the view also registers itself with Common.avatar as pinchView.
        Common.avatar.pinchView = this;
        elementItemGOList = new ArrayList();
        foreach (GameObject go in tabList)
        {
            UIEventListener.Get(go).onClick += onTabClick;
        }

        UIEventListener.Get(tab_nan).onClick += onSexTabClick;
        UIEventListener.Get(tab_nv).onClick += onSexTabClick;
        UIEventListener.Get(backBtn).onClick += onBackBtnClick;
        UIEventListener.Get(saveBtn).onClick += onSaveBtnClick;
        UIEventListener.Get(photoBtn).onClick += onPhotoBtnClick;

        if (Common.avatar.mainSkinInfoVO.sex == "nan")
        {
            setCurSexTab(tab_nan, false);
        }
        else
        {
            setCurSexTab(tab_nv, false);
        }
        
        UIRoot uIRoot = GameObject.FindObjectOfType<UIRoot>();
        // scale converts UI units to pixels: activeHeight 960 on a 1920-pixel screen gives 2, so
        // touchRect starts 152 px from the top and is 1920 - 152 - 818 = 950 px tall, which leaves
        // out the 76-unit band at the top and the 409-unit band at the bottom.
        float scale = (float)Screen.height / (float)uIRoot.activeHeight;

        touchRect = new Rect(
            new Vector2(0, 76 * scale),             //x,y
            new Vector2(Screen.width, Screen.height - 76 * scale - 409 * scale)  //width,height
        );

        
        if (_curFriend != null)
        {

            // A friend without a skinid shows the avatar with null and selects the nv tab.
            // Otherwise the tabs are set only later, when the mediator's GET_SKIN_INFO_SUCC
            // handler runs.
            if (_curFriend.skinid == string.Empty)
            {
                Common.avatar.showAvatar(null);
                setCurSexTab(tab_nv, false);
                setCurTab(tabList[0], false);
            }
            else
            {
                
                dispatcher.Dispatch(GET_FRIEND_SKIN);
            }
        }
        else
        {
            setCurTab(tabList[0], false);
        }

        // newBie 1 shows the NewB2 guide objects and moves newBie to 2; any other value hides
        // them.
        if (Common.ui.newBie == 1)
        {
            NGUITools.SetActive(NewB2, true);
            NGUITools.SetActive(NewB2Mask1, true);
            NGUITools.SetActive(NewB2Mask2, true);

            Common.ui.newBie = 2;
        }
        else
        {
            NGUITools.SetActive(NewB2, false);
            NGUITools.SetActive(NewB2Mask1, false);
            NGUITools.SetActive(NewB2Mask2, false);
        }
    }

    private void onPhotoBtnClick(GameObject go)
    {
        Common.avatar.ResetMainAvatarPosition(0f);
        // In the macOS editor the face detector panel is pushed as UI; everywhere else the
        // plugin's FaceDetector is called.
        if (Application.platform == RuntimePlatform.OSXEditor)
        {
            Common.ui.navigationPush("UI/FaceDetector/FaceDetectorPanel");
        }
        else
        {
            Common.plugin.FaceDetector();
        }
    }

    private void onBackBtnClick(GameObject go)
    {
        // After any item click a confirmation alert is shown, and getAlertSucc then runs the same
        // back steps as the else branch.
        if (onPinched == true)
        {
            Common.plugin.ShowAlertButton(this, "你确定要放弃修改吗？", "确定", "取消");
        }
        else
        {
            Common.ui.navigationBack();
            Common.avatar.ResetMainAvatarPosition(0.4f);
        }
    }

    public void getAlertSucc()
    {
        Debug.Log("PinchPanelView.cs");
        Common.ui.navigationBack();
        Common.avatar.ResetMainAvatarPosition(0.4f);
    }

    private void onSaveBtnClick(GameObject go)
    {
        // Saving starts with a head snapshot; AvatarSnapHeadSucc, the delegate method, stores the
        // texture and dispatches SAVE.
        Common.avatar.SnapHead(this);
    }

    public void AvatarSnapHeadSucc(Texture2D tex)
    {
        curHeadSnap = tex;
        dispatcher.Dispatch(SAVE);
    }

    private void onSexTabClick(GameObject go)
    {
        setCurSexTab(go);
    }

    public void setCurSexTab(GameObject go , bool updateSex = true)
    {

        // Re-selecting the current sex tab only forces its toggle back on.
        if (go == _curSexTab)
        {
            go.GetComponent<UIToggle>().value = true;
            return;
        }
        _curSexTab = go;
        // _curSex is the part after the first '_' in the tab's name, so a tab named "tab_nan"
        // gives "nan"; it later picks the toufa_ and shenti_ lists.
        _curSex = _curSexTab.name.Split('_')[1];
        if (_curSexTab == tab_nan)
        {
           
            tab_nan.GetComponent<UIToggle>().value = true;
            tab_nv.GetComponent<UIToggle>().value = false;
            
        }
        else
        {
            tab_nv.GetComponent<UIToggle>().value = true;
            tab_nan.GetComponent<UIToggle>().value = false;
            
        }

        // The current tab is rebuilt with update true, so the sex-dependent lists reload for the
        // new sex.
        if (_currentTab != null)
        {
            setCurTab(_currentTab, true);
        }

        // With updateSex false, callers can sync the toggles to a skin that is already shown
        // without changing the avatar's sex.
        if (updateSex)
        {
            Common.avatar.UpdateAvatarSex(_curSex);
        }
        Common.action.PlayMainAvatarDaiji();
    }


    public void onTabClick(GameObject go)
    {
        setCurTab( go );
    }

    public void setCurTab(GameObject go , bool update = false)
    {

        // The toggle is forced on before the early return, so the active tab stays checked even
        // when the rest is skipped.
        go.GetComponent<UIToggle>().value = true;

        // The same tab returns early unless update is true, as setCurSexTab passes.
        if (go == _currentTab && (!update))
        {
            return;
        }
        _currentTab = go;
        foreach (GameObject t in tabList)
        {
            if (t != _currentTab)
            {
                t.GetComponent<UIToggle>().Set(false);
            }
        }
        // The second '_'-separated part of the tab name must be an integer: "tab_3" gives 3 and
        // shows the tou model list. Cases 14 to 17 and any unknown number leave the current item
        // list as it is.
        int index = int.Parse( _currentTab.name.Split('_')[1] );
        switch (index)
        {
            case 1 :
                showToufaDetail();
                setPosition("tou");
                break;
            case 2:
                showElementColor("toufa_color");
                setPosition("tou");
                break;
            case 3:
                showElementDetail("tou");
                setPosition("tou");
                break;
            case 4 :
                showElementColor("shenti_color");
                setPosition("tou");
                break;
            case 5:
                showElementDetail("meimao");
                setPosition("tou");
                break;
            case 6:
                showElementDetail("yanjing");
                setPosition("tou");
                break;
            case 7:
                
                showElementColor("yanjing_color");
                setPosition("tou");
                break;
            case 8:
                showElementDetail("zui");
                setPosition("tou");
                break;
            case 9 :
                showElementOrnament("huzi");
                setPosition("tou");
                break;
            case 10:
                showElementDetail("bizi");
                setPosition("tou");
                break;
            case 11 :
                showElementOrnament("glass");
                setPosition("tou");
                break;
            case 12 :
                showShentiDetail();
                setPosition("shenti");
                break;
            case 13 :
                showElementOrnament("toushi");
                // Hat items are appended to the toushi list without clearing it, so both share one
                // table and one cancel entry.
                showElementOrnament("maozi" , true);
                setPosition("tou");
                break;
            case 14:
                setPosition("tou");
                break;
            case 15:
                break;
            case 16 :
                break;
            case 17:
                break;
        }
    }

    private void setPosition(string name)
    {
        Common.avatar.SetMainAvatarPositionByPinch(name);
    }

    private void showToufaDetail()
    {
        showElementDetail("toufa_" + _curSex);
    }

    private void showShentiDetail()
    {
        showElementDetail("shenti_" + _curSex);
    }

    #region 做皮肤颜色
    private void showElementColor(string name)
    {
        // Destroys the previous list, then builds one swatch for each entry in the named colour
        // config; repositionNow makes the UITable lay out the new children.
        foreach (GameObject go in elementItemGOList)
        {
            NGUITools.Destroy(go);
        }
        elementItemGOList.Clear();
        curSkinColorConfigVODic = Common.config.SkinColorConfig[name];
        foreach (KeyValuePair<string, SkinColorConfigVO> item in curSkinColorConfigVODic)
        {
            GameObject item_pref = Resources.Load("UI/Pinch/ElementColorItem") as GameObject;
            GameObject itemGO = NGUITools.AddChild(elementDetailTable, item_pref);
            UIEventListener.Get(itemGO).onClick += onElementColorClick;
            PinchPanelElementColorItem per = itemGO.GetComponent<PinchPanelElementColorItem>();
            
            SkinColorConfigVO vo = item.Value;
            per.setVO(vo);

            elementItemGOList.Add(itemGO);
        }
        elementDetailTable.GetComponent<UITable>().repositionNow = true;
    }

    private void onElementColorClick(GameObject go)
    {
        setCurElementColor(go);
    }

    private void setCurElementColor(GameObject go)
    {
        onPinched = true;
        // Re-clicking the selected swatch keeps it checked and doesn't apply it again; a new
        // swatch unchecks all the others and recolours the avatar from its VO.
        if (go == curElementColor)
        {
            go.GetComponent<UIToggle>().value = true;
            return;
        }
        else
        {
            curElementColor = go;
            foreach (GameObject item in elementItemGOList)
            {
                if (item != curElementColor)
                {
                    item.GetComponent<UIToggle>().value = false;
                }
            }
            Common.avatar.ChangeAvatarColorBySkinColorConfigVO(curElementColor.GetComponent<PinchPanelElementColorItem>().vo);

        }
        
    }

    
    #endregion

    #region 做饰品模型

    private void showElementOrnament(string name , bool isMaozi = false)
    {
        // With isMaozi, the existing list and its cancel entry stay, and no second cancel entry is
        // added.
        if (isMaozi == false)
        {
            foreach (GameObject go in elementItemGOList)
            {
                NGUITools.Destroy(go);
            }
            elementItemGOList.Clear();
        }

        curSkinOrnamentConfigVODic = Common.config.SkinOrnamentConfig[name];
        //-----------装饰物取消选项start
        GameObject elementDetailItem_pref = Resources.Load("UI/Pinch/ElementDetailItem") as GameObject;
        if (isMaozi == false)
        {
            GameObject elementDetailCancelItem = NGUITools.AddChild(elementDetailTable, elementDetailItem_pref);
            UIEventListener.Get(elementDetailCancelItem).onClick += onElementOrnamentClick;
            PinchPanelElementDetailItem elementDetailCancelPER = elementDetailCancelItem.GetComponent<PinchPanelElementDetailItem>();
            // The cancel entry is a VO with only its type set, so selecting it sends just that
            // type to the avatar.
            SkinOrnamentConfigVO tempSkinOrnmentConfigVO = new SkinOrnamentConfigVO();
            tempSkinOrnmentConfigVO.type = name;
            elementDetailCancelPER.setSkinOrnamentConfigVO(tempSkinOrnmentConfigVO);
            elementItemGOList.Add(elementDetailCancelItem);
        }
        // ------------装饰物取消选项end

        foreach (KeyValuePair<string, SkinOrnamentConfigVO> item in curSkinOrnamentConfigVODic)
        {
            GameObject elementDetailItem = NGUITools.AddChild(elementDetailTable, elementDetailItem_pref);
            UIEventListener.Get(elementDetailItem).onClick += onElementOrnamentClick;
            PinchPanelElementDetailItem per = elementDetailItem.GetComponent<PinchPanelElementDetailItem>();

            SkinOrnamentConfigVO vo = item.Value;
            per.setSkinOrnamentConfigVO(vo);

            elementItemGOList.Add(elementDetailItem);
        }
        elementDetailTable.GetComponent<UITable>().repositionNow = true;
    }

    private void onElementOrnamentClick(GameObject go)
    {
        setCurElementOrnament(go);
    }

    private void setCurElementOrnament(GameObject go)
    {
        
        onPinched = true;
        if (go == curElementOrnament)
        {
            go.GetComponent<UIToggle>().value = true;
            return;
        }
        else
        {
            curElementOrnament = go;
            foreach (GameObject item in elementItemGOList)
            {
                if (item != curElementOrnament)
                {
                    item.GetComponent<UIToggle>().value = false;
                }
            }
            SkinOrnamentConfigVO tempVO = curElementOrnament.GetComponent<PinchPanelElementDetailItem>().skinOrnamentConfig;
            // maozi and toushi exclude each other: both are first cleared with type-only VOs,
            // reusing one object, before the chosen VO is applied.
            if(tempVO.type == "maozi" || tempVO.type == "toushi")
            {
                SkinOrnamentConfigVO removeSkinOrnamentConfigVO = new SkinOrnamentConfigVO();
                removeSkinOrnamentConfigVO.type = "maozi";
                Common.avatar.ChangeAvatarOrnamentBySkinOrnamentConfigVO(removeSkinOrnamentConfigVO);

                removeSkinOrnamentConfigVO.type = "toushi";
                Common.avatar.ChangeAvatarOrnamentBySkinOrnamentConfigVO(removeSkinOrnamentConfigVO);
            }
            Common.avatar.ChangeAvatarOrnamentBySkinOrnamentConfigVO(tempVO);
        }
    }

    #endregion

    #region 做皮肤模型

    private void showElementDetail(string name)
    {
        // Same rebuild as showElementColor, but with detail items from SkinConfig whose clicks
        // swap avatar models.
        foreach (GameObject go in elementItemGOList)
        {
            NGUITools.Destroy(go);
        }
        elementItemGOList.Clear();
        curSkinConfigVODic = Common.config.SkinConfig[name];
        

        foreach (KeyValuePair<string, SkinConfigVO> item in curSkinConfigVODic)
        {
            GameObject item_pref = Resources.Load("UI/Pinch/ElementDetailItem") as GameObject;
            GameObject itemGO = NGUITools.AddChild(elementDetailTable, item_pref);
            UIEventListener.Get(itemGO).onClick += onElementDetailClick;
            PinchPanelElementDetailItem per = itemGO.GetComponent<PinchPanelElementDetailItem>();

            SkinConfigVO vo = item.Value;
            per.setVO(vo);

            elementItemGOList.Add(itemGO);
        }
        elementDetailTable.GetComponent<UITable>().repositionNow = true;
    }

    private void onElementDetailClick(GameObject go)
    {
        setCurElementDetail(go);
    }

    private void setCurElementDetail(GameObject go)
    {
        onPinched = true;
        if (go == curElementDetail)
        {
            go.GetComponent<UIToggle>().value = true;
            return;
        }
        else
        {
            curElementDetail = go;
            foreach (GameObject item in elementItemGOList)
            {
                if (item != curElementDetail)
                {
                    item.GetComponent<UIToggle>().value = false;
                }
            }
            SkinConfigVO vo = curElementDetail.GetComponent<PinchPanelElementDetailItem>().vo;
            // ResetAvatarYanjingColorNow is raised before the model change, so it is already set
            // when ChangeAvatarModelBySkinConfigVO runs.
            if (vo.type == "yanjing")
            {
                Common.ResetAvatarYanjingColorNow = true;
            }

            Common.avatar.ChangeAvatarModelBySkinConfigVO(vo);
        }
        // Runs only after a new item is applied; re-clicks return before this point.
        Common.action.PlayMainAvatarDaiji();
    }
    #endregion
    /// <summary>
    /// 判断某个大小的屏幕上某个坐标点是否处于某个相同大小的一个矩形区域中
    /// </summary>
    /// <param name="screenPoint"></param>
    /// <param name="rect"></param>
    /// <returns></returns>
    public bool screenPointInRect(Vector3 screenPoint , Rect rect)
    {
        float mouse_x = screenPoint.x;
        // Input.mousePosition counts y from the bottom while rect counts it from the top, so y is
        // flipped: on a 1920-pixel screen a touch at y 1800 tests as 120, which falls in the top
        // band left out of touchRect.
        float mouse_y = Screen.height - screenPoint.y;
        if (mouse_x >= rect.x && mouse_x <=  (rect.width + rect.x) && mouse_y >= rect.y && mouse_y <= (rect.y + rect.height))
        {
            return true;
        }
        return false;
    }
    // =======================================================================================
   
    private GameObject _curSexTab;
    private string _curSex;

    private GameObject _currentTab;

    private Dictionary<string, SkinColorConfigVO> curSkinColorConfigVODic;
    private GameObject curElementColor;

    private Dictionary<string, SkinOrnamentConfigVO> curSkinOrnamentConfigVODic;
    private GameObject curElementOrnament;

    /// <summary>
    /// 保存当前详情列表的数据
    /// </summary>
    private Dictionary<string, SkinConfigVO> curSkinConfigVODic;
    /// <summary>
    /// 当前详情选中的对象
    /// </summary>
    private GameObject curElementDetail;

    /// <summary>
    /// 拖动avatarPinch的速度
    /// </summary>
    private float _moveSpeed = 20.0f;

    #region 拖拽旋转变量
    private Vector3 _oldMousePosition = new Vector3();
    private bool _isMove = false;
    #endregion

    public FriendInfoVO _curFriend = null;

    void Update()
    {

        // A press starts a drag only inside touchRect, but the start position is recorded either
        // way; the press frame itself doesn't rotate.
        if (Input.GetMouseButtonDown(0))
        {
            if (screenPointInRect(Input.mousePosition, this.touchRect))
            {
                _isMove = true;
            }
            _oldMousePosition = Input.mousePosition;
            return;
        }
        else if (Input.GetMouseButtonUp(0))
        {
            _isMove = false;
        }
        // While the button is held, rotation needs a drag that started in touchRect and a pointer
        // that is still inside it.
        if (Input.GetMouseButton(0))
        {
            if (_isMove == false)
            {
                return;
            }
            if (screenPointInRect(Input.mousePosition, this.touchRect))
            {
                float delta_x = Input.mousePosition.x - _oldMousePosition.x;
                _oldMousePosition = Input.mousePosition;
                // Horizontal movement becomes a rotation of opposite sign, scaled by _moveSpeed
                // and frame time: 10 px at speed 20 and 0.016 s gives -3.2.
                Common.avatar.RotateMainAvatar(-delta_x * _moveSpeed * Time.deltaTime);
            }
        }
    }

    public void showFriend(FriendInfoVO vo)
    {
        this._curFriend = vo;
    }
}
