/*
 * Skin color config row whose color and color2 columns hold '&'-separated RGB values from 0 to
 * 255; the static getters turn them into Unity Colors.
 */
using UnityEngine;

public class SkinColorConfigVO {
    public string type;
    public string name;
    public string ui;
    public string color;
    public string color2;
    public void Parse(string[] str)
    {
        name = str[0];
        ui = str[1];
        color = str[2];
        color2 = str[3];
    }

    public static Color getColorByVO(SkinColorConfigVO vo){
        string[] str = vo.color.Split("&"[0]);
        // For example "255&128&0" gives (1, 0.502, 0) with alpha 1; a missing or non-numeric part
        // throws.
        Color c = new Color(float.Parse(str[0]) / 255f, float.Parse(str[1]) / 255f, float.Parse(str[2]) / 255f);
        return c;
    }

    public static Color getColor2ByVO(SkinColorConfigVO vo)
    {
        string[] str = vo.color2.Split("&"[0]);
		Color c = new Color(float.Parse(str[0]) / 255f, float.Parse(str[1]) / 255f, float.Parse(str[2]) / 255f);
        return c;
    }
}
