/*
 * One slot of the skin library grid. Reset hides its modify, delete, create and name controls and
 * clears its SkinListVO; texture and down are left untouched.
 */
using UnityEngine;

public class SkinLibraryElement : MonoBehaviour 
{
	public GameObject texture;
	public GameObject down;
	
	public GameObject modifyBtn;
	public GameObject deleteBtn;
	public GameObject createBtn;
	public GameObject nameTf;
	
	public SkinListVO vo;
	
	public void Reset()
	{
		NGUITools.SetActive(modifyBtn, false);
		NGUITools.SetActive(deleteBtn, false);
		NGUITools.SetActive(createBtn, false);
		NGUITools.SetActive(nameTf, false);
		vo = null;
	}
}
