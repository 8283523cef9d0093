/*
 * Keeps the list of expression keyframes on the timeline and converts it to and from the string
 * stored in an entry's timeline column. Rows are added by addExpression or by the timeline setter,
 * and at most one row is selected at a time. A selected row seeks playback to its time, pushes its
 * expression to the factory and follows the current time every frame. The Delete key removes the
 * selected row.
 */
using UnityEngine;
using System;
using System.Collections;

public class AnimationToolTimeLinePanel : MonoBehaviour
{
    public GameObject ScrollView;
    public GameObject Table;

    ArrayList elementGoList;

    GameObject _curElement;
    private void Awake()
    {
        elementGoList = new ArrayList();
    }

    /// <summary>
    /// With a row selected, only its expression is replaced, and its id and time are kept.
    /// Otherwise a new row is added with the current play time and an id one above the largest
    /// existing id: ids 1, 2 and 5 give 6, and an empty list gives 1.
    /// </summary>
    public void addExpression(ExpressionConfigVO vo)
    {
        if (_curElement != null)
        {
            _curElement.GetComponent<AnimationToolTimeLineElement>().expressionConfigVO = vo;
            return;
        }
        int maxId = 0;

        foreach (GameObject element in elementGoList)
        {
            int vid = int.Parse(element.GetComponent<AnimationToolTimeLineElement>().id);
            if (vid > maxId)
            {
                maxId = vid;
            }
        }

        GameObject prefab = Resources.Load<GameObject>("AnimationTool/AnimationToolTimeLineElement");
        GameObject go = NGUITools.AddChild(Table, prefab);
        go.GetComponent<AnimationToolTimeLineElement>().expressionConfigVO = vo;
        go.GetComponent<AnimationToolTimeLineElement>().time = Common.animationToolMain.curTime;
        go.GetComponent<AnimationToolTimeLineElement>().id = (maxId + 1).ToString();
        UIEventListener.Get(go).onClick += OnElementClick;
        elementGoList.Add(go);

        Table.GetComponent<UITable>().Reposition();
    }

    /// <summary>
    /// Clicking the selected row deselects it. Clicking another row deselects all rows, seeks to
    /// that row's time, selects it and applies its expression to the factory.
    /// </summary>
    private void OnElementClick(GameObject go)
    {
        if (_curElement == go)
        {
            _curElement.GetComponent<UIToggle>().Set(false);
            _curElement = null;
            return;
        }
        foreach (GameObject element in elementGoList)
        {
            element.GetComponent<UIToggle>().Set(false);
        }

        Common.animationToolMain.playToTime(go.GetComponent<AnimationToolTimeLineElement>().time);

        _curElement = go;
        _curElement.GetComponent<UIToggle>().Set(true);

        Common.animationToolMain.animation.editExpression(_curElement.GetComponent<AnimationToolTimeLineElement>().expressionConfigVO);
    }

    private void Update()
    {
        if (_curElement == null)
            return;

	    // GetKey is true on every frame the key is held. The row is destroyed, dropped from the
	    // list and the selection cleared, so later frames return early.
	    if (Input.GetKey(KeyCode.Delete))
	    {
            Destroy(_curElement);
            elementGoList.Remove(_curElement);
            _curElement = null;
            Table.GetComponent<UITable>().Reposition();

            return;
	    }

        // While a row is selected, its time is overwritten with the current play time each frame,
        // so moving the playhead retimes that keyframe.
        _curElement.GetComponent<AnimationToolTimeLineElement>().time = Common.animationToolMain.curTime;
    }

    /// <summary>
    /// The getter first clears the selection, then writes each row as
    /// id&amp;name&amp;bundle&amp;url&amp;type&amp;part&amp;direction&amp;time followed by '#', for
    /// example "1&amp;smile&amp;a&amp;u&amp;t&amp;p&amp;d&amp;0.5#".
    /// </summary>
    public string timeline
    {
        get
        {
            foreach (GameObject element in elementGoList)
            {
                element.GetComponent<UIToggle>().Set(false);
            }
            _curElement = null;
            string info = string.Empty;

            foreach (GameObject element in elementGoList)
            {
                AnimationToolTimeLineElement timeLineElement = element.GetComponent<AnimationToolTimeLineElement>();
                ExpressionConfigVO vo = timeLineElement.expressionConfigVO;
                string id = timeLineElement.id;
                string time = timeLineElement.time;
                info += id.ToString() + "&" + vo.name + "&" + vo.bundle + "&" + vo.url + "&" + vo.type + "&" + vo.part + "&" + vo.direction + "&" + time + "#";
            }
            return info;
        }
        // Splitting on the trailing '#' leaves an empty last item, where the loop stops. Rows are
        // added to any existing ones, so callers reset first, as SetAnimationInfo does.
        set
        {
            string[] items = value.Split(new char[] {'#'});

            foreach (string item in items)
            {
                if (item == string.Empty)
                    break;

                GameObject prefab = Resources.Load<GameObject>("AnimationTool/AnimationToolTimeLineElement");

                GameObject element = NGUITools.AddChild(Table, prefab);

                string[] elementInfos = item.Split(new char[] {'&'});
                AnimationTimeLineVO v = new AnimationTimeLineVO();

                v.parse(elementInfos);

                element.GetComponent<AnimationToolTimeLineElement>().expressionConfigVO = v.expressionConfigVO;
                element.GetComponent<AnimationToolTimeLineElement>().time = v.time.ToString();
                element.GetComponent<AnimationToolTimeLineElement>().id = v.id.ToString();
                UIEventListener.Get(element).onClick += OnElementClick;
                elementGoList.Add(element);
            }
            Table.GetComponent<UITable>().repositionNow = true;

        }
    }

    public void SetAnimationInfo(AnimationInfoVO vo)
    {
        reset();

        if (vo.timeline == string.Empty)
            return;
        timeline = vo.timeline;
    }

    /// <summary>
    /// Destroys every row and clears the selection; the scroll view returns to its start.
    /// </summary>
    public void reset()
    {
        ScrollView.GetComponent<UIScrollView>().ResetPosition();

        foreach (GameObject element in elementGoList)
        {
            Destroy(element);
        }
        _curElement = null;
        elementGoList.Clear();
    }
}
