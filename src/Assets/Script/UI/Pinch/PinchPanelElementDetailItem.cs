/*
 * Shows one selectable pinch-list entry as a sprite chosen from a model or ornament config, and
 * keeps that config on the component so the panel can read it back when the entry is clicked.
 */
using UnityEngine;

public class PinchPanelElementDetailItem : MonoBehaviour {
    public GameObject img;

    public SkinConfigVO vo;

    public SkinOrnamentConfigVO skinOrnamentConfig;

    public void setVO(SkinConfigVO _vo = null)
    {
        vo = _vo;

        UISprite sprite = img.GetComponent<UISprite>();

        // img is split on '_': the first part picks atlas "skin_<part>", and the second is joined
        // to type to form the sprite name, so img "2_05" with type "tou" gives atlas "skin_2" and
        // sprite "tou_05".
        string[] imgs = vo.img.Split('_');
        UIAtlas atlas = Common.asset.Load<UIAtlas>("skin_" + imgs[0], "img", "img", true) as UIAtlas;
        sprite.atlas = atlas;
        // When model is "9999", the atlas loaded above is replaced by skin_1 and the "cancel"
        // sprite is shown.
        if (vo.model == "9999")
        {
            atlas = 
            Common.asset.Load<UIAtlas>("skin_1", "img", "img", true) as UIAtlas;
            sprite.atlas = atlas;
            sprite.spriteName = "cancel";
        }
        else
        {
            sprite.spriteName = vo.type + "_" + imgs[1];
        }
    }

    public void setSkinOrnamentConfigVO(SkinOrnamentConfigVO _vo)
    {
        skinOrnamentConfig = _vo;
        UIAtlas atlas;
        UISprite sprite = img.GetComponent<UISprite>();
        // An ornament with an empty name gets the same cancel sprite; any other follows the img
        // rule used in setVO.
        if (skinOrnamentConfig.name == string.Empty)
        {
            atlas = Common.asset.Load<UIAtlas>("skin_1", "img", "img", true) as UIAtlas;
            sprite.atlas = atlas;
            sprite.spriteName = "cancel";
        }
        else
        {
            string[] imgs = skinOrnamentConfig.img.Split('_');
            atlas = Common.asset.Load<UIAtlas>("skin_" + imgs[0], "img", "img", true) as UIAtlas;
            sprite.atlas = atlas;
            sprite.spriteName = skinOrnamentConfig.type + "_" + imgs[1];
        }
    }
}
