using UnityEngine;

public class PhotoInfoVO {
    public string id;
    public string action; // 动作类型及name
    public string item; // 道具/光效
    public string bg;// 背景
    public string position; // 动作位置
    public string scale; //动作缩放
    public string type; // 无效字段
    public string snap; // 摄像机截图动作
    public string bglist; // 背景数组

    public string faceactive; //表情
    public string expression; //动作特写专用字段 左眼|右眼|嘴|眉毛 名称 的样式
    public string direction; // 只判断右靠左靠
    public string show2;//有值则显示第二个NPC 为 1；
    public string action2; //动作特写专用字段 左眼|右眼|嘴|眉毛 名称 的样式
    public string faceactive2;
    public string expression2;//动作特写专用字段 左眼|右眼|嘴|眉毛 名称 的样式
    public string direction2;
    public string desc; // 无效字段

	public string objectionable;

    public void Parse(string[] str) {
        id = str[0];
        action = str[1];
        item = str[2];
        bg = str[3];
        position = str[4];
        scale = str[5];
        type = str[6];
        snap = str[7];
        bglist = str[8];
        faceactive = str[9];
        expression = str[10];
        direction = str[11];
        show2 = str[12];
        action2 = str[13];
        faceactive2 = str[14];
        expression2 = str[15];
        direction2 = str[16];
        desc = str[17];

		objectionable = str[18];
    }
}
