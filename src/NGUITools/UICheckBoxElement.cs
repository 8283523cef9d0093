/*
 * One list entry that exposes its label's text plus an untyped data payload.
 */
using UnityEngine;

public class UICheckBoxElement : MonoBehaviour {
	public GameObject Label;

	public string text{
		get{ return Label.GetComponent<UILabel>().text; }
		set{ Label.GetComponent<UILabel>().text = value; }
	}

	public object data;
}
