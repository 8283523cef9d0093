/*
 * One selectable style option in the card editor: setVO keeps the config and shows the atlas
 * sprite named type_img.
 */
using UnityEngine;
using LitJson;

public class MoePhotoCardEditElement : MonoBehaviour {
	public GameObject img;

	public CardConfigVO vo;
	public void setVO(CardConfigVO _vo){
		vo = _vo;
		UISprite sprite = img.GetComponent<UISprite>();
		UIAtlas atlas = Common.asset.Load<UIAtlas>(vo.bundle, "img", "img", true) as UIAtlas;
		sprite.atlas = atlas;
		// The sprite name joins type and img with an underscore, so type "bg" and img "3" give
		// "bg_3".
		sprite.spriteName = vo.type + "_" + vo.img;
	}
}
