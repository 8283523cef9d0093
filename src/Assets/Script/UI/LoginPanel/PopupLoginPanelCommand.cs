/*
 * Shows the login panel with Common.ui.show instead of pushing it onto the navigation stack.
 */
using UnityEngine;
using strange.extensions.command.impl;


public class PopupLoginPanelCommand : EventCommand
{
    public override void Execute()
    {
        Debug.Log("PopupLoginPanelCommand -> Execute");
		Common.ui.show("UI/Login/LoginPanel");
    }
}
