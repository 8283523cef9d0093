/*
 * Lists the user and their friends as selectable avatars and hands the chosen texture to
 * choiceDelegate. Init dispatches INIT so another component can supply data through
 * ShowSelfAndFriend, and ADD_FRIEND is dispatched for the add-friend button. Each click calls the
 * delegate, if set, then navigates back.
 */
using UnityEngine;
using System.Collections;
using strange.extensions.mediation.impl;
using System.Collections.Generic;

public class AvatarChoiceView : EventView {

    public const string ADD_FRIEND = "ADD_FRIEND";
    public const string INIT = "INIT";

    public GameObject backBtn;
    public GameObject addFriendBtn;
    public GameObject scrollView;
    public GameObject table;

    /// <summary>
    /// Holds every element created by ShowSelfAndFriend so the next call can destroy them; it is
    /// null until Init runs.
    /// </summary>
    private ArrayList elementItemGOList;

    /// <summary>
    /// Receives the chosen avatar; if null, a click only navigates back.
    /// </summary>
    public IAvatarChoiceDelegate choiceDelegate;

    public FriendInfoVO curFriend;

    public void Init(){
        UIEventListener.Get(backBtn).onClick += this.OnBackBtn;
        UIEventListener.Get(addFriendBtn).onClick += this.OnAddFriendBtn;

        // The list is created before INIT is dispatched, so a listener that calls
        // ShowSelfAndFriend right away finds it ready.
        this.elementItemGOList = new ArrayList();
        dispatcher.Dispatch(AvatarChoiceView.INIT);
        
    }

    void OnBackBtn(GameObject go){
        Common.ui.navigationBack();
    }

    void OnAddFriendBtn(GameObject go){
        dispatcher.Dispatch(AvatarChoiceView.ADD_FRIEND);
    }

    /// <summary>
    /// Rebuilds the whole list on each call: old elements are destroyed, then the user's own
    /// element comes first, followed by friends grouped in the order "star", "phone", "qq",
    /// "weibo". Missing keys are skipped, so a dictionary with only "qq" yields the self element
    /// plus the qq friends.
    /// </summary>
    public void ShowSelfAndFriend(Dictionary<string,ArrayList> friendDic,UserInfoVO user,SkinInfoVO skin){
        foreach(GameObject go in this.elementItemGOList){
            NGUITools.Destroy(go);
        }

        this.elementItemGOList.Clear();

        GameObject prefab = Resources.Load("UI/AvatarChoice/AvatarChoiceElement") as GameObject;
        GameObject itemGO = NGUITools.AddChild(this.table,prefab);

        UIEventListener.Get(itemGO).onClick += this.OnItemClick;

        AvatarChoiceElement element = itemGO.GetComponent<AvatarChoiceElement>();
        element.initSelf(user,skin);
        this.elementItemGOList.Add(itemGO);


        if(friendDic.ContainsKey("star")){
            ArrayList list = friendDic["star"];
            foreach(FriendInfoVO vo in list){
                itemGO = NGUITools.AddChild(this.table,prefab);
                UIEventListener.Get(itemGO).onClick += this.OnItemClick;
                element = itemGO.GetComponent<AvatarChoiceElement>();
                element.init(vo);
                this.elementItemGOList.Add(itemGO);
            }
        }

        if(friendDic.ContainsKey("phone")){
            ArrayList list = friendDic["phone"];
            foreach(FriendInfoVO vo in list){
                itemGO = NGUITools.AddChild(this.table,prefab);
                UIEventListener.Get(itemGO).onClick += this.OnItemClick;
                element = itemGO.GetComponent<AvatarChoiceElement>();
                element.init(vo);
                this.elementItemGOList.Add(itemGO);
            }
        }

        if(friendDic.ContainsKey("qq")){
            ArrayList list = friendDic["qq"];
            foreach(FriendInfoVO vo in list){
                itemGO = NGUITools.AddChild(this.table,prefab);
                UIEventListener.Get(itemGO).onClick += this.OnItemClick;
                element = itemGO.GetComponent<AvatarChoiceElement>();
                element.init(vo);
                this.elementItemGOList.Add(itemGO);
            }
        }

        if(friendDic.ContainsKey("weibo")){
            ArrayList list = friendDic["weibo"];
            foreach(FriendInfoVO vo in list){
                itemGO = NGUITools.AddChild(this.table,prefab);
                UIEventListener.Get(itemGO).onClick += this.OnItemClick;
                element = itemGO.GetComponent<AvatarChoiceElement>();
                element.init(vo);
                this.elementItemGOList.Add(itemGO);
            }
        }


        // Lays out the new children after all groups have been added.
        this.table.GetComponent<UITable>().Reposition();
    }

    /// <summary>
    /// isSelf picks the delegate method; both pass the texture shown on the clicked element, and
    /// the friend method also gets its FriendInfoVO.
    /// </summary>
    void OnItemClick(GameObject go){
        AvatarChoiceElement element = go.GetComponent<AvatarChoiceElement>();
        if(element.isSelf){
            if(this.choiceDelegate != null){
                this.choiceDelegate.ChoiceAvatarSelf(element.texture.GetComponent<UITexture>().mainTexture);
            }
        }else{
            if(this.choiceDelegate != null){
                this.choiceDelegate.ChoiceAvatarFriend(element.vo,element.texture.GetComponent<UITexture>().mainTexture);
            }
        }
        Common.ui.navigationBack();
    }
}
