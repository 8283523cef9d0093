/*
 * Edits a card's text and style and mirrors each change into the preview card and into
 * curCardInfoVO. Awake wires the buttons, tabs and text inputs and opens the first tab. A tab
 * whose code is "1" shows the text inputs. Codes "2", "3" and "4" rebuild a scrolling list of
 * style options from Common.config.CardConfig under "bg", "color" or "pic". Choosing an option
 * updates the card through Common.card and redraws it. ShowCurCard loads an existing CardInfoVO,
 * and it or the caller must set curCardInfoVO before any input or option handler runs, because
 * every handler writes into it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using LitJson;

public class MoePhotoCardEditView : MonoBehaviour {
	private MoePhotoView view;

	public GameObject mainPanel;
	public GameObject backBtn;
	public GameObject saveBtn;
	public GameObject[] tabList;

	public GameObject infoElementPanel;
	public GameObject styleElementPanel;

	public GameObject infoNickBtn;
	public GameObject infoPhoneBtn;
	public GameObject infoAddressBtn;

	public GameObject infoNameTf;
	public GameObject infoNickTf;
	public GameObject infoPhoneTf;
	public GameObject infoAddressTf;

	public GameObject elementScrollView;
	public GameObject elementTable;
	private ArrayList elementGOList;

	public GameObject cardGO;
	private MoePhotoCard card;
	/// <summary>
	/// Positions in the nick, phone and address suggestion lists. Each advances after a button
	/// press and wraps to 0 at the end of its list.
	/// </summary>
	private int _infoNickIndex = 0;
	private int _infoPhoneIndex = 0;
	private int _infoAddressIndex = 0;

	/// <summary>
	/// Selected tab and selected style option. Clicking either one again keeps it selected and does
	/// no rebuild.
	/// </summary>
	private GameObject _curTab;
	private GameObject _curElement;
	
	public CardInfoVO curCardInfoVO;



	/// <summary>
	/// Both detail panels start hidden, and SetCurTab(tabList[0]) then opens the first tab. Because
	/// _curTab is still null here, that call takes the full path and shows its panel.
	/// </summary>
	void Awake(){
		view = mainPanel.GetComponent<MoePhotoView>();
		UIEventListener.Get(backBtn).onClick += OnBackBtn;
		UIEventListener.Get(saveBtn).onClick += OnSaveBtn;
		foreach(GameObject obj in tabList){
			UIEventListener.Get(obj).onClick += OnTab;
		}
		NGUITools.SetActive(infoElementPanel, false);
		NGUITools.SetActive(styleElementPanel, false);
		
		EventDelegate.Set(infoNameTf.GetComponent<UIInput>().onChange, OnInfoNameTfChange);
		EventDelegate.Set(infoNickTf.GetComponent<UIInput>().onChange, OnInfoNickTfChange);
		EventDelegate.Set(infoPhoneTf.GetComponent<UIInput>().onChange, OnInfoPhoneTfChange);
		EventDelegate.Set(infoAddressTf.GetComponent<UIInput>().onChange, OnInfoAddressTfChange);
		UIEventListener.Get(infoNickBtn).onClick += OnInfoNickBtn;
		UIEventListener.Get(infoPhoneBtn).onClick += OnInfoPhoneBtn;
		UIEventListener.Get(infoAddressBtn).onClick += OnInfoAddressBtn;
		
		elementGOList = new ArrayList();
		
		card = cardGO.GetComponent<MoePhotoCard>();

		SetCurTab(tabList[0]);
	}

	/// <summary>
	/// Each text handler reads UIInput.current, the input that raised onChange. It updates the
	/// preview label and the matching field of curCardInfoVO.
	/// </summary>
	private void OnInfoNameTfChange(){
		card.SetName(UIInput.current.value);
		curCardInfoVO.name = UIInput.current.value;
	}
	private void OnInfoNickTfChange(){
		card.SetNick(UIInput.current.value);
		curCardInfoVO.nickname = UIInput.current.value;
	}
	private void OnInfoPhoneTfChange(){
		card.SetPhone(UIInput.current.value);
		curCardInfoVO.phone = UIInput.current.value;
	}
	private void OnInfoAddressTfChange(){
		card.SetAddress(UIInput.current.value);
		curCardInfoVO.address = UIInput.current.value;
	}

	/// <summary>
	/// Applies the next suggested nickname and also writes it into the text field so field, card
	/// and data agree. With a three-entry list, presses give entries 0, 1, 2 and then 0 again.
	/// </summary>
	private void OnInfoNickBtn(GameObject go){
		string str = Common.config.CardInfoNickList[_infoNickIndex];
		card.SetNick(str);
		curCardInfoVO.nickname = str;
		infoNickTf.GetComponent<UIInput>().value = str;
		_infoNickIndex ++;
		if(_infoNickIndex >= Common.config.CardInfoNickList.Length)
		_infoNickIndex = 0;
	}

	private void OnInfoPhoneBtn(GameObject go){
		string str = Common.config.CardInfoPhoneList[_infoPhoneIndex];
		card.SetPhone(str);
		curCardInfoVO.phone = str;
		infoPhoneTf.GetComponent<UIInput>().value = str;
		_infoPhoneIndex ++;
		if(_infoPhoneIndex >= Common.config.CardInfoPhoneList.Length)
		_infoPhoneIndex = 0;
	}

	private void OnInfoAddressBtn(GameObject go){
		string str = Common.config.CardInfoAddressList[_infoAddressIndex];
		card.SetAddress(str);
		curCardInfoVO.address = str;
		infoAddressTf.GetComponent<UIInput>().value = str;
		_infoAddressIndex ++;
		if(_infoAddressIndex >= Common.config.CardInfoAddressList.Length)
		_infoAddressIndex = 0;
	}

	private void OnBackBtn(GameObject go){
		view.OnCardEditBackBtn();
	}
	private void OnSaveBtn(GameObject go){
		view.OnCardEditSaveBtn();
	}

	private void OnTab(GameObject go){
		SetCurTab(go);
	}

	/// <summary>
	/// Re-selecting the current tab forces its toggle back on and returns early. This keeps the
	/// option list and its selection as they are instead of rebuilding them.
	/// </summary>
	private void SetCurTab(GameObject tab){
		if(tab == _curTab){
			tab.GetComponent<UIToggle>().Set(true);
			return;
		}
		_curTab = tab;
		foreach(GameObject obj in tabList){
			if(obj != _curTab){
				obj.GetComponent<UIToggle>().Set(false);
			}else{
				obj.GetComponent<UIToggle>().Set(true);
			}
		}
		// The tab's GameObject name must contain an underscore followed by its code. For example,
		// "Tab_3" gives "3" and opens the colour options. A name with no underscore makes index 1
		// throw.
		string str = _curTab.name.Split("_"[0])[1];
		switch(str){
		case "1":
			ShowInfoPanel();
			break;
		case "2":
			ShowElementDetail("bg");
			break;
		case "3":
			ShowElementDetail("color");
			break;
		case "4":
			ShowElementDetail("pic");
			break;
		default:
			break;
		}
	}

	private void ShowInfoPanel(){
		NGUITools.SetActive(infoElementPanel, true);
		NGUITools.SetActive(styleElementPanel, false);
	}

	/// <summary>
	/// Rebuilds the option list from scratch. The old option objects are destroyed and the list
	/// cleared before new ones are added, so options from an earlier tab never remain.
	/// </summary>
	private void ShowElementDetail(string name){
		NGUITools.SetActive(infoElementPanel, false);
		NGUITools.SetActive(styleElementPanel, true);
		elementScrollView.GetComponent<UIScrollView>().ResetPosition();
		foreach(GameObject obj in elementGOList){
			NGUITools.Destroy(obj);
		}
		elementGOList.Clear();
		// The indexer throws if CardConfig has no entry for this name.
		Dictionary<string, CardConfigVO> dic = Common.config.CardConfig[name];
		foreach(KeyValuePair<string, CardConfigVO> kv in dic){
			// The option prefab is loaded from Resources and instantiated once for each config
			// entry under the element table.
			GameObject go = Resources.Load("UI/MoePhoto/CardEditElement") as GameObject;
			GameObject element = NGUITools.AddChild(elementTable, go);
			UIEventListener.Get(element).onClick += OnElementClick;
			MoePhotoCardEditElement script = element.GetComponent<MoePhotoCardEditElement>();
			CardConfigVO vo = kv.Value;
			script.setVO(vo);
			elementGOList.Add(element);
		}
		// Asks the UITable to lay out the newly added children.
		elementTable.GetComponent<UITable>().repositionNow = true;
	}

	private void OnElementClick(GameObject go){
		SetCurElement(go);
	}

	/// <summary>
	/// Makes one option the single checked toggle, then applies its config by its type. A "bg"
	/// option also changes the card layout through SetBg(vo.code). Whatever the type, the card is
	/// redrawn at the end.
	/// </summary>
	private void SetCurElement(GameObject element){
		if(element == _curElement){
			_curElement.GetComponent<UIToggle>().Set(true);
			return;
		}
		_curElement = element;
		foreach(GameObject obj in elementGOList){
			if(obj != _curElement){
				obj.GetComponent<UIToggle>().Set(false);
			}else{
				obj.GetComponent<UIToggle>().Set(true);
			}
		}
		// The config comes from the component that setVO filled when the option was built.
		CardConfigVO vo = _curElement.GetComponent<MoePhotoCardEditElement>().vo;
		switch(vo.type){
		case "bg":
			card.SetBg(vo.code);
			curCardInfoVO.style = vo.name;
			Common.card.ChangeCardBG(vo);
			break;
		case "color":
			curCardInfoVO.color = vo.name;
			Common.card.ChangeCardColor(vo);
			break;
		case "pic":
			curCardInfoVO.pattern = vo.name;
			Common.card.ChangeCardPic(vo);
			break;
		default:
			break;
		}
		Common.card.DrawCardByCard(card);
		
	}

	/// <summary>
	/// Shows a saved card. vo.style, vo.color and vo.pattern must each be a key under "bg", "color"
	/// and "pic" in CardConfig, or the lookup throws. The three style changes are applied before
	/// the single DrawCardByCard call.
	/// </summary>
	public void ShowCurCard(CardInfoVO vo){
		curCardInfoVO = vo;
		card.SetNick(vo.nickname);
		card.SetPhone(vo.phone);
		card.SetAddress(vo.address);
		
		CardConfigVO bgVO = Common.config.CardConfig["bg"][vo.style];
		card.SetBg(bgVO.code);
		Common.card.ChangeCardBG(bgVO);
		
		CardConfigVO colorVO = Common.config.CardConfig["color"][vo.color];
		Common.card.ChangeCardColor(colorVO);
		
		CardConfigVO picVO = Common.config.CardConfig["pic"][vo.pattern];
		Common.card.ChangeCardPic(picVO);

		Common.card.DrawCardByCard(card);
	}

}
