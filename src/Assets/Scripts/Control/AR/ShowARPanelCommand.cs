/*
 * Opens the AR panel through navigation, starts AR, hides the avatar, calls StopTom and passes
 * false to giveMainAvatarLive.
 */
using UnityEngine;
using strange.extensions.command.impl;

public class ShowARPanelCommand : EventCommand {
    [Inject] public IUserModel userModel { get; set; }

    public override void Execute()
    {   
        Common.ui.navigationPush("UI/AR/ARPanel");

        Common.ar.ShowAR();
        Common.avatar.hideShowAvatar();
        Common.plugin.StopTom();
        Common.action.giveMainAvatarLive(false);
    }
}
