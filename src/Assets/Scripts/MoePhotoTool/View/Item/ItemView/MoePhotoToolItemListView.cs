/*
 * Builds one toggle grid from Common.config.PhotoConfig["item"] and writes the picked entry's name
 * into Common.photo.photo.item. Once an element is picked, clicking it again keeps it on, so only
 * reset clears the grid. setPhotoInfoVO lights the element whose data is the config entry for
 * vo.item.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class MoePhotoToolItemListView : MonoBehaviour
{
    public GameObject scrollView;
    public GameObject table;
    ArrayList elementGOList;
    PhotoConfigVO _curPhotoConfigVO;
    GameObject _curElement;

	void Awake () 
    {
        elementGOList = new ArrayList();
	}

    void Start()
    {
        parseItemList();
    }

    void parseItemList()
    {
        elementGOList = new ArrayList();

        Dictionary<string, PhotoConfigVO> list = Common.config.PhotoConfig["item"];
        foreach (KeyValuePair<string, PhotoConfigVO> pair in list)
        {
            GameObject prefab = Resources.Load("MoePhotoTool/MoePhotoToolElement") as GameObject;
            GameObject element = NGUITools.AddChild(table, prefab);
            UIEventListener.Get(element).onClick += OnElementClick;
            MoePhotoToolElement script = element.GetComponent<MoePhotoToolElement>();
            script.text = pair.Key;
            script.data = pair.Value;
            elementGOList.Add(element);
        }
        table.GetComponent<UITable>().repositionNow = true;
    }

    void OnElementClick(GameObject element)
    {
        // Re-clicking the current element forces its toggle back on and returns without rewriting
        // Common.photo.photo.item.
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

        _curPhotoConfigVO = _curElement.GetComponent<MoePhotoToolElement>().data as PhotoConfigVO;
        Common.photo.photo.item = _curPhotoConfigVO.name;
    }

    /// <summary>
    /// Matching is by reference against the dictionary's own object. A vo.item missing from the
    /// dictionary makes the indexer throw KeyNotFoundException. _curElement stays null, so a later
    /// click on the lit element runs the full path and writes the item name.
    /// </summary>
    public void setPhotoInfoVO(PhotoInfoVO vo)
    {
        reset();
        _curPhotoConfigVO = Common.config.PhotoConfig["item"][vo.item];
        foreach (GameObject go in elementGOList)
        {
            if ((object)(go.GetComponent<MoePhotoToolElement>().data as PhotoConfigVO) == (object)_curPhotoConfigVO)
            {
                go.GetComponent<UIToggle>().Set(true);
            }
        }
    }

    public void reset()
    {
        _curPhotoConfigVO = null;
        _curElement = null;
        foreach (GameObject go in elementGOList)
        {
                go.GetComponent<UIToggle>().Set(false);
        }
    }
}
