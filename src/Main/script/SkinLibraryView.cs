/*
 * Skin library screen that requests the skin list on Init and keeps one element toggle selected at
 * a time. Init also resets each element and routes its click to setCurElement. ShowSkinList stores
 * the list, restarts index at zero and selects the first element.
 */
using UnityEngine;
using System.Collections.Generic;
using strange.extensions.mediation.impl;
using strange.extensions.dispatcher.eventdispatcher.api;

public class SkinLibraryView : EventView
{
	public const string BACK = "BACK";
	public const string GET_SKIN_LIST = "GET_SKIN_LIST";
	public GameObject backBtn;
	public GameObject[] elementList;
	

	private GameObject _curElement;
	private int index;
	private List<SkinListVO> skinList;
	
	public void Init()
	{
		UIEventListener.Get(backBtn).onClick += OnBackBtn;
		dispatcher.Dispatch(SkinLibraryView.GET_SKIN_LIST);
		
		for(int i=0;i<elementList.Length;i++)
		{
			GameObject l=elementList[i];
			UIEventListener.Get(l).onClick += OnElementClick;
			l.GetComponent<SkinLibraryElement>().Reset();
		}
	}
	
	private void OnElementClick(GameObject go)
	{
		setCurElement(go);
	}
	
	private void setCurElement(GameObject element)
	{
		
		// Clicking the already-selected element reasserts its toggle instead of letting it turn
		// off.
		if(_curElement == element){
			element.GetComponent<UIToggle>().Set(true);
			return;
		}
		
		// Clears every toggle first, so the new selection is the only one switched on.
		for(int i=0;i<elementList.Length;i++){
			GameObject l=elementList[i];
			l.GetComponent<UIToggle>().Set(false);
		}
		_curElement = element;
		_curElement.GetComponent<UIToggle>().Set(true);
	}

	private void OnBackBtn(GameObject go)
	{
		dispatcher.Dispatch(SkinLibraryView.BACK);
		Common.ui.navigationBack();
	}

	public void ShowSkinList(List<SkinListVO> list)
	{
		index = 0;
		skinList = list;
		ShowNextAvatar();
		// Requires at least one entry in elementList; with an empty array this index throws.
		setCurElement(elementList[0]);
		
	}

	private void ShowNextAvatar()
	{
		
	}
}
