/*
 * Shows up to four candidate skins matched from a face photo and lets the user pick one. Init
 * reads the photo from the path the plugin reports, or a test image in the macOS editor, and
 * dispatches its bytes. When the mediator calls ShowSkinList, each skin is put on the main avatar
 * and rendered in turn. DrawAvatarSucc stores each picture in the matching element and advances
 * the shared index. OK in the newbie flow snaps the head and dispatches SAVE, and otherwise
 * dispatches OK_BTN.
 */
using System.Collections;
using System.Collections.Generic;
using strange.extensions.mediation.impl;
using UnityEngine;

using System.IO;

public class FaceDetectorView : EventView, IAvatarManagerDelegate
{
    
	public const string OK_BTN = "OK_BTN";
	public const string SEND_FACE_BACK = "SEND_FACE_BACK";
    public const string BACK = "BACK";
    public const string SAVE = "SAVE";

    public GameObject okBtn;
    public GameObject backBtn;
    public GameObject[] elementList;
    public GameObject CurElement;

    /// <summary>
    /// Starts as the avatar's current skin. A selected candidate takes over its id and current
    /// values, so saving targets that same skin record.
    /// </summary>
    public SkinInfoVO CurSkinInfoVO;
    /// <summary>
    /// Position of the candidate being rendered, shared by ShowNextAvatar and DrawAvatarSucc to
    /// keep elementList and skinInfoVOList in step.
    /// </summary>
    private int index;
    private List<SkinInfoVO> skinInfoVOList;
    public Texture2D curHeadSnap;
	public FaceDetectorView (){}
	
	public void Init()
	{
        CurSkinInfoVO = Common.avatar.avatar.curSkinInfoVO;

		UIEventListener.Get(okBtn).onClick += onOkBtn;
        UIEventListener.Get(backBtn).onClick += onBackBtn;


        Debug.Log("FaceDetectorView: " + Common.plugin.faceBack);

        string filepath = Common.plugin.faceBack;

        if (Application.platform == RuntimePlatform.OSXEditor)//Editor
        {
           filepath = Application.dataPath + "/WBQ.jpg";//test
        } 

        // ReadAllBytes throws if the file is missing, and that would stop Init before the element
        // click handlers are attached.
        byte[] bytes = File.ReadAllBytes(filepath);

        dispatcher.Dispatch(SEND_FACE_BACK, bytes);

        foreach (GameObject go in elementList)
        {
            UIEventListener.Get(go).onClick += OnElementClick;
        }
	}

    private void OnElementClick(GameObject go)
    {
        setCurElement(go);
    }

    private void setCurElement(GameObject go)
    {
        // Clicking the element that is already selected keeps it switched on rather than letting
        // the toggle turn it off.
        if (CurElement == go)
        {
            CurElement.GetComponent<UIToggle>().Set(true);
            return;
        }

        foreach (GameObject m in elementList)
        {
            m.GetComponent<UIToggle>().Set(false);
        }

        CurElement = go;

        SkinInfoVO vo = CurElement.GetComponent<FaceDetectorElement>().skinInfoVO;

        // The candidate object itself is changed, so the element's stored skin now carries the
        // current skin's id too.
        vo.id = CurSkinInfoVO.id;	
        vo.current = CurSkinInfoVO.current;

        CurSkinInfoVO = vo;

        CurElement.GetComponent<UIToggle>().Set(true);
    }
	public void ShowSkinList(List<SkinInfoVO> list)
	{
        StartCoroutine(IShowSkinList(list));
	}

    IEnumerator IShowSkinList(List<SkinInfoVO> list)
    {
        yield return new WaitForSeconds(1f);

        index = 0;
        Common.action.giveMainAvatarLive(false);
        ArrayList arr = new ArrayList();
        foreach (SkinInfoVO vo in list)
        {
            arr.Add(vo);
        }


        skinInfoVOList = list;

        // Only the first candidate starts here, and each later one follows when DrawAvatarSucc
        // reports the previous render.
        ShowNextAvatar();

        // ShowNextAvatar has already assigned element 0 its skin synchronously, so preselecting it
        // has data to copy.
        setCurElement(elementList[0]);

    }
	

    void ShowNextAvatar()
    {
        elementList[index].GetComponent<FaceDetectorElement>().skinInfoVO = skinInfoVOList[index];

        Common.avatar.showAvatar(skinInfoVOList[index]);

        ActionConfigVO actionConfigVO = Common.action.getActionConfigVOBySexAndType(Common.avatar.mainSkinInfoVO.sex, "0000", false);

        Common.avatar.avatar.PlayAction(actionConfigVO);

        Common.avatar.DrawAvatarByFaceDetectorView(this);
    }
    public void DrawAvatarSucc(Texture2D tex)
    {
        elementList[index].GetComponent<FaceDetectorElement>().ShowTexture(tex);

        index++;
        // Four renders are chained, and both lists need at least four entries. For example, index
        // 3 draws, becomes 4, and the chain stops.
        if (index < 4)
        {
            ShowNextAvatar();
        }
        else
        {
            // no more..

        }
    }
    void onOkBtn(GameObject go)
    {
        // In the newbie flow the choice is saved through a head snapshot, and otherwise OK only
        // leads the mediator to navigate back.
        if (Common.ui.newBie != NewBie.NONE)
        {
            Common.ui.newBie = NewBie.FACE;
            StartCoroutine(IOK(true));
        }
        else
        {
            StartCoroutine(IOK());
        }

    }

    IEnumerator IOK(bool isSave = false)
    {

        Common.plugin.ShowLoading();
        yield return new WaitForSeconds(0.1f);
        // The avatar switches to the chosen skin between the two waits, so the loading indicator
        // covers the change.
        Common.avatar.showAvatar(CurSkinInfoVO);
        yield return new WaitForSeconds(0.5f);
        Common.plugin.StopLoading();

        if (isSave)
        {
            Common.avatar.SnapHead(this); 
        }
        else
        {
            dispatcher.Dispatch(OK_BTN);
        }

    }

    /// <summary>
    /// Callback from SnapHead. The snapshot is stored before SAVE because the mediator reads
    /// curHeadSnap when it handles that event.
    /// </summary>
    public void AvatarSnapHeadSucc(Texture2D tex)
    {
        curHeadSnap = tex;

        dispatcher.Dispatch(SAVE);

    }

    void onBackBtn(GameObject go)
    {
        if (Common.ui.newBie != NewBie.NONE)
        {
            Common.ui.newBie = NewBie.FACE;
        }
        // BACK is dispatched before navigating away, so the mediator restores the previous skin
        // while its listeners are still attached.
        dispatcher.Dispatch(BACK);
        Common.ui.navigationBack();
    }
    
}
