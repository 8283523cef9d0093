/*
 * Pushes the friend list panel, then hides the avatar, calls StopTom and passes false to
 * giveMainAvatarLive.
 */
using UnityEngine;
using strange.extensions.command.impl;


public class ShowFriendPanelCommand : EventCommand
{
    [Inject]
    public IFriendModel friendModel { get; set; }

    public override void Execute()
    {
		Common.ui.navigationPush("UI/Friend/FriendListPanel");
        Common.avatar.hideShowAvatar();
        Common.plugin.StopTom();
        Common.action.giveMainAvatarLive(false);
    }
}
