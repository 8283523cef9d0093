/*
 * Runs the add-friend panel as a StrangeIoC view: it wires the NGUI buttons, shows one add button
 * per tab and sends panel events through the injected dispatcher. The phone contacts come from
 * Common.plugin.contactList, a comma-separated list of "name:phone" entries. Loading goes
 * getContacts, then getPhoneList, which dispatches GETPHONELIST; the result arrives in
 * getPhoneListSucc, which fills phoneList and sets phoneUpdate. Update then creates FriendItem
 * rows one per frame while the scroll view has room, and curFriendList and lastIndex track the
 * rows that exist.
 */
using System;
using strange.extensions.dispatcher.eventdispatcher.api;
using strange.extensions.mediation.impl;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class FriendAddPanelView : View
{
	/// <summary>
	/// Event keys sent through dispatcher; ADDPHONE carries the chosen PhoneConfigVO as its
	/// payload.
	/// </summary>
	public const string INIT = "INIT";
	public const string ADDPHONE = "ADDPHONE";
	public const string ADDQQ="ADDQQ";
	public const string GETPHONELIST="GETPHONELIST";

    

	[Inject]
	public IEventDispatcher dispatcher {get;set;}
    
	public GameObject backBtn;

	public GameObject phoneBtn,QQBtn,weiboBtn;

	public GameObject searchInput;

	public GameObject addphoneBtn,addQQBtn,addweiboBtn;

	public GameObject friendTable;

	public GameObject ScrollView;

	private ArrayList curFriendList;

	private ArrayList phoneList;


	/// <summary>
	/// Set by getContacts; once true, tapping the phone tab reloads the list instead of only
	/// showing its add button.
	/// </summary>
	public bool phoneClicked;

	/// <summary>
	/// Gates Update; it is false while a server reply is pending and true after getPhoneListSucc
	/// has filled phoneList.
	/// </summary>
	public bool phoneUpdate;

	private float scrollViewHeight;

	private float itemHeight=94f;

	private float itemsEachView = 10f;

	private int firstIndex;

	private int lastIndex;

	public string phoneNumber;//给服务器的返回的电话号码列表

	private List<EventDelegate> onChange = new List<EventDelegate>();

	internal void init()
	{
        UIEventListener.Get(backBtn).onClick += onBackBtnClick;
        UIEventListener.Get(phoneBtn).onClick += onPhoneBtnClick;
		UIEventListener.Get(QQBtn).onClick += onQQBtnClick;
		UIEventListener.Get(weiboBtn).onClick += onWeiboBtnClick;
        UIEventListener.Get(addphoneBtn).onClick += onAddPhoneBtnClick;
        UIEventListener.Get(addQQBtn).onClick += onAddQQBtnClick;
        UIEventListener.Get(addweiboBtn).onClick += onAddWeiboBtnClick;
		UIEventListener.Get(searchInput).onClick += OnSearchClick;

		EventDelegate.Set(this.searchInput.GetComponent<UIInput>().onChange, OnSearchSubmit);

		// Everything is hidden and then addphoneBtn alone is shown, so the phone tab is the
		// default view.
		setActive();
		
        addphoneBtn.SetActive(true);
		// curFriendList must exist before getContacts or Update read it.
		curFriendList = new ArrayList();

		dispatcher.Dispatch(INIT);
		
	}

	private void OnSearchClick(GameObject go)
	{
		if(EventDelegate.IsValid(onChange))
		{
			EventDelegate.Execute(onChange);
		}
	}

	private void OnSearchSubmit()
	{
		String key = this.searchInput.transform.GetComponent<UIInput>().value;
		// Empty text or the placeholder text counts as no query and reloads the full list from the
		// server.
		if(key == string.Empty || key == "搜索"){
			getContacts(true);
			return;
		}
		
		if(phoneList == null)
		{
			phoneList = new ArrayList();
		}

		phoneList.Clear();

		// Filters the local contact list, matching the key as a substring of name or phone; an
		// empty entry, such as the one after a trailing comma, ends the scan.
		string[] arr=Common.plugin.contactList.Split(',');
		foreach(string str in arr)
		{
			if (str == string.Empty)
				break;
			string[] strArr=str.Split(':');
			
			PhoneConfigVO vo = new PhoneConfigVO();
			vo.Parse (strArr);
			if(vo.name.Contains(key) || vo.phone.Contains(key)){
				phoneList.Add(vo);				
			}
		}

		// false skips the server request, so the filtered phoneList is kept and phoneUpdate keeps
		// its current value.
		getContacts(false);
	}

    void onBackBtnClick(GameObject go)
    {
        Common.ui.navigationBack();
    }
    void onPhoneBtnClick(GameObject go)
    {
        setActive();

		if(phoneClicked){
			onAddPhoneBtnClick(go);
		}else{
			addphoneBtn.SetActive(true);
		}
		
    }
    void onQQBtnClick(GameObject go)
    {
        setActive();
        addQQBtn.SetActive(true);	
    }
    void onWeiboBtnClick(GameObject go)
    {
        setActive();
        addweiboBtn.SetActive(true);	
    }

    void onAddPhoneBtnClick(GameObject go)
    {
		Common.plugin.GetContacts(this);//数据通讯录

    }

	public void getContacts(bool flag = true)
	{
		Debug.Log("getContacts");

		// Destroys every existing row and resets both indices, so Update rebuilds from index 0.
		ScrollView.GetComponent<UIScrollView>().ResetPosition();

		foreach(GameObject go in curFriendList)
		{
			NGUITools.Destroy(go);
		}
		curFriendList.Clear();
		
		lastIndex = 0;
		firstIndex = 0;

        setActive();

		friendTable.SetActive(true);

		if(flag)
		{
			//等服务器返回新列表再排列
			phoneUpdate = false;
			getPhoneList();
		}
		
		scrollViewHeight = ScrollView.GetComponent<UIPanel>().height;

		// For example, a 500-high panel gives ceil(500/94) = 6 rows.
		itemsEachView = Mathf.Ceil(scrollViewHeight/itemHeight);
		
		phoneClicked = true;
		
	}

	void Update()
	{
		if(phoneUpdate)
		{
			// With nothing to show, nothing is built.
			if(phoneList == null || phoneList.Count==0)
				return;

			float clipOffsetY = ScrollView.GetComponent<UIPanel>().clipOffset.y;
			
			if(curFriendList.Count == 0)
			{
				Debug.Log ("addNextItem");
				addNextItem();
			}
			else
			{
				GameObject lastItem = curFriendList[curFriendList.Count -1] as GameObject;
				float lastItemOffset = -(lastItem.transform.localPosition.y+189f);
				// A row is added when its offset is below -clipOffsetY + scrollViewHeight. For
				// example, row 3 sits at y = -329, giving an offset of 140; with clipOffsetY 0 and
				// height 500, 234 < 594, so another row is added. At most one row is added per
				// frame.
				if((lastItemOffset+itemHeight) <(-clipOffsetY + scrollViewHeight+itemHeight) )
					{
					Debug.Log ("addNextItem");
					addNextItem();
				}

				// A last row lying more than one item below the visible bottom is removed.
				if(lastItemOffset>(-clipOffsetY + scrollViewHeight + itemHeight))
					{
					Debug.Log("removeLastItem");
					removeLastItem();
				}
			}
		}
	}

	private void addNextItem()
	{
		
		if(lastIndex >= phoneList.Count)
			return;

		GameObject prefabsGroup = Resources.Load("UI/Friend/FriendItem") as GameObject;
		
		GameObject prefab = NGUITools.AddChild(friendTable,prefabsGroup);
		
		// Row centres step down by itemHeight; lastIndex 2 gives y = -(188 + 47) = -235.
		Vector3 position = new Vector3(0, -(lastIndex*itemHeight+itemHeight/2), 0);
		
		prefab.transform.localPosition = position;
		
		FriendItem item = prefab.GetComponent<FriendItem>();			
		
		PhoneConfigVO vo = phoneList[lastIndex] as PhoneConfigVO;
		
		item.setPhoneVO(vo);
		
		curFriendList.Add(prefab);

        // With UIDragScrollView on it, a drag that starts on the button still scrolls the list.
        item.edit_btn.AddComponent<UIDragScrollView>();
        UIEventListener.Get(item.edit_btn).onClick += onPhoneFriendEditClick;
		lastIndex++;
	}

	private void removeLastItem()
	{
		
		if(curFriendList.Count == 0)
			return;

		GameObject go = curFriendList[curFriendList.Count-1] as GameObject;
		
		curFriendList.RemoveAt(curFriendList.Count-1);
		
		// Decrementing lastIndex lets addNextItem rebuild this row when it scrolls back into view.
		lastIndex--;
		
		Destroy(go);
	}

	private void addFirstItem()
	{
		
		if(firstIndex > 0)
		{ 
			if(firstIndex >= phoneList.Count)
				return;

			firstIndex--;

			GameObject prefabsGroup = Resources.Load("UI/Friend/FriendItem") as GameObject;
			
			GameObject prefab = NGUITools.AddChild(friendTable,prefabsGroup);
			
			Vector3 position = new Vector3(0, -(firstIndex*itemHeight+itemHeight/2), 0);
			
			prefab.transform.localPosition = position;
			
			FriendItem item = prefab.GetComponent<FriendItem>();			
			
			PhoneConfigVO vo = phoneList[firstIndex] as PhoneConfigVO;
			
			item.setPhoneVO(vo);
			
			curFriendList.Insert(0, prefab);
		}
	}
	
	private void removeFirstItem()
	{
		GameObject go = curFriendList[0] as GameObject;

		curFriendList.RemoveAt(0);
		
		Destroy(go);

		firstIndex++;		
	}

	private void getPhoneList()
	{
		string[] arr=Common.plugin.contactList.Split(',');
		
		phoneNumber = string.Empty;
		foreach(string str in arr)
		{
			if(str == string.Empty)
				break;

			string[] strArr = str.Split(':');

			// Collects field 1 (phone) of each entry; "A:123,B:456," gives "123,456,".
			phoneNumber = phoneNumber + strArr[1] + ",";
		}
		
		dispatcher.Dispatch(GETPHONELIST);
	}

	public void getPhoneListSucc(ArrayList list)
	{
		string[] arr=Common.plugin.contactList.Split(',');
		
		if(phoneList==null)
		{
			phoneList = new ArrayList();
		}

		phoneList.Clear();
		
		// Pairs server entry i with local contact i by position and takes the local name (field
		// 0), so the server list must keep the contact order.
		for(int i=0;i<list.Count;i++)
		{
			PhoneConfigVO vo = new PhoneConfigVO();
			vo = list[i] as PhoneConfigVO;
			
			string[] arr2 = arr[i].Split(':');

            vo.name = arr2[0];
			phoneList.Add(vo);

            Debug.Log(vo.phone + "," + vo.name + "," + vo.status);
            
		}
		
		phoneUpdate = true;		
	}

    void onAddQQBtnClick(GameObject go)
    {
		dispatcher.Dispatch(ADDQQ);

        Debug.Log("QQ 分享");
     
    }

    void onAddWeiboBtnClick(GameObject go)
    {
		Debug.Log("onAddWeiboBtnClick");
    }

	void onPhoneFriendEditClick(GameObject go)
	{
		// The clicked button sits under the row, so the row's FriendItem is found through its
		// parent.
		PhoneConfigVO vo = go.transform.parent.GetComponentInChildren<FriendItem>().pvo;

		dispatcher.Dispatch(ADDPHONE,vo);

	}
	
	/// <summary>
	/// Hides all three add buttons and the list; each caller then re-enables what its tab needs.
	/// </summary>
	void setActive()
	{
        addphoneBtn.SetActive(false);
        addQQBtn.SetActive(false);
        addweiboBtn.SetActive(false);
		friendTable.SetActive(false);
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		// Clearing phoneUpdate stops Update from building rows once the view is torn down.
		phoneUpdate =false;
	}
}
