/*
 * Pushes the skin library panel, then hides the avatar, calls StopTom and passes false to
 * giveMainAvatarLive.
 */
using UnityEngine;

using strange.extensions.command.api;
using strange.extensions.command.impl;
using strange.extensions.signal.impl;

public class ShowSkinLibraryPanelCommand : EventCommand 
{
	public override void Execute()
	{
		Common.ui.navigationPush("UI/SkinLibrary/SkinLibraryPanel");
		Common.avatar.hideShowAvatar();
		Common.plugin.StopTom();
		Common.action.giveMainAvatarLive(false);
	}
}
