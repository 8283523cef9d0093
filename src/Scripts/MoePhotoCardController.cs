/*
 * Drives the text labels and the background texture of a card widget. The card keeps two parallel
 * label sets, a normal set and a "_3" set, and every text setter writes to both so they stay in
 * step whichever set is visible. SetBg then chooses which set is shown and sizes the card texture
 * for a portrait or landscape layout. DrawCardTexture only swaps the texture and leaves its size
 * as SetBg last set it.
 */
using UnityEngine;
using LitJson;

public class MoePhotoCard : MonoBehaviour {
	public GameObject cardTexture;
	public GameObject nameLabelBG;
	public GameObject nameLabel;
	public GameObject nickLabel;
	public GameObject phoneLabel;
	public GameObject addressLabel;
	public GameObject nameLabelBG_3;
	public GameObject nameLabel_3;
	public GameObject nickLabel_3;
	public GameObject phoneLabel_3;
	public GameObject addressLabel_3;
	public GameObject labelPanel;

	/// <summary>
	/// Both copies are written because SetBg may later switch which label set is active, and the
	/// hidden set must already hold the current text.
	/// </summary>
	public void SetName(string str){
		nameLabel.GetComponent<UILabel>().text = str;
		nameLabel_3.GetComponent<UILabel>().text = str;
	}

	public void SetNick(string str){
		nickLabel.GetComponent<UILabel>().text = str;
		nickLabel_3.GetComponent<UILabel>().text = str;
	}

	public void SetPhone(string str){
		phoneLabel.GetComponent<UILabel>().text = str;
		phoneLabel_3.GetComponent<UILabel>().text = str;
	}

	public void SetAddress(string str){
		addressLabel.GetComponent<UILabel>().text = str;
		addressLabel_3.GetComponent<UILabel>().text = str;
	}

	/// <summary>
	/// Codes "1" to "3" select a layout: "1" is portrait 360 by 600 with the normal labels, "2" is
	/// landscape 600 by 360 with the normal labels, and "3" is landscape with the "_3" labels.
	/// </summary>
	public void SetBg(string index){
		// Both sets are hidden first. An unrecognised code leaves no labels shown and the texture
		// at its previous size.
		setNormalActive(false);
		set3Active(false);
		switch(index){
		case "1":
			setNormalActive(true);
			cardTexture.GetComponent<UITexture>().width = 360;
			cardTexture.GetComponent<UITexture>().height = 600;
			// A portrait card shrinks to fit a shorter host widget and keeps the 360:600 ratio.
			// For example, a widget 480 high gives scale 0.8 and a 288 by 480 texture, and the int
			// casts truncate.
			if(gameObject.GetComponent<UIWidget>().height < 600){
				float scale = gameObject.GetComponent<UIWidget>().height / 600f;
				cardTexture.GetComponent<UITexture>().height = (int)(scale * 600f);
				cardTexture.GetComponent<UITexture>().width = (int)(scale * 360f);
			}
			break;
		case "2":
			setNormalActive(true);
			cardTexture.GetComponent<UITexture>().width = 600;
			cardTexture.GetComponent<UITexture>().height = 360;
			break;
		case "3":
			set3Active(true);
			cardTexture.GetComponent<UITexture>().width = 600;
			cardTexture.GetComponent<UITexture>().height = 360;
			break;
		}
	}

	private void setNormalActive(bool value){
		nameLabelBG.SetActive(value);
		nameLabel.SetActive(value);
		nickLabel.SetActive(value);
		phoneLabel.SetActive(value);
		addressLabel.SetActive(value);
	}

	private void set3Active(bool value){
		nameLabelBG_3.SetActive(value);
		nameLabel_3.SetActive(value);
		nickLabel_3.SetActive(value);
		phoneLabel_3.SetActive(value);
		addressLabel_3.SetActive(value);
	}

	public void DrawCardTexture(Texture2D tex){
		cardTexture.GetComponent<UITexture>().mainTexture = tex;
	}
}
