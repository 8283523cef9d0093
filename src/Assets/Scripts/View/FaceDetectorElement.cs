/*
 * Holds a skin VO and puts a given texture onto its avatar UITexture.
 */
using UnityEngine;

public class FaceDetectorElement : MonoBehaviour {

    public GameObject avatarTexture;

    public SkinInfoVO skinInfoVO;

    public void ShowTexture(Texture tex){
        this.avatarTexture.GetComponent<UITexture>().mainTexture = tex;
    }
}
