/*
 * Dropdown header: clicking click toggles panel's visibility, tracked in _isShow, and hidePanel
 * closes it from outside.
 */
using UnityEngine;

public class MoePhotoToolCheckBox : MonoBehaviour {
	public GameObject click;
	public GameObject panel;
	public GameObject table;
	public GameObject scrollView;
	public GameObject label;

	void Awake () {
		UIEventListener.Get(click).onClick += OnClick;
		NGUITools.SetActive(panel, false);
	}

	private string _text;
	public string text {
		get {
			return _text;
		}
		set {
			_text = value;
			label.GetComponent<UILabel>().text = _text;
		}
	}

	/// <summary>
	/// Mirrors panel's active state; hidePanel resets it too, so the next click opens the panel
	/// again.
	/// </summary>
	private bool _isShow = false;
	void OnClick (GameObject go) {
		if(_isShow == false) {
			NGUITools.SetActive(panel, true);
			_isShow = true;
		}else{
			NGUITools.SetActive(panel, false);
			_isShow = false;
		}
	}

	public void hidePanel () {
		NGUITools.SetActive(panel, false);
		_isShow = false;
	}
	
}
