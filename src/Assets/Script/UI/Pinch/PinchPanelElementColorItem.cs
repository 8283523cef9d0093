/*
 * Tints one colour swatch's sprite from a SkinColorConfigVO and keeps that VO for the panel to
 * read back on click.
 */
using UnityEngine;

public class PinchPanelElementColorItem : MonoBehaviour {

    public GameObject img;

    public SkinColorConfigVO vo;

    public void setVO(SkinColorConfigVO _vo)
    {
        vo = _vo;
        // ui must hold at least three '&'-separated numbers on a 0–255 scale; "255&128&0" gives
        // Color(1, 0.502, 0).
        string[] uis = _vo.ui.Split('&');
        Color img_color = new Color(float.Parse(uis[0])/255, float.Parse(uis[1]) / 255, float.Parse(uis[2]) / 255);
        UISprite sprite = img.GetComponent<UISprite>();
        sprite.color = img_color;
    }
}
