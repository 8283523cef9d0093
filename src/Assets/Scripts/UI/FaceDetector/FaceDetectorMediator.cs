/*
 * Connects the face-detection screen to the skin model. The view dispatches the captured photo
 * bytes, the mediator asks the model for matching skins, and the model's success event hands the
 * matched list back to the view for display. Save, back and OK presses become model or navigation
 * calls. Listeners are added in OnRegister before view.Init, so the photo event that Init
 * dispatches is already heard.
 */
using strange.extensions.mediation.impl;
using UnityEngine;
using strange.extensions.dispatcher.eventdispatcher.api;
using strange.extensions.context.api;

public class FaceDetectorMediator : EventMediator
{
  
	[Inject]
	public FaceDetectorView view{ get; set; }
	
	[Inject]
	public ISkinModel skinModel{ get; set; }
	
    [Inject]
    public ICountModel countModel { get; set; }

    public FaceDetectorMediator()
	{
	}
	
	/// <summary>
	/// The same call adds or removes every subscription, so OnRegister and OnRemove stay symmetric.
	/// </summary>
	public void UpdateListener(bool toAdd)
	{
		
		view.dispatcher.UpdateListener(toAdd, FaceDetectorView.SEND_FACE_BACK, OnSendFaceBack);
        view.dispatcher.UpdateListener(toAdd, FaceDetectorView.OK_BTN, OnOkBtn);
        view.dispatcher.UpdateListener(toAdd, FaceDetectorView.SAVE, OnSave);
        view.dispatcher.UpdateListener(toAdd, FaceDetectorView.BACK, OnBack);
		skinModel.dispatcher.UpdateListener(toAdd, "SKIN_MODIFY_SUCC", OnSkinModifySucc);
		skinModel.dispatcher.UpdateListener(toAdd, "SKIN_MATCH_SIMILAR_SUCC", OnSkinMatchSimlarSucc);
		skinModel.dispatcher.UpdateListener(toAdd, "SKIN_MATCH_SIMILAR_ERROR", OnSkinMatchSimlarError);
	}

	private void OnSave(IEvent evt)
	{
        Debug.Log("view.CurSkinInfoVO.id:" + view.CurSkinInfoVO.id);

        skinModel.SaveSkin(view.CurSkinInfoVO,view.curHeadSnap);
    }
    private void OnBack(IEvent evt)
    {
        Common.avatar.showAvatar(Common.plugin.pinchCurSkinInfoVO);
    }
    private void OnSkinModifySucc()
    {
		// Skin modification events can arrive while this screen is inactive, and only a visible
		// face screen resets navigation to the main panel.
		if(!view.gameObject.activeSelf)
			return;

		Common.ui.clearAll();
        Common.ui.newBieHasFace = NewBie.HAS_FACE;
        Common.ui.navigationPush("UI/Main/MainPanel");
    }
	
	private void OnOkBtn(IEvent evt)
	{
		Common.ui.navigationBack();
	}

	private void OnSkinMatchSimlarSucc(IEvent evt)
	{
		view.ShowSkinList(skinModel.skinInfoList);
	}

	private void OnSkinMatchSimlarError(IEvent evt)
	{
		Common.ui.navigationBack();
	}
	
	private void OnSendFaceBack(IEvent evt)
	{
		// Data that is not a byte array reaches the model as null through the as cast.
		skinModel.GetMatchSkin(evt.data as byte[]);
	}

    public override void OnRegister()
	{
		UpdateListener(true);

	    countModel.SetCountView("face");
        view.Init();
	}
	
	public override void OnRemove()
	{
		UpdateListener(false);
	}
}
