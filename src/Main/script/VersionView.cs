/*
 * Loading screen that reports version-check progress through a label and a progress bar. Init
 * starts Common.version.CheckVersion with this view and shows the connecting text. setLabel and
 * the Show methods change the base text, and showProgress appends a percentage to it.
 * showFinishUpdateBundle initialises the config and, one second later, dispatches
 * FINISH_CHECK_VERSION for VersionMediator.
 */
using UnityEngine;
using System.Collections;
using strange.extensions.mediation.impl;
using strange.extensions.dispatcher.eventdispatcher.api;

public class VersionView : EventView
{
	public const string FINISH_CHECK_VERSION = "FINISH_CHECK_VERSION";
	private const string COPY_DEFAULT = "欢迎来到捏偶的世界";
	private const string CONNECTING = "正在初始化捏偶";
	private const string DOWNLOADING_BUNDLE = "正在更新资源包";
	private const string DOWNLOADING_BUNDLE_LOW = "内存不足，只能更新低配资源";
	private const string DOWNLOADING_CONFIG = "正在向服务器出示名片";
	private const string DECOMPRESSING = "正在拆开包装盒";
	private const string FINISH_UPDATE_BUNDLE = "给服务器回眸一笑";
	
	public GameObject label;
	public GameObject progressBar;
	
	/// <summary>
	/// Base text without the percentage, kept so each showProgress call rebuilds the label instead
	/// of appending to the previous one.
	/// </summary>
	private string curText;
	
	public void Init()
	{
		Common.version.CheckVersion(this);
		setLabel(VersionView.CONNECTING);
	}
	
	public void setLabel(string str)
	{
		// Low-memory devices get a different message for the same bundle step; curText then keeps
		// the substituted text.
		if(str == VersionView.DOWNLOADING_BUNDLE && Common.isLowDevice) {
			str = VersionView.DOWNLOADING_BUNDLE_LOW;
		}
		curText = str;
		label.GetComponent<UILabel>().text = str;
	}
	
	public void showProgress(float progress)
	{
		
		// Zero hides the bar; any other value, including negatives or values over one, shows it.
		if(progress == 0)
		{
			progressBar.SetActive(false);
		}else {
			progressBar.SetActive(true);
		}
		// Example: with curText holding the connecting text and progress 0.5, the label reads that
		// text followed by "..50%".
		label.GetComponent<UILabel>().text = curText + ".." + (progress * 100).ToString() + "%";
		progressBar.GetComponent<UIProgressBar>().value = progress;
	}
	
	public void ShowDecompress()
	{
		// Hides the bar first; the setLabel call that follows replaces the "..0%" text that
		// showProgress wrote.
		showProgress(0);
		setLabel(VersionView.DECOMPRESSING);
	}
	
	public void showFinishUpdateBundle()
	{
		setLabel(VersionView.FINISH_UPDATE_BUNDLE);
		Common.config.InitConfig();
		StartCoroutine(IFinishCheckVersion());
	}
	
	private IEnumerator IFinishCheckVersion()
	{
		// The one-second wait keeps the finishing text visible before the mediator may hide this
		// panel.
		yield return new WaitForSeconds(1);
		dispatcher.Dispatch(VersionView.FINISH_CHECK_VERSION);
	}
	
	public void ShowDownloadConfig()
	{
		setLabel(VersionView.DOWNLOADING_CONFIG);
	}
	
	public void ShowDownloadBundle()
	{
		setLabel(VersionView.DOWNLOADING_BUNDLE);
	}
	
	public void ShowCopyDefault()
	{
		setLabel(VersionView.COPY_DEFAULT);
	}
}
