/*
 * Shows a photo's description and asks Common.photo to draw the photo; drawSucc puts the drawn
 * texture on the texture widget.
 */
using UnityEngine;

public class SaveSharePhoto : MonoBehaviour {
    public GameObject texture;
    public GameObject tf;

    

    public void setPhotoInfoVO( PhotoInfoVO vo )
    {
        Common.photo.drawPhotoBySharePhotoPanel(vo, this.gameObject);
        tf.GetComponent<UILabel>().text = vo.desc;
    }

    public void drawSucc( Texture2D tex )
    {
        texture.GetComponent<UITexture>().mainTexture = tex;
    }
}
