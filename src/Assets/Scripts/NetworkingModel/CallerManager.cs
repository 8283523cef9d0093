/*
 * Runs HTTP requests through one short-lived GameObject per request that carries a Caller
 * component. The callback is stored in a static dictionary keyed by that object. When the Caller
 * reports back through DownloadCallerComplete or PostCallerComplete, the callback runs, its entry
 * is removed and the object is destroyed. Download hands the raw WWW to its callback; the post
 * methods build a WWWForm from text fields, binary fields or both, and return the response text.
 */
using UnityEngine;
using System.Collections.Generic;

public class CallerManager : MonoBehaviour
{
	public delegate void StringBack(string result);
	public delegate void WWWBack(WWW www);

	/// <summary>
	/// Static, so every CallerManager instance shares these callbacks. Each key is a freshly
	/// created GameObject, so Add never meets a duplicate key.
	/// </summary>
	static private Dictionary<GameObject, StringBack> stringDic = new Dictionary<GameObject, StringBack>();
	static private Dictionary<GameObject, WWWBack> wwwDic = new Dictionary<GameObject, WWWBack>();

	public Caller Download(string url, WWWBack succ)
	{
		GameObject go = new GameObject();
		go.name = "Caller:" + url;
		Caller caller = go.AddComponent<Caller>();
		
		wwwDic.Add(go, succ);		
		caller.download(url, this);

		return caller;
	}

	public void Post(string api, Dictionary<string, string> postDic, StringBack succ)
	{
		// The api name is appended directly to CallerConfig.SERVICE_PATH, so it must carry
		// whatever separator the base path lacks.
		string url = CallerConfig.SERVICE_PATH + api;
		
		WWWForm form = new WWWForm();
		string getString = string.Empty;
		foreach (KeyValuePair<string, string> kvp in postDic)
		{
			form.AddField(kvp.Key, kvp.Value);
			// getString only feeds the request object's name and the log, not the request itself.
			getString += "?"+ kvp.Key + "=" + kvp.Value + "&";
		}

		GameObject go = new GameObject();
		go.name = "Caller:" + api + getString;
		Debug.Log("Caller:" + api);
		Caller caller = go.AddComponent<Caller>();
		stringDic.Add(go, succ);
		caller.post(url, form, this);
	}
	
	public void UploadBytes(string api, Dictionary<string, byte[]> postDic, StringBack succ)
	{
		string url = CallerConfig.SERVICE_PATH + api;
		
		WWWForm form = new WWWForm();
		string getString = string.Empty;
		
		foreach (KeyValuePair<string, byte[]> kvp in postDic)
		{
			form.AddBinaryData(kvp.Key,kvp.Value);
			// Concatenating a byte[] yields its type name, not its contents, so the name shows
			// only the field keys.
			getString += "?"+ kvp.Key + "=" + kvp.Value + "&";
		}

		
		GameObject go = new GameObject();
		go.name = "Caller:" + api + getString;
		Debug.Log(go.name);

		Caller caller = go.AddComponent<Caller>();
		stringDic.Add(go, succ);
		caller.post(url, form, this);
	}
	
	public void UploadBytesAndString(string api, Dictionary<string, string> dataDic, Dictionary<string, byte[]> postDic, StringBack succ)
	{
		string url = CallerConfig.SERVICE_PATH + api;
		
		WWWForm form = new WWWForm();
		string getString = string.Empty;
		
		foreach (KeyValuePair<string, string> kvp in dataDic)
		{
			form.AddField(kvp.Key, kvp.Value);
			getString += "?"+ kvp.Key + "=" + kvp.Value + "&";
		}
		
		foreach (KeyValuePair<string, byte[]> kvp in postDic)
		{
			form.AddBinaryData(kvp.Key,kvp.Value);
			getString += "?"+ kvp.Key + "=" + kvp.Value + "&";
		}

		
		GameObject go = new GameObject();
		go.name = "Caller:" + api + getString;
		Debug.Log("Caller:" + api);
		Caller caller = go.AddComponent<Caller>();
		stringDic.Add(go, succ);
		caller.post(url, form, this);
	}
	
	public void DownloadCallerComplete(GameObject go, WWW www)
	{
		// Runs the callback first, then removes the entry and destroys the request object. A go
		// with no entry throws KeyNotFoundException.
		wwwDic[go](www);

		wwwDic.Remove(go);

		Destroy(go);
	}
	
	public void PostCallerComplete(GameObject go, string result)
	{
		// Same order as for downloads, but using the string-callback dictionary filled by Post,
		// UploadBytes and UploadBytesAndString.
		stringDic[go](result);
		
		stringDic.Remove(go);
		
		Destroy(go);
	}
}
