/*
 * Pushes the avatar choice panel and sets its choiceDelegate from the event payload, which is null
 * unless the payload implements IAvatarChoiceDelegate.
 */
using UnityEngine;
using strange.extensions.command.impl;

public class ShowAvatarChoicePanelCommand : EventCommand {

	public override void Execute ()
	{	
        GameObject panelGO = Common.ui.navigationPush("UI/AvatarChoice/AvatarChoicePanel");
        AvatarChoiceView view =  panelGO.GetComponent<AvatarChoiceView>();
        view.choiceDelegate = this.evt.data as IAvatarChoiceDelegate;
	}
}
