/*
 * Holds a card avatar's Avatar object and its camera; AvatarManager reads AvatarGO when it shows a
 * card.
 */
using UnityEngine;

public class CardAvatar : MonoBehaviour {
	
	public GameObject AvatarGO;
	public Camera CardAvatarCamera;
	
	void Start (){
	
	}
}
