/*
 * Holds the main avatar's object references and name label, and starts and stops recording by
 * platform. On Android, a child Capture component is enabled only while recording. On iPhone,
 * startRecord only sets capSession to 1. HandleSessionComplete shows the saved alert only when
 * capSession is 1 and then decrements it.
 */
using UnityEngine;

public class MainAvatar : MonoBehaviour {
	
	public GameObject AvatarGO;
	public GameObject BG;
	/// <summary>
	/// 角orp랙빱눈돨面떼鞫刻똑꽥맣밑깐
	/// </summary>
	public GameObject nameMask;
	
	Capture cap;
	
	public MainPanelView view;
	
	iVidCapPro vr;
	
	//insert video
	private int framesRecorded;
	private int capSession;

	/// <summary>
	/// 뗍혤database櫓鑒，횅괏쫠봤줄珂쟁
	/// </summary>
	/// <param name="name">nick name</param>
	public void SetNickname(string name){
		nameMask.GetComponent<MainNameMask>().text = name;
	}
	// Use this for initialization
	void Start () {
		// Capture stays disabled until startRecord enables it on Android.
		cap = GetComponentInChildren<Capture>();
		
		cap.enabled = false;
	}
	
	
	public void startRecord()
	{
		//録슥트돨렘랬矜狼苟애뚤蹶콱뇹콱땍貫，角matching땔뿜뚤蹶곻뎌records괬굶
		if(Application.platform == RuntimePlatform.IPhonePlayer){
			
			capSession = 1;
			
		}
		else if (Application.platform == RuntimePlatform.Android) {
			cap = GetComponentInChildren<Capture>();
			
			cap.enabled = true;
			
			cap.StartCapturing();
			
			
		}
	}

	public void endRecord()
	{
		if (Application.platform == RuntimePlatform.IPhonePlayer)
		{
			
		}else if (Application.platform == RuntimePlatform.Android)
		{
			Debug.Log("------ MainAvatar ---StopCapturing--------");
			cap.StopCapturing();
			cap.enabled = false;
			
			// On Android this call only logs, because capSession is set to 1 only in startRecord's
			// iPhone branch.
			HandleSessionComplete();

		}
	}
	
	
	public void HandleSessionComplete() 
	{
		if(capSession == 1){
			
			Common.plugin.ShowAlertMsg("录像已保存到相簿中", string.Empty, 1);
			capSession--;
		}
		Debug.Log("RecordSessionComplete");
	}
	
}
