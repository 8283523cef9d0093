/*
 * Scrolling list of animation entries built lazily from Common.config.AnimationInfoConfig. Init
 * wires the buttons and fills voList through showContent; from then on, Update compares the last
 * created item with the panel's clip offset and adds or destroys one item per frame, always at the
 * end of elementGOList. Clicking an item stores its entry in curAnimationInfoVO and dispatches
 * ELEMENT; the back button removes the animation factory, navigates back and dispatches BACK.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using strange.extensions.mediation.impl;
using strange.extensions.dispatcher.eventdispatcher.api;

public class AnimationView : EventView {
	
	public const string BACK = "BACK";	
	public const string ELEMENT = "ELEMENT";	
	
    public GameObject BackBtn; 
    public GameObject cleanBtn; 
    public GameObject ScrollView;
    public GameObject Table;
    
    private ArrayList voList;
    private ArrayList elementGOList;
    private float scrollViewHeight;
    private float scrollOffset;
    
    public AnimationInfoVO curAnimationInfoVO;
    
    /// <summary>
    /// Vertical spacing between items; positions are offset by half of it (189).
    /// </summary>
    private float itemHeight = 378;

    
    public void Init(){
        UIEventListener.Get(BackBtn).onClick += OnBackBtn;
        cleanBtn.SetActive(false);
        UIEventListener.Get(cleanBtn).onClick += OnCleanBtn;
        
        showContent();
    }
    
    private void OnCleanBtn(GameObject go)
    {
        Common.shot.clear();
    }
    
    private void showContent() {
        
        Dictionary<string,AnimationInfoVO> dict = Common.config.AnimationInfoConfig;
        voList = new ArrayList();
        foreach(KeyValuePair<string, AnimationInfoVO> kv in dict) {
            // Entries whose objectionable flag is "1" are skipped unless
            // Common.app.presentObjectionable is set.
            if (!Common.app.presentObjectionable && kv.Value.objectionable == "1")
            {
                continue;   
            }
            voList.Add(kv.Value);
        }
        
        elementGOList = new ArrayList();
                
        scrollViewHeight = ScrollView.GetComponent<UIPanel>().height;
    }
    
    
    void Update() {
        
        // voList is empty when every configured entry was filtered out; nothing is built then.
        if (voList.Count == 0) {
            return;
        }
        
        scrollOffset = ScrollView.GetComponent<UIPanel>().clipOffset.y;
        
        // 列表是空的
        if (elementGOList.Count == 0)
        {
            Debug.Log("addNextItem");
            addNextItem();
        }
        else
        {
            
            // 底部
            GameObject lastGo = elementGOList[elementGOList.Count - 1] as GameObject;
            // lastCurY works out to (index - 1) * 378 for the item at index, e.g. -378 for index 0
            // and 756 for index 3.
            float lastCurY = -(lastGo.transform.localPosition.y + 189);
            
            // Equivalent to lastCurY < -scrollOffset + scrollViewHeight. With a 1000-high panel at
            // offset 0, an item is added while the last one's lastCurY is below 1000, so indexes 0
            // to 4 get built, one per frame.
            if (lastCurY + itemHeight < - scrollOffset + scrollViewHeight + itemHeight)
            {
                Debug.Log("addNextItem");
                addNextItem();
            }
            
            
            
            // Removal needs the last item a full itemHeight past the add threshold, so after a
            // removal the new last item does not meet the add condition and the list does not flip
            // between adding and removing.
            if (lastCurY > -scrollOffset + scrollViewHeight + itemHeight)
            {
                Debug.Log("removeLastItem");
                removeLastItem();
            }
        }
        
    }
    
    void removeLastItem()
    {
        if (elementGOList.Count == 0)
        {
            return;   
        }
        GameObject go = elementGOList[elementGOList.Count - 1] as GameObject;
        elementGOList.RemoveAt(elementGOList.Count - 1);
        Destroy(go);
    }
    
    void addNextItem()
    {
        int lastIndex = elementGOList.Count;
        // Stops once every entry in voList has an item; since items are only added and removed at
        // the end, index Count is always the next entry.
        if (lastIndex > voList.Count - 1)
        {
            return;   
        }
        GameObject loadRes = Resources.Load<GameObject>("UI/Animation/AnimationElement");
        GameObject element = NGUITools.AddChild(Table, loadRes);
        
        // 改变坐标
        Vector3 pos = new Vector3(0, -(lastIndex * itemHeight - 189), 0);
        element.transform.localPosition = pos;
        element.GetComponent<AnimationElement>().SetAnimationInfoVO(voList[lastIndex] as AnimationInfoVO);
        
        UIEventListener.Get(element).onClick += OnElementClick;
        elementGOList.Add(element);
        
        Table.GetComponent<UITable>().Reposition();
        Common.animation.startQueue();
    }
    
    public void OnElementClick(GameObject go){
        
        curAnimationInfoVO = go.GetComponent<AnimationElement>().animationInfoVO;
		dispatcher.Dispatch(ELEMENT);    
        
        
    }    
    private void OnBackBtn(GameObject go)
    {
        Common.animation.RemoveAnimationFactory();
	    Common.ui.navigationBack();
		dispatcher.Dispatch(BACK);       
    }
}
