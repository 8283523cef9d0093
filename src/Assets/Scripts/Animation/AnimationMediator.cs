/*
 * Mediator for the animation list panel: on register it subscribes to the view's BACK and ELEMENT
 * events, records the count view and initialises the view. ELEMENT opens the share panel for the
 * chosen entry; BACK restores the main avatar's skin and nickname.
 */
using UnityEngine;
using strange.extensions.mediation.impl;
using strange.extensions.dispatcher.eventdispatcher.api;

public class AnimationMediator : EventMediator {
	
	[Inject]
	public AnimationView view { get; set; }
	[Inject]
    public ISkinModel skinModel { get; set; }
    [Inject]
    public IUserModel userModel { get; set; }
    [Inject]
    public ICountModel countModel { get; set; }
    
    public void UpdateListener(bool toAdd){
		
		view.dispatcher.UpdateListener(toAdd,AnimationView.BACK,OnBack);
		view.dispatcher.UpdateListener(toAdd,AnimationView.ELEMENT,OnElement);
		
	}
	
	private void OnElement(IEvent evt)
	{
        // view.curAnimationInfoVO is set by AnimationView.OnElementClick just before ELEMENT is
        // dispatched.
        Debug.Log("!!!!!!!!!!!!!!!!!!!!!curAnimationInfoVO->id:" + view.curAnimationInfoVO.id);
        dispatcher.Dispatch("SHOW_ANIMATION_SHARE_PANEL", view.curAnimationInfoVO);
	}
	
    private void OnBack(IEvent evt)
	{
		Common.avatar.showAvatar(skinModel.curSkinInfoVO);
        Common.avatar.mainAvatar.SetNickname(userModel.curUserInfo.nickname);
        animationCache();
		
	}
	
	private void animationCache()
	{
	}
	
	public override void OnRegister ()
	{	
		UpdateListener(true);
		
	    countModel.SetCountView("Animation");
	    view.Init();
	}
	
	public override void OnRemove ()
	{
		UpdateListener(false);
	}
}
