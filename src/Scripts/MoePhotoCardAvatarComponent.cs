/*
 * Holds two editor-assigned GameObjects, TopLeft and BottomRight, for a card avatar.
 */
using UnityEngine;

public class MoePhotoCardAvatarComponent : MonoBehaviour {

	public GameObject TopLeft;
	public GameObject BottomRight;

    public void UpdateCardAvatarCamera(){
    }

}
