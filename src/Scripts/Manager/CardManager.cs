/*
 * Loads the card factory prefab from Resources, adds it under this object through NGUI, and
 * forwards background, color, picture, drawing and skin calls to its CardFactory component. Call
 * InitCardFactory first, because every forwarding method uses the card field it sets.
 */
using UnityEngine;

public class CardManager : MonoBehaviour {
	public CardFactory card;
	private GameObject _cardFactory;
	
	public void InitCardFactory() {
		GameObject res = Resources.Load<GameObject>("CardFactory/CardFactory");
		_cardFactory = NGUITools.AddChild(gameObject, res);
		card = _cardFactory.GetComponent<CardFactory>();
	}
	public void RemoveCardFactory() {
		// The null check makes a repeat call, or a call before InitCardFactory, do nothing.
		if (_cardFactory != null) {
			GameObject.Destroy(_cardFactory);
			_cardFactory = null;
		}
	}
    
    public void ChangeCardBG(CardConfigVO vo)
    {
        card.ChangeBG(vo);
    }

    public void ChangeCardColor(CardConfigVO vo)
    {
        card.ChangeColor(vo);
    }

    public void ChangeCardPic(CardConfigVO vo)
    {
        card.ChangePic(vo);
    }

    public void DrawCardByCard(MoePhotoCard moecard)
    {
        card.DrawByCard(moecard);
    }

    public void SetSkinInfoVO(SkinInfoVO vo = null) {
        card.SetSkinInfo(vo);
    }
}
