/*
 * Header for a collapsible group of friends. init labels it with the name and member count, and
 * Toggle shows or hides the table while rotating the arrow.
 */
using UnityEngine;
using System.Collections;

public class FriendItemGroup : MonoBehaviour
{
	public GameObject title,arrow,titleNameTf,numTf,table;
	
	public bool isHide;

	public void init(string name, ArrayList list)
	{
		titleNameTf.GetComponent<UILabel>().text = name+":";

		numTf.GetComponent<UILabel>().text = list.Count.ToString() + "人";

		arrow.SetActive(false);

	}

	public void Toggle()
	{

		// isHide starts false, so the first Toggle hides the table and plays the arrow rotation
		// forward.
		if(isHide)
		{
			NGUITools.SetActive(table, true);
			
			arrow.GetComponent<TweenRotation>().PlayReverse();
		}
		else
		{
			NGUITools.SetActive(table, false);
			
			arrow.GetComponent<TweenRotation>().PlayForward();
		}
		
		isHide = ! isHide;
	}
}
