/*
 * Runs one HTTP request from a GameObject. post sends a form behind a loading indicator, and
 * download fetches a URL. Each runs in a coroutine that passes the result to the CallerManager and
 * then drops the stored request. On failure it shows a retry-or-cancel alert, and getAlertSucc
 * restarts the same coroutine from the kept fields.
 */
using UnityEngine;
using System.Collections;

public class Caller : MonoBehaviour, IAlertView {

	private bool _isDownload;//是否是下载操作
	private CallerManager _manager;
	private string _url;
	private WWWForm _form;

	public WWW downloadWWW;

	public void post(string url, WWWForm form, CallerManager manager)
	{
		_manager = manager;
		_url = url;
		_form = form;
		Common.plugin.ShowLoading();
		StartCoroutine(load());
	}
	
	IEnumerator load()
	{
		
		WWW www = new WWW(_url, _form);
		yield return www;
		
		Common.plugin.StopLoading();
		if (www.error == null && www.isDone)
		{
			_manager.PostCallerComplete(this.gameObject, www.text);
			
			www.Dispose();
			
			// These are cleared only on success, so a failed request keeps them for a retry.
			_manager = null;
			_url = null;
			_form = null;
		}
		else
		{
			Debug.Log("error is :" + www.error);
			Common.plugin.ShowAlertButton(this,"网络连接失败!", "重试","取消");
			www.Dispose();
		}
	}

	public void download(string url, CallerManager manager)
	{
		_isDownload = true;
		_manager = manager;
		_url = url;
		StartCoroutine(Idownload());
		
	}
	
	IEnumerator Idownload()
	{
		downloadWWW = new WWW(_url);
		yield return downloadWWW;

		if (downloadWWW != null && downloadWWW.error == null && downloadWWW.isDone)
		{
			_manager.DownloadCallerComplete(this.gameObject, downloadWWW);
			// The WWW is disposed as soon as the manager returns, so the manager must read it
			// inside that call.
			downloadWWW.Dispose();
			downloadWWW = null;
			
			_manager = null;
			_url = null;
			_form = null;
		}
		else
		{
			Debug.Log("网络连接失败");
			Common.plugin.ShowAlertButton(this,"网络连接失败!", "重试","取消");
			downloadWWW.Dispose();
			downloadWWW = null;
		}
		
	}
	
	public void getAlertSucc(){
		if(_isDownload){
			StartCoroutine(Idownload());
		}else{
			StartCoroutine(load());
		}
	}
}
