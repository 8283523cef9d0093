/*
 * Drives the main avatar held in Common.avatar.avatar. It covers the idle action, winks at random
 * intervals, mouth movement while speaking, pausing while listening, and AR actions. Update fires
 * a wink every 2 to 5 seconds while winking is on, listening is off and the avatar has a skin.
 * Speaking runs a coroutine that calls Speak every 0.2 seconds until it is stopped, and a round
 * counter ends any older coroutine when speaking restarts. Actions are picked from
 * Common.config.ActionConfig by sex and type, and the idle paths ask for type "0000".
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// 动作管理: 主形象的待机、眨眼、说话和AR动作
/// </summary>
public class ActionManager : MonoBehaviour {

	public bool touch_enable = true;
	private bool _winking = false;
	private bool _listening = false;
	private bool _speaking = false;
	private int _speakRound = 0;
	private float _nextWinkTime = 0f;

	void Update(){
		Avatar avatar = Common.avatar.avatar;
		if(_winking && !_listening && avatar != null && avatar.curSkinInfoVO != null && Time.time >= _nextWinkTime){
			// For example, a wink at Time.time 10 schedules the next one for somewhere between 12
			// and 15.
			_nextWinkTime = Time.time + Random.Range(2f,5f);
			avatar.Wink();
		}
	}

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
		// The integer Random.Range excludes its upper bound, so the index runs from 0 to Count-1.
		// With random off, the first match is returned in the dictionary's enumeration order.
		return random ? list[Random.Range(0,list.Count)] : list[0];
	}

	/// <summary>
	/// 主形象是否活动(待机动作, 眨眼)
	/// </summary>
	public void giveMainAvatarLive(bool live){
		_winking = live;
		if(live){
			PlayMainAvatarDaiji();
		}
	}

	public void PlayMainAvatarDaiji(){
		if(Common.avatar.avatar == null){
			return;
		}
		// This uses mainSkinInfoVO for the sex, while PlayARAction uses the avatar's
		// curSkinInfoVO.
		Common.avatar.avatar.PlayAction(getActionConfigVOBySexAndType(Common.avatar.mainSkinInfoVO.sex,"0000",false));
	}

	/// <summary>
	/// 开始眨眼, 每隔几秒一次
	/// </summary>
	public void MainAvatarStartWink(){
		_winking = true;
		// Setting the next wink time to now makes the next Update wink at once.
		_nextWinkTime = Time.time;
	}

	/// <summary>
	/// 说话: 张嘴直到停止说话
	/// </summary>
	public void MainAvatarStartSpeak(){
		Debug.Log("ActionManager -> MainAvatarStartSpeak");
		if(!_speaking){
			_speaking = true;
			// The round is incremented before the coroutine gets it, so each speaking session has
			// its own number.
			StartCoroutine(ISpeak(++_speakRound));
		}
	}

	// round: 停了又开始说话时, 上一轮的协程醒来后自行结束
	IEnumerator ISpeak(int round){
		while(_speaking && round == _speakRound && Common.avatar.avatar != null){
			Common.avatar.avatar.Speak();
			yield return new WaitForSeconds(0.2f);
		}
		// Only the latest round clears _speaking. For example, stop then start gives round 2 while
		// round 1 is still waiting; round 1 then wakes, sees 1 != 2, and exits without touching
		// round 2's flag.
		if(round == _speakRound){
			_speaking = false;
		}
	}

	public void MainAvatarStopSpeak(){
		Debug.Log("ActionManager -> MainAvatarStopSpeak");
		_speaking = false;
		PlayMainAvatarDaiji();
	}

	/// <summary>
	/// 听: 暂停动作和眨眼
	/// </summary>
	public void PlayMainAvatarStartListen(){
		// The listening flag also stops Update from winking until PlayMainAvatarStopListen clears
		// it.
		_listening = true;
		if(Common.avatar.avatar != null){
			Common.avatar.avatar.PauseAction();
		}
	}

	public void PlayMainAvatarStopListen(){
		_listening = false;
		if(Common.avatar.avatar != null){
			Common.avatar.avatar.ResumeAction();
		}
	}

	/// <summary>
	/// AR动作: 在AR形象上播放, vo为null时回到待机
	/// </summary>
	public void PlayARAction(ActionArConfigVO vo){
		Avatar avatar = Common.avatar.avatar;
		if(avatar == null || avatar.curSkinInfoVO == null){
			return;
		}
		if(vo == null){
			avatar.PlayAction(getActionConfigVOBySexAndType(avatar.curSkinInfoVO.sex,"0000",false));
			return;
		}
		Debug.Log("ActionManager -> PlayARAction " + vo.name);
		// A fresh ActionConfigVO is built from the AR entry, with a fixed speed of "1" and the
		// current skin's sex, so PlayAction takes the same type as normal actions.
		ActionConfigVO actionVO = new ActionConfigVO();
		actionVO.name = vo.name;
		actionVO.bundle = vo.bundle;
		actionVO.url = vo.url;
		actionVO.speed = "1";
		actionVO.sex = avatar.curSkinInfoVO.sex;
		avatar.PlayAction(actionVO);
	}
}
