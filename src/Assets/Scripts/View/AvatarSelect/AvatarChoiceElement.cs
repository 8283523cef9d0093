/*
 * Shows one avatar entry, a friend via init or the user via initSelf, with a name and a head
 * fetched by skin id.
 */
using UnityEngine;

public class AvatarChoiceElement : MonoBehaviour {

    public GameObject texture;
    public GameObject label;

    public FriendInfoVO vo;

    public bool isSelf = false;

    public void init(FriendInfoVO _vo){
        this.vo = _vo;
        this.label.GetComponent<UILabel>().text = this.vo.name;
        Common.head.getHeadBySkinID(this.vo.skinid,ShowHeadSnap);
    }

    public void initSelf(UserInfoVO user,SkinInfoVO skin){
        this.isSelf = true;
        this.label.GetComponent<UILabel>().text = user.nickname;
        Common.head.getHeadBySkinID(skin.id,ShowHeadSnap);
    }

    public void ShowHeadSnap(Texture tex){
        // Unity's object check skips the update if this element was destroyed before the head
        // arrived.
        if(this){
            this.texture.GetComponent<UITexture>().mainTexture = tex;
        }
    }
}
