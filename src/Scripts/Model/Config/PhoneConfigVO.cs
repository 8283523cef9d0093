/*
 * Phone entry filled either from a text row by Parse, which strips dashes from the number, or from
 * JSON by ParseVO, which also reads status.
 */
using UnityEngine;

public class PhoneConfigVO {
    public string name;
    public string phone;
    public string status;

    public void Parse(string[] str) {
        name = str[0];
        phone = str[1].Replace("-", string.Empty); // 电话号码
    }

    public void ParseVO(LitJson.JsonData data) {
        phone = data["phone"].ToString(); // 电话号码
        status = data["status"].ToString(); // 状态
    }
}
