/*
 * Shows one thumbnail per entry of the "bg" photo config and keeps two kinds of selection over
 * them. A click picks a single background, switches the toggles radio-style and writes the entry's
 * name into Common.photo.photo.bg. Separately, each element's isCheck flag forms a multi-choice
 * set, which bglist exposes as an '&'-joined string. setPhotoInfoVO clears both selections and
 * restores them from a saved PhotoInfoVO.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MoePhotoToolBgListView : MonoBehaviour {
	public GameObject scrollView;
	public GameObject table;

	void Awake () {
		elementGOList = new ArrayList();
	}

	// Use this for initialization
	void Start () {
		parseBgList();
	}

	/// <summary>
	/// Runs from Start, so the list is filled only after every Awake; reset and setPhotoInfoVO
	/// expect it to already hold the elements.
	/// </summary>
	void parseBgList () {
		elementGOList = new ArrayList();

		Dictionary<string, PhotoConfigVO> voDic = Common.config.PhotoConfig["bg"];
		foreach(KeyValuePair<string, PhotoConfigVO> pair in voDic) {
			GameObject prefab = Resources.Load("MoePhotoTool/MoePhotoToolTextureElement") as GameObject;
			GameObject itemGO = NGUITools.AddChild(table, prefab);
			Texture2D tex = Common.asset.Load<Texture2D>(pair.Value.bundle, "bg_"+pair.Value.url, "bg", true) as Texture2D;
			itemGO.GetComponent<UITexture>().mainTexture = tex;
			UIEventListener.Get(itemGO).onClick += OnElementClick;
			MoePhotoToolTextureElement item = itemGO.GetComponent<MoePhotoToolTextureElement>();
			item.text = pair.Key;
			item.data = pair.Value;
			elementGOList.Add(itemGO);
		}
		table.GetComponent<UITable>().repositionNow = true;
	}

	GameObject _curElement;
	ArrayList elementGOList;
	PhotoConfigVO _curPhotoConfigVO;
	void OnElementClick (GameObject element) {
		
		// Clicking the current background again only forces its toggle back on, so a click can
		// never leave no background selected.
		if(_curElement == element) {
			_curElement.GetComponent<UIToggle>().Set(true);
			return;
		}
		_curElement = element;
		foreach(GameObject go in elementGOList) {
			if(go != _curElement) {
				go.GetComponent<UIToggle>().Set(false);
			}else{
				go.GetComponent<UIToggle>().Set(true);
			}
		}
		_curPhotoConfigVO = _curElement.GetComponent<MoePhotoToolTextureElement>().data as PhotoConfigVO;
		Common.photo.photo.bg = _curPhotoConfigVO.name;
	}

	public void setPhotoInfoVO (PhotoInfoVO vo) {
		reset();
		// vo.bg must be a key of the "bg" config, because the Dictionary indexer throws
		// KeyNotFoundException for a missing key.
		_curPhotoConfigVO = Common.config.PhotoConfig["bg"][vo.bg];
		foreach(GameObject item in elementGOList) {
			if((item.GetComponent<MoePhotoToolTextureElement>().data as PhotoConfigVO) == _curPhotoConfigVO) {
				item.GetComponent<UIToggle>().Set(true);
			}
		}
		bglist = vo.bglist;
	}

	/// <summary>
	/// Set变换，Get获取当前选择列表
	/// </summary>
	/// <value>The bglist.</value>
	public string bglist {
		// Joins the names of checked elements in list order, so checked "a" and "c" give "a&c".
		get {
			string str = string.Empty;
			foreach(GameObject item in elementGOList) {
				if(item.GetComponent<MoePhotoToolTextureElement>().isCheck)
				{
					PhotoConfigVO vo = item.GetComponent<MoePhotoToolTextureElement>().data as PhotoConfigVO;
					if(str != string.Empty) {
						str += "&";
					}
					str += vo.name;
				}
			}
			return str;
		}
		// Clears every flag first, then checks the element whose name matches each token; a name
		// with no matching element is ignored.
		set {
			foreach(GameObject go in elementGOList) {
				go.GetComponent<MoePhotoToolTextureElement>().isCheck = false;
			}
			string str = value;
			foreach(string s in str.Split('&')) {
				foreach(GameObject go in elementGOList) {
					PhotoConfigVO vo = go.GetComponent<MoePhotoToolTextureElement>().data as PhotoConfigVO;
					if(s == vo.name) {
						go.GetComponent<MoePhotoToolTextureElement>().isCheck = true;
						break;
					}
				}
			}
		}
	}

	public void reset () {
		_curPhotoConfigVO = null;
		_curElement = null;
		foreach(GameObject go in elementGOList) {
			go.GetComponent<UIToggle>().Set(false);
		}
		bglist = string.Empty;
	}
}
