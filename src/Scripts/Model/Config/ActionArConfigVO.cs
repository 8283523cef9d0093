/// <summary>
/// Holds one row of action_ar.csv. Parse copies the first five comma-split fields in column order,
/// and a row with fewer than five fields throws.
/// </summary>
public class ActionArConfigVO {
    public string name;
    public string bundle; // AssetBundle数组(接Bundle内部后缀bundle文件名)ActionPath\ActionName \AR\ActionArJSONFile
    public string url; //路径 ActionPath\ActionName 
    public string extra; //NHLJ1|7.5|-8.0|1,NHLJ2|19.5|-17|2  动作开始时间/音乐id/脸部偏移
    public string title; //氛围 目前动作都配的默认

    public void Parse(string[] str) {
        name = str[0];
        bundle = str[1];
        url = str[2];
        extra = str[3];
        title = str[4];
    }
}
