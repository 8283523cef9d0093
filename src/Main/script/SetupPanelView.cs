/*
 * Settings screen that routes each button click to a navigation push, a Common.plugin alert, or a
 * dispatcher event for its mediator. init wires the button listeners, dispatches INIT and hides
 * the QQ button. initPanel fills the name and version labels and hides all the binding buttons.
 * Clear-cache and logout both open a confirm dialog with this view as the callback target. Each
 * stores its marker in curAlert, so getAlertSucc can dispatch CLEAR or LOGOUT.
 */
using UnityEngine;
using strange.extensions.mediation.impl;
using strange.extensions.dispatcher.eventdispatcher.api;

public class SetupPanelView : EventView,IAlertView
{
	public const string INIT 			= "INIT";
	public const string LOGOUT 			= "LOGOUT";
	public const string CLEAR 			= "CLEAR";
	public const string BACK 			= "BACK";
	public const string QQ_BIND 		= "QQ_BIND";
	
	/// <summary>
	/// Private markers held in curAlert; they are never dispatched themselves.
	/// </summary>
	private const string ALERT_CLEAR_UP	= "ALERT_CLEAR_UP";
	private const string ALERT_LOGOUT	= "ALERT_LOGOUT";
	public GameObject backBtn;
	public GameObject modifyNameBtn;
	public GameObject aboutusBtn;
	public GameObject pointBtn;
	public GameObject clearUpBtn;
	public GameObject logoutBtn;
	
	public GameObject QQBtn;
	public GameObject QQCandelBtn;
	public GameObject QQTxtLogin;
	public GameObject weiboBtn;
	public GameObject wbCandelBtn;
	public GameObject wbTxtLogin;
	public GameObject phoneBtn;
	public GameObject phoneCandelBtn;
	public GameObject phoneTxtLogin;
	public UILabel name;
	public UILabel version;
	/// <summary>
	/// Holds the last confirmation opened. It stays null until one of the two confirming buttons is
	/// clicked, and while it is null getAlertSucc dispatches nothing.
	/// </summary>
	private string curAlert;

	[Inject]
	public IEventDispatcher dispatcher{get;set;}
	
	internal void init()
	{
		UIEventListener.Get(backBtn).onClick += onBackBtnClick;
		UIEventListener.Get(modifyNameBtn).onClick += onModifyNameBtnClick;
		UIEventListener.Get(aboutusBtn).onClick += onAboutusBtnClick;
		UIEventListener.Get(pointBtn).onClick += onPointBtnClick;
		UIEventListener.Get(clearUpBtn).onClick += onClearUpBtnClick;
		UIEventListener.Get(logoutBtn).onClick += onLogoutBtnClick;
		
		UIEventListener.Get(QQBtn).onClick += onQQloginBtnClick;
		UIEventListener.Get(weiboBtn).onClick += onWeiboBtnClick;
		UIEventListener.Get(phoneBtn).onClick += onPhoneBtnClick;
		dispatcher.Dispatch(SetupPanelView.INIT);
		// Runs after INIT is dispatched, so the QQ button ends up hidden even if code handling
		// INIT activates it.
		QQBtn.SetActive(false);
	}


	public void initPanel(string userName)
	{
		// Every binding button, cancel button and login text is switched off here, whatever state
		// init left them in.
		name.text = userName;
		version.text = Common.app.version;
		
		QQBtn.SetActive(false);
		QQCandelBtn.SetActive(false);
		QQTxtLogin.SetActive(false);
		
		weiboBtn.SetActive(false);
		wbCandelBtn.SetActive(false);
		wbTxtLogin.SetActive(false);
		
		
		phoneBtn.SetActive(false);
		phoneCandelBtn.SetActive(false);
		phoneTxtLogin.SetActive(false);
	}
	
	private void onBackBtnClick(GameObject go)
	{
		// BACK goes out before navigationBack is called, so listeners run first.
		dispatcher.Dispatch(SetupPanelView.BACK);
		Common.ui.navigationBack();
	}
	
	private void onModifyNameBtnClick(GameObject go)
	{
		Common.ui.navigationPush("UI/Setup/SetModifyNamePanel");
		Debug.Log("onModifyNameBtnClick");
	}
	//QQ绑定
	private void onQQloginBtnClick(GameObject go)
	{
		Common.plugin.BindingQQ(this);
		
	}
	public void onQQBind()
	{
		Common.plugin.ShowAlertMsg("等待更新中","我知道了",0);
	}
	//微博绑定
	private void onWeiboBtnClick(GameObject go)
	{
		Debug.Log("onWeiboBtnClick");
		Common.plugin.ShowAlertMsg("等待更新中","我知道了",0);
	}
	//手机
	private void onPhoneBtnClick(GameObject go)
	{
		Common.ui.navigationPush("UI/Setup/SetPhonePanel");
		Debug.Log("onPhoneBtnClick");
	}
	private void onAboutusBtnClick(GameObject go)
	{
		Debug.Log("onAboutusBtnClick");
		Common.ui.navigationPush("UI/Setup/SetAboutUsPanel");
	}
	
	private void onPointBtnClick(GameObject go)
	{
		Debug.Log("onPointBtnClick");
	}
	
	private void onClearUpBtnClick(GameObject go)
	{
		curAlert = SetupPanelView.ALERT_CLEAR_UP;
		Common.plugin.ShowAlertButton(this,"确定清除缓存吗？","确定","取消");
	}
	
	// 接收提示窗口成功
	public void getAlertSucc()
	{
		// At most one branch can match, because curAlert holds a single marker.
		if(curAlert == SetupPanelView.ALERT_CLEAR_UP)
		{
			dispatcher.Dispatch(SetupPanelView.CLEAR);
		}
		if(curAlert == SetupPanelView.ALERT_LOGOUT)
		{
			dispatcher.Dispatch(SetupPanelView.LOGOUT);
		}
	}
	
	private void onLogoutBtnClick(GameObject go)
	{
		curAlert = SetupPanelView.ALERT_LOGOUT;
		Common.plugin.ShowAlertButton(this,"确定退出登录吗？","确定","取消");
	}
}
