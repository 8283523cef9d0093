/// <summary>
/// Holds one row of action_qipao.csv. Parse copies four fields by position, so the file's column
/// order must match.
/// </summary>
public class ActionQipaoConfigVO {
    public string name;
    public string bundle; // 动作AssetBundle数组(接Bundle内部后缀bundle文件名）
    public string model; //路径 ActionPath\ActionName 
    public string pic; //贴图：ActionPath\ActionName （AssetBundle文件资源内有内部路经）

    public void Parse(string[] str) {
        name = str[0];
        bundle = str[1];
        model = str[2];
        pic = str[3];
    }
}
