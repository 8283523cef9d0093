/*
 * Manages the current user's friends on the server. It fetches the contacts that can still be
 * added, fetches the grouped friend list, checks whether a phone or QQ contact is already a
 * friend, and saves a friend's avatar skin together with a face image. Each request posts a string
 * dictionary and handles the JSON reply in a callback. Callbacks dispatch DATA_ERROR when msg is
 * not 1 and a named success event otherwise. Two fields carry state between a request and its
 * callback. _curFriendVO is set by the check and add requests and filled in from the reply.
 * _curFriendFace is encoded in SaveSkin and uploaded once the skin has a skinid.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using strange.extensions.dispatcher.eventdispatcher.api;
using LitJson;

/// <summary>
/// 朋友数据模式接口
/// </summary>
public interface IFriendModel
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
    /// 好友列表Dictionary
    /// </summary>
    Dictionary<string, ArrayList> friendList{ get; set; }

    /// <summary>
    /// 当前皮肤数据
    /// </summary>
    SkinInfoVO curSkinInfoVO{get; set;}

    /// <summary>
    /// 可以添加的好友列表(通过通讯录解析获得 List<PhoneConfigVO>)
    /// </summary>
    ArrayList friendAddList{ get; set; }

    /// <summary>
    /// 获得通讯录中未增加的好友列表
    /// phoneList 通讯录JSON
    /// </summary>
	void GetAddFriendList(string phoneList);

    /// <summary>
    /// 获得好友列表
    /// </summary>
    void GetFriendList();

    /// <summary>
    /// 更新好友皮肤数据
    /// </summary>
    /// <param name="svo">Svo.</param>
    void SaveSkin(FriendInfoVO fvo, SkinInfoVO vo, Texture2D face);

    /// <summary>
    /// 判断好友是否存在
    /// </summary>
    /// <param name="phoneList">Phone list.</param>
    void judgePhoneFriend(PhoneConfigVO vo);

    /// <summary>
    /// 判断QQ好友是否存在
    /// </summary>
    /// <param name="qq">Qq.</param>
    /// <param name="name">Name.</param>
    void judgeQQFriend(string qq, string name);
}

/// <summary>
/// 朋友数据模式类
/// </summary>
public class FriendModel : IFriendModel
{
    /// <summary>
    /// 好友列表
    /// </summary>
    Dictionary<string, ArrayList> _friendlist;

    /// <summary>
    /// 添加的好友版谜底
    /// </summary>
    FriendInfoVO _curFriendVO;

    /// <summary>
    /// 当前好友的表情用图像
    /// </summary>
    byte[] _curFriendFace;
    
    /// <summary>
    /// 皮肤数据
    /// </summary>
    SkinInfoVO _curSkinInfoVO;

    /// <summary>
    /// 可以添加的好友列表(通过通讯录解析获得 List<PhoneConfigVO>)
    /// </summary>
    ArrayList _friendAddList;
    public FriendModel(){}
    
    // 事件调度器
    [Inject]
    public IEventDispatcher dispatcher {get; set;}

    // 数据模式
    [Inject]
    public IUserModel userModel {get; set;}

    /// <summary>
    /// 好友列表Dictionary
    /// </summary>
    public Dictionary<string, ArrayList> friendList
    {
        get
        {
            return _friendlist;
        }
        set
        {
            _friendlist = value;
        }
    }

    /// <summary>
    /// 当前皮肤数据
    /// </summary>
    public SkinInfoVO curSkinInfoVO
    {
        get
        {
            return _curSkinInfoVO;
        }
        set
        {
            _curSkinInfoVO = value;
        }
    }

    /// <summary>
    /// 可以添加的好友列表(通过通讯录解析获得 List<PhoneConfigVO>)
    /// </summary>
    public ArrayList friendAddList
    {
        get
        {
            return _friendAddList;
        }
        set
        {
            _friendAddList = value;
        }
    }

    /// <summary>
    /// 获得通讯录中未增加的好友列表
    /// </summary>
	public void GetAddFriendList(string phoneList)
	{
        Debug.Log ("FriendModel -> GetAddFriendList");
        Dictionary<string,string> data = new Dictionary<string, string>();
		data.Add ("userid", userModel.userId);
        data.Add ("phonelist", phoneList);
		// phoneList is sent as the raw address-book JSON string; this method does not parse it.
		Common.call.Post("friend/getAddFriendList", data, OnGetAddFriendListSucc);
	}
	void OnGetAddFriendListSucc(string result)
	{
		  Debug.Log ("FriendModel -> OnGetAddFriendListSucc");
		  JsonData jd = JsonMapper.ToObject(result);
		  int msg = (int)jd["msg"];
		  if(msg != 1)
		  {
			 dispatcher.Dispatch("DATA_ERROR", ErrorMsg.GetFriendError(msg));
			 return;
		  }
		  else 
		  {
                // The list is created once and then cleared and refilled, so code holding
                // friendAddList keeps seeing the same instance. On an error reply the list is left
                // as it was.
                if(_friendAddList == null)
                {
                    _friendAddList = new ArrayList();
                }
                _friendAddList.Clear ();
                // When phonelist is empty the list stays cleared, but GET_ADD_FRIEND_LIST_SUCC is
                // still dispatched.
                if(jd["phonelist"].ToString() != string.Empty)
                {
                    // Each element of the JSON array becomes one PhoneConfigVO, in server order.
                    int count = jd["phonelist"].Count;
                    for(int i = 0; i < count; i++)
                    {
                        PhoneConfigVO pvo = new PhoneConfigVO();
                        pvo.ParseVO(jd["phonelist"][i]);
                        _friendAddList.Add (pvo);
                    }
                }
			 
			  dispatcher.Dispatch("GET_ADD_FRIEND_LIST_SUCC");
		  }
		
		  Debug.Log("OnGetAddFriendListSucc:result" + result);
	}

    /// <summary>
    /// 获得好友列表
    /// </summary>
    public void GetFriendList()
    {
        Debug.Log ("FriendModel -> GetFriendList");
        Dictionary<string,string> data = new Dictionary<string, string>();
        data.Add ("userid", userModel.userId);

        Common.call.Post("friend/getFriendList", data, OnGetFriendListSucc);
    }
    void OnGetFriendListSucc(string result)
    {
        Debug.Log ("FriendModel -> OnGetFriendListSucc");
        JsonData jd = JsonMapper.ToObject(result);
        int msg = (int)jd["msg"];
        if(msg != 1)
        {
            dispatcher.Dispatch("DATA_ERROR", ErrorMsg.GetFriendError(msg));
            return;
        }
        else 
        {
            // The dictionary instance is reused and cleared, so the keys from an earlier load
            // cannot collide with the Add calls below.
            if(_friendlist == null)
            {
                _friendlist = new Dictionary<string, ArrayList>();
            }
            _friendlist.Clear ();
            // 解析star好友列表
            if(jd["starfriends"].ToString() != string.Empty)
            {
                // A group gets a key only when its array is non-empty. For example, a reply with
                // two starfriends and an empty phonefriends produces only "star", holding two
                // FriendInfoVO. Readers must therefore check for the key before indexing
                // friendList.
                ArrayList starlist = new ArrayList();
                int count = jd["starfriends"].Count;
                for(int i = 0; i < count; i ++)
                {
                    FriendInfoVO fvo = new FriendInfoVO();
                    fvo.parse(jd["starfriends"][i]);
                    starlist.Add (fvo);
                }
                _friendlist.Add ("star", starlist);
            }
            // 解析phone好友列表
            if(jd["phonefriends"].ToString() != string.Empty)
            {
                ArrayList phonelist = new ArrayList();
                int count = jd["phonefriends"].Count;
                for(int i = 0; i < count; i ++)
                {
                    FriendInfoVO fvo = new FriendInfoVO();
                    fvo.parse(jd["phonefriends"][i]);
                    phonelist.Add (fvo);
                }
                _friendlist.Add ("phone", phonelist);
            }
            // 解析qq好友列表
		    if(jd["qqfriends"].ToString() != string.Empty)
            {
                ArrayList qqlist = new ArrayList();
                int count = jd["qqfriends"].Count;
                for(int i = 0; i < count; i ++)
                {
                    FriendInfoVO fvo = new FriendInfoVO();
                    fvo.parse(jd["qqfriends"][i]);
                    qqlist.Add (fvo);
                }
                _friendlist.Add ("qq", qqlist);
            }

            // 解析自己的皮肤列表
            if(jd["myskins"].ToString() != string.Empty)
            {
                // myskins entries are parsed as FriendInfoVO like the friend groups and stored
                // under "myskin".
                ArrayList skinlist = new ArrayList();
                int count = jd["myskins"].Count;
                for(int i = 0; i < count; i ++)
                {
                    FriendInfoVO fvo = new FriendInfoVO();
                    fvo.parse(jd["myskins"][i]);
                    skinlist.Add (fvo);
                }
                _friendlist.Add ("myskin", skinlist);
            }

            // Dispatched even when every group was empty, in which case friendList holds no keys
            // at all.
            dispatcher.Dispatch("GET_FRIEND_LIST_SUCC");
        }

        Debug.Log("OnGetFriendListSucc:result" + result);
    }

    /// <summary>
    /// 更新好友皮肤数据
    /// </summary>
    /// <param name="svo">Svo.</param>
    public void SaveSkin(FriendInfoVO fvo, SkinInfoVO vo, Texture2D face)
    {
        // 这里将修改的QQ表情图片先保存
        _curFriendFace = face.EncodeToPNG ();

        // face must be set, because it is encoded to PNG before this branch. The branch picks the
        // path from the ids. A non-empty id means an existing friend, whose skin is updated and
        // face uploaded. Otherwise a non-empty qq adds a QQ friend, and failing both a phone
        // friend is added. For example, after judgePhoneFriend returns an empty friendid, a call
        // with that object takes the phone add path.
        if(fvo.id != string.Empty)      // 星朋友或者电话朋友
        {
            Debug.Log ("saveFriendSkin");
            saveFriendSkin(fvo, vo);
        }
        else if(fvo.qq != string.Empty) // QQ朋友
        {
            addQQFriendSkin(fvo, vo);
        }
        else
        {
            Debug.Log ("addPhoneFriendSkin");
            addPhoneFriendSkin(fvo, vo);   // 电话朋友
        }
    }

    /// <summary>
    /// 添加QQ好友皮肤
    /// </summary>
    /// <param name="fvo">Fvo.</param>
    /// <param name="vo">Vo.</param>
    void addQQFriendSkin(FriendInfoVO fvo, SkinInfoVO svo)
    {
        Debug.Log ("FriendModel -> addQQFriendSkin");
        Dictionary<string,string> data = new Dictionary<string, string>();
        data.Add ("userid", userModel.userId);
        data.Add ("qq", fvo.qq);
        data.Add ("name", fvo.name);

        // Every skin field is posted under a key of the same name as the SkinInfoVO field, and
        // addPhoneFriendSkin and saveFriendSkin use the same set.
        data.Add ("sex", svo.sex);
        data.Add ("toufa_nan", svo.toufa_nan);
        data.Add ("toufa_nv", svo.toufa_nv);
        data.Add ("tou", svo.tou);
        data.Add ("meimao", svo.meimao);
        data.Add ("shenti_nan", svo.shenti_nan);
        data.Add ("shenti_nv", svo.shenti_nv);
        data.Add ("yanjing", svo.yanjing);
        data.Add ("zui", svo.zui);
        data.Add ("toufa_color", svo.toufa_color);
        data.Add ("shenti_color", svo.shenti_color);
        data.Add ("yanjing_color", svo.yanjing_color);
        data.Add ("huzi", svo.huzi);
        data.Add ("glass", svo.glass);
        data.Add ("toushi", svo.toushi);
        data.Add ("maozi", svo.maozi);
        data.Add ("bizi", svo.bizi);
      
        // The caller's own object is kept so the callback can write the server's friendid and
        // skinid straight into it.
        _curFriendVO = fvo;

        Common.call.Post("friend/addQQFriendSkin", data, OnAddQQFriendSkinSucc);
    }
    void OnAddQQFriendSkinSucc(string result)
    {
        Debug.Log ("FriendModel -> OnAddQQFriendSkinSucc");
        JsonData jd = JsonMapper.ToObject(result);
        int msg = (int)jd["msg"];
        if(msg != 1)
        {
            dispatcher.Dispatch("DATA_ERROR", ErrorMsg.GetFriendError(msg));
            return;
        }
        else 
        {
            // These assignments update the caller's FriendInfoVO in place. The QQ path uploads no
            // face image, unlike the phone and existing-friend paths.
            _curFriendVO.id = jd["friendid"].ToString ();
            _curFriendVO.skinid = jd["skinid"].ToString ();
            dispatcher.Dispatch("FRIEND_ADD_SUCC");
        }


        Debug.Log("OnAddQQFriendSkinSucc:result" + result);
    }

    /// <summary>
    /// 添加好友电话皮肤
    /// </summary>
    /// <param name="fvo">Fvo.</param>
    /// <param name="vo">Vo.</param>
    void addPhoneFriendSkin(FriendInfoVO fvo, SkinInfoVO svo)
    {
        Debug.Log ("FriendModel -> addPhoneFriendSkin");
        Dictionary<string,string> data = new Dictionary<string, string>();
        data.Add ("userid", userModel.userId);
        data.Add ("phone", fvo.phone);
        data.Add ("name", fvo.name);

        data.Add ("sex", svo.sex);
        data.Add ("toufa_nan", svo.toufa_nan);
        data.Add ("toufa_nv", svo.toufa_nv);
        data.Add ("tou", svo.tou);
        data.Add ("meimao", svo.meimao);
        data.Add ("shenti_nan", svo.shenti_nan);
        data.Add ("shenti_nv", svo.shenti_nv);
        data.Add ("yanjing", svo.yanjing);
        data.Add ("zui", svo.zui);
        data.Add ("toufa_color", svo.toufa_color);
        data.Add ("shenti_color", svo.shenti_color);
        data.Add ("yanjing_color", svo.yanjing_color);
        data.Add ("huzi", svo.huzi);
        data.Add ("glass", svo.glass);
        data.Add ("toushi", svo.toushi);
        data.Add ("maozi", svo.maozi);
        data.Add ("bizi", svo.bizi);
 
        _curFriendVO = fvo;

        Common.call.Post("friend/addPhoneFriendSkin", data, OnaddPhoneFriendSkinSucc);
    }
    void OnaddPhoneFriendSkinSucc(string result)
    {
        Debug.Log ("FriendModel -> OnaddPhoneFriendSkinSucc");
        JsonData jd = JsonMapper.ToObject(result);
        int msg = (int)jd["msg"];
        if(msg != 1)
        {
            dispatcher.Dispatch("DATA_ERROR", ErrorMsg.GetFriendError(msg));
            return;
        }
        else 
        {
            // The face upload needs the skinid the server just returned, so it is started only
            // after the add succeeds.
            _curFriendVO.id = jd["friendid"].ToString ();
            _curFriendVO.skinid = jd["skinid"].ToString ();
            
            Dictionary<string,string> data = new Dictionary<string, string>();
            Dictionary<string, byte[]> dataBytes = new Dictionary<string, byte[]>();
            data.Add ("id", jd["skinid"].ToString ());
            dataBytes.Add ("face", _curFriendFace);
            Common.call.UploadBytesAndString("skin/saveSkinFace", data, dataBytes, OnSaveFaceImageSucc);
            // FRIEND_ADD_SUCC is dispatched right after the upload is started, without waiting for
            // it. The upload's result arrives later as FRIEND_SAVE_FACE_SUCC or DATA_ERROR.
            dispatcher.Dispatch("FRIEND_ADD_SUCC");
        }

        Debug.Log("OnaddPhoneFriendSkinSucc:result" + result);
    }

    /// <summary>
    /// 保存星朋友和电话好友皮肤数据
    /// </summary>
    /// <param name="fid">Fid.</param>
    /// <param name="vo">Vo.</param>
    void saveFriendSkin(FriendInfoVO fvo, SkinInfoVO svo)
    {
        Debug.Log ("FriendModel -> addPhoneFriendSkin");
        Dictionary<string,string> data = new Dictionary<string, string>();
        // An existing friend is identified by its friendid and skinid alone, and no userid is
        // sent.
        data.Add ("friendid", fvo.id);
        data.Add ("skinid", fvo.skinid);

        data.Add ("sex", svo.sex);
        data.Add ("toufa_nan", svo.toufa_nan);
        data.Add ("toufa_nv", svo.toufa_nv);
        data.Add ("tou", svo.tou);
        data.Add ("meimao", svo.meimao);
        data.Add ("shenti_nan", svo.shenti_nan);
        data.Add ("shenti_nv", svo.shenti_nv);
        data.Add ("yanjing", svo.yanjing);
        data.Add ("zui", svo.zui);
        data.Add ("toufa_color", svo.toufa_color);
        data.Add ("shenti_color", svo.shenti_color);
        data.Add ("yanjing_color", svo.yanjing_color);
        data.Add ("huzi", svo.huzi);
        data.Add ("glass", svo.glass);
        data.Add ("toushi", svo.toushi);
        data.Add ("maozi", svo.maozi);
        data.Add ("bizi", svo.bizi);
      
        // The skin save and the face upload below are both issued at once; neither waits for the
        // other's reply.
        Common.call.Post("friend/saveFriendSkin", data, OnSaveFriendSkinSucc);

        Dictionary<string,string> data_face = new Dictionary<string, string>();
        Dictionary<string, byte[]> dataBytes = new Dictionary<string, byte[]>();
        // The image is stored against the friend's existing skinid, which must already be set on
        // fvo.
        data_face.Add ("id", fvo.skinid);
        dataBytes.Add ("face", _curFriendFace);
        Common.call.UploadBytesAndString("skin/saveSkinFace", data_face, dataBytes, OnSaveFaceImageSucc);
    }
    void OnSaveFriendSkinSucc(string result)
    {
        Debug.Log ("FriendModel -> OnSaveFriendSkinSucc");
        JsonData jd = JsonMapper.ToObject(result);
        int msg = (int)jd["msg"];
        if(msg != 1)
        {
            dispatcher.Dispatch("DATA_ERROR", ErrorMsg.GetFriendError(msg));
            return;
        }
        else 
        {
            // The same event name as the add paths, so listeners see FRIEND_ADD_SUCC for both adds
            // and updates.
            dispatcher.Dispatch("FRIEND_ADD_SUCC");
        }
        Debug.Log("OnSaveFriendSkinSucc:result" + result);
    }
    /// <summary>
    /// Shared by both face uploads, from the phone add path and from saveFriendSkin.
    /// </summary>
    void OnSaveFaceImageSucc(string result)
    {
        Debug.Log ("FriendModel -> OnSaveFaceImageSucc");
        JsonData jd = JsonMapper.ToObject(result);
        int msg = (int)jd["msg"];
        if(msg != 1)
        {
            dispatcher.Dispatch("DATA_ERROR", ErrorMsg.GetFriendError(msg));
            return;
        }
        else 
        {
             dispatcher.Dispatch("FRIEND_SAVE_FACE_SUCC");
        }
        Debug.Log("OnSaveFaceImageSucc:result" + result);
    }

    /// <summary>
    /// 判断好友是否存在
    /// </summary>
    /// <param name="phoneList">Phone list.</param>
    public void judgePhoneFriend(PhoneConfigVO vo)
    {
        Debug.Log ("FriendModel -> judgePhoneFriend");
        Dictionary<string,string> data = new Dictionary<string, string>();
        data.Add ("userid", userModel.userId);
        data.Add ("phone", vo.phone);
        data.Add ("name", vo.name);
        // A fresh object replaces _curFriendVO. Callbacks write into whatever _curFriendVO holds
        // when they run, so only one check or add request should be in flight at a time.
        _curFriendVO = new FriendInfoVO();
        _curFriendVO.phone = vo.phone;
        _curFriendVO.name = vo.name;

        Common.call.Post("friend/judgePhoneFriend", data, OnJudgePhoneFriendSucc);
    }
    void OnJudgePhoneFriendSucc(string result)
    {
        Debug.Log ("FriendModel -> OnJudgePhoneFriendSucc");
        JsonData jd = JsonMapper.ToObject(result);
        int msg = (int)jd["msg"];
        if(msg != 1)
        {
            dispatcher.Dispatch("DATA_ERROR", ErrorMsg.GetFriendError(msg));
            return;
        }
        else 
        {
            // The object is sent as the event's payload with status and friendid filled in. A
            // non-empty id later sends SaveSkin down the update path.
            _curFriendVO.status = jd["status"].ToString ();
            _curFriendVO.id = jd["friendid"].ToString ();
            dispatcher.Dispatch("FRIEND_JUDGE_PHONE_SUCC", _curFriendVO);
        }



        Debug.Log("OnJudgePhoneFriendSucc:result" + result);
    }

    /// <summary>
    /// 判断QQ好友是否存在
    /// </summary>
    /// <param name="qq">Qq.</param>
    /// <param name="name">Name.</param>
    public void judgeQQFriend(string qq, string name)
    {
        Debug.Log ("FriendModel -> judgeQQFriend");
        Dictionary<string,string> data = new Dictionary<string, string>();
        data.Add ("userid", userModel.userId);
        data.Add ("qq", qq);
        data.Add ("name", name);
        _curFriendVO = new FriendInfoVO();
        _curFriendVO.qq = qq;
        _curFriendVO.name = name;
  
        Common.call.Post("friend/judgeQQFriend", data, OnJudgeQQFriendSucc);
    }
    void OnJudgeQQFriendSucc(string result)
    {
        Debug.Log ("FriendModel -> OnJudgeQQFriendSucc");
        JsonData jd = JsonMapper.ToObject(result);
        int msg = (int)jd["msg"];
        if(msg != 1)
        {
            dispatcher.Dispatch("DATA_ERROR", ErrorMsg.GetFriendError(msg));
            return;
        }
        else 
        {
            _curFriendVO.status = jd["status"].ToString ();
            _curFriendVO.id = jd["friendid"].ToString ();
            // This event carries no payload; the filled-in object stays only in _curFriendVO.
            dispatcher.Dispatch("FRIEND_JUDGE_QQ_SUCC");
        }
        
        Debug.Log("OnJudgeQQFriendSucc:result" + result);
    }
}

/// <summary>
/// 好友列表数据结构
/// </summary>
public class FriendInfoVO
{
    /// <summary>
    /// 好友ID（unity）
    /// </summary>
    public string id = string.Empty;
    /// <summary>
    /// 皮肤ID
    /// </summary>
    public string skinid = string.Empty;
    /// <summary>
    /// 好友的皮克饭id
    /// </summary>
    public string fuserid = string.Empty;
    /// <summary>
    /// 好友的皮肤id
    /// </summary>
    public string fskinid = string.Empty;
    /// <summary>
    /// 好友状态
    /// </summary>
    public string status = string.Empty;
    /// <summary>
    /// 好友姓名
    /// </summary>
    public string name = string.Empty;
    /// <summary>
    /// QQ号
    /// </summary>
    public string qq = string.Empty;
    /// <summary>
    /// 电话号码
    /// </summary>
    public string phone = string.Empty;
    /// <summary>
    /// 添加时间
    /// </summary>
    public string addtime = string.Empty;
    public FriendInfoVO(){}
    
    /// <summary>
    /// All nine keys must be present in data. Fields left unset elsewhere stay empty strings, which
    /// is what SaveSkin's id and qq checks test against.
    /// </summary>
    public void parse(JsonData data)
    {
        id = data["id"].ToString ();
        skinid = data["skinid"].ToString ();
        fuserid = data["fuserid"].ToString ();
        fskinid = data["fskinid"].ToString ();
        status = data["status"].ToString ();
        name = data["name"].ToString ();
        qq = data["qq"].ToString ();
        phone = data["phone"].ToString ();
        addtime = data["addtime"].ToString ();    
    }
}
