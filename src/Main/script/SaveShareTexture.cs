/*
 * Fits a texture inside this widget's width and height while keeping its aspect ratio.
 */
using UnityEngine;

public class SaveShareTexture : MonoBehaviour {

    public GameObject texture;
    
    public void SetTexture(Texture tex)
    {
        int w = gameObject.GetComponent<UIWidget>().width;
        int h = gameObject.GetComponent<UIWidget>().height;
        // Wide or square textures take the full width and tall ones the full height, with the
        // other side truncated to int: a 1000×500 texture in a 500×500 widget gets 500×250.
        float texRato = (float)tex.width / (float)tex.height;
        if (tex.width >= tex.height)
        {
            texture.GetComponent<UITexture>().width = w;
            texture.GetComponent<UITexture>().height = (int)(w / texRato);
        }
        else
        {
            texture.GetComponent<UITexture>().height = h;
            texture.GetComponent<UITexture>().width = (int)(h * texRato);
        }
        
        texture.GetComponent<UITexture>().mainTexture = tex;
    }
}
