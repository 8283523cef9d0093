/*
 * Pushes the character panel, hides the shown avatar, calls StopTom and disables
 * giveMainAvatarLive.
 */
using UnityEngine;
using strange.extensions.command.impl;

public class ShowCharacterPanelCommand : EventCommand {
	
	
	public override void Execute ()
	{
        Common.ui.navigationPush(UIManager.SKIN_CHARACTER_PANEL);
        Common.avatar.hideShowAvatar();
        Common.plugin.StopTom();
        
        Common.action.giveMainAvatarLive(false);
		
	}
}
