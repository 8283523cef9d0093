/*
 * Pushes the save-and-share panel onto navigation and hands the triggering event's data to its
 * SaveShareView.
 */
using UnityEngine;
using strange.extensions.command.api;
using strange.extensions.command.impl;

public class ShowSaveSharePanelCommand : EventCommand
{
	public override void Execute()
	{
		GameObject panel = Common.ui.navigationPush("UI/SaveShare/SaveSharePanel");
		SaveShareView view = panel.GetComponent<SaveShareView>();
		view.data = evt.data;
	}
}
