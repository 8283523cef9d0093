/*
 * Mediator for the animation share panel: on register it records the count view, initialises the
 * view and shows the animation for the current skin. It subscribes to no events.
 */
using UnityEngine;
using strange.extensions.mediation.impl;
using strange.extensions.dispatcher.eventdispatcher.api;

public class AnimationShareMediator : EventMediator {
	
	[Inject]
	public AnimationShareView view { get; set; }
	[Inject]
    public ISkinModel skinModel { get; set; }
    [Inject]
    public ICountModel countModel { get; set; }
    
    public void UpdateListener(bool toAdd){
		
		
	}
	
	public override void OnRegister ()
	{	
		UpdateListener(true);
		
		countModel.SetCountView("AnimationShare");
		view.Init();
	    view.ShowAnimation(skinModel.curSkinInfoVO);
	}
	
	public override void OnRemove ()
	{
		UpdateListener(false);
	}
}
