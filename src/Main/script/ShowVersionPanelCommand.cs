/*
 * Shows the version-check panel, passing an empty string as the second argument.
 */
using UnityEngine;
using strange.extensions.command.api;
using strange.extensions.command.impl;

public class ShowVersionPanelCommand : EventCommand 
{
	public override void Execute()
	{
		Common.ui.show("UI/Version/VersionPanel", string.Empty);
	}
}
