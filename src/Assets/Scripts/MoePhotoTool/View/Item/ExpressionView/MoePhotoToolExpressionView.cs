/*
 * Builds six picker grids of expression textures (right eye, left eye, zui, meimao, mianju,
 * shenti) from Common.config.ExpressionConfig and sends each pick to Common.photoToolMain. Awake
 * creates the per-grid element lists, and Start fills them by calling each parse method. Each
 * click handler walks its own list so only the clicked toggle is set on, then stores the element
 * and its ExpressionConfigVO as the grid's current pick. Clicking the current pick again clears it
 * and sends an empty string. setPhotoInfoVO restores the eye and zui picks from a saved
 * '&'-separated string without calling photoToolMain.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class MoePhotoToolExpressionView : MonoBehaviour
{
    //眼睛
    public GameObject rightEyeScrollView;
    public GameObject rightEyeTable;

    public GameObject leftEyeScrollView;
    public GameObject leftEyeTable;

    //嘴巴
    public GameObject zuiScrollView;
    public GameObject zuiTable;

    //眉毛
    public GameObject meimaoScrollView;
    public GameObject meimaoTable;

    //面具
    public GameObject mianjuScrollView;
    public GameObject mianjuTable;

    //身体
    public GameObject shentiScrollView;
    public GameObject shentiTable;

    /// <summary>
    /// Each grid keeps three pieces of state: its spawned elements in creation order, the
    /// ExpressionConfigVO of the current pick and the current element. Both current fields are null
    /// while nothing is picked.
    /// </summary>
    ArrayList shentiElementGOList;
    ExpressionConfigVO _curShentiExpressionConfigVO;
    GameObject _curShentiElement;

    ArrayList mianjuElementGOList;
    ExpressionConfigVO _curMianjuExpressionConfigVO;
    GameObject _curMianjuElement;

    ArrayList meimaoElementGOList;
    ExpressionConfigVO _curMeimaoExpressionConfigVO;
    GameObject _curMeimaoElement;

    ArrayList zuiElementGOList;
    ExpressionConfigVO _curZuiExpressionConfigVO;
    GameObject _curZuiElement;


    /// <summary>
    /// The two eye grids read the same config entries but keep separate lists and picks, so each
    /// eye is set on its own.
    /// </summary>
    ArrayList rightElementGOList;
    ArrayList leftElementGOList;
    ExpressionConfigVO _curRightExpressionConfigVO;
    GameObject _curRightElement;
    ExpressionConfigVO _curLeftExpressionConfigVO;
    GameObject _curLeftElement;
		

    /// <summary>
    /// Because the lists are created in Awake, another component's Start can call reset or
    /// setPhotoInfoVO without hitting a null list. Before this Start has run, those calls simply
    /// find no elements.
    /// </summary>
    void Awake()
    {
        rightElementGOList = new ArrayList();
        leftElementGOList = new ArrayList();

        zuiElementGOList = new ArrayList();

        meimaoElementGOList = new ArrayList();

        mianjuElementGOList = new ArrayList();

        shentiElementGOList = new ArrayList();

    }

	/// <summary>
	/// Each parse call spawns one element per config entry under its table. The order of the calls
	/// only decides which grid is built first.
	/// </summary>
	void Start ()
    {
        parseRightEyeList();

        parseLeftEyeList();

        parseZuiList();

        parseMeimaoList();

        parseMianjuList();

        parseShentiList();
	}

    public void parseShentiList()
    {
        Dictionary<string, ExpressionConfigVO> list = Common.config.ExpressionConfig["shenti"];
        foreach (KeyValuePair<string, ExpressionConfigVO> pair in list)
        {
            // Resources.Load runs for every entry, and NGUITools.AddChild parents each clone under
            // the table.
            GameObject prefab = Resources.Load("MoePhotoTool/MoePhotoToolTextureElement") as GameObject;
            GameObject element = NGUITools.AddChild(shentiTable, prefab);
            // The shenti url must hold at least one underscore. For url "3_2", arr is ["3","2"],
            // so the texture comes from bundle "shenti_3_1" with asset name "shenti_3_2" and type
            // "pic". A url with no underscore makes arr[1] throw IndexOutOfRangeException.
            string[] arr = pair.Value.url.Split('_');
            SkinConfigVO svo = Common.config.SkinConfig["shenti_" + arr[0]][arr[1]];
            Texture2D t = Common.asset.Load<Texture2D>("shenti_" + arr[0] + "_1", "shenti_" + arr[0] + "_"+arr[1], "pic",true) as Texture2D;

            element.GetComponent<UITexture>().mainTexture = t;
            UIEventListener.Get(element).onClick += OnShentiElementClick;


            MoePhotoToolTextureElement comp = element.GetComponent<MoePhotoToolTextureElement>();
            comp.check.SetActive(false);
            // The config key becomes the label text. The ExpressionConfigVO is kept as data so the
            // click handler can cast it back, and the check mark starts hidden.
            comp.text = pair.Key;
            comp.data = pair.Value;
            shentiElementGOList.Add(element);
        }
        // repositionNow makes the NGUI table lay out the new children on its next update.
        shentiTable.GetComponent<UITable>().repositionNow = true;
    }

    /// <summary>
    /// A second click on the current element clears both current fields and sends an empty string,
    /// which removes the shenti expression. Any other element becomes the only toggle set on, and
    /// its ExpressionConfigVO name is passed to setShentiExpression.
    /// </summary>
    public void OnShentiElementClick(GameObject element)
    {
        // The early return skips the toggle loop, so this method does not set the element's
        // UIToggle off.
        if (_curShentiElement == element)
        {
            _curShentiElement = null;
            _curShentiExpressionConfigVO = null;
            Common.photoToolMain.setShentiExpression(string.Empty);
            return;
        }
        _curShentiElement = element;
        foreach (GameObject go in shentiElementGOList)
        {
            if (go != _curShentiElement)
            {
                go.GetComponent<UIToggle>().Set(false);
            }
            else 
            {
                go.GetComponent<UIToggle>().Set(true);
            }
        }

        // The cast uses as, so data that is not an ExpressionConfigVO yields null and the next
        // line throws NullReferenceException.
        _curShentiExpressionConfigVO = _curShentiElement.GetComponent<MoePhotoToolTextureElement>().data as ExpressionConfigVO;
        Common.photoToolMain.setShentiExpression(_curShentiExpressionConfigVO.name);
    }


    public void parseMianjuList()
    {
        Dictionary<string, ExpressionConfigVO> list = Common.config.ExpressionConfig["mianju"];
        foreach (KeyValuePair<string, ExpressionConfigVO> pair in list)
        {
            GameObject prefab = Resources.Load("MoePhotoTool/MoePhotoToolTextureElement") as GameObject;
            GameObject element = NGUITools.AddChild(mianjuTable,prefab);
            // Mianju textures come from the entry's own bundle and type, with asset name
            // "shi_mianju_" plus the url. For url "5", the asset is "shi_mianju_5".
            Texture2D t = Common.asset.Load<Texture2D>(pair.Value.bundle, "shi_mianju_" + pair.Value.url, pair.Value.type,true) as Texture2D;

            element.GetComponent<UITexture>().mainTexture = t;
            UIEventListener.Get(element).onClick += OnMianjuElementClick;


            MoePhotoToolTextureElement comp = element.GetComponent<MoePhotoToolTextureElement>();
            comp.check.SetActive(false);
            comp.text = pair.Key;
            comp.data = pair.Value;
            mianjuElementGOList.Add(element);
        }
        mianjuTable.GetComponent<UITable>().repositionNow = true;
    }

    /// <summary>
    /// Same select-or-clear logic as the shenti grid, using the mianju list and fields and
    /// setMianjuExpression.
    /// </summary>
    public void OnMianjuElementClick(GameObject element)
    {
        if (_curMianjuElement == element)
        {
            _curMianjuElement = null;
            _curMianjuExpressionConfigVO = null;
            Common.photoToolMain.setMianjuExpression(string.Empty);
            return;
        }
        _curMianjuElement = element;
        foreach (GameObject go in mianjuElementGOList)
        {
            if (go != _curMianjuElement)
            {
                go.GetComponent<UIToggle>().Set(false);
            }
            else
            {
                go.GetComponent<UIToggle>().Set(true);
            }
        }

        _curMianjuExpressionConfigVO = _curMianjuElement.GetComponent<MoePhotoToolTextureElement>().data as ExpressionConfigVO;
        Common.photoToolMain.setMianjuExpression(_curMianjuExpressionConfigVO.name);
    }

    public void parseMeimaoList()
    {
        Dictionary<string, ExpressionConfigVO> list = Common.config.ExpressionConfig["meimao"];
        foreach (KeyValuePair<string, ExpressionConfigVO> pair in list)
        {
            GameObject prefab = Resources.Load("MoePhotoTool/MoePhotoToolTextureElement") as GameObject;
            GameObject element = NGUITools.AddChild(meimaoTable, prefab);
            // Asset name is "meimao_teshu_" plus the url, loaded from the entry's bundle and type.
            Texture2D t = Common.asset.Load<Texture2D>(pair.Value.bundle, "meimao_teshu_" + pair.Value.url, pair.Value.type, true) as Texture2D;

            element.GetComponent<UITexture>().mainTexture = t;
            UIEventListener.Get(element).onClick += OnMeimaoElementClick;


            MoePhotoToolTextureElement comp = element.GetComponent<MoePhotoToolTextureElement>();
            comp.check.SetActive(false);
            comp.text = pair.Key;
            comp.data = pair.Value;
            meimaoElementGOList.Add(element);
        }
        meimaoTable.GetComponent<UITable>().repositionNow = true;
    }

    /// <summary>
    /// Same select-or-clear logic, using the meimao list and fields and setMeimaoExpression.
    /// </summary>
    public void OnMeimaoElementClick(GameObject element)
    {
        if (_curMeimaoElement == element)
        {
            _curMeimaoElement = null;
            _curMeimaoExpressionConfigVO = null;
            Common.photoToolMain.setMeimaoExpression(string.Empty);
            return;
        }
        _curMeimaoElement = element;
        foreach (GameObject go in meimaoElementGOList)
        {
            if (go != _curMeimaoElement)
            {
                go.GetComponent<UIToggle>().Set(false);
            }
            else
            {
                go.GetComponent<UIToggle>().Set(true);
            }
        }

        _curMeimaoExpressionConfigVO = _curMeimaoElement.GetComponent<MoePhotoToolTextureElement>().data as ExpressionConfigVO;
        Common.photoToolMain.setMeimaoExpression(_curMeimaoExpressionConfigVO.name);
    }

    public void parseZuiList()
    {
        Dictionary<string, ExpressionConfigVO> list = Common.config.ExpressionConfig["zui"];
        foreach (KeyValuePair<string, ExpressionConfigVO> pair in list)
        {
            GameObject prefab = Resources.Load("MoePhotoTool/MoePhotoToolTextureElement") as GameObject;
            GameObject element = NGUITools.AddChild(zuiTable, prefab);
            // Asset name is "zui_teshu_" plus the url, loaded from the entry's bundle and type.
            Texture2D t = Common.asset.Load<Texture2D>(pair.Value.bundle, "zui_teshu_" + pair.Value.url, pair.Value.type, true) as Texture2D;


            element.GetComponent<UITexture>().mainTexture = t;
            UIEventListener.Get(element).onClick += OnZuiElementClick;


            MoePhotoToolTextureElement comp = element.GetComponent<MoePhotoToolTextureElement>();
            comp.check.SetActive(false);
            comp.text = pair.Key;
            comp.data = pair.Value;
            zuiElementGOList.Add(element);
        }
        zuiTable.GetComponent<UITable>().repositionNow = true;
    }

    /// <summary>
    /// Same select-or-clear logic, using the zui list and fields and setZuiExpression.
    /// </summary>
    public void OnZuiElementClick(GameObject element)
    {
        if (_curZuiElement == element)
        {
            _curZuiElement = null;
            _curZuiExpressionConfigVO = null;
            Common.photoToolMain.setZuiExpression(string.Empty);
            return;
        }
        _curZuiElement = element;
        foreach (GameObject go in zuiElementGOList)
        {
            if (go != _curZuiElement)
            {
                go.GetComponent<UIToggle>().Set(false);
            }
            else
            {
                go.GetComponent<UIToggle>().Set(true);
            }
        }

        _curZuiExpressionConfigVO = _curZuiElement.GetComponent<MoePhotoToolTextureElement>().data as ExpressionConfigVO;
        Common.photoToolMain.setZuiExpression(_curZuiExpressionConfigVO.name);
    }

    public void parseRightEyeList()
    {
        // Both eye grids read the "yanjing" entries and load the same "yanjing_teshu_" textures,
        // so the right and left grids offer identical choices.
        Dictionary<string, ExpressionConfigVO> list = Common.config.ExpressionConfig["yanjing"];
        foreach (KeyValuePair<string, ExpressionConfigVO> pair in list)
        {
            GameObject prefab = Resources.Load("MoePhotoTool/MoePhotoToolTextureElement") as GameObject;
            GameObject element = NGUITools.AddChild(rightEyeTable, prefab);
            Texture2D t = Common.asset.Load<Texture2D>(pair.Value.bundle, "yanjing_teshu_" + pair.Value.url, pair.Value.type,true) as Texture2D;

            element.GetComponent<UITexture>().mainTexture = t;
            UIEventListener.Get(element).onClick += OnRightElementClick;


            MoePhotoToolTextureElement comp = element.GetComponent<MoePhotoToolTextureElement>();
            comp.check.SetActive(false);
            comp.text = pair.Key;
            comp.data = pair.Value;
            rightElementGOList.Add(element);
        }
        rightEyeTable.GetComponent<UITable>().repositionNow = true;
    }

    public void parseLeftEyeList()
    {
        Dictionary<string, ExpressionConfigVO> list = Common.config.ExpressionConfig["yanjing"];
        foreach (KeyValuePair<string, ExpressionConfigVO> pair in list)
        {
            GameObject prefab = Resources.Load("MoePhotoTool/MoePhotoToolTextureElement") as GameObject;
            GameObject element = NGUITools.AddChild(leftEyeTable, prefab);
            Texture2D t = Common.asset.Load<Texture2D>(pair.Value.bundle, "yanjing_teshu_" + pair.Value.url, pair.Value.type, true) as Texture2D;

            element.GetComponent<UITexture>().mainTexture = t;
            UIEventListener.Get(element).onClick += OnLeftElementClick;


            MoePhotoToolTextureElement comp = element.GetComponent<MoePhotoToolTextureElement>();
            comp.check.SetActive(false);
            comp.text = pair.Key;
            comp.data = pair.Value;
            leftElementGOList.Add(element);
        }
        leftEyeTable.GetComponent<UITable>().repositionNow = true;
    }

    /// <summary>
    /// Right-eye picks go to setRightEyeExpression. The left handler below mirrors it with its own
    /// list and fields.
    /// </summary>
    private void OnRightElementClick(GameObject element)
    {
        if (_curRightElement == element)
        {
            _curRightElement = null;
            _curRightExpressionConfigVO = null;
            Common.photoToolMain.setRightEyeExpression(string.Empty);
            return;
        }
        _curRightElement = element;
        foreach (GameObject go in rightElementGOList)
        {
            if (go != _curRightElement)
            {
                go.GetComponent<UIToggle>().Set(false);
            }
            else
            {
                go.GetComponent<UIToggle>().Set(true);
            }
        }

        _curRightExpressionConfigVO = _curRightElement.GetComponent<MoePhotoToolTextureElement>().data as ExpressionConfigVO;
        Common.photoToolMain.setRightEyeExpression(_curRightExpressionConfigVO.name);
    }

    private void OnLeftElementClick(GameObject element)
    {
        if (_curLeftElement == element)
        {
            _curLeftElement = null;
            _curLeftExpressionConfigVO = null;
            Common.photoToolMain.setLeftEyeExpression(string.Empty);
            return;
        }
        _curLeftElement = element;
        foreach (GameObject go in leftElementGOList)
        {
            if (go != _curLeftElement)
            {
                go.GetComponent<UIToggle>().Set(false);
            }
            else
            {
                go.GetComponent<UIToggle>().Set(true);
            }
        }

        _curLeftExpressionConfigVO = _curLeftElement.GetComponent<MoePhotoToolTextureElement>().data as ExpressionConfigVO;
        Common.photoToolMain.setLeftEyeExpression(_curLeftExpressionConfigVO.name);
    }

    /// <summary>
    /// Restores the right eye, left eye and zui picks from vo.expression, split on '&amp;' in that
    /// order. It only sets toggles and current fields, not photoToolMain. For "a&amp;&amp;b", arr
    /// is ["a","","b"], so the right eye matches "a", the left eye stays empty and zui matches "b".
    /// A string with fewer than three parts makes a later index throw IndexOutOfRangeException.
    /// </summary>
    public void setPhotoInfoVO(PhotoInfoVO vo)
    {
        // reset clears earlier picks first, so only the restored ones stay on.
        reset();
        string[] arr = vo.expression.Split('&');

        if (arr[0] != string.Empty)
        {
            foreach (GameObject go in rightElementGOList)
            {
                // Matching is by ExpressionConfigVO name and stops at the first hit. A name no
                // element carries leaves that grid unpicked.
                if ((go.GetComponent<MoePhotoToolTextureElement>().data as ExpressionConfigVO).name == arr[0])
                {
                    go.GetComponent<UIToggle>().Set(true);
                    _curRightExpressionConfigVO = go.GetComponent<MoePhotoToolTextureElement>().data as ExpressionConfigVO;
                    _curRightElement = go;
                    break;
                }
            }
        }

        if (arr[1] != string.Empty)
        {
            foreach (GameObject go in leftElementGOList)
            {
                if ((go.GetComponent<MoePhotoToolTextureElement>().data as ExpressionConfigVO).name == arr[1])
                {
                    go.GetComponent<UIToggle>().Set(true);
                    _curLeftExpressionConfigVO = go.GetComponent<MoePhotoToolTextureElement>().data as ExpressionConfigVO;
                    _curLeftElement = go;
                    break;
                }
            }
        }

        if (arr[2] != string.Empty)
        {
            foreach (GameObject go in zuiElementGOList)
            {
                if ((go.GetComponent<MoePhotoToolTextureElement>().data as ExpressionConfigVO).name == arr[2])
                {
                    go.GetComponent<UIToggle>().Set(true);
                    _curZuiExpressionConfigVO = go.GetComponent<MoePhotoToolTextureElement>().data as ExpressionConfigVO;
                    _curZuiElement = go;
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Turns off every toggle in the right eye, left eye and zui grids and nulls their current
    /// fields. The meimao, mianju and shenti grids keep their toggles and picks.
    /// </summary>
    public void reset()
    {
        foreach (GameObject go in rightElementGOList)
        {
            go.GetComponent<UIToggle>().Set(false);
        }

        foreach (GameObject go in leftElementGOList)
        {
            go.GetComponent<UIToggle>().Set(false);
        }

        foreach (GameObject go in zuiElementGOList)
        {
            go.GetComponent<UIToggle>().Set(false);
        }

        _curLeftElement = null;
        _curLeftExpressionConfigVO = null;
        _curRightElement = null;
        _curRightExpressionConfigVO = null;
        _curZuiElement = null;
        _curZuiExpressionConfigVO = null;
    }
}
