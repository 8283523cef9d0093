/*
 * Drives the avatar pinch panel: numbered category tabs fill one shared grid with items from the
 * skin color, skin model or skin ornament config. Clicking an item passes its config entry to
 * Common.avatar to recolor, reshape or dress the main avatar. Two sex tabs set _curSex, which
 * picks the hair and body lists and rebuilds the open category. elementItemGOList holds the grid's
 * items; each show method destroys and replaces them, and the selection setters toggle within that
 * list. Update turns horizontal drags inside touchRect into avatar rotation.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AvatarToolPinchPanelView : MonoBehaviour {
	public GameObject newB2;
	public GameObject newB2Mask1;
	public GameObject newB2Mask2;
	public GameObject[] tabList;
	public GameObject elementDetailTable;
	public GameObject tab_nan;
	public GameObject tab_nv;
	public GameObject backBtn;
	public GameObject saveBtn;
	public GameObject elementPanel;
	public GameObject photoBtn;

	ArrayList elementItemGOList;

	private string _curSex = "nan";

	public const string SAVE = "SAVE";

	// Use this for initialization
	void Awake () {
		elementItemGOList = new ArrayList();

		foreach(GameObject tab in tabList) {
			UIEventListener.Get(tab).onClick += onTabClick;
		}

		UIEventListener.Get(tab_nan).onClick += onSexTabClick;
		UIEventListener.Get(tab_nv).onClick += onSexTabClick;
		UIEventListener.Get(backBtn).onClick += onBackBtnClick;
		UIEventListener.Get(saveBtn).onClick += onSaveBtnClick;
		UIEventListener.Get(photoBtn).onClick += onPhotoBtnClick;
		// touchRect is in screen pixels, measured top-down, and leaves out 76 UI units at the top
		// and 409 at the bottom, scaled by ratio. With Screen.height 1536 and activeHeight 768,
		// ratio is 2, which gives y 152 and height 1536-152-818 = 566.
		UIRoot root = FindObjectOfType<UIRoot>();
		float ratio = (float)Screen.height / root.activeHeight;
		touchRect = new Rect(0, 76 * ratio, Screen.width, Screen.height - 76 * ratio - 409 * ratio);

		NGUITools.SetActive(newB2, false);
		NGUITools.SetActive(newB2Mask1, false);
		NGUITools.SetActive(newB2Mask2, false);
	}

	void Start () {
		// updateSex is false, so the starting tab mirrors the avatar's saved sex without sending
		// it back to Common.avatar.
		setCurSexTab(Common.avatar.mainSkinInfoVO.sex == "nan" ? tab_nan : tab_nv, false);
	}

	void onPhotoBtnClick (GameObject go) {
		Common.plugin.FaceDetector();
	}

	void onBackBtnClick(GameObject go) {
		Common.ui.navigationBack();
	}

	void onSaveBtnClick (GameObject go) {
	}

	void onSexTabClick (GameObject go) {
		setCurSexTab(go, true);
	}

	public void setCurSexTab (GameObject go, bool updateSex = true) {
		// Re-clicking the active sex tab only keeps its toggle on.
		if(go == _curSexTab) {
			go.GetComponent<UIToggle>().value = true;
			return;
		}
		_curSexTab = go;
		// The sex code is the name segment after the first underscore, so "a_nv" gives "nv";
		// showToufaDetail and showShentiDetail append it to their config keys.
		_curSex = _curSexTab.name.Split('_')[1];
		if(_curSexTab == tab_nan) {
			tab_nan.GetComponent<UIToggle>().value = true;
			tab_nv.GetComponent<UIToggle>().value = false;
		}else{
			tab_nv.GetComponent<UIToggle>().value = true;
			tab_nan.GetComponent<UIToggle>().value = false;
		}

		// Rebuilds the open category with update true, because the hair and body lists depend on
		// _curSex.
		if(_currentTab != null) {
			setCurTab(_currentTab, true);
		}

		if(updateSex) {
			Common.avatar.UpdateAvatarSex(_curSex);
		}
	}

	public void onTabClick (GameObject go) {
		setCurTab(go);
	}

	private GameObject _curSexTab;
	private GameObject _currentTab;
	/// <summary>
	/// The toggle is set before the early return, so a click on the open tab keeps it selected;
	/// update forces a rebuild of the same tab.
	/// </summary>
	public void setCurTab (GameObject go, bool update = false) {
		go.GetComponent<UIToggle>().value = true;
		if(go == _currentTab && !update) return;
		_currentTab = go;
		foreach(GameObject t in tabList) {
			if(t != _currentTab) {
				t.GetComponent<UIToggle>().Set(false);
			}
		}
		// The tab's name must carry an integer after the first underscore, so "x_12" opens the
		// body list; int.Parse throws FormatException otherwise. Values 15 to 17 and unknown
		// values leave the grid as it was.
		int type = int.Parse(_currentTab.name.Split('_')[1]);
		switch (type) {
		case 1:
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
		case 4:
			showElementColor("shenti_color");
			setPosition("shenti");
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
		case 9:
			showElementOrnament("huzi");
			setPosition("tou");
			break;
		case 10:
			showElementDetail("bizi");
			setPosition("tou");
			break;
		case 11:
			showElementOrnament("glass");
			setPosition("tou");
			break;
		case 12:
			showShentiDetail();
			setPosition("shenti");
			break;
		case 13:
			// Category 13 lists head ornaments with a leading blank item, then appends hat entries
			// without clearing, so both sets share one grid.
			showElementOrnament("toushi");
			showElementOrnament("maozi", true);
			setPosition("tou");
			break;
		case 14:
			showElementOrnament("maozi");
			setPosition("tou");
			break;
		case 15:
			break;
		case 16:
			break;
		case 17:
			break;
		default:
			break;
		}
	}

	private void setPosition(string name) {
		Common.avatar.SetMainAvatarPositionByPinch(name);
	}

	private void showToufaDetail () {
		showElementDetail("toufa_" + _curSex);
	}

	private void showShentiDetail () {
		showElementDetail("shenti_" + _curSex);
	}

	/// <summary>
	/// Old items are destroyed and the list is cleared before rebuilding, so elementItemGOList
	/// holds only the current grid; name must be a SkinColorConfig key.
	/// </summary>
	private void showElementColor (string name) {
		foreach(GameObject go in elementItemGOList) {
			NGUITools.Destroy(go);
		}
		elementItemGOList.Clear();

		curSkinColorConfigVODic = Common.config.SkinColorConfig[name];
		foreach(KeyValuePair<string, SkinColorConfigVO> pair in curSkinColorConfigVODic) {
			GameObject prefab = Resources.Load("UI/Pinch/ElementColorItem") as GameObject;
			GameObject itemGO = NGUITools.AddChild(elementDetailTable, prefab);
			UIEventListener.Get(itemGO).onClick += onElementColorClick;
			PinchPanelElementColorItem item = itemGO.GetComponent<PinchPanelElementColorItem>();
			SkinColorConfigVO vo = pair.Value;
			item.setVO(vo);
			elementItemGOList.Add(itemGO);
		}
		elementDetailTable.GetComponent<UITable>().repositionNow = true;
	}

	private Dictionary<string, SkinColorConfigVO> curSkinColorConfigVODic;
	private GameObject curElementColor;
	void onElementColorClick (GameObject go) {
		setCurElementColor(go);
	}

	/// <summary>
	/// Keeps a single choice among the grid items: re-clicking keeps the item on, every other item
	/// is switched off, and the chosen color is applied.
	/// </summary>
	void setCurElementColor (GameObject go) {
		if(go == curElementColor) {
			go.GetComponent<UIToggle>().value = true;
			return;
		}
		curElementColor = go;
		foreach(GameObject t in elementItemGOList) {
			if(t != curElementColor) {
				t.GetComponent<UIToggle>().value = false;
			}
		}
		Common.avatar.ChangeAvatarColorBySkinColorConfigVO(curElementColor.GetComponent<PinchPanelElementColorItem>().vo);
	}

	private void showElementDetail(string name) {
		foreach(GameObject go in elementItemGOList) {
			NGUITools.Destroy(go);
		}
		elementItemGOList.Clear();

		curSkinConfigVODic = Common.config.SkinConfig[name];
		foreach(KeyValuePair<string, SkinConfigVO> pair in curSkinConfigVODic) {
			GameObject prefab = Resources.Load("UI/Pinch/ElementDetailItem") as GameObject;
			GameObject itemGO = NGUITools.AddChild(elementDetailTable, prefab);
			UIEventListener.Get(itemGO).onClick += onElementDetailClick;
			PinchPanelElementDetailItem item = itemGO.GetComponent<PinchPanelElementDetailItem>();
			SkinConfigVO vo = pair.Value;
			item.setVO(vo);
			elementItemGOList.Add(itemGO);
		}
		elementDetailTable.GetComponent<UITable>().repositionNow = true;
	}

	private Dictionary<string, SkinConfigVO> curSkinConfigVODic;
	private GameObject curElementDetail;
	void onElementDetailClick (GameObject go) {
		setCurElementDetail(go);
	}

	/// <summary>
	/// Follows the same single-choice rule as setCurElementColor, but applies a model entry.
	/// </summary>
	void setCurElementDetail (GameObject go) {
		if(go == curElementDetail) {
			go.GetComponent<UIToggle>().value = true;
			return;
		}
		curElementDetail = go;
		foreach(GameObject t in elementItemGOList) {
			if(t != curElementDetail) {
				t.GetComponent<UIToggle>().value = false;
			}
		}
		Common.avatar.ChangeAvatarModelBySkinConfigVO(curElementDetail.GetComponent<PinchPanelElementDetailItem>().vo);
	}


	/// <summary>
	/// With isMaozi true, the grid is neither cleared nor given the blank item, so the entries are
	/// added after the existing ones. The blank item carries a new SkinOrnamentConfigVO with only
	/// type set, not a config entry.
	/// </summary>
	private void showElementOrnament(string name, bool isMaozi = false) {
		if(!isMaozi) {
			foreach(GameObject go in elementItemGOList) {
				NGUITools.Destroy(go);
			}
			elementItemGOList.Clear();
		}

		curSkinOrnamentConfigVODic = Common.config.SkinOrnamentConfig[name];
		GameObject prefab = Resources.Load("UI/Pinch/ElementDetailItem") as GameObject;
		if(!isMaozi) {
			GameObject itemGO = NGUITools.AddChild(elementDetailTable, prefab);
			UIEventListener.Get(itemGO).onClick += onElementOrnamentClick;
			PinchPanelElementDetailItem item = itemGO.GetComponent<PinchPanelElementDetailItem>();
			SkinOrnamentConfigVO vo = new SkinOrnamentConfigVO();
			vo.type = name;
			item.setSkinOrnamentConfigVO(vo);
			elementItemGOList.Add(itemGO);
		}
		foreach(KeyValuePair<string, SkinOrnamentConfigVO> pair in curSkinOrnamentConfigVODic) {
			GameObject itemGO = NGUITools.AddChild(elementDetailTable, prefab);
			UIEventListener.Get(itemGO).onClick += onElementOrnamentClick;
			PinchPanelElementDetailItem item = itemGO.GetComponent<PinchPanelElementDetailItem>();
			SkinOrnamentConfigVO vo = pair.Value;
			item.setSkinOrnamentConfigVO(vo);
			elementItemGOList.Add(itemGO);
		}

		elementDetailTable.GetComponent<UITable>().repositionNow = true;
	}

	private Dictionary<string, SkinOrnamentConfigVO> curSkinOrnamentConfigVODic;
	private GameObject curElementOrnament;
	void onElementOrnamentClick (GameObject go) {
		setCurElementOrnament(go);
	}

	/// <summary>
	/// Unlike colors and models, re-clicking the selected ornament deselects it. The avatar then
	/// receives a copy of its entry with the name cleared, so the config object shared with the
	/// item stays unchanged.
	/// </summary>
	void setCurElementOrnament (GameObject go) {
		SkinOrnamentConfigVO vo;
		if(go == curElementOrnament) {
			vo = curElementOrnament.GetComponent<PinchPanelElementDetailItem>().skinOrnamentConfig.clone();
			go.GetComponent<UIToggle>().value = false;
			curElementOrnament = null;
			vo.name = string.Empty;
		}else{
			curElementOrnament = go;
			foreach(GameObject t in elementItemGOList) {
				if(t != curElementOrnament) {
					t.GetComponent<UIToggle>().value = false;
				}
			}
			vo = curElementOrnament.GetComponent<PinchPanelElementDetailItem>().skinOrnamentConfig;
		}
		Common.avatar.ChangeAvatarOrnamentBySkinOrnamentConfigVO(vo);
	}

	/// <summary>
	/// Input.mousePosition counts y from the bottom while touchRect counts from the top, so y is
	/// flipped first, and the edges count as inside. With Screen.height 1536, a point at y 400
	/// becomes 1136, which is outside a rect spanning 152 to 718.
	/// </summary>
	public bool screenPointInRect (Vector3 screenPoint, Rect rect) {
		float x = screenPoint.x;
		float y = Screen.height - screenPoint.y;
		if(x >= rect.x && x <= rect.width+rect.x && y >= rect.y && y <= rect.y+rect.height) {
			return true;
		}
		return false;
	}

	private Rect touchRect;

	private Vector3 _oldMousePosition;
	private bool _isMove = false;
	private float _moveSpeed = 20;
	/// <summary>
	/// A drag starts only if the press lands inside touchRect; the press frame returns early, so
	/// rotation begins on the next frame.
	/// </summary>
	void Update () {
		if(Input.GetMouseButtonDown(0)) {
			if(screenPointInRect(Input.mousePosition, touchRect)) {
				_isMove = true;
			}
			_oldMousePosition = Input.mousePosition;
			return;
		}else if(Input.GetMouseButtonUp(0)) {
			_isMove = false;
		}

		if(Input.GetMouseButton(0)) {
			if(_isMove == false) return;
			// _oldMousePosition is updated only while the pointer is inside the rect, so leaving
			// and re-entering adds the whole jump at once.
			if(screenPointInRect(Input.mousePosition, touchRect)) {
				float distanceX = Input.mousePosition.x - _oldMousePosition.x;
				_oldMousePosition = Input.mousePosition;
				// Rotation is the negated x delta times 20 times Time.deltaTime, so a 10 px move
				// in a 0.02 s frame gives -4.
				Common.avatar.RotateMainAvatar(-distanceX * _moveSpeed * Time.deltaTime);
			}
		}
	}



	private bool _elementPanelIsVisible = true;
	private void setElementPanelVisible (bool visible) {
	}
}
