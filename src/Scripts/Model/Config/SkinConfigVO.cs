/// <summary>
/// Skin config row; Parse reads six columns in order name, bundle, img, model, material, pic and
/// leaves type unset.
/// </summary>
public class SkinConfigVO {
    public string type;
    public string name;
    public string bundle;
    public string img;
    public string model;
    public string material;
    public string pic;

    public void Parse(string[] str) {
        name = str[0];
        bundle = str[1];
        img = str[2];
        model = str[3];
        material = str[4];
        pic = str[5];
    }
}
