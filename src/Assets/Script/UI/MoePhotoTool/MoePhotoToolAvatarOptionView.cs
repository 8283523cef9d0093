/*
 * Avatar options for the photo tool: cb1 and cb2 act as two tabs that pick avatar "1" or "2"
 * (CurAvatar), and show2CB sets whether the second avatar is shown. The nan and nv buttons set the
 * current tab's avatar sex through Common.photo.photo. The cb2 tab can be selected only while
 * show2 reads "1".
 */
using UnityEngine;

public class MoePhotoToolAvatarOptionView : MonoBehaviour {
	public GameObject cb1;
	public GameObject cb2;
	public GameObject show2CB;
	public GameObject nanBtn;
	public GameObject nvBtn;

	private GameObject _curTab;

	void Awake () {
		UIEventListener.Get(cb1).onClick += OnCB;
		UIEventListener.Get(cb2).onClick += OnCB;
		UIEventListener.Get(show2CB).onClick += OnShow2CB;
		UIEventListener.Get(nanBtn).onClick += OnNanBtn;
		UIEventListener.Get(nvBtn).onClick += OnNvBtn;
	}

	void OnNanBtn (GameObject go) {
		// Takes the text after the first '_' in the tab's name as the avatar id passed to
		// setAvatarSex.
		string agender = _curTab.name.Split('_')[1];
		Common.photo.photo.setAvatarSex(agender, "nan");
	}

	void OnNvBtn (GameObject go) {
		string agender = _curTab.name.Split('_')[1];
		Common.photo.photo.setAvatarSex(agender, "nv");
	}

	void OnShow2CB (GameObject go) {
		if(go.GetComponent<UIToggle>().value) {
			Common.photo.photo.show2 = "1";
		}else{
			Common.photo.photo.show2 = "0";
		}
	}

	void Start () {
		SetCurTab(cb1);
	}

	void OnCB(GameObject tab) {
		SetCurTab(tab);
	}

	void SetCurTab(GameObject tab) {
		// While the second avatar is hidden, a click on cb2 is undone and cb1 stays checked.
		if(tab == cb2 && show2 == "0") {
			cb1.GetComponent<UIToggle>().Set(true);
			cb2.GetComponent<UIToggle>().Set(false);
			return;
		}
		if(_curTab == tab) {
			_curTab.GetComponent<UIToggle>().Set(true);
			return;
		}
		_curTab = tab;
		cb1.GetComponent<UIToggle>().Set(false);
		cb2.GetComponent<UIToggle>().Set(false);
		_curTab.GetComponent<UIToggle>().Set(true);
	}

	public string CurAvatar {
		get {
			string agender = "1";

			if(_curTab == cb2) {
				agender = "2";
			}

			return agender;
		}
	}

	public string show2 {
		get {
			string agender = "0";
			if(show2CB.GetComponent<UIToggle>().value)
				agender = "1";
			return agender;
		}
		set {
			string show = value;
			if(show == "1") {
				show2CB.GetComponent<UIToggle>().Set(true);
			}else{
				show2CB.GetComponent<UIToggle>().Set(false);
			}
		}
	}

	public void setPhotoInfoVO (PhotoInfoVO vo) {
		reset();
		// reset runs first so the tab returns to cb1 before show2 is applied.
		show2 = vo.show2;
	}

	public void reset () {
		SetCurTab(cb1);
		show2CB.GetComponent<UIToggle>().Set(false);
	}
}
