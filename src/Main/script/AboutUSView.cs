/*
 * Registers a click handler on Awake so the back button returns to the previous screen.
 */
using UnityEngine;
using strange.extensions.mediation.impl;

public class AboutUSView : View
{
	public GameObject backBtn;

	private void Awake ()
	{
		UIEventListener.Get(backBtn).onClick += onBackBtnClick;
	}

	private void onBackBtnClick (GameObject go)
	{
		Common.ui.navigationBack ();
	}
}
