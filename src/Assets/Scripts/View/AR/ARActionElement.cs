/*
 * Shows one AR action tab. The label stays hidden from Awake until text is set, which swaps the
 * image for the label; setVO stores the config and shows its title.
 */
using UnityEngine;

public class ARActionElement : MonoBehaviour {

    public GameObject img;
    public GameObject label;
    public ActionArConfigVO vo;

    void Awake(){
        NGUITools.SetActive(this.label,false);
    }

    public string text{
        set{
            NGUITools.SetActive(this.label,true);
            NGUITools.SetActive(this.img,false);
            this.label.GetComponent<UILabel>().text = value;
        }
    }

    public void setVO(ActionArConfigVO _vo){
        this.vo = _vo;
        this.text = this.vo.title;
    }
}
