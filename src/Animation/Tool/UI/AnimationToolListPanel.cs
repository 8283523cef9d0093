/*
 * Shows every entry of Common.config.AnimationInfoConfig as a selectable row, with the entry's key
 * as label and its cover image as thumbnail. Start builds the rows, and updateList destroys and
 * rebuilds them after each save or delete. A click marks one row selected and loads that entry
 * into the editor through AnimationToolMain.SetAnimationInfo.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AnimationToolListPanel : MonoBehaviour
{
    public GameObject ScrollView;
    public GameObject Table;

    ArrayList elementGOList;

    GameObject _curElement;
    AnimationInfoVO _curAnimationInfoVO;

	void Start ()
    {
        elementGOList = new ArrayList();
        parseAnimationList();
	}

    public void parseAnimationList()
    {
        Dictionary<string, AnimationInfoVO> animationInfoConfig = Common.config.AnimationInfoConfig;

        foreach (KeyValuePair<string, AnimationInfoVO> entry in animationInfoConfig)
        {
            object obj = Resources.Load("AnimationTool/AnimationListElement") as GameObject;
            GameObject element = NGUITools.AddChild(Table, obj as GameObject);

            UIEventListener.Get(element).onClick += OnElementClick;

            AnimationToolListElement listElement = element.GetComponent<AnimationToolListElement>();

            listElement.text = entry.Key;
            listElement.data = entry.Value;
            // The thumbnail path matches where drawCoverImageSucc writes the cover.
            listElement.setTexture(Application.dataPath + "/Animation/" + entry.Value.id +".jpg");

            elementGOList.Add(element);
        }

        Table.GetComponent<UITable>().repositionNow = true;
    }

    public void updateList()
    {
        foreach (GameObject element in elementGOList)
        {
            NGUITools.Destroy(element);
        }
        elementGOList.Clear();

        parseAnimationList();
    }

    /// <summary>
    /// Rows act as a radio group. Clicking the selected row sets it on again instead of clearing
    /// it. Clicking any other row turns all other rows off and loads the clicked row's entry.
    /// </summary>
    void OnElementClick(GameObject element)
    {
        if (_curElement == element)
        {
            _curElement.GetComponent<UIToggle>().Set(true);
            return;
        }
        _curElement = element;

        foreach (GameObject go in elementGOList)
        {
            if (go != _curElement)
            {
                go.GetComponent<UIToggle>().Set(false);
            }
            else
            {
                go.GetComponent<UIToggle>().Set(true);
            }
        }

        _curAnimationInfoVO = _curElement.GetComponent<AnimationToolListElement>().data as AnimationInfoVO;

        Common.animationToolMain.SetAnimationInfo(_curAnimationInfoVO);
    }
}
