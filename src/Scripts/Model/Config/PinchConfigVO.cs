/// <summary>
/// Pinch config row holding a name plus the right character's position and scale strings.
/// </summary>
public class PinchConfigVO {
    public string name;
    public string position; //右边角色位置
    public string scale; // 右缩放
    public void Parse(string[] str) {
        name = str[0];
        position = str[1];
        scale = str[2];
    }
}
