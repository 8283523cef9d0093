/*
 * A dropdown-like control: Click toggles Panel, which starts hidden, and hidePanel closes it. text
 * reads and writes the label's text, and data holds any value the caller attaches.
 */
using UnityEngine;

public class UICheckBox : MonoBehaviour {
	public GameObject Panel;
	public GameObject ScrollView;
	public GameObject Table;
	public GameObject Label;
	public GameObject Click;

	void Awake(){
		NGUITools.SetActive(Panel,false);
		UIEventListener.Get(Click).onClick += OnClick;
	}
	void OnClick(GameObject go){
		NGUITools.SetActive(Panel,!Panel.activeSelf);
	}

	public void hidePanel(){
		NGUITools.SetActive(Panel,false);
	}

	public string text{
		get{ return Label.GetComponent<UILabel>().text; }
		set{ Label.GetComponent<UILabel>().text = value; }
	}

	object _data;

	public object data{
		get{ return _data; }
		set{ _data = value; }
	}
}
