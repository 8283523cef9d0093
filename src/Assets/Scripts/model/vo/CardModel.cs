/*
 * Loads and saves the current user's card with the server, through three request methods. Each
 * request method posts a string dictionary to an endpoint and passes one of this class's callbacks
 * to handle the JSON reply. When msg is anything but 1, the callback dispatches DATA_ERROR.
 * Otherwise it updates _curCardInfoVO and dispatches a success event. SaveCardInfo keeps the
 * caller's object in _newCardInfoVO until the reply arrives, and only then makes it the current
 * card.
 */
using UnityEngine;
using System.Collections.Generic;
using strange.extensions.dispatcher.eventdispatcher.api;
using LitJson;

/// <summary>
/// 卡片(动态卡片)数据模式接口
/// </summary>
public interface ICardModel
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
	/// 卡片信息
	/// </summary>
	CardInfoVO curCardInfoVO{get; set;}

	/// <summary>
	/// 获得卡片信息
	/// </summary>
	/// <param name="id">Identifier.</param>
	void GetCardInfoById(string id);
	
    /// <summary>
    /// 通过用户ID获得卡片信息
    /// </summary>
	void GetCardInfoByUserId();

    /// <summary>
	/// 保存卡片信息
    /// </summary>
	void SaveCardInfo(CardInfoVO vo);
}

/// <summary>
/// 卡片(动态卡片)数据模式类
/// </summary>
public class CardModel : ICardModel
{
	/// <summary>
	/// 当前卡片数据
	/// </summary>
	CardInfoVO _curCardInfoVO;

	/// <summary>
	/// 新生成的卡片数据
	/// </summary>
	CardInfoVO _newCardInfoVO;

	public CardModel(){}

	// 事件调度器
	[Inject]
	public IEventDispatcher dispatcher {get; set;}

	// 数据模式
	[Inject]
    public IUserModel userModel {get; set;}

	/// <summary>
	/// 获得或者设置当前卡片数据
	/// </summary>
	public CardInfoVO curCardInfoVO
	{
		get
		{
			return _curCardInfoVO;
		}
		set
		{
			_curCardInfoVO = value;
		}
	}

	/// <summary>
	/// 获得卡片信息
	/// </summary>
	/// <param name="id">Identifier.</param>
	public void GetCardInfoById(string id)
	{
		Debug.Log ("CardModel -> getCardInfoById");
		Dictionary<string,string> data = new Dictionary<string, string>();
		data.Add ("id", id);
		// The reply is handled later in OnGetCardInfoByIdSucc, so callers must wait for
		// GET_CARD_INFO_ID_SUCC or DATA_ERROR before reading curCardInfoVO.
		Common.call.Post("card/getCardInfoById", data, OnGetCardInfoByIdSucc);
	}
	void OnGetCardInfoByIdSucc(string result)
	{
		Debug.Log ("CardModel -> OnGetCardInfoByIdSucc");
		JsonData jd = JsonMapper.ToObject(result);
		// A msg of 1 means success. Any other code becomes a card error message sent with
		// DATA_ERROR, and the current card is left untouched.
		int msg = (int)jd["msg"];
		if(msg != 1)
		{
			dispatcher.Dispatch("DATA_ERROR", ErrorMsg.GetCardError(msg));
			return;
		}
		else 
		{
			// The existing object is refilled rather than replaced, so any reference obtained
			// earlier from curCardInfoVO sees the new values. A new object is created only on the
			// first load.
			if(_curCardInfoVO == null)
			{
				_curCardInfoVO = new CardInfoVO();
			}
			_curCardInfoVO.parse(jd["result"]);
			dispatcher.Dispatch("GET_CARD_INFO_ID_SUCC");
		}

		Debug.Log("OnGetCardInfoByIdSucc:result" + result);
	}

    /// <summary>
    /// 通过用户ID获得卡片信息
    /// </summary>
    public void GetCardInfoByUserId()
    {
        Debug.Log ("CardModel -> GetCardInfoByUserId");
        Dictionary<string,string> data = new Dictionary<string, string>();
        data.Add ("userid", userModel.userId);
        Common.call.Post("card/getCardInfoByUserId", data, OnGetCardInfoByUserIdSucc);
    }
    void OnGetCardInfoByUserIdSucc(string result)
    {
        Debug.Log ("CardModel -> OnGetCardInfoByUserIdSucc");
        JsonData jd = JsonMapper.ToObject(result);
        int msg = (int)jd["msg"];
        if(msg != 1)
        {
            dispatcher.Dispatch("DATA_ERROR", ErrorMsg.GetCardError(msg));
            return;
        }
        else 
        {
            // A user without a card gets an empty result. Parsing is then skipped and the previous
            // card, or null, is kept, yet GET_CARD_INFO_USERID_SUCC still fires, so listeners must
            // check curCardInfoVO themselves.
            if(jd["result"].ToString() != string.Empty)
            {
                if(_curCardInfoVO == null)
                {
                    _curCardInfoVO = new CardInfoVO();
                }
                _curCardInfoVO.parse(jd["result"]);
            }
            dispatcher.Dispatch("GET_CARD_INFO_USERID_SUCC");
        }
        
        Debug.Log("OnGetCardInfoByUserIdSucc:result" + result);
    }


    /// <summary>
	/// 保存卡片信息
    /// </summary>
	public void SaveCardInfo(CardInfoVO vo)
    {
        Debug.Log ("CardModel -> SaveCardInfo");
		Dictionary<string,string> data = new Dictionary<string, string>();
		data.Add ("userid", userModel.userId);
		data.Add ("id", vo.id);
		data.Add ("name", vo.name);
		data.Add ("nickname", vo.nickname);
        data.Add ("phone", vo.phone);
        data.Add ("address", vo.address);
        data.Add ("style", vo.style);
        data.Add ("color", vo.color);
        data.Add ("pattern", vo.pattern);

		// The object becomes current only if the save succeeds, so a failed save leaves
		// curCardInfoVO as it was.
		_newCardInfoVO = vo;
		Common.call.Post("card/saveCardInfo", data, OnSaveCardInfoSucc);
    }
	void OnSaveCardInfoSucc(string result)
	{
		Debug.Log ("CardModel -> OnSaveCardInfoSucc");
		JsonData jd = JsonMapper.ToObject(result);
		int msg = (int)jd["msg"];
		if(msg != 1)
		{
			dispatcher.Dispatch("DATA_ERROR", ErrorMsg.GetCardError(msg));
			return;
		}
		else 
		{
			// The server's result is stored as the card's id. The caller's own object then becomes
			// the current card by reference.
			_newCardInfoVO.id = jd["result"].ToString();
			_curCardInfoVO = _newCardInfoVO;
			dispatcher.Dispatch("CARD_MODIFY_SUCC");
		}
		
		Debug.Log("OnSaveCardInfoSucc:result" + result);
	}

}
