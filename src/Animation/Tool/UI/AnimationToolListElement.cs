/*
 * One row of the animation list: setting text updates its label, data holds the entry, and
 * setTexture starts a coroutine that loads an image from a local file path into the row's
 * UITexture once the request finishes.
 */
using UnityEngine;
using System.Collections;

public class AnimationToolListElement : MonoBehaviour
{

    public GameObject label;
    public object data;
    private string _text;

    public string text
    {
        get { return _text; }
        set
        {
            _text = value;
            label.GetComponent<UILabel>().text = text;
        }
    }

    public void setTexture(string path)
    {
        
        StartCoroutine(loadTexture(path));
    }

    private IEnumerator loadTexture(string path)
    {
        WWW www = new WWW("file://" + path);
        yield return www;
        gameObject.GetComponent<UITexture>().mainTexture = www.texture;
    }
}
