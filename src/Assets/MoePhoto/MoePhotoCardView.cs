/*
 * Shows a card built from one of several alternative background objects, pushing color, picture
 * and text onto the active one through its MoePhotoCardEditBg component. Each change also writes
 * the applied value back into the held CardInfoVO. ChangeBg must run first, because every other
 * change acts on the background it selects.
 */
using System;
using UnityEngine;

public class MoePhotoCardView : MonoBehaviour
{
    public GameObject[] CardEditBgList;

    private GameObject _curCardBg;

    private CardInfoVO _cardInfoVO;

    public GameObject CurCardBg
    {
        get
        {
            return this._curCardBg;
        }
    }

    public CardInfoVO cardInfoVO
    {
        get
        {
            return this._cardInfoVO;
        }
    }

    /// <summary>
    /// Gives the view a record to write into even if a change method is called before
    /// SetCardInfoVO.
    /// </summary>
    private void Awake()
    {
        this._cardInfoVO = new CardInfoVO();
    }

    public void SetCardInfoVO(CardInfoVO vo = null)
    {
        this._cardInfoVO = vo;
        if (this._cardInfoVO == null)
        {
            this._cardInfoVO = Common.config.defaultCardInfoVO;
        }

        // The record's style, color and pattern are keys into the bg, color and pic config tables.
        // The background is applied first so that the color and picture land on the newly active
        // object.
        CardConfigVO bgVO = Common.config.CardConfig["bg"][this._cardInfoVO.style];
        this.ChangeBg(bgVO);
        CardConfigVO colorVO = Common.config.CardConfig["color"][this._cardInfoVO.color];
        this.ChangeColor(colorVO);
        CardConfigVO picVO = Common.config.CardConfig["pic"][this._cardInfoVO.pattern];
        this.ChangePic(picVO);
        this.SetName(this._cardInfoVO.name);
        this.SetNick(this._cardInfoVO.nickname);
        this.SetPhone(this._cardInfoVO.phone);
        this.SetAddress(this._cardInfoVO.address);
    }


    public void HideAllBG()
    {
        for (int i = 0; i < this.CardEditBgList.Length; i++)
        {
            NGUITools.SetActive(this.CardEditBgList[i], false);
        }
    }

    /// <summary>
    /// vo.code is a one-based index into CardEditBgList, so code "2" activates element 1 and hides
    /// the rest. A code that matches no index hides every background and leaves _curCardBg as it
    /// was.
    /// </summary>
    public void ChangeBg(CardConfigVO vo)
    {
        for (int i = 0; i < this.CardEditBgList.Length; i++)
        {
            if (i == int.Parse(vo.code) - 1)
            {
                NGUITools.SetActive(this.CardEditBgList[i], true);
                this._curCardBg = this.CardEditBgList[i];
				this._curCardBg.GetComponent<MoePhotoCardEditBg>().updateCardAvatarCamera();
            }
            else
            {
                NGUITools.SetActive(this.CardEditBgList[i], false);
            }
        }
        this._cardInfoVO.style = vo.name;
    }

    public void ChangeColor(CardConfigVO vo)
    {
        UITexture tex = this._curCardBg.GetComponentInChildren<UITexture>();
        // vo.code holds three 0-255 components joined by underscores. For example, "255_128_0"
        // gives r 1, g about 0.502 and b 0, which tints the first UITexture under the active
        // background.
        string[] colors = vo.code.Split('_');
        float r = int.Parse(colors[0]) / 255f;
        float g = int.Parse(colors[1]) / 255f;
        float b = int.Parse(colors[2]) / 255f;
        Color color = new Color(r, g, b);
        tex.color = color;
        this._cardInfoVO.color = vo.name;
    }

    public void ChangePic(CardConfigVO vo)
    {
        this._curCardBg.GetComponent<MoePhotoCardEditBg>().setPic(vo.code);
        this._cardInfoVO.pattern = vo.name;
    }

    public void SetName(string str)
    {
        this._curCardBg.GetComponent<MoePhotoCardEditBg>().setName(str);
        this._cardInfoVO.name = str;
    }


    public void SetNick(string str)
    {
        this._curCardBg.GetComponent<MoePhotoCardEditBg>().setNick(str);
        this._cardInfoVO.nickname = str;
    }

    public void SetPhone(string str)
    {
        this._curCardBg.GetComponent<MoePhotoCardEditBg>().setPhone(str);
        this._cardInfoVO.phone = str;
    }

    public void SetAddress(string str)
    {
        this._curCardBg.GetComponent<MoePhotoCardEditBg>().setAddress(str);
        this._cardInfoVO.address = str;
    }
}
