/*
 * Nickname-editing screen. init wires the back and submit buttons, and submit dispatches SUBMIT
 * only when the label no longer shows its fixed prompt text.
 */
using UnityEngine;
using strange.extensions.mediation.impl;
using strange.extensions.dispatcher.eventdispatcher.api;

public class ModifyNameView : View
{	
	public const string SUBMIT 		= "SUBMIT";
	public GameObject backBtn;
	public GameObject submitBtn;
	public UILabel txtNickName;

	[Inject]
	public IEventDispatcher dispatcher{get;set;}

	internal void init()
	{
		UIEventListener.Get(backBtn).onClick += onBackBtnClick;
		UIEventListener.Get(submitBtn).onClick += onSubmitBtnClick;		
	}

	private void onBackBtnClick(GameObject go)
	{
		Common.ui.navigationBack();
	}

	private void onSubmitBtnClick(GameObject go)
	{
		string txt = txtNickName.text;
		// An empty label or any other text still passes; only the exact prompt string is blocked.
		if(txt!="请输入您的昵称")
		{
			dispatcher.Dispatch(SUBMIT);
		}
	}
}
