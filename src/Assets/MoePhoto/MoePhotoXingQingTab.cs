/*
 * Colours a tab's image DOWN_COLOR while its toggle is on and white while it is off. Awake uses
 * EventDelegate.Set, which replaces any other onChange handlers on the toggle.
 */
using UnityEngine;

public class MoePhotoXingQingTab : MonoBehaviour {
    
    public GameObject img;
    private static Color UP_COLOR = new Color (1f, 1f, 1f);
	private static Color DOWN_COLOR = new Color(94f/255,71f/255,62f/255);
    
    void Awake ()
    {
		EventDelegate.Set (this.gameObject.GetComponent<UIToggle> ().onChange, onToggleChange);
    }

    private void onToggleChange ()
    {
        if (UIToggle.current.value)
        {
			img.GetComponent<UISprite>().color = DOWN_COLOR;            
        }else
        {
            img.GetComponent<UISprite>().color = UP_COLOR;
        }
    }

}
