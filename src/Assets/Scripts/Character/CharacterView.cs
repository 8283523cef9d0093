/*
 * Drives a character-slot screen. Init wires the NGUI click handlers for the back and save buttons
 * and for each slot's create, edit, delete and name controls, then dispatches INIT. ShowSkinList
 * fills the first four slots from a list, selects the slot whose current is "1", and renders
 * avatar thumbnails one slot at a time: ShowNextAvatar starts a draw, and DrawAvatarSucc stores
 * the texture, advances the shared index and continues until loading stops. The create, delete and
 * save buttons store alertOption and CreateOrDeleteItem, which getAlertSucc reads once the alert
 * is confirmed.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using strange.extensions.mediation.impl;
using strange.extensions.dispatcher.eventdispatcher.api;

/// <summary>
/// The view passes itself to Common.plugin.ShowAlertButton, so getAlertSucc below runs on this
/// instance.
/// </summary>
public class CharacterView : EventView,IAlertView
{
	/// <summary>
	/// Event names for the dispatcher; CREATE, DELETE, EDIT and SUBMIT carry the affected
	/// SkinInfoVO as payload, while INIT, CURRENT and BACK carry none.
	/// </summary>
	public const string BACK = "BACK";	
    public const string INIT = "INIT";
    public const string CURRENT = "CURRENT";
    public const string DELETE = "DELETE";
    public const string CREATE = "CREATE";
    public const string SUBMIT = "SUBMIT";
    public const string EDIT = "EDIT";
    public const string RESET = "RESET";
    
    public GameObject backBtn;  
    public GameObject saveBtn;  
    
    /// <summary>
    /// Slot objects, each needing a CharacterElement and a UIToggle; IShowSkinList reads indexes 0
    /// to 3, so at least four are required.
    /// </summary>
    public GameObject[] elementList;    
    public GameObject CurElement;
    public SkinInfoVO CurSkinInfoVO;
    
    /// <summary>
    /// Slot being rendered, shared by ShowNextAvatar and DrawAvatarSucc across the asynchronous
    /// draw callbacks.
    /// </summary>
    private int index;
    private bool create = true;
    private List<SkinInfoVO> skinInfoVOList;
    private int skinCount;
    
    /// <summary>
    /// Placeholder image shown on a slot after its character is deleted.
    /// </summary>
    private Texture defaultTexture;
    
    /// <summary>
    /// Holds "create", "delete" or "change" depending on which button opened the alert.
    /// </summary>
    private string alertOption;
    private CharacterElement CreateOrDeleteItem;
    
    private List<EventDelegate> onSubmit = new List<EventDelegate>();
    private GameObject nameTFvalue;
    
    public void Init(){
    
        UIEventListener.Get(backBtn).onClick += onBackBtn;
        UIEventListener.Get(saveBtn).onClick += onSaveBtn;
        
        foreach (GameObject go in elementList)
        {
            UIEventListener.Get(go).onClick += OnElementClick;
            
            CharacterElement element = go.GetComponent<CharacterElement>();
            // Reassigned on every iteration, so the last slot's texture becomes the default.
            defaultTexture = element.avatarTexture.GetComponent<UITexture>().mainTexture;
            
            UIEventListener.Get(element.create_btn).onClick += OnCharcterCreateBtn;
            UIEventListener.Get(element.edit_btn).onClick += OnCharcterEditBtn;
            UIEventListener.Get(element.delete_btn).onClick += OnCharcterDeleteBtn;
            UIEventListener.Get(element.nameTf).onClick += onNameTFClick;
            // EventDelegate.Set replaces the field's existing submit delegates rather than adding
            // one.
            EventDelegate.Set(element.nameTf.GetComponent<UIInput>().onSubmit,OnNameTFSubmit);            
        }
        
        dispatcher.Dispatch(INIT);        
    }
    
    /// <summary>
    /// Re-requests data each time the panel is re-enabled; while dispatcher is still null this is
    /// skipped and Init sends the first INIT.
    /// </summary>
    void OnEnable(){
        if (dispatcher != null)
        {
            dispatcher.Dispatch(INIT);
        }
    }
    
    private void OnElementClick(GameObject go)
    {
        setCurElement(go);
    }
    /// <summary>
    /// Empty slots and slots marked "-1" cannot be selected. Clicking the selected slot only forces
    /// its toggle back on; otherwise every toggle is cleared before the new one is set.
    /// </summary>
    private void setCurElement(GameObject go)
    {
        SkinInfoVO info = go.GetComponent<CharacterElement>().skinInfoVO;
        if (info == null || info.current == "-1") {
            return;
        }
        if (CurElement == go)
        {
            CurElement.GetComponent<UIToggle>().Set(true);
            return;
        }
        
        foreach (GameObject element in elementList)
        {
            element.GetComponent<UIToggle>().Set(false);
        }
        CurElement = go;
        CurSkinInfoVO = info;
        
        // 设置为当前    
        CurElement.GetComponent<UIToggle>().Set(true);
    }
    
    /// <summary>
    /// The loading indicator shown here is stopped once index reaches the end of skinInfoVOList.
    /// </summary>
    public void ShowSkinList(List<SkinInfoVO> list)
    {
        
        
        create = true;
         
        Common.plugin.ShowLoading();
        StartCoroutine(IShowSkinList(list));
        
        
    }
   
   
    
    /// <summary>
    /// The list needs at least four entries, and null entries are empty slots. Example: [A with
    /// current "1", null, B, null] gives skinCount 2, selects slot 0 and starts rendering at index
    /// 0.
    /// </summary>
    IEnumerator IShowSkinList(List<SkinInfoVO> list)
    {
        // 等人物列表动画结束
        yield return new WaitForSeconds(1f);

        index = 0;
        skinCount = 0;
        
        Common.action.giveMainAvatarLive(false);
        if (skinInfoVOList == null) {
            skinInfoVOList = new List<SkinInfoVO>();
        }
        skinInfoVOList.Clear();
        
        for (int i = 0;i < 4; i++)
        {
            CharacterElement item = elementList[i].GetComponent<CharacterElement>();
            
            item.createSwitch = create;
            item.setVO(list[i]);
            if (list[i] != null)
            {
                skinCount++;
                if (list[i].current == "1") {
                    setCurElement(elementList[i]);
                }
            }
            skinInfoVOList.Add(list[i]);
        }
        
        ShowNextAvatar();
        Debug.Log("skincount:" + skinCount);
        
    }
     
    private void OnCharcterCreateBtn(GameObject go) {
        // The CharacterElement is found through the button's parent and kept for getAlertSucc.
        CreateOrDeleteItem = go.transform.parent.GetComponentInChildren<CharacterElement>();
        
        Debug.Log("-OnCharcterCreateBtn-");
        alertOption = "create";
        Common.plugin.ShowAlertButton(this, "确定创建人物库新角色吗?", "确定", "取消");

    }   
    private void OnCharcterEditBtn(GameObject go) {
        Debug.Log("-OnCharcterEditBtn-");
        CharacterElement item = go.transform.parent.GetComponentInChildren<CharacterElement>();
        dispatcher.Dispatch(EDIT, item.skinInfoVO);
    }
    private void OnCharcterDeleteBtn(GameObject go) {
        Debug.Log("-OnCharcterDeleteBtn-");
        CreateOrDeleteItem = go.transform.parent.GetComponentInChildren<CharacterElement>();
        // The clicked slot must already hold a SkinInfoVO.
        if (CreateOrDeleteItem.skinInfoVO.current == "1") {
            // 当前角色不允许删除 
            Common.plugin.ShowAlertMsg("请勿删除当前默认角色", "我知道了", 0f);
            return;
        }
        
        alertOption = "delete";
        Common.plugin.ShowAlertButton(this, "删除此角色?", "删除", "取消");
        
    }
    
    /**
     * 弹出alert框成功触发
     */
    public void getAlertSucc() {
        Debug.Log("-getAlertSucc-");
        if (alertOption == "create") {
            dispatcher.Dispatch(CREATE, CreateOrDeleteItem.skinInfoVO);
        } else if (alertOption == "delete") {
            // The slot is marked "-1" before dispatching, then refreshed and given the placeholder
            // texture.
            CreateOrDeleteItem.skinInfoVO.current = "-1";
            dispatcher.Dispatch(DELETE, CreateOrDeleteItem.skinInfoVO);
            CreateOrDeleteItem.setVO(CreateOrDeleteItem.skinInfoVO);
            CreateOrDeleteItem.ShowTexture(defaultTexture);
            // 删掉的是选中的角色: 选回默认角色
            if (CurElement == CreateOrDeleteItem.gameObject) {
                foreach (GameObject go in elementList) {
                    SkinInfoVO info = go.GetComponent<CharacterElement>().skinInfoVO;
                    if (info != null && info.current == "1") {
                        setCurElement(go);
                    }
                }
            }
        } else if (alertOption == "change") {
            // CURRENT has no payload; the chosen character is exposed through the public
            // CurSkinInfoVO.
            dispatcher.Dispatch(CURRENT);
        }
    }
    
    private void onNameTFClick(GameObject go)
    {
        // Remembers which name field was clicked so that OnNameTFSubmit reads the matching slot.
        nameTFvalue = go;
        if (EventDelegate.IsValid(onSubmit))
        {
            EventDelegate.Execute(onSubmit);
        }
    }
    
    private void OnNameTFSubmit()
    {  
        SkinInfoVO skin = new SkinInfoVO();
        // The slot's own VO is what gets edited and dispatched, so the new nick is also stored on
        // the slot.
        skin = nameTFvalue.transform.parent.GetComponent<CharacterElement>().skinInfoVO;
        skin.nick = nameTFvalue.transform.GetComponent<UIInput>().value;
        dispatcher.Dispatch(SUBMIT,skin);
    }
    
        
    /// <summary>
    /// Skipped slots recurse synchronously, while drawn slots continue in DrawAvatarSucc. Example
    /// with slots 1 and 3 empty: draw 0, callback, skip 1, draw 2, callback, skip 3, index 4 equals
    /// Count and loading stops.
    /// </summary>
    private void ShowNextAvatar()
    {
        elementList[index].GetComponent<CharacterElement>().skinInfoVO = skinInfoVOList[index];
        // 空位和删掉的角色都跳过, 直到列表末尾
        if (skinInfoVOList[index] == null || skinInfoVOList[index].current == "-1")
        {
            index ++;
            if (index < skinInfoVOList.Count) {
                ShowNextAvatar();
            }
            if (index == skinInfoVOList.Count) {
                
                Common.plugin.StopLoading();
            }
        }
        else
        {
            Common.avatar.showAvatar(skinInfoVOList[index]);
            
            // Looks up the action for type "0000" using the main avatar's sex and plays it before
            // the capture.
            ActionConfigVO vo = Common.action.getActionConfigVOBySexAndType(Common.avatar.mainSkinInfoVO.sex,"0000", false);
            Common.avatar.avatar.PlayAction(vo);
            
            Common.avatar.DrawAvatarByCharacterView(this);
            
        }
    }
    
    
    /// <summary>
    /// Callback from DrawAvatarByCharacterView; if the panel is inactive it returns without storing
    /// the texture or advancing index.
    /// </summary>
    public void DrawAvatarSucc(Texture2D tex)
    {
        if(!this.gameObject.activeSelf)return;
        elementList[index].GetComponent<CharacterElement>().ShowTexture(tex);
        
        index ++;
        if (index < skinInfoVOList.Count)
        {
            ShowNextAvatar();
        }
        if (index == skinInfoVOList.Count)
        {
            Common.plugin.StopLoading();
        }
    }
    
    private void onBackBtn(GameObject go)
    {	
        // Navigates back first, then notifies listeners with BACK.
        Common.ui.navigationBack();
		dispatcher.Dispatch(BACK);
	}
    private void onSaveBtn(GameObject go)
    {	
        // If the selection is already the default, only a message is shown; otherwise a
        // confirmation is raised as "change".
        if (CurSkinInfoVO.current == "1") {
            Common.plugin.ShowAlertMsg("已经是默认角色了","我知道了", 0f);
            return;
        }
        
        alertOption = "change";
        Common.plugin.ShowAlertButton(this, "更换您的默认角色", "确定", "取消");
	}   
}
