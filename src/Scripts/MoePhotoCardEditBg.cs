/*
 * Pushes caller-supplied text and sprite names into NGUI widgets on a card. Each setter fetches
 * the component from its assigned object on every call, so these fields must be wired before use.
 */
using UnityEngine;

public class MoePhotoCardEditBg : MonoBehaviour {

	public GameObject nameTf;
	public GameObject nickTf;
	public GameObject phoneTf;
	public GameObject addressTf;

	public GameObject[] shuiyinList;

	public GameObject bg;
	public GameObject avatar;

	public void setPic(string str){
		// Every shuiyinList entry gets the same sprite name; an empty array changes nothing.
		foreach(GameObject obj in shuiyinList){
			obj.GetComponent<UISprite>().spriteName = str;
		}
	}

	public void setName(string str){
		nameTf.GetComponent<UILabel>().text = str;
	}

	public void setNick(string str){
		nickTf.GetComponent<UILabel>().text = str;
	}

	public void setPhone(string str){
		phoneTf.GetComponent<UILabel>().text = str;
	}

	public void setAddress(string str){
		addressTf.GetComponent<UILabel>().text = str;
	}

	public void updateCardAvatarCamera(){
		// Forwards the call to the avatar object's component.
		avatar.GetComponent<MoePhotoCardAvatarComponent>().UpdateCardAvatarCamera();
	}

}
