/*
 * One keyframe row of the timeline, which holds its values in text fields. The expressionConfigVO
 * getter builds a new VO from the name, atlas, url, type, part and direction fields on each call,
 * storing the atlas field as bundle. Id and time are separate properties that the setter leaves
 * unchanged, which lets the timeline panel replace a row's expression without moving the row.
 */
using UnityEngine;

public class AnimationToolTimeLineElement : MonoBehaviour
{
    public GameObject idTf;

    public GameObject nameTf;

    public GameObject atlasTf;

    public GameObject urlTf;

    public GameObject typeTf;

    public GameObject partTf;

    public GameObject directionTf;

    public GameObject timeTf;

    public ExpressionConfigVO expressionConfigVO
    {
        get
        {
            ExpressionConfigVO vo = new ExpressionConfigVO();
            
            vo.name = nameTf.GetComponent<UIInput>().value;
            vo.bundle = atlasTf.GetComponent<UIInput>().value;
            vo.url = urlTf.GetComponent<UIInput>().value;
            vo.type = typeTf.GetComponent<UIInput>().value;
            vo.part = partTf.GetComponent<UIInput>().value;
            vo.direction = directionTf.GetComponent<UIInput>().value;

            return vo;
        }
        set
        {
            nameTf.GetComponent<UIInput>().value = value.name;
            atlasTf.GetComponent<UIInput>().value = value.bundle;
            urlTf.GetComponent<UIInput>().value = value.url;
            typeTf.GetComponent<UIInput>().value = value.type;
            partTf.GetComponent<UIInput>().value = value.part;
            directionTf.GetComponent<UIInput>().value = value.direction;
        }
    }

    /// <summary>
    /// Time as text, either taken from curTime or parsed from a saved timeline.
    /// </summary>
    public string time
    {
        get{ return timeTf.GetComponent<UIInput>().value; }
        set { timeTf.GetComponent<UIInput>().value = value; }
    }

    public string id
    {
        get { return idTf.GetComponent<UIInput>().value; }
        set { idTf.GetComponent<UIInput>().value = value; }
    }
}
