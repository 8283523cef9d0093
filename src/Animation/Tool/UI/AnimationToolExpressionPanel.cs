/*
 * Builds a selectable list of expression elements for the face part chosen by a tab, and forwards
 * the clicked element's ExpressionConfigVO to Common.animationToolMain.editExpression. Choosing a
 * tab destroys the previous items, adds synthetic direction items for some parts, then adds one
 * item per entry in Common.config.ExpressionConfig. elementGOArray holds every spawned item, so
 * the next rebuild can destroy them and a selection can reset all of their toggles.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AnimationToolExpressionPanel : MonoBehaviour {
	public GameObject[] TabList;
	public GameObject ElementScrollView;
	public GameObject ElementTable;

	private GameObject _CurTab;

	static Color TAB_NORMAL_COLOR = new Color(1,1,1);
	static Color TAB_DOWN_COLOR = new Color(0.33f,0.33f,0.33f);
	
	ArrayList elementGOArray;


	void Awake(){
		foreach(GameObject tab in TabList){
			tab.GetComponentInChildren<UILabel>().color = TAB_NORMAL_COLOR;
			UIEventListener.Get(tab).onClick += OnTab;
		}
		elementGOArray = new ArrayList();
		
	}

	void OnTab(GameObject go){
		SetCurTab(go);
	}

	public void SetCurTab(GameObject tab){
		// Clicking the active tab again only keeps its toggle on, so the list is not rebuilt.
		if (_CurTab == tab) {
			tab.GetComponent<UIToggle>().Set(true);
			return;
		}
		_CurTab = tab;
		foreach(GameObject t in TabList){
			t.GetComponentInChildren<UILabel>().color = TAB_NORMAL_COLOR;
			t.GetComponent<UIToggle> ().Set (false);
		}
		_CurTab.GetComponentInChildren<UILabel>().color = TAB_DOWN_COLOR;
		_CurTab.GetComponent<UIToggle> ().Set (true);

		// The tab order is the part of the tab's name after the first underscore, e.g. "Tab_3"
		// yields 3 and lists "zui". A name without an underscore makes tmp[1] throw.
		string[] tmp = _CurTab.name.Split("_"[0]);
		int tabOrder = int.Parse(tmp[1]);
		switch(tabOrder){
		case 1:
			showYanjingElement("yanjing_R");
			break;
		case 2:
			showYanjingElement("yanjing_L");
			break;
		case 3:
			showElement("zui");
			break;
		case 4:
			showElement("meimao");
			break;
		// Tab 5 lists nothing and leaves the previous items in place.
		case 5:
			break;
		case 6:
			showElement("mianju");
			break;
		}
	}

	void showElement(string part){
		ElementScrollView.GetComponent<UIScrollView>().ResetPosition();
		//clear old element
		foreach (GameObject go in elementGOArray){
			Destroy(go);
		}
		elementGOArray.Clear();

		GameObject element = Resources.Load<GameObject>("UI/PhotoEdit/PhotoEditElement");

		//try add direction operator
		if (part == "zui" || part == "meimao"){
			addDirectionElement(part,"up",element);
			addDirectionElement(part,"down",element);
			addDirectionElement(part,"center",element);
		}

		//add config element
		Dictionary<string,ExpressionConfigVO> dic = Common.config.ExpressionConfig[part];
		foreach(KeyValuePair<string,ExpressionConfigVO> kvp in dic){
			GameObject el = NGUITools.AddChild(ElementTable,element);
			// The VO from the config is changed in place, so its part keeps whatever value the
			// last listing set.
			kvp.Value.part = part;
			el.GetComponent<PhotoEditElement>().setVO(kvp.Value);
			UIEventListener.Get(el).onClick += OnElementClick;
			elementGOArray.Add(el);
		}
		ElementTable.GetComponent<UITable>().repositionNow = true;
	}

	void showYanjingElement(string part){
		ElementScrollView.GetComponent<UIScrollView>().ResetPosition();
		//clear old element
		foreach (GameObject go in elementGOArray){
			Destroy(go);
		}
		elementGOArray.Clear();
		
		GameObject element = Resources.Load<GameObject>("UI/PhotoEdit/PhotoEditElement");
		
		//try add direction operator
		addDirectionElement(part,"right",element);
		addDirectionElement(part,"left",element);
		addDirectionElement(part,"up",element);
		addDirectionElement(part,"down",element);
		addDirectionElement(part,"center",element);
		
		//add config element
		Dictionary<string,ExpressionConfigVO> dic = Common.config.ExpressionConfig["yanjing"];
		foreach(KeyValuePair<string,ExpressionConfigVO> kvp in dic){
			GameObject el = NGUITools.AddChild(ElementTable,element);
			kvp.Value.part = part;
			el.GetComponent<PhotoEditElement>().setVO(kvp.Value);
			UIEventListener.Get(el).onClick += OnElementClick;
			elementGOArray.Add(el);
		}
		ElementTable.GetComponent<UITable>().repositionNow = true;
	}

	void addDirectionElement(string part,string direction,GameObject prefabs){
		// Direction items carry a fresh VO with type "direction" instead of an entry from the
		// config.
		ExpressionConfigVO vo = new ExpressionConfigVO();
		vo.type = "direction";
		vo.part = part;
		vo.direction = direction;
		GameObject el = NGUITools.AddChild(ElementTable,prefabs);
		UIEventListener.Get(el).onClick += OnElementClick;
		el.GetComponent<PhotoEditElement>().setVO(vo);
		elementGOArray.Add(el);
	}

	GameObject _curElement;
	void OnElementClick(GameObject go){
		SetCurElement(go);
	}

	void SetCurElement(GameObject element){
		// Clicking the selected element again only turns its toggle back on, without sending the
		// VO again.
		if (_curElement == element) {
			_curElement.GetComponent<UIToggle>().Set(true);
			return;
		}
		_curElement = element;
		// Every toggle is cleared first, so only the clicked item stays on.
		foreach (GameObject go in elementGOArray) {
			go.GetComponent<UIToggle>().Set(false);
		}
		_curElement.GetComponent<UIToggle>().Set(true);

		ExpressionConfigVO vo = _curElement.GetComponent<PhotoEditElement>().vo;
		Common.animationToolMain.editExpression(vo);
	}
}
