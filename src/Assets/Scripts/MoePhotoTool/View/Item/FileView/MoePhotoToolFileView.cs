/*
 * Builds and runs the file panel that edits a photo record's id, description, category and
 * objectionable flag, with buttons that forward new, save and delete to Common.photoToolMain.
 * Awake wires the toggle and buttons, then Start fills the category dropdown with one element per
 * entry in Common.config.photoTypeDic. Picking an element or calling setPhotoInfoVO stores the
 * chosen PhotoTypeVO, which the type property reads back as its name. Both setPhotoInfoVO and the
 * state text go through reset first or are set separately, since reset leaves id and state
 * untouched.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class MoePhotoToolFileView : MonoBehaviour
{

    public GameObject checkBox;
    /// <summary>
    /// Taken from checkBox in Awake; its table holds the category elements built in initCheckBox.
    /// </summary>
    MoePhotoToolCheckBox checkBoxView;

    // 右侧显示
    public GameObject newBtn;
    public GameObject saveBtn;
    public GameObject delBtn;

    public GameObject stateTf;
    public GameObject idTf;
    public GameObject descTf;
    public GameObject objectionableCB;

    /// <summary>
    /// Status texts for the state field, passed in from outside through setState.
    /// </summary>
    public const string STATE_NEW_FILE = "新建（未保存）";
    public const string STATE_NO_ACTION = "未选择动作库（未保存）";
    public const string STATE_NO_TYPE = "未选择分类（未保存）";
    public const string STATE_NO_ITEM = "未选择物品（未保存）";
    public const string STATE_NO_BG = "未选择背景（未保存）";
    public const string STATE_NO_BGLIST = "未选择背景列表（未保存）";

    /// <summary>
    /// Holds every category element created in initCheckBox.
    /// </summary>
    ArrayList checkBoxElementGOList;


    /// <summary>
    /// Null until a category is picked or loaded; reset sets it back to null.
    /// </summary>
    PhotoTypeVO _curPhotoTypeVO;

    /// <summary>
    /// Either empty or "1", kept in step with the toggle by OnObjectionableCBChange.
    /// </summary>
    string _objectionable;

    void Awake()
    {
        EventDelegate.Set(objectionableCB.GetComponent<UIToggle>().onChange, OnObjectionableCBChange);


        checkBoxView = checkBox.GetComponent<MoePhotoToolCheckBox>();

        UIEventListener.Get(newBtn).onClick += OnNewBtn;
        UIEventListener.Get(saveBtn).onClick += OnSaveBtn;
        UIEventListener.Get(delBtn).onClick += OnDelBtn;
    }
    void OnObjectionableCBChange()
    {
        // A checked toggle stores "1" and an unchecked one stores the empty string.
        if (!UIToggle.current.value) objectionable = string.Empty;
        else objectionable = "1";
    }

    void OnDelBtn(GameObject go)
    {
        Common.photoToolMain.del();
    }

    void OnSaveBtn(GameObject go)
    {
        Common.photoToolMain.save();
    }

    void OnNewBtn(GameObject go)
    {
        Common.photoToolMain.newPhoto();
    }


	void Start () 
    {
        initCheckBox();
	}

    void initCheckBox()
    {
        // One element per photoTypeDic entry, in the dictionary's enumeration order.
        checkBoxElementGOList = new ArrayList();
        Dictionary<string,PhotoTypeVO> dic = Common.config.photoTypeDic;

        foreach (KeyValuePair<string,PhotoTypeVO> pair in dic)
        {
            GameObject prefab = Resources.Load("MoePhotoTool/MoePhotoToolSmallElement") as GameObject;
            GameObject element = NGUITools.AddChild(checkBoxView.table, prefab);
            // Every element shares one click handler; the clicked element's data tells which
            // category it is.
            UIEventListener.Get(element).onClick += OnCheckBoxElementClick;
            MoePhotoToolElement script = element.GetComponent<MoePhotoToolElement>();
            script.text = pair.Value.desc;
            script.data = pair.Value;
            checkBoxElementGOList.Add(element);
            
        }
        // Asks the UITable to lay out the children that were just added.
        checkBoxView.table.GetComponent<UITable>().repositionNow = true;

    }

    void OnCheckBoxElementClick(GameObject go)
    {
        // Clears the clicked element's own toggle before closing the dropdown panel.
        go.GetComponent<UIToggle>().Set(false);
        checkBoxView.hidePanel();

        // The element's data holds the PhotoTypeVO assigned in initCheckBox.
        _curPhotoTypeVO = go.GetComponent<MoePhotoToolElement>().data as PhotoTypeVO;

        checkBoxView.text = _curPhotoTypeVO.desc;

    }

    public void setPhotoInfoVO(PhotoInfoVO vo)
    {
        // Clears the category, description and flag first, so nothing from an earlier record
        // carries over.
        reset();

        this.idTf.GetComponent<UIInput>().value = vo.id;
        stateTf.GetComponent<UIInput>().value = "已保存";


        // vo.type must be a key of photoTypeDic, or the indexer throws KeyNotFoundException.
        this._curPhotoTypeVO = Common.config.photoTypeDic[vo.type];

        checkBoxView.text = _curPhotoTypeVO.desc;

        this.descTf.GetComponent<UIInput>().value = vo.desc;


        // An empty objectionable value unchecks the toggle, and any other value checks it.
        if (vo.objectionable == string.Empty) this.objectionableCB.GetComponent<UIToggle>().Set(false);
        else this.objectionableCB.GetComponent<UIToggle>().Set(true);
    }

    public string desc
    {
        get
        {
            return descTf.GetComponent<UIInput>().value;
        }
        set
        {
            descTf.GetComponent<UIInput>().value = value;
        }


    }
    public string id
    {
        get
        {
            return idTf.GetComponent<UIInput>().value;
        }
        set
        {
            idTf.GetComponent<UIInput>().value = value;
        }
        
    }
    public string type
    {
        get
        {
            // Returns the type's name, while the label shows its desc.
            if (_curPhotoTypeVO != null) return _curPhotoTypeVO.name;
            else return string.Empty;
        }
    }
    public string objectionable
    {
        get
        {
            return _objectionable;
        }
        set
        {
            _objectionable = value;
        }

    }
    

    public void setState(string str)
    {
        this.stateTf.GetComponent<UIInput>().value = str;
    }

    public void reset()
    {
        this._curPhotoTypeVO = null;

        
        // Puts back the placeholder label shown when no category is chosen.
        checkBoxView.text = "分类";

        this.desc = string.Empty;


        // Sets both the toggle and the backing field, so the flag is empty even if the toggle
        // raises no change event.
        this.objectionableCB.GetComponent<UIToggle>().Set(false);
        this.objectionable = string.Empty;
    }
}
