/*
 * Shows a scrollable friend list split into star, myskin and phone groups, and builds its rows
 * lazily. initFriend and the search filter swap in new lists and clear the table. Update then adds
 * one FriendItem per frame while the last row ends less than one row below the visible area, and
 * removes the last row once it sits more than a row below it. A group's header is created just
 * before that group's first row. Row buttons dispatch ZHAOHUAN, HUDONG or NIEREN with the row's
 * FriendInfoVO, and INIT is dispatched on init and on each later enable to ask for data.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using strange.extensions.mediation.impl;


public class FriendListPanelView : EventView
{
    public const string INIT = "INIT";
    public const string BACK = "BACK";
    public const string ZHAOHUAN = "ZHAOHUAN";
    public const string HUDONG = "HUDONG";
    public const string NIEREN = "NIEREN";

    public GameObject backBtn;
    public GameObject addFriendBtn;
    public GameObject searchInput;
    public GameObject friendTable;
    public GameObject scrollView;

    /// <summary>
    /// Full, unfiltered lists keyed by "star", "myskin" and "phone". OnSearchSubmit filters from
    /// this dictionary, and an empty query shows it again.
    /// </summary>
    public Dictionary<string,ArrayList> searchFriendlist;

    /// <summary>
    /// Row objects in display order. The count doubles as the global index of the next row that
    /// addNextItem creates, so rows are only added or removed at the end.
    /// </summary>
    private ArrayList elementItemGOList;
    private ArrayList groupGOList;

    /// <summary>
    /// The lists currently shown, taken by reference from the dictionary given to initFriend. Rows
    /// are numbered star first, then myskin, then phone.
    /// </summary>
    private ArrayList starList;
    private ArrayList myskinList;
    private ArrayList phoneList;

    /// <summary>
    /// Height of the clipping panel, read once in init and used as the visible window in Update.
    /// </summary>
    private float scrollViewHeight;
    /// <summary>
    /// Starts at 94 but is overwritten each frame with the last row's widget height.
    /// </summary>
    private float itemHeight = 94;
    private float scrollOffset;

    /// <summary>
    /// Group headers stay null until their first row is built. clearTable destroys and nulls them
    /// so the headers are recreated on the next build.
    /// </summary>
    private GameObject starGroup;
    private GameObject phoneGroup;
    private GameObject myskinGroup;
	private List<EventDelegate> onChange = new List<EventDelegate>();

    /// <summary>
    /// Set by OnFriendItemZHBtn together with CurFriendInfoVO, which holds that row's data.
    /// </summary>
    public bool startZhaoHuan;

    public FriendInfoVO CurFriendInfoVO;

    internal void init()
    {
        UIEventListener.Get(this.backBtn).onClick += this.onBackBtnClick;
        UIEventListener.Get(this.addFriendBtn).onClick += this.onAddFriendClick;

        UIEventListener.Get(this.searchInput).onClick += this.OnSearchClick;
		// Filtering runs on every text change of the input, not only on submit.
		EventDelegate.Set(this.searchInput.GetComponent<UIInput>().onChange, this.OnSearchSubmit);

        elementItemGOList = new ArrayList();
        groupGOList = new ArrayList();

        // Read before any rows exist, so later resizes of the panel are not picked up.
        this.scrollViewHeight = scrollView.GetComponent<UIPanel>().height;

        dispatcher.Dispatch(INIT);

        starList = new ArrayList();
        myskinList = new ArrayList();
        phoneList = new ArrayList();

        this.searchFriendlist = new Dictionary<string, ArrayList>();
    }

    void OnEnable()
    {
        // An enable before dispatcher is set skips the reset. After that, each re-show clears the
        // search text and the rows and requests data again with INIT.
        if (dispatcher != null)
        {
            this.searchInput.transform.GetComponent<UIInput>().value = string.Empty;

            this.clearTable();
            dispatcher.Dispatch(INIT);     
        }
    }

    void OnSearchClick(GameObject go)
    {
        // Runs the delegates held in onChange only when at least one of them is valid.
        if (EventDelegate.IsValid(this.onChange))
        {
            EventDelegate.Execute(this.onChange);
        }
    }

    void OnSearchSubmit()
    {
        string str = this.searchInput.transform.GetComponent<UIInput>().value;
        // An empty box or the literal 搜索 restores the unfiltered lists.
        if (str == string.Empty || str == "搜索")
        {
            this.initFriend(searchFriendlist);
            return;
        }
        // Builds a dictionary with the same keys, where each list keeps only friends whose name
        // contains the text as a case-sensitive substring: "an" keeps "Fang" but drops "Li". Every
        // key is present, so initFriend replaces all three lists even when some of them filter to
        // empty.
        Dictionary<string, ArrayList> dic = new Dictionary<string, ArrayList>();
        dic.Clear();
        foreach (string key in searchFriendlist.Keys)
        {
            ArrayList arraylist = new ArrayList();
            foreach (FriendInfoVO vo in searchFriendlist[key])
            {
                if (vo.name.Contains(str))
                {
                    arraylist.Add(vo);
                }
            }
            dic.Add(key, arraylist);
        }
        this.initFriend(dic);
    }

    void onBackBtnClick(GameObject go)
    {
        // BACK reaches listeners before navigation pops this panel.
        dispatcher.Dispatch(BACK);
        Common.ui.navigationBack();
    }

    void onAddFriendClick(GameObject go)
    {
        Common.ui.navigationPush("UI/Friend/FriendAddPanel");
    }

    /// <summary>
    /// Destroys all rows and the three headers and empties the tracking, so Update rebuilds from
    /// index zero.
    /// </summary>
    void clearTable ( )
    {
        foreach (GameObject element in elementItemGOList)
        {
            NGUITools.Destroy(element);
        }

        foreach (GameObject group in groupGOList)
        {
            NGUITools.Destroy(group);
        }

        elementItemGOList.Clear();
        groupGOList.Clear();

        if (starGroup != null)
        {
            Destroy(starGroup);
            starGroup = null;
        }

        if (myskinGroup != null)
        {
            Destroy(myskinGroup);
            myskinGroup = null;
        }

        if (phoneGroup != null)
        {
            Destroy(phoneGroup);
            phoneGroup = null;
        }
    }

    /// <summary>
    /// Only replaces the lists whose keys are present; a missing key keeps the previous list. No
    /// rows are built here: after the clear, Update sees an empty row list and starts adding from
    /// the first entry.
    /// </summary>
    public void initFriend (Dictionary<string, ArrayList> friendlist)
    {
        this.clearTable();

        if (friendlist.ContainsKey("star"))
        {
            starList = friendlist["star"];
        }
        if (friendlist.ContainsKey("myskin"))
        {
            myskinList = friendlist["myskin"];
        }
        if (friendlist.ContainsKey("phone"))
        {
            phoneList = friendlist["phone"];
        }
        if (friendlist.ContainsKey("qq"))
        {
        }
        if (friendlist.ContainsKey("weibo"))
        {
        }
        // After clearing, repositions the table and scrolls back to the top.
        friendTable.GetComponent<UITable>().Reposition();
        scrollView.GetComponent<UIScrollView>().ResetPosition();
    }

    void Update()
    {
        // With nothing to show, all layout work is skipped.
        if ( this.starList.Count == 0 && this.phoneList.Count ==0 && this.myskinList.Count == 0 )
        {
            return;
        }

        // clipOffset.y goes negative as the list scrolls down, so -scrollOffset is the distance
        // scrolled from the top.
        scrollOffset = scrollView.GetComponent<UIPanel>().clipOffset.y;

        if (elementItemGOList.Count == 0)
        {
            Debug.Log ( "addNextItem" );
            addNextItem();
            friendTable.GetComponent<UITable>().Reposition();
        }
        else
        {
            GameObject lastElement = elementItemGOList[elementItemGOList.Count - 1] as GameObject;
            itemHeight = lastElement.GetComponent<UIWidget>().height;

            // Distance downward from the table top to the middle of the last row. A row at y =
            // -282 with height 94 gives 282 - 47 = 235.
            float tempLastPosition = -(lastElement.transform.localPosition.y + itemHeight/2 );

            // Adds one row per frame while the last row ends above the window bottom plus one row.
            // With scrollOffset 0 and a 600-high view, 235 + 94 < 694, so a row is added.
            if (tempLastPosition + itemHeight < -scrollOffset + scrollViewHeight + itemHeight)
            {
                Debug.Log ( "addNextItem" );
                addNextItem();
                friendTable.GetComponent<UITable>().Reposition();
            }

            // Trims the last row once it lies more than one row below the visible window, always
            // keeping at least one row.
            if (tempLastPosition > -scrollOffset + scrollViewHeight + itemHeight && elementItemGOList.Count > 1 )
            {
                Debug.Log("removeLastItem");
                removeLastItem();
            }

            GameObject firstElement = elementItemGOList[0] as GameObject;
            float tempFirstPosition = -(firstElement.transform.localPosition.y + itemHeight / 2);
            if (tempFirstPosition > -scrollOffset)
            {
            }

            if (tempFirstPosition + itemHeight < -scrollOffset)
            {
            }

            // A header lying more than a row below the visible window is destroyed.
            if (phoneGroup != null)
            {
                float phoneOffset = -(phoneGroup.transform.localPosition.y + itemHeight / 2);
                if (phoneOffset > -scrollOffset + scrollViewHeight + itemHeight)
                {
                    Destroy(phoneGroup);
                }
            }

            if (myskinGroup != null)
            {
                float myskinOffset = -(myskinGroup.transform.localPosition.y + itemHeight / 2);
                if (myskinOffset > -scrollOffset + scrollViewHeight + itemHeight)
                {
                    Destroy(myskinGroup);
                }
            }
        }
    }

    /// <summary>
    /// Removes only the final row, which keeps the list indices aligned with the global row
    /// numbering.
    /// </summary>
    void removeLastItem()
    {
        if (elementItemGOList.Count == 0) return;
        int lastIndex = elementItemGOList.Count - 1;
        GameObject element = elementItemGOList[lastIndex] as GameObject;
        elementItemGOList.RemoveAt(elementItemGOList.Count-1);
        Destroy(element);
    }

    void addNextItem ()
    {
        // Maps the global row index onto one list. With 3 star, 2 myskin and 4 phone friends,
        // index 4 is myskin[1] and index 6 is phone[1]. Returns without adding once every friend
        // has a row.
        int nextIndex = elementItemGOList.Count;
        if ( nextIndex >= starList.Count + phoneList.Count + myskinList.Count )
        {
            return;
        }

        FriendInfoVO vo = null;
        if ( nextIndex < starList.Count )
        {
            vo = starList[nextIndex] as FriendInfoVO;
            // The header is added just before its group's first row, so it comes before that row
            // in the table.
            if (nextIndex == 0 && starGroup == null)
            {
                showGroup("明星好友",starList);
            }
        }
        else if ( nextIndex >=starList.Count && nextIndex < starList.Count + myskinList.Count )
        {
            // A hidden myskin group stops new rows here, which also holds back the phone rows that
            // follow it.
            if (myskinGroup != null )
            {
                if (myskinGroup.GetComponent<FriendItemGroup>().isHide )
                {
                    return;
                }
            }

            nextIndex -= starList.Count;
            vo = myskinList[nextIndex] as FriendInfoVO;
            if (nextIndex == 0 && myskinGroup == null)
            {
                showGroup("我的人物库", myskinList);                
            } 
        }
        else if ( nextIndex >= starList.Count + myskinList.Count && nextIndex < starList.Count + myskinList.Count + phoneList.Count )
        {
            // A hidden phone group stops new rows here.
            if (phoneGroup != null)
            {
                if (phoneGroup.GetComponent<FriendItemGroup>().isHide)
                {
                    return;
                }
            }

            nextIndex = nextIndex - starList.Count - myskinList.Count;
            vo = phoneList[nextIndex] as FriendInfoVO;
            if (nextIndex == 0 && phoneGroup == null)
            {
                showGroup("手机好友",phoneList);
            }               
        }

        // Each row is instantiated from the FriendItem prefab under friendTable, and its three
        // buttons are wired to dispatch with the row's data.
        GameObject tempItemGo = Resources.Load("UI/Friend/FriendItem") as GameObject;
        GameObject itemGo = NGUITools.AddChild(friendTable, tempItemGo);

        elementItemGOList.Add(itemGo);

        FriendItem itemView = itemGo.GetComponent<FriendItem>();

        UIEventListener.Get(itemView.zh_btn).onClick += OnFriendItemZHBtn;
        UIEventListener.Get(itemView.hd_btn).onClick += OnFriendItemHDBtn;
        UIEventListener.Get(itemView.nieren_btn).onClick += OnFriendItemCreateBtn;

        itemView.setVO(vo);
    }

    /// <summary>
    /// Instantiates a header under friendTable and stores it in the field matching its title, so
    /// these title strings must match the ones addNextItem passes.
    /// </summary>
    private void showGroup(string name,ArrayList list = null)
    {
        GameObject tempItemGo = Resources.Load("UI/Friend/FriendItemGroup") as GameObject;
        GameObject itemGo = NGUITools.AddChild(friendTable, tempItemGo);

        FriendItemGroup itemView = itemGo.GetComponent<FriendItemGroup>();
        itemView.init(name,list);

        UIEventListener.Get(itemView.title).onClick += OnGroupTitleClick;

        switch (name)
        {
            case "明星好友":
                starGroup = itemGo;
                break;
            case "我的人物库":
                myskinGroup = itemGo;
                break;
            case "手机好友":
                phoneGroup = itemGo;
                break;
        }
    }

    private void OnGroupTitleClick(GameObject go)
    {
    }

    /// <summary>
    /// After the frame ends, removes rows from the end down to and including index 0. It then waits
    /// a second before updating the scroll position.
    /// </summary>
    IEnumerator IClearStarList()
    {
        yield return new WaitForEndOfFrame();
        int index = 9999;
        while (index > 0)
        {
            index = elementItemGOList.Count - 1;
            GameObject element = elementItemGOList[index] as GameObject;
            elementItemGOList.RemoveAt(index);
            Destroy(element);
        }
        yield return new WaitForSeconds(1);
        scrollView.GetComponent<UIScrollView>().UpdatePosition();
    }
    /// <summary>
    /// Works like IClearStarList but stops after removing the row at index starList.Count. With 3
    /// star rows and 8 rows in total, it removes indices 7 to 3 and keeps 3 rows.
    /// </summary>
    IEnumerator IClearPhoneList()
    {
        yield return new WaitForEndOfFrame();
        int index = 9999;
        while (index > starList.Count)
        {
            index = elementItemGOList.Count - 1;
            GameObject element = elementItemGOList[index] as GameObject;
            elementItemGOList.RemoveAt(index);
            Destroy(element);
        }
        yield return new WaitForSeconds(1);
        scrollView.GetComponent<UIScrollView>().UpdatePosition();
    }

    void OnFriendItemPanelChange()
    {
        // Asks the table to reposition on its next update instead of immediately.
        friendTable.GetComponent<UITable>().repositionNow = true;
    }

    public void OnFriendItemZHBtn(GameObject go)
    {
        // The button sits inside a FriendItem whose vo was set by setVO when the row was built.
        FriendInfoVO vo = go.GetComponentInParent<FriendItem>().vo;
        this.CurFriendInfoVO = vo;
        this.startZhaoHuan = true;
        dispatcher.Dispatch(ZHAOHUAN, vo);
    }

    void OnFriendItemHDBtn(GameObject go)
    {
        FriendInfoVO vo = go.GetComponentInParent<FriendItem>().vo;
        dispatcher.Dispatch(HUDONG, vo);
    }

    void OnFriendItemCreateBtn(GameObject go)
    {
        FriendInfoVO vo = go.GetComponentInParent<FriendItem>().vo;
        dispatcher.Dispatch(NIEREN, vo);
    }
}
