/*
 * Holds one expression_ table row. Parse reads only the first three columns, so part and direction
 * stay null, and type comes from the loader.
 */
using UnityEngine;
public class ExpressionConfigVO {
    public string name;
    public string bundle; // 文字样式AssetBundle数组(接Bundle内部后缀bundle文件名)
    public string url; //文字样式存放目录：ActionPath\ActionName 
    public string type; //暂时没用
    public string part; //暂时没用
    public string direction; //只用判断配件朝向 0正，1反

    public void Parse(string[] str)
    {
        name = str[0];
        bundle = str[1];
        url = str[2];
    }
}
