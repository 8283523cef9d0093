/*
 * Holds one row of a card_ table. Parse fills four columns, and the loader then sets type from the
 * file suffix.
 */
using UnityEngine;

public class CardConfigVO {
    public string type;
    public string name;
    public string bundle; // 。AssetBundle数据名称
    public string img;  // AssetBundle资源（展示图)
    public string code; //二维码内容 格式：$$path@name
    
    public void Parse(string[] str) {
        name = str[0];
        bundle = str[1];
        img = str[2];
        code = str[3];
    }
}
