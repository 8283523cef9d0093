/*
 * Opens the animation panel after Common.version.CheckSuppot reports "animation" as supported,
 * calling back getVersionSuppotSucc.
 */
using UnityEngine;
using strange.extensions.command.impl;

public class ShowAnimationPanelCommand : EventCommand,IVersionSuppot {
	
	[Inject]
    public IUserModel userModel { get; set; }
	[Inject]
    public ISkinModel skinModel { get; set; }
    
	public override void Execute ()
	{
        Common.version.CheckSuppot("animation", this);
	}
    public void getVersionSuppotSucc()
	{
        Common.ui.navigationPush(UIManager.ANIMATION_PANEL);
		// Creates the animation factory that AnimationView's back button removes, then gives it
		// the current skin and nickname while the main avatar is hidden.
		Common.animation.InitAnimationFactory();
        Common.animation.animation.SetAvatarSkinInfo(skinModel.curSkinInfoVO);
        Common.animation.animation.ShowAvatarName(userModel.curUserInfo.nickname);
        Common.avatar.hideShowAvatar();
        Common.plugin.StopTom();
       
       Common.action.giveMainAvatarLive(false);
	}
}
