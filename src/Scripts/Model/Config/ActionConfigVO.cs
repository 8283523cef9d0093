/// <summary>
/// Holds one row of action_nan or action_nv. Parse fills five columns by position; sex is not a
/// column and is set by the loader afterwards.
/// </summary>
public class ActionConfigVO {
    public string name;
    public string bundle; // 动作AssetBundle数组（接Bundle内部后缀bundle文件名）
    public string type; // 类型：Action
    public string url; // 动作路径 ActionPath\ActionName （AssetBundle文件资源内有内部路经）
    public string speed; //动作播放速递
    public string sex; //动作性别

    public void Parse(string[] str) {
        name = str[0];
        bundle = str[1];
        type = str[2];
        url = str[3];
        speed = str[4];
    }
}
