/*
 * Command that shows the main panel and the current skin's avatar, then sets the avatar live and
 * starts tom.
 */
using UnityEngine;
using strange.extensions.command.impl;

public class ShowMainPanelCommand : EventCommand {

	[Inject]
	public ISkinModel skinModel {get;set;}

	public override void Execute() {
		Common.ui.navigationPush("UI/Main/MainPanel");
		Common.avatar.showAvatar(skinModel.curSkinInfoVO);
		Common.action.giveMainAvatarLive(true);
		Common.plugin.StartTom();
	}
}
