/*
 * Edits the fields of one animation entry and reports each change to AnimationToolMain through
 * Common.animationToolMain. Awake wires the buttons, the text submits and the objectionable
 * toggle, and Start fills the type dropdown from Common.config.animationTypeDic. Path, item,
 * right, left and teshu values go to the factory as soon as they are submitted or cleared. Id,
 * type, desc and objectionable are read back by AnimationToolMain only when saving.
 * SetAnimationInfo fills every field from a stored entry, and reset clears them all.
 */
using UnityEngine;
using System.Collections.Generic;

public class AnimationToolFilePanel : MonoBehaviour
{
    public GameObject IDTf;
    public GameObject CheckBox;

    public GameObject StateTf;

    public GameObject PathTf;
    public GameObject PathClearBtn;

    public GameObject ItemTf;
    public GameObject ItemClearBtn;

    public GameObject RightTf;
    public GameObject RightClearBtn;

    public GameObject LeftTf;
    public GameObject LeftClearBtn;

    public GameObject DescTf;

    public GameObject NewBtn;
    public GameObject SaveBtn;
    public GameObject DelBtn;

    public GameObject TeshuTf;
    public GameObject TeshuClearBtn;

    public GameObject TeshuWeiTf;
    public GameObject TeshuWeiClearBtn;

    public GameObject objectionableCB;
    /// <summary>
    /// Holds "1" when the toggle is on and an empty string when off; this is the value saved in the
    /// objectionable column.
    /// </summary>
    private string _objectionable;

    /// <summary>
    /// Status texts shown in the state field: the first is set by NewAnimation, and the others are
    /// set when a save is rejected for a missing type, path or item.
    /// </summary>
    public const string STATE_NEW_FILE = "新建（未保存）";
    public const string STATE_NO_PATH = "未选择路径（未保存）";
    public const string STATE_NO_TYPE = "未选择分类（未保存）";
    public const string STATE_NO_ITEM = "未选择物品（未保存）";

    private void Awake()
    {
        EventDelegate.Set(objectionableCB.GetComponent<UIToggle>().onChange, OnObjectionableCBChange);

        UIEventListener.Get(NewBtn).onClick += OnNewBtn;
        UIEventListener.Get(SaveBtn).onClick += OnSaveBtn;
        UIEventListener.Get(DelBtn).onClick += OnDelBtn;

        //path
        EventDelegate.Add(PathTf.GetComponent<UIInput>().onSubmit, OnPathTfSubmit);

        //item
        EventDelegate.Add(ItemTf.GetComponent<UIInput>().onSubmit, OnItemTfSubmit);

        //right
        EventDelegate.Add(RightTf.GetComponent<UIInput>().onSubmit, OnRightTfSubmit);
        UIEventListener.Get(RightClearBtn).onClick += OnRightClearBtn;

        //left
        EventDelegate.Add(LeftTf.GetComponent<UIInput>().onSubmit, OnLeftTfSubmit);
        UIEventListener.Get(LeftClearBtn).onClick += OnLeftClearBtn;

        EventDelegate.Add(TeshuTf.GetComponent<UIInput>().onSubmit, OnTeshuTfSubmit);
        UIEventListener.Get(TeshuClearBtn).onClick += OnTeshuClearBtn;

        EventDelegate.Add(TeshuWeiTf.GetComponent<UIInput>().onSubmit, OnTeshuWeiTfSubmit);
        UIEventListener.Get(TeshuWeiClearBtn).onClick += OnTeshuWeiClearBtn;

    }
    private void Start()
    {
        ParseCheckBox();
    }

    private void OnObjectionableCBChange()
    {
        if (!UIToggle.current.value)
            objectionable = string.Empty;
        else
            objectionable = "1";
    }

    public string objectionable
    {
        get { return _objectionable; }
        set { _objectionable = value; }
    }

    /// <summary>
    /// Both teshu handlers send the two fields together, so submitting or clearing either one
    /// rebuilds the combined value.
    /// </summary>
    private void OnTeshuTfSubmit()
    {
        Common.animationToolMain.ShowTeshu(TeshuTf.GetComponent<UIInput>().value, TeshuWeiTf.GetComponent<UIInput>().value);
    }

    private void OnTeshuClearBtn(GameObject go)
    {
        TeshuTf.GetComponent<UIInput>().value = string.Empty;
        Common.animationToolMain.ShowTeshu(TeshuTf.GetComponent<UIInput>().value, TeshuWeiTf.GetComponent<UIInput>().value);
    }

    private void OnTeshuWeiTfSubmit()
    {
        Common.animationToolMain.ShowTeshu(TeshuTf.GetComponent<UIInput>().value, TeshuWeiTf.GetComponent<UIInput>().value);
    }

    private void OnTeshuWeiClearBtn(GameObject go)
    {
        TeshuWeiTf.GetComponent<UIInput>().value = string.Empty;
        Common.animationToolMain.ShowTeshu(TeshuTf.GetComponent<UIInput>().value, TeshuWeiTf.GetComponent<UIInput>().value);
    }


    /// <summary>
    /// After a path change the item field is sent again, so the factory receives the path and then
    /// the item.
    /// </summary>
    private void OnPathTfSubmit()
    {
        Common.animationToolMain.SetPath(PathTf.GetComponent<UIInput>().value);
        showItem();
    }

    private void OnItemTfSubmit()
    {
        showItem();
    }

    private void OnRightTfSubmit()
    {
        Common.animationToolMain.ShowRight(RightTf.GetComponent<UIInput>().value);
    }

    private void OnRightClearBtn(GameObject go)
    {
        RightTf.GetComponent<UIInput>().value = string.Empty;
        // Uses the default empty argument, matching the field just cleared.
        Common.animationToolMain.ShowRight();
    }

