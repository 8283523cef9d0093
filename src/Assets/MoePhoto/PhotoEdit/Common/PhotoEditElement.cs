/*
 * Fills an element's icon from an expression config. Types other than bg load the bundle's image
 * atlas and build a sprite name from the part or type, plus a direction letter or the url value.
 * The bg type hides the sprite and loads a texture instead.
 */
using UnityEngine;

public class PhotoEditElement : MonoBehaviour {

    public ExpressionConfigVO vo;
    public GameObject img;
    public GameObject texture;

    public void setVO(ExpressionConfigVO _vo)
    {
        vo = _vo;
        
        // 设置 图片
        UISprite iconSprite = img.GetComponent<UISprite>();
        UIAtlas atlas = null;

        if (vo.type != "bg")
        {
            NGUITools.SetActive(texture, false);
            atlas = Common.asset.Load<UIAtlas>(_vo.bundle, "img", "img", true) as UIAtlas;
            iconSprite.atlas = atlas;
        }

        if (vo.type == "direction")
        {
            // An unknown direction leaves the suffix empty, giving names such as "zui_".
            string direction = string.Empty;
            switch (vo.direction)
            {
                case "center":
                    direction = "c";
                    break;
                case "up":
                    direction = "u";
                    break;
                case "down":
                    direction = "d";
                    break;
                case "left":
                    direction = "l";
                    break;
                case "right":
                    direction = "r";
                    break;
                default:
                    break;
            }


            // Both eyes share one sprite. For example, part zui with direction left gives "zui_l".
            if (vo.part == "yanjing_R" || vo.part == "yanjing_L")
                iconSprite.spriteName = "yanjing" + "_" + direction;
            if (vo.part == "zui")
                iconSprite.spriteName = "zui" + "_" + direction;
            if (vo.part == "meimao")
                iconSprite.spriteName = "meimao" + "_" + direction;

        }  else {

            // Types outside this switch, bg included, leave spriteName unchanged. Type mianju with
            // url 2 gives "shi_mianju_2".
            switch (vo.type)
            {
                case "yanjing":
                    iconSprite.spriteName = "yanjing" + "_" + "teshu" + "_" + vo.url;
                    break;
                case "zui":
                    iconSprite.spriteName = "zui" + "_" + "teshu" + "_" + vo.url;
                    break;
                case "meimao":
                    iconSprite.spriteName = "meimao" + "_" + "teshu" + "_" + vo.url;
                    break;
                case "mianju":
                    iconSprite.spriteName = "shi_mianju" + "_" + vo.url;
                    break;
                default:
                    break;
            }
        }
        // 设置 背景
        if (vo.type == "bg")
        {
            NGUITools.SetActive(img, false);
            
			// Loads "bg_" plus the url from the config's bundle. Unlike the other types, bg never
			// hides the texture object here.
			Texture bg = Common.asset.Load<Texture>(vo.bundle, "bg" + "_" + vo.url, "bg", true) as Texture;
            texture.GetComponent<UITexture>().mainTexture = bg;
        }
    }
}
