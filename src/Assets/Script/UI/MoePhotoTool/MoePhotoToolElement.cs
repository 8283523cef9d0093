/*
 * List item pairing an untyped data payload with text mirrored onto tabel's UILabel.
 */
using UnityEngine;

public class MoePhotoToolElement : MonoBehaviour {
	public GameObject tabel;
	public object data;

	void Awake () {

	}

	private string _text;
	public string text {
		get {
			return _text;
		}
		set {
			_text = value;
			tabel.GetComponent<UILabel>().text = text;
		}
	}
}
