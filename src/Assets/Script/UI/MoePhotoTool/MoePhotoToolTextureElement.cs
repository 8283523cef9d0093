/*
 * One list cell that shows a label and a snapshot texture, carries an untyped data payload for its
 * owner, and exposes its check toggle as isCheck.
 */
using UnityEngine;
using System.Collections;

public class MoePhotoToolTextureElement : MonoBehaviour {
	public GameObject tabel;
	public GameObject check;
	public object data;
	
	private string _text;
	
	private void Awake(){
		
	}
	public bool isCheck{
		get
		{
			return check.GetComponent<UIToggle>().value;
		}
		set
		{
			check.GetComponent<UIToggle>().Set(value);
		}
	}
	
	public string text{
		set{
			_text = value;
			tabel.GetComponent<UILabel>().text = text;
		}
		get{
			return _text;
		}
	}
	
	public void setTexture(string path){
		StartCoroutine(loadTexture(path));
	}
	
	IEnumerator loadTexture(string path){
		WWW www = new WWW ("file://" + path);
		yield return www;
		gameObject.GetComponent<UITexture>().mainTexture = www.texture;
	}
}