    private void OnLeftTfSubmit()
    {
        Common.animationToolMain.ShowLeft(LeftTf.GetComponent<UIInput>().value);
    }

    private void OnLeftClearBtn(GameObject go)
    {
        LeftTf.GetComponent<UIInput>().value = string.Empty;
        Common.animationToolMain.ShowLeft();
    }
    

    private void showItem()
    {
        Common.animationToolMain.ShowItem(ItemTf.GetComponent<UIInput>().value);
    }

    private void OnNewBtn(GameObject go)
    {
        Common.animationToolMain.NewAnimation();
    }

    private void OnSaveBtn(GameObject go)
    {
        Common.animationToolMain.SaveAnimation();
    }

    private void OnDelBtn(GameObject go)
    {
        Common.animationToolMain.DelAnimation();
    }

    /// <summary>
    /// Type chosen in the dropdown; null means no type, which the type getter reports as an empty
    /// string.
    /// </summary>
    AnimationTypeVO curTypeVO;

    /// <summary>
    /// Adds one dropdown element per entry in animationTypeDic, each carrying its AnimationTypeVO
    /// as data and showing that type's desc.
    /// </summary>
    private void ParseCheckBox()
    {
        Dictionary<string, AnimationTypeVO> dic = Common.config.animationTypeDic;

        GameObject Table = CheckBox.GetComponent<UICheckBox>().Table;

        foreach (KeyValuePair<string, AnimationTypeVO> entry in dic)
        {
            GameObject prefab = Resources.Load<GameObject>("AnimationTool/CheckBoxElement");

            GameObject element = NGUITools.AddChild(Table, prefab);

            element.GetComponent<UICheckBoxElement>().data = entry.Value;
            element.GetComponent<UICheckBoxElement>().text = entry.Value.desc;

            EventDelegate.Add(element.GetComponent<UIButton>().onClick, OnCheckBoxClick);
        }
    }

    /// <summary>
    /// UIButton.current is the element just clicked; its data becomes the current type and its desc
    /// becomes the dropdown label.
    /// </summary>
    private void OnCheckBoxClick()
    {
        curTypeVO = UIButton.current.gameObject.GetComponent<UICheckBoxElement>().data as AnimationTypeVO;
        
        CheckBox.GetComponent<UICheckBox>().hidePanel();
        CheckBox.GetComponent<UICheckBox>().text = curTypeVO.desc;
    }

    public string id
    {
        get { return IDTf.GetComponent<UIInput>().value; }
        set { IDTf.GetComponent<UIInput>().value = value; }
    }

    /// <summary>
    /// The getter returns the selected type's name. The setter treats an empty string as no type
    /// and restores the default label. Any other value must be a key of animationTypeDic, or the
    /// dictionary lookup throws.
    /// </summary>
    public string type
    {
        get { return curTypeVO == null ? string.Empty : curTypeVO.name; }
        set
        {
            if (value == string.Empty)
            {
                curTypeVO = null;
                CheckBox.GetComponent<UICheckBox>().text = "分类";
                return;
            }

            curTypeVO = Common.config.animationTypeDic[value];
            CheckBox.GetComponent<UICheckBox>().text = curTypeVO.desc;
        }
    }

    public string desc
    {
        get { return DescTf.GetComponent<UIInput>().value; }
        set { DescTf.GetComponent<UIInput>().value = value; }
    }


    /// <summary>
    /// Write-only: assigning it shows a status message in the state field.
    /// </summary>
    public string state
    {
        set { StateTf.GetComponent<UIInput>().value = value; }
    }

    /// <summary>
    /// Clears every field. objectionable is also cleared directly rather than being left to the
    /// toggle's change handler.
    /// </summary>
    public void reset()
    {
        id = string.Empty;
        type = string.Empty;
        desc = string.Empty;
        PathTf.GetComponent<UIInput>().value = string.Empty;
        ItemTf.GetComponent<UIInput>().value = string.Empty;
        RightTf.GetComponent<UIInput>().value = string.Empty;
        LeftTf.GetComponent<UIInput>().value = string.Empty;
        TeshuTf.GetComponent<UIInput>().value = string.Empty;
        TeshuWeiTf.GetComponent<UIInput>().value = string.Empty;
        objectionableCB.GetComponent<UIToggle>().Set(false);
        objectionable = string.Empty;
    }

    /// <summary>
    /// reset runs first so that fields the VO does not set do not keep the previous entry's values,
    /// such as the teshu fields when vo.teshu is empty.
    /// </summary>
    public void SetAnimationInfo(AnimationInfoVO vo)
    {
        reset();

        id = vo.id;
        type = vo.type;
        desc = vo.desc;

        PathTf.GetComponent<UIInput>().value = vo.path;
        ItemTf.GetComponent<UIInput>().value = vo.item;
        RightTf.GetComponent<UIInput>().value = vo.right;
        LeftTf.GetComponent<UIInput>().value = vo.left;

        // A non-empty teshu is expected in the "item&weizhi" form built by ShowTeshu; "a&b" fills
        // the two fields with "a" and "b".
        if (vo.teshu != string.Empty)
        {
            string [] arr = vo.teshu.Split(new char[] {'&'});
            TeshuTf.GetComponent<UIInput>().value = arr[0];
            TeshuWeiTf.GetComponent<UIInput>().value = arr[1];
        }

        // Any non-empty stored value turns the toggle on.
        if (vo.objectionable == string.Empty)
            objectionableCB.GetComponent<UIToggle>().Set(false);
        else
            objectionableCB.GetComponent<UIToggle>().Set(true);
    }
}
