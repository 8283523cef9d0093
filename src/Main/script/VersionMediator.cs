/*
 * Decides what follows the version check. When FINISH_CHECK_VERSION arrives and a current skin
 * exists, it asks Common.version whether "pinch" is supported, passing itself as the callback, and
 * shows the bundle-download text. Without a skin it goes straight to getVersionSuppotSucc, which
 * hides the version panel and dispatches SHOW_MAIN_PANEL.
 */
using System;
using UnityEngine;
using strange.extensions.mediation.impl;
using strange.extensions.dispatcher.eventdispatcher.api;

public class VersionMediator : EventMediator,IVersionSuppot
{
	[Inject]	public VersionView view{ get; set; }
	[Inject]	public ISkinModel skinModel{ get; set; }
	
	public void UpdateListener(bool toAdd)
	{
		view.dispatcher.UpdateListener(toAdd, VersionView.FINISH_CHECK_VERSION, OnFinishCheckVersion);
	}
	 
	private void OnFinishCheckVersion(IEvent evt)
	{
		if(skinModel.curSkinInfoVO != null)
		{
			Common.version.CheckSuppot("pinch",this);
			view.ShowDownloadBundle();
		}else {
			getVersionSuppotSucc();
		}
	}
	
	/// <summary>
	/// Public as the IVersionSuppot callback; the no-skin branch also calls it directly.
	/// </summary>
	public void getVersionSuppotSucc()
	{
		Common.ui.hide("UI/Version/VersionPanel", true, string.Empty);
		dispatcher.Dispatch("SHOW_MAIN_PANEL");
	}

	public override void OnRegister()
	{
		UpdateListener(true);
		view.Init();
	}

	public override void OnRemove()
	{
		UpdateListener(false);
	}
}
