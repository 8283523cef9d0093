/*
 * Runs the extra AR screen: back, camera switch, photo, video record, first-run tips and a
 * name-tips toggle, plus a looping scan-line tween. Photo and record requests go to Common.ar.
 * ShotPhoto answers through ShotSucc, which stores the path and dispatches SHOT_SHARE so the
 * mediator can read ShotSharePath. isRecording keeps photo shots out while recording, and a
 * one-second coroutine shows the elapsed time. The self tips show only while a marker file is
 * missing.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using strange.extensions.mediation.impl;
using System.IO;


public class ExtraARView : EventView,IARView {
	    
	public const string SHOT_SHARE = "SHOT_SHARE";
	public const string BACK = "BACK";


	public GameObject BackBtn;

	public GameObject SwitchBtn;

	public GameObject ShotBtn;

	public GameObject maskView;

    public GameObject recordBtn;

    public GameObject recordImg;

    public GameObject recordTimeLabel;

    public GameObject selfMask;
    public GameObject selfTips;

    public GameObject selfTipsCloseBtn;

    public GameObject nameTipsCb;

    public GameObject tabTable;

    public GameObject scan;

    public GameObject scanTop;

    public GameObject scanBottom;


    /// <summary>
    /// True from startRecord to stopRecord; it picks what the record button does and blocks photo
    /// shots.
    /// </summary>
    private bool isRecording;

    private int recordTime;

    private Rect shotRect;

    public string ShotSharePath;

    
  
	public void	Init ()
	{
	    UIEventListener.Get(this.BackBtn).onClick += this.OnBackBtn;
	    UIEventListener.Get(this.SwitchBtn).onClick += this.OnSwitchBtn;
        UIEventListener.Get(this.ShotBtn).onClick += this.OnShotBtn;
        UIEventListener.Get(this.recordBtn).onClick += this.OnRecordBtn;
        UIEventListener.Get(this.selfTipsCloseBtn).onClick += this.OnSelfTipsCloseBtn;
        UIEventListener.Get(this.nameTipsCb).onClick += this.OnNameTipsCb;

	    Common.ar.view = this;

	    NGUITools.SetActive(this.recordImg,false);
        NGUITools.SetActive(this.selfTips,false);
        NGUITools.SetActive(this.selfMask,false);

        // The scan line moves over two seconds from scanTop's local position to scanBottom's.
        TweenPosition tw = this.scan.GetComponent<TweenPosition>();
        tw.duration = 2;
        tw.from = this.scanTop.transform.localPosition;
        tw.to = this.scanBottom.transform.localPosition;

        tw.PlayForward();
	}

    /// <summary>
    /// Adds one element with no VO, then one per action AR config entry, all wired to
    /// OnTabElementClick; Reposition lays them out once all exist.
    /// </summary>
    private void ininTabel(){
        GameObject prefab = Resources.Load<GameObject>("UI/AR/ARActionElement");

        Dictionary<string,ActionArConfigVO> actionARListTable = Common.config.actionARConfig;

        GameObject itemGO = NGUITools.AddChild(this.tabTable,prefab);
        UIEventListener.Get(itemGO).onClick += this.OnTabElementClick;

        foreach(KeyValuePair<string,ActionArConfigVO> de in actionARListTable){
            itemGO = NGUITools.AddChild(this.tabTable,prefab);
            itemGO.GetComponent<ARActionElement>().setVO(de.Value);
            UIEventListener.Get(itemGO).onClick += this.OnTabElementClick;
        }

        this.tabTable.GetComponent<UITable>().Reposition();
    }

    private void OnNameTipsCb(GameObject go){
        bool YES = true;
        // The No child shows only while the toggle is off; the toggle value goes to ShowNameTips.
        if(this.nameTipsCb.GetComponent<UIToggle>().value){
            this.nameTipsCb.transform.Find("No").gameObject.SetActive(false);
        }else{
            this.nameTipsCb.transform.Find("No").gameObject.SetActive(true);
        }
        Common.ar.ShowNameTips(this.nameTipsCb.GetComponent<UIToggle>().value == YES);
    }

    private void OnTabElementClick(GameObject go){
        ARActionElement el = go.GetComponent<ARActionElement>();
        Common.action.PlayARAction(el.vo);
    }



    private void OnSelfTipsCloseBtn(GameObject go){
        NGUITools.SetActive(this.selfTips,false);
        NGUITools.SetActive(this.selfMask,false);
        // The main mask returns only if Common.ar has no current target.
        if (Common.ar._curTarget == null)
        {
            NGUITools.SetActive(this.maskView, true);
        }
    }

    private void OnRecordBtn(GameObject go){
        if(!this.isRecording){
            this.startRecord();
        }else{
            this.stopRecord();
        }

    }

    private void startRecord(){
        this.recordTime = 0;
        // The shot button is disabled while recording; stopRecord enables it again.
        ShotBtn.GetComponent<UIButton>().isEnabled = false;
        recordBtn.GetComponent<TweenAlpha>().PlayForward();
        Common.ar.startRecord();

        this.isRecording = true;
        NGUITools.SetActive(this.recordImg,true);
        this.StartCoroutine(this.IShowRecordTime());
    }

    private void stopRecord(){
        ShotBtn.GetComponent<UIButton>().isEnabled = true;

        recordBtn.GetComponent<TweenAlpha>().enabled = false;
        recordBtn.GetComponent<TweenAlpha>().ResetToBeginning();

        Common.ar.endRecord();
        
        this.isRecording = false;
        NGUITools.SetActive(this.recordImg,false);
    }

    /// <summary>
    /// Waits a second, counts it and writes mm:ss, so 75 gives 1 and 15, shown as 01:15. It
    /// restarts only while recording, so one update can land after stopRecord.
    /// </summary>
    IEnumerator IShowRecordTime(){
        yield return new WaitForSeconds(1);

        this.recordTime ++;

        int min = this.recordTime / 60;
        int sec = this.recordTime % 60;

        string minStr = min.ToString();
        string secStr = sec.ToString();

        if(min < 10){
            minStr = "0" + minStr;
        }

        if(sec < 10){
            secStr = "0" + secStr;
        }

        this.recordTimeLabel.GetComponent<UILabel>().text = minStr  + ":" + secStr;

        if(this.isRecording){
            this.StartCoroutine(this.IShowRecordTime());
        }
    }


    private void OnShotBtn(GameObject go){
        if(this.isRecording){
            return;
        }
        Common.plugin.ShowLoading();
        UIRoot root = GameObject.FindObjectOfType<UIRoot>();
        // scale maps UI units to pixels. A height of 1920 with activeHeight 1280 gives 1.5, so the
        // rect starts at 300 and is 1920 - 150 - 300 = 1470 high, trimming 200 and 100 UI units.
        float scale = Screen.height/(float)root.activeHeight;
        this.shotRect = new Rect(0,200 * scale,Screen.width,Screen.height - 100*scale - 200*scale);
        Common.ar.ShotPhoto(this.shotRect,this);
    }

    public void ShotSucc(string path){
        this.ShotSharePath = path;
        // Loading started in OnShotBtn ends here, once Common.ar reports the saved path.
        Common.plugin.StopLoading();
        this.dispatcher.Dispatch(ARView.SHOT_SHARE);
    }

    public void showSelfMask(){
        string path = string.Empty;
        // The marker lives under dataPath in the Windows editor and under persistentDataPath
        // elsewhere.
        if(Application.platform == RuntimePlatform.WindowsEditor){
            path = Application.dataPath + "/arself";
        }else{
            path = Application.persistentDataPath + "/arself";
        }

        if(!File.Exists(path)){
            NGUITools.SetActive(this.selfTips,true);
            NGUITools.SetActive(this.selfMask,true);
            NGUITools.SetActive(this.maskView,false);
            // Creating the marker right after showing the tips makes later calls skip them;
            // Dispose closes the stream that File.Create opens.
            File.Create(path).Dispose();
        }
    }

		
	private void OnSwitchBtn (GameObject go)
	{
        Common.ar.SwitchCamera(this);
	}

		
	private void OnBackBtn (GameObject go)
	{
        
        // Recording is ended before AR is hidden, then BACK goes to listeners before navigation
        // returns.
        if(this.isRecording){
            this.stopRecord();
        }
		Common.ar.HideAR();
        this.dispatcher.Dispatch(ARView.BACK);
        Common.ui.navigationBack();
	}

	    
    public void hideMask(){
        NGUITools.SetActive(this.maskView,false);
    }
    
    
    public void showMask(){
        NGUITools.SetActive(this.maskView,true);
    }
}
