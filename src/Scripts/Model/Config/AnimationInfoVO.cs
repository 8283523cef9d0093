/*
 * Holds one row of animationInfo.csv, which the loader keys by id. Parse assigns fourteen string
 * fields strictly by position, so a row with fewer columns throws.
 */
using UnityEngine;

public class AnimationInfoVO {
    public string id;
    public string type; 
    public string path; // 动作路径 ActionPath\ActionName （AssetBundle文件资源内有内部路经）
    public string item; // itemName(预制体内部的gameObjectName)
    public string position; // （只有单人动作有效果）动作的位置
    public string scale; //只有单人动作有效果）动作的尺寸
    public string right; //右手触发道具
    public string left; //左手触发道具
    public string timeline; //动作触发的音效
    public string snap;//截图动画类型
    public string desc; 
    public string step; //截图动画对应的动画步骤
    public string teshu; //截图动画

	public string objectionable;

    public void Parse(string[] str)
    {
        id = str[0];
        type = str[1];
        path = str[2];
        item = str[3];
        position = str[4];
        scale = str[5];
        right = str[6];
        left = str[7];
        timeline = str[8];
        snap = str[9];
        desc = str[10];
        step = str[11];
        teshu = str[12];

		// The fourteenth column, index 13; like every field here it stays a raw string with no
		// conversion.
		objectionable = str[13];
    }
}
