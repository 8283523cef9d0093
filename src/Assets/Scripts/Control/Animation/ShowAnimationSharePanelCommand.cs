/*
 * Shows the animation share panel sliding in from the right and hands it the event's
 * AnimationInfoVO payload.
 */
using UnityEngine;
using strange.extensions.command.impl;

public class ShowAnimationSharePanelCommand : EventCommand
{
    public override void Execute()
    {
        GameObject go = Common.ui.show("UI/AnimationShare/AnimationSharePanel","RIGHT_TO_CENTER");
        go.GetComponent<AnimationShareView>().SetAnimationInfoVO(this.evt.data as AnimationInfoVO);
    }
}
