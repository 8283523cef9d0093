/*
 * Shows the photo panel once the photo version check calls back getVersionSuppotSucc. It resets
 * the panel's friend and prepares the photo and card factories with the current skin.
 */
using strange.extensions.command.impl;
using UnityEngine;

public class ShowMoePhotoPanelCommand : EventCommand,IVersionSuppot
{

	[Inject]
	public ISkinModel skinModel {get;set;}
	
	public override void Execute ()
	{		
		Common.version.CheckSuppot("photo",this);
	}
	
	public void getVersionSuppotSucc(){
		GameObject view = Common.ui.navigationPush ("UI/MoePhoto/MoePhotoPanel");
		MoePhotoView moePhotoView = view.GetComponent<MoePhotoView> ();
        // This is cleared first, so the panel shows a friend only when the event carries a
        // FriendInfoVO.
        moePhotoView._curFriend = null;
        Common.photo.InitPhotoFactory (false);
        Common.avatar.hideShowAvatar();
		Common.plugin.StopTom();
		Common.action.giveMainAvatarLive(false);
		Common.card.InitCardFactory ();        
		Common.card.SetSkinInfoVO(skinModel.curSkinInfoVO);
		
        if (evt.data is FriendInfoVO)
        {
            moePhotoView.showFriend(evt.data as FriendInfoVO);
        }
		
	}
}
