/*
 * Pushes the login panel onto the navigation stack, logging when it runs.
 */
using UnityEngine;
using strange.extensions.command.impl;


public class ShowLoginPanelCommand : EventCommand
{
    public override void Execute()
    {
        Debug.Log("ShowLoginPanelCommand -> Execute");
        Common.ui.navigationPush("UI/Login/LoginPanel");
    }
}
