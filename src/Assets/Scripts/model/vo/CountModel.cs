/*
 * Tells the server which view the current user opened by posting userid and view to the count
 * endpoint. The reply is only parsed and logged; no event follows either way.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;
using strange.extensions.dispatcher.eventdispatcher.api;

public interface ICountModel
{
	/// <summary>
	/// 事件调度器
	/// </summary>
	IEventDispatcher dispatcher{get; set;}
	
	/// <summary>
	/// 用户数据模式
	/// </summary>
	IUserModel userModel{get; set;}

	/// <summary>
	/// 记录界面
	/// </summary>
	void SetCountView(string view);
}

public class CountModel : ICountModel
{
	public CountModel(){}

	// 事件调度器
	[Inject]
	public IEventDispatcher dispatcher {get; set;}

	// 数据模式
	[Inject]
    public IUserModel userModel {get; set;}

	/// <summary>
	/// 记录界面
	/// </summary>
	public void SetCountView(string view)
	{
		Debug.Log ("CountModel -> SetCountView");
		Dictionary<string,string> data = new Dictionary<string, string>();
		data.Add ("userid", userModel.userId);
		data.Add ("view", view);
		Common.call.Post("count/CountView", data, OnGetSetCountViewSucc);
	}
	void OnGetSetCountViewSucc(string result)
	{
		Debug.Log ("CountModel -> OnGetSetCountViewSucc");
		// Nothing here checks msg or dispatches anything, so a rejected count goes unnoticed by
		// the rest of the program.
		JsonData jd = JsonMapper.ToObject(result);
		Debug.Log("OnGetSetCountViewSucc:result" + result);
	}
}
