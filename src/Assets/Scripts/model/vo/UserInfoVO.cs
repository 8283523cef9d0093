/*
 * Holds plain data for a skin, a skin-list entry and a user. Each class is filled from a server
 * JSON object by parse or from a config line split into strings by parseByConfig. SkinInfoVO can
 * also copy another instance through parseByVO, and UserInfoVO can clone itself.
 */
using UnityEngine;
using LitJson;

/// <summary>
/// 皮肤设置数据结构
/// </summary>
public class SkinInfoVO
{
    public string id = string.Empty;
    // 头发
    public string sex = string.Empty;
    public string toufa_nan = string.Empty;
    public string toufa_nv = string.Empty;
    public string tou = string.Empty;
    public string meimao = string.Empty;
    // 衣服
    public string shenti_nan = string.Empty;
    public string shenti_nv = string.Empty;
    // 表情
    public string yanjing = string.Empty;
    public string zui = string.Empty;
    public string toufa_color = string.Empty;
    public string shenti_color = string.Empty;
    public string yanjing_color = string.Empty;
    public string toushi = string.Empty;
    public string glass = string.Empty;
    public string huzi = string.Empty;
    public string maozi = string.Empty;
    public string bizi = string.Empty;
    /// <summary>
    /// version and current start at "0". parse overwrites version but not current, so a skin read
    /// from JSON keeps current at "0" unless it is set directly or copied in with parseByVO.
    /// </summary>
    public string version = "0";
    /// <summary>
    /// None of the three fill methods sets nick; it stays empty unless assigned directly.
    /// </summary>
    public string nick = string.Empty;
    public string current = "0";

    public SkinInfoVO(){}

    /// <summary>
    /// 解析皮肤数据
    /// </summary>
    public void parse(JsonData data)
    {
        // Every key read here, including id and version, must exist in data.
        id = data["id"].ToString ();
        sex = data["sex"].ToString ();
        toufa_nan = data["toufa_nan"].ToString ();
        toufa_nv = data["toufa_nv"].ToString ();
        tou = data["tou"].ToString ();
        meimao = data["meimao"].ToString ();
        shenti_nan = data["shenti_nan"].ToString ();
        shenti_nv = data["shenti_nv"].ToString ();
        yanjing = data["yanjing"].ToString ();
        zui = data["zui"].ToString ();
        toufa_color = data["toufa_color"].ToString ();
        shenti_color = data["shenti_color"].ToString ();
        yanjing_color = data["yanjing_color"].ToString ();
        toushi = data["toushi"].ToString ();
        glass = data["glass"].ToString ();
        huzi = data["huzi"].ToString ();
        maozi = data["maozi"].ToString ();
        bizi = data["bizi"].ToString ();
        version = data["version"].ToString ();
    }

    /// <summary>
    /// 通过SkinInfoVO来解析
    /// </summary>
    /// <param name="vo">Vo.</param>
    public void parseByVO(SkinInfoVO vo)
    {
        // Copies into this instance field by field, so holders of this reference see the new
        // values. current is copied and nick is not.
        id = vo.id;
        sex = vo.sex;
        toufa_nan = vo.toufa_nan;
        toufa_nv = vo.toufa_nv;
        tou = vo.tou;
        meimao = vo.meimao;
        shenti_nan = vo.shenti_nan;
        shenti_nv = vo.shenti_nv;
        yanjing = vo.yanjing;
        zui = vo.zui;
        toufa_color = vo.toufa_color;
        shenti_color = vo.shenti_color;
        yanjing_color = vo.yanjing_color;
        toushi = vo.toushi;
        glass = vo.glass;
        huzi = vo.huzi;
        maozi = vo.maozi;
        bizi = vo.bizi;
        version = vo.version;
        current = vo.current;
    }

    /// <summary>
    /// 通过个性化配置文件配置的数据来解析
    /// </summary>
    /// <param name="data">Data.</param>
    public void parseByConfig(string[] str)
    {
        // str needs at least 17 entries, read by position from 0 to 16 in this order. A shorter
        // array throws IndexOutOfRangeException. id, version, current and nick are left unchanged.
        sex = str[0];
        toufa_nan = str[1];
        toufa_nv = str[2];
        tou = str[3];
        meimao = str[4];
        shenti_nan = str[5];
        shenti_nv = str[6];
        yanjing = str[7];
        zui = str[8];
        toufa_color = str[9];
        shenti_color = str[10];
        yanjing_color = str[11];
        toushi = str[12];
        glass = str[13];
        huzi = str[14];
        maozi = str[15];
        bizi = str[16];
    }
}

/// <summary>
/// 皮肤设置列表数据结构
/// </summary>
public class SkinListVO
{
    public string skinid = string.Empty;
    public string current = string.Empty;
    public string nick = string.Empty;

    public SkinListVO(){}
    public void parse(JsonData data)
    {
        // All three keys must be present in data.
        skinid = data["skinid"].ToString ();
        current = data["current"].ToString ();
        nick = data["nick"].ToString ();
    }
}

/// <summary>
/// 用户信息数据结构
/// </summary>
public class UserInfoVO
{
    public string id = string.Empty;
    public string nickname = string.Empty;
    public string password = string.Empty;
    public string qq = string.Empty;
    public string phone = string.Empty;
    public string deviceid = string.Empty;
    public string email = string.Empty;

    public UserInfoVO(){}

    /// <summary>
    /// 解析用户数据
    /// </summary>
    public void parse(JsonData data)
    {
        id = data["id"].ToString();
        nickname = data["nickname"].ToString();
        password = data["password"].ToString();
        qq = data["qq"].ToString();
        phone = data["phone"].ToString();
        deviceid = data["deviceid"].ToString();
        email = data["email"].ToString();
    }

    /// <summary>
    /// 通过userInfo.txt的一行来解析: id,nickname,password,qq,phone,deviceid,email
    /// </summary>
    public void parseByConfig(string[] str)
    {
        // str needs at least 7 entries in the order id, nickname, password, qq, phone, deviceid,
        // email.
        id = str[0];
        nickname = str[1];
        password = str[2];
        qq = str[3];
        phone = str[4];
        deviceid = str[5];
        email = str[6];
    }

    /// <summary>
    /// 复制一份, 改动不影响原数据
    /// </summary>
    public UserInfoVO Clone()
    {
        // MemberwiseClone makes a shallow copy. Every field is an immutable string, so assigning a
        // field on the copy leaves the original unchanged.
        return (UserInfoVO)MemberwiseClone();
    }
}
