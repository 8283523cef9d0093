/*
 * Mediator for the skin library panel, linking CharacterView events to ISkinModel calls and the
 * model's success events back to the view. INIT requests the skin list, shown when
 * GET_SKIN_LIST_SUCC arrives; CREATE and EDIT open the pinch panel; SUBMIT, CURRENT and DELETE
 * change names, the current skin and the skin list through the model. Saving the current skin
 * refreshes the main avatar and navigates back.
 */
using UnityEngine;
using strange.extensions.mediation.impl;
using strange.extensions.dispatcher.eventdispatcher.api;

public class CharacterMediator : EventMediator {
	[Inject]
	public CharacterView view {get;set;}	

	[Inject]
    public ISkinModel skinModel { get; set; }
	
	[Inject]
    public IUserModel userModel { get; set; }
	
	[Inject]
    public ICountModel countModel { get; set; }
	
	public void UpdateListener(bool toAdd){
		view.dispatcher.UpdateListener(toAdd,CharacterView.INIT,OnInit);	
		view.dispatcher.UpdateListener(toAdd,CharacterView.CREATE,OnCreate);	
		view.dispatcher.UpdateListener(toAdd,CharacterView.SUBMIT,OnNameSubmit);
		view.dispatcher.UpdateListener(toAdd,CharacterView.CURRENT,OnSaveCurrent);
		view.dispatcher.UpdateListener(toAdd,CharacterView.EDIT,OnEdit);
		view.dispatcher.UpdateListener(toAdd,CharacterView.BACK,OnBack);
		view.dispatcher.UpdateListener(toAdd,CharacterView.DELETE,OnDelete);
		
		skinModel.dispatcher.UpdateListener(toAdd, "GET_SKIN_LIST_SUCC", OnGetSkinListSucc);
        skinModel.dispatcher.UpdateListener(toAdd, "SKIN_CURRENT_SAVE_SUCC", OnSaveCurrentSucc);
        skinModel.dispatcher.UpdateListener(toAdd, "SKIN_SKINNAME_SAVE_SUCC", OnSaveSkinNameSucc);
        
	}
	
	private void OnGetSkinListSucc(IEvent evt) 
	{		
		view.ShowSkinList(skinModel.skinModelList);
	}
	/// <summary>
	/// Renames only when the event carries a SkinInfoVO; otherwise it does nothing.
	/// </summary>
	private void OnNameSubmit(IEvent evt){        
        SkinInfoVO skin = new SkinInfoVO();
        if (evt.data != null && evt.data is SkinInfoVO)
        {
            skin = evt.data as SkinInfoVO;
            skinModel.SetSkinNickName(skin);
        }
	}
    private void OnSaveSkinNameSucc(IEvent evt) 
	{	
        
	}
	
	private void OnInit(IEvent evt)
	{
		skinModel.GetSkinList();
	}
	private void OnBack(IEvent evt)
	{
		Common.avatar.showAvatar(skinModel.curSkinInfoVO);
	}
	private void OnCreate(IEvent evt)
	{
        // Without a SkinInfoVO in the event, the pinch panel gets a new skin copied from the
        // default; with one, that object itself is passed after its current field is set to "0".
        SkinInfoVO skin = new SkinInfoVO();
        skin.parseByVO(Common.config.defaultSkinInfoVO);
		if (evt.data != null && evt.data is SkinInfoVO)
		{            
		    skin = evt.data as SkinInfoVO;
            skin.current = "0";
		}		
		
        dispatcher.Dispatch("SHOW_PINCH_PANEL", skin);
        
	}
	private void OnEdit(IEvent evt)
	{
        SkinInfoVO skin = evt.data as SkinInfoVO;        
        dispatcher.Dispatch("SHOW_PINCH_PANEL", skin);
        
	}
	
	private void OnSaveCurrent(IEvent evt)
	{
		// Uses the skin selected in the view, not event data.
		skinModel.SetCurrentSkin(view.CurSkinInfoVO.id);	
	}
	
	private void OnSaveCurrentSucc(IEvent evt) 
	{
        // Runs only on the model's SKIN_CURRENT_SAVE_SUCC, then shows the model's curSkinInfoVO on
        // the main avatar and leaves the panel.
        Common.avatar.mainAvatar.SetNickname(userModel.curUserInfo.nickname);
        Common.avatar.showAvatar(skinModel.curSkinInfoVO);
        Common.ui.navigationBack();
	}
	
	private void OnDelete(IEvent evt)
	{
        SkinInfoVO skin = evt.data as SkinInfoVO;
        skinModel.DeleteSkin(skin.id);

	}
	
	public override void OnRegister ()
	{	
		UpdateListener(true);
		
		countModel.SetCountView("SkinLibrary");
	    view.Init();
	}
	
	public override void OnRemove ()
	{
		UpdateListener(false);
	}
}
