/*
 * Pushes the extra AR panel through navigation; nothing else is set.
 */
using UnityEngine;
using strange.extensions.command.impl;

public class ShowExtraARPanelCommand : EventCommand {

	public override void Execute ()
	{   
        Common.ui.navigationPush("UI/ExtraAR/ExtraARPanel");
	}
}
