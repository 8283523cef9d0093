using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 动作管理: 主形象的待机、眨眼、说话和AR动作
/// </summary>
public class ActionManager : MonoBehaviour {

	public bool touch_enable = true;
	private bool _live = false;

	/// <summary>
	/// 按性别和类型取动作配置, random为真时随机取一个
	/// </summary>
	public ActionConfigVO getActionConfigVOBySexAndType(string sex,string type,bool random){
		List<ActionConfigVO> list = new List<ActionConfigVO>();
		foreach(ActionConfigVO vo in Common.config.ActionConfig[sex].Values){
			if(vo.type == type){
				list.Add(vo);
			}
		}
		if(list.Count == 0){
			return null;
		}
		return random ? list[Random.Range(0,list.Count)] : list[0];
	}

	/// <summary>
	/// 主形象是否活动(待机动作)
	/// </summary>
	public void giveMainAvatarLive(bool live){
		_live = live;
		if(live){
			PlayMainAvatarDaiji();
		}
	}

	public void PlayMainAvatarDaiji(){
		if(Common.avatar.avatar == null){
			return;
		}
		Common.avatar.avatar.PlayAction(getActionConfigVOBySexAndType(Common.avatar.mainSkinInfoVO.sex,"0000",false));
	}

	public void MainAvatarStartWink(){
		if(_live && Common.avatar.avatar != null){
			Common.avatar.avatar.Wink();
		}
	}

	public void MainAvatarStartSpeak(){
		if(Common.avatar.avatar != null){
			Common.avatar.avatar.Speak();
		}
	}

	public void MainAvatarStopSpeak(){
		PlayMainAvatarDaiji();
	}

	public void PlayMainAvatarStartListen(){
		_live = false;
	}

	public void PlayMainAvatarStopListen(){
		_live = true;
	}

	public void PlayARAction(ActionArConfigVO vo){
		Debug.Log("ActionManager -> PlayARAction " + vo.name);
	}
}
