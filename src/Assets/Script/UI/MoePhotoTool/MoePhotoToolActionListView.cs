/*
 * Action picker for the photo tool: Start fills a dropdown from the "action" photo config, and
 * choosing an entry loads its prefab's animation clip and rebuilds a list with one element per
 * frame of that clip. Clicking a frame checks only that element and sends the clip name and frame
 * number to Common.photoToolMain. setPhotoInfoVO restores a saved "key&frame" choice.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MoePhotoToolActionListView : MonoBehaviour {
	public GameObject checkBox;
	public GameObject scrollView;
	public GameObject table;

	private MoePhotoToolCheckBox checkBoxView;
	private ArrayList checkBoxElementGOList;
	private PhotoConfigVO _curPhotoConfigVO;

	private AnimationClip ac;
	/// <summary>
	/// Frame elements in frame order, rebuilt by parseActionList.
	/// </summary>
	ArrayList elementGOList;

	void Awake () {
		elementGOList = new ArrayList();
		checkBoxView = checkBox.GetComponent<MoePhotoToolCheckBox>();
	}

	void Start () {
		initCheckBox();
	}

	void initCheckBox () {
		checkBoxElementGOList = new ArrayList();
		Dictionary<string, PhotoConfigVO> voDic = Common.config.PhotoConfig["action"];
		foreach(KeyValuePair<string, PhotoConfigVO> pair in voDic) {
			GameObject prefab = Resources.Load("MoePhotoTool/MoePhotoToolElement") as GameObject;
			GameObject itemGO = NGUITools.AddChild(checkBoxView.table, prefab);
			UIEventListener.Get(itemGO).onClick += OnCheckBoxElementClick;
			MoePhotoToolElement item = itemGO.GetComponent<MoePhotoToolElement>();
			item.text = pair.Key;
			item.data = pair.Value;
			checkBoxElementGOList.Add(itemGO);
		}
		checkBoxView.table.GetComponent<UITable>().repositionNow = true;
	}

	void OnCheckBoxElementClick (GameObject go) {
		// Unchecks the clicked entry; the choice is shown on the header label instead.
		go.GetComponent<UIToggle>().Set(false);
		checkBoxView.hidePanel();
		_curPhotoConfigVO = go.GetComponent<MoePhotoToolElement>().data as PhotoConfigVO;
		checkBoxView.text = _curPhotoConfigVO.name;
		getAc();
	}

	void getAc () {
		Object obj = Common.asset.Load<GameObject>(_curPhotoConfigVO.bundle, "action_"+_curPhotoConfigVO.url, "action", true) as Object;
		GameObject go = obj as GameObject;
		ac = go.animation.clip;
		parseActionList();
		// Selects frame 0 by default, which also sends it to photoToolMain.
		OnElementClick(elementGOList[0] as GameObject);
	}

	void parseActionList () {
		scrollView.GetComponent<UIScrollView>().ResetPosition();
		foreach(GameObject go in elementGOList) {
			NGUITools.Destroy(go);
		}
		// Rounds up: a 30 fps clip lasting 1.05 s gives ceil(31.5) = 32 elements, frames 0 to 31.
		int frame = (int)Mathf.Ceil(ac.frameRate * ac.length);
		elementGOList.Clear();
		for(int i = 0; i < frame; i++) {
			GameObject prefab = Resources.Load("MoePhotoTool/MoePhotoToolElement") as GameObject;
			GameObject itemGO = NGUITools.AddChild(table, prefab);
			UIEventListener.Get(itemGO).onClick += OnElementClick;
			MoePhotoToolElement item = itemGO.GetComponent<MoePhotoToolElement>();
			item.text = i.ToString();
			item.data = i;
			elementGOList.Add(itemGO);
		}
		table.GetComponent<UITable>().repositionNow = true;
	}

	GameObject _curElement;
	int _curFrame;
	void OnElementClick (GameObject element) {
		// A repeat click re-checks the element so it cannot be toggled off, and nothing is resent.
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
		_curFrame = (int)_curElement.GetComponent<MoePhotoToolElement>().data;
		// Substring(7) drops the first seven characters of the clip name, e.g. clip "action_walk"
		// at frame 3 sends "walk&3".
		Common.photoToolMain.setAnimationClip(ac.name.Substring(7)+"&"+_curFrame);
	}

	public void setPhotoInfoVO (PhotoInfoVO vo) {
		reset();
		// The part before '&' is the config key, and the part after it is the frame.
		_curPhotoConfigVO = Common.config.PhotoConfig["action"][vo.action.Split('&')[0]];
		checkBoxView.text = _curPhotoConfigVO.name;
		Object obj = Common.asset.Load<GameObject>(_curPhotoConfigVO.bundle, "action_"+_curPhotoConfigVO.url, "action", true) as Object;
		GameObject go = obj as GameObject;
		ac = go.animation.clip;
		parseActionList();
		// Only checks the matching toggle; unlike OnElementClick it leaves _curElement unchanged
		// and sends nothing.
		_curFrame = int.Parse(vo.action.Split('&')[1]);
		foreach(GameObject item in elementGOList) {
			if((int)item.GetComponent<MoePhotoToolElement>().data == _curFrame) {
				item.GetComponent<UIToggle>().Set(true);
				break;
			}
		}
	}

	/// <summary>
	/// Destroys the frame elements and restores the default header text.
	/// </summary>
	public void reset () {
		_curPhotoConfigVO = null;
		checkBoxView.text = "动作库";
		scrollView.GetComponent<UIScrollView>().ResetPosition();
		foreach(GameObject go in elementGOList) {
			NGUITools.Destroy(go);
		}
	}
}
