/*
 * Opens the pinch panel, running a "pinch" version support check first only when newBie is 0; this
 * command is the IVersionSuppot callback target for that check.
 */
using UnityEngine;

public class ShowPinchPanelCommand : strange.extensions.command.impl.EventCommand, IVersionSuppot
{
    [Inject]
    public ISkinModel skinModel { get; set; }

    public override void Execute()
    {

        if (Common.ui.newBie != 0)
        {
            getVersionSuppotSucc();
        }
        else
        {
            Common.version.CheckSuppot("pinch", this);
        }
    }

    public void getVersionSuppotSucc()
    {

        GameObject showView = Common.ui.navigationPush("UI/Pinch/PinchPanel");
        PinchPanelView pinchView = showView.GetComponent<PinchPanelView>();
        // Clears any leftover friend. A FriendInfoVO then makes this a friend edit, and a
        // SkinInfoVO is shown on the avatar; touch stays off until the mediator's save-success
        // handler turns it back on.
        pinchView._curFriend = null;
        if (evt.data is FriendInfoVO)
        {
            pinchView = showView.GetComponent<PinchPanelView>();
            pinchView.showFriend(evt.data as FriendInfoVO);
        }
        else if (evt.data is SkinInfoVO)
        {
            Common.avatar.showAvatar(evt.data as SkinInfoVO);
        }
        Common.action.touch_enable = false;

        Common.plugin.StopTom();

        Common.plugin.pinchCurSkinInfoVO = Common.avatar.mainSkinInfoVO;
    }
}
