/*
 * Main screen view. It raises named events for its buttons and runs the nickname field, the tom
 * toggle, screen recording and the guide overlays. Init must be called once, by the mediator after
 * its listeners are added, to wire handlers and set the starting state. OnEnable advances the
 * guide step held in Common.ui.newBie: step 2 shows NewB2 and becomes 3, and step 3 shows NewB3
 * and becomes 0. Recording has two stages: shouldRecord arms it from the record button, and
 * startRecord, a public method, begins it only while it is armed. Every navigation handler except
 * create-skin stops an active recording first.
 */
using UnityEngine;
using strange.extensions.mediation.impl;
using System.Collections.Generic;
using System.Collections;

public class MainPanelView : EventView {
	/// <summary>
	/// Event names the mediator listens for on this view's dispatcher.
	/// </summary>
	public const string CREATE_SKIN = "CREATE_SKIN";
	public const string SKIN_LIBRARY = "SKIN_LIBRARY";
	public const string MOE_PHOTO = "MOE_PHOTO";
	public const string FRIEND = "FRIEND";
	public const string OPTION = "OPTION";
	public const string SUBMIT = "SUBMIT";
	public const string INIT = "INIT";
	public const string ANIMATION = "ANIMATION";
	public const string AR = "AR";

	public GameObject PhotoBtn;
	public GameObject AnimationBtn;
	public GameObject ARBtn;
	public GameObject FriendBtn;
	public GameObject SkinLibraryBtn;
	public GameObject CreateSkinBtn;
	public GameObject optionBtn;
	public GameObject nameTf;
	public GameObject tomCB;
	/// <summary>
	/// Set by OnNameTFSubmit just before SUBMIT is dispatched. The mediator compares it with the
	/// stored nickname.
	/// </summary>
	public string nickName;
	public GameObject NewB1;
	public GameObject NewB2;
	public GameObject NewB3;
	public GameObject recordBtn;
	public GameObject recordImg;

    public GameObject recordTimeLabel;
	/// <summary>
	/// isShouldRecord means recording is armed by the user, and isRecording means a recording is
	/// running. recordTime counts whole seconds.
	/// </summary>
	private bool isRecording = false;
	private bool isShouldRecord = false;
	private int recordTime = 0;

	/// <summary>
	/// On guide step 2 this raises the AR button and returns early, so the delayed avatar start is
	/// skipped. On step 3 it raises the tom toggle above the overlay and then falls through to the
	/// delayed start.
	/// </summary>
	void OnEnable(){
		if(Common.ui.newBie == 2){
			Common.ui.newBie = 3;
			NGUITools.SetActive(NewB1, false);
			NGUITools.SetActive(NewB2, true);
			// In NGUI a higher depth draws on top, so these values lift the buttons above the
			// guide overlay.
			ARBtn.GetComponent<UIWidget>().depth = 130;
			ARBtn.transform.Find("Img").gameObject.GetComponent<UISprite>().depth = 130;
			ARBtn.transform.Find("Label").gameObject.GetComponent<UILabel>().depth = 131;
			return;
		}else if(Common.ui.newBie == 3){
			Common.ui.newBie = 0;
			NGUITools.SetActive(NewB2, false);
			NGUITools.SetActive(NewB3, true);
			tomCB.GetComponent<UIWidget>().depth = 150;
			tomCB.transform.Find("bg").gameObject.GetComponent<UISprite>().depth = 152;
			tomCB.transform.Find("yes").gameObject.GetComponent<UISprite>().depth = 153;
			tomCB.transform.Find("img").gameObject.GetComponent<UISprite>().depth = 153;
			tomCB.transform.Find("label").gameObject.GetComponent<UILabel>().depth = 153;
		}

		StartCoroutine(IEnable());
	}

	/// <summary>
	/// After one second it makes the main avatar live and starts tom, but only if an avatar exists
	/// by then.
	/// </summary>
	IEnumerator IEnable(){
		yield return new WaitForSeconds(1f);
		if(Common.avatar.avatar != null){
			Common.action.giveMainAvatarLive(true);
			Common.plugin.StartTom();
		}
	}


	public void Init(){
        Common.plugin.mainPanel = this;
		NGUITools.SetActive(NewB1, false);
		NGUITools.SetActive(NewB2, false);
		NGUITools.SetActive(NewB3, false);
		UIEventListener.Get(CreateSkinBtn).onClick += onCreateSkinBtnClick;
		UIEventListener.Get(SkinLibraryBtn).onClick += onSkinLibraryBtnClick;
		UIEventListener.Get(PhotoBtn).onClick += onMoePhotoClick;
		UIEventListener.Get(FriendBtn).onClick += onFriendClick;
		UIEventListener.Get(optionBtn).onClick += onOptionClick;
		UIEventListener.Get(nameTf).onClick += onNameTFClick;
		EventDelegate.Set(nameTf.GetComponent<UIInput>().onSubmit, OnNameTFSubmit);
		UIEventListener.Get(AnimationBtn).onClick += OnAnimationBtn;
		UIEventListener.Get(ARBtn).onClick += OnARBtn;
		UIEventListener.Get(tomCB).onClick += OnTomCB;

		// INIT is dispatched after the click handlers are wired. The mediator's OnInit fills the
		// nickname field and may show NewB1 again after it was hidden above.
		dispatcher.Dispatch(INIT);
		Common.avatar.mainAvatar.view = this;

		NGUITools.SetActive(recordImg, false);

		// Tom starts disabled: the "yes" mark is hidden, tom is stopped, the idle action plays and
		// recording is disarmed.
		setTomEnable(false);
		tomCB.GetComponent<UIToggle>().value = true;

		UIEventListener.Get(recordBtn).onClick += OnRecordBtn;

		// A pending face flag jumps the guide straight to step 3 and shows NewB2 with the AR
		// button raised. Otherwise the record button stays disabled.
		if(Common.ui.newBieHasFace != 0){
			Common.ui.newBieHasFace = 0;
			Common.ui.newBie = 3;
			NGUITools.SetActive(NewB1, false);
			NGUITools.SetActive(NewB2, true);
			ARBtn.GetComponent<UIWidget>().depth = 130;
			ARBtn.transform.Find("Img").gameObject.GetComponent<UISprite>().depth = 130;
			ARBtn.transform.Find("Label").gameObject.GetComponent<UILabel>().depth = 131;
		}else{
			recordBtn.GetComponent<UIButton>().isEnabled = false;
		}
	}


	private void OnRecordBtn(GameObject go){
		shouldRecord(!isShouldRecord);
	}

	/// <summary>
	/// Arming shows the record image and starts the pulse tweens. Disarming resets both tweens,
	/// forces the scale back to 1 in case a tween stopped mid-way, stops any running recording and
	/// hides the image.
	/// </summary>
	private void shouldRecord(bool value){
		isShouldRecord = value;
		if(value){
			NGUITools.SetActive(recordImg, true);
			recordTimeLabel.GetComponent<UILabel>().text = "00:00";
			recordBtn.GetComponent<TweenAlpha>().PlayForward();
			recordBtn.GetComponent<TweenScale>().PlayForward();
		}else{
			recordBtn.GetComponent<TweenAlpha>().ResetToBeginning();
			recordBtn.GetComponent<TweenAlpha>().enabled = false;
			recordBtn.GetComponent<TweenScale>().ResetToBeginning();
			recordBtn.GetComponent<TweenScale>().enabled = false;
			recordBtn.transform.localScale = new Vector3(1, 1, 1);
			if(isRecording)
				stopRecord();
			NGUITools.SetActive(recordImg, false);
		}
	}

	/// <summary>
	/// Does nothing unless armed, so a caller cannot record unless the user armed the record button
	/// first.
	/// </summary>
	public void startRecord(){

		if(!isShouldRecord){
			return;
		}
		recordTimeLabel.GetComponent<UILabel>().text = "00:00";
		recordTime = 0;
		Common.avatar.mainAvatar.startRecord();
		isRecording = true;
		NGUITools.SetActive(recordImg, true);
		StartCoroutine(IShowRecordTime());
	}
	public void stopRecord(){
		Common.avatar.mainAvatar.endRecord();
		isRecording = false;
		recordTimeLabel.GetComponent<UILabel>().text = "00:00";
	}

	/// <summary>
	/// Ticks once per second and shows mm:ss. For example, recordTime 75 gives min 1 and sec 15,
	/// shown as "01:15". It schedules itself again only while isRecording is true.
	/// </summary>
	IEnumerator IShowRecordTime(){
		yield return new WaitForSeconds(1f);
		recordTime ++;
		int min = recordTime / 60;
		int sec = recordTime % 60;
		string minStr = min.ToString();
		string secStr = sec.ToString();
		if(min < 10){
			minStr = "0" + minStr;
		}
		if(sec < 10){
			secStr = "0" + secStr;
		}
		recordTimeLabel.GetComponent<UILabel>().text = minStr + ":" + secStr;
		if(isRecording)
		StartCoroutine(IShowRecordTime());
	}
	

	private void onNewB3(GameObject go){
		NGUITools.SetActive(NewB3, false);
	}

	/// <summary>
	/// Enabling tom also enables the record button. Disabling tom stops it, returns the avatar to
	/// its idle action, disables the record button and disarms recording.
	/// </summary>
	private void setTomEnable(bool value){
		NGUITools.SetActive(tomCB.transform.Find("yes").gameObject, value);
		if( value ){
			Common.plugin.tomEnable = true;
			Common.plugin.StartTom();
			recordBtn.GetComponent<UIButton>().isEnabled = true;
		}else{
			Common.plugin.tomEnable = false;
			Common.plugin.StopTom();
			Common.action.PlayMainAvatarDaiji();
			recordBtn.GetComponent<UIButton>().isEnabled = false;
			shouldRecord(false);
		}
	}

	/// <summary>
	/// The new state is the inverse of the toggle's value as read inside this click handler.
	/// </summary>
	private void OnTomCB(GameObject go){
		NGUITools.SetActive(NewB3, false);
		setTomEnable(!tomCB.GetComponent<UIToggle>().value);
	}

	private void OnARBtn(GameObject go){
		if(isRecording)
		stopRecord();
		dispatcher.Dispatch(MainPanelView.AR);
	}
	
	/// <summary>
	/// nickName must be set before SUBMIT is dispatched, because the mediator's OnSubmit reads it.
	/// </summary>
	void OnNameTFSubmit(){
		nickName = nameTf.transform.GetComponent<UIInput>().value;
		Common.avatar.mainAvatar.SetNickname(nickName);
		dispatcher.Dispatch(MainPanelView.SUBMIT);
	}

	private void onNameTFClick(GameObject go){
		if ( EventDelegate.IsValid(onSubmit) ){
			EventDelegate.Execute(onSubmit);
		}
	}
	

	private List<EventDelegate> onSubmit = new List<EventDelegate>();

	private void OnAnimationBtn(GameObject go){
		if(isRecording)
		stopRecord();
		NGUITools.SetActive(NewB3, false);
		dispatcher.Dispatch(ANIMATION);
	}

	private void onMoePhotoClick(GameObject go){
		if(isRecording)
		stopRecord();
		NGUITools.SetActive(NewB3, false);
		dispatcher.Dispatch(MOE_PHOTO);
	}

	private void onCreateSkinBtnClick(GameObject go){
		dispatcher.Dispatch(CREATE_SKIN);
	}

	/// <summary>
	/// Pushes the character panel directly instead of dispatching SKIN_LIBRARY.
	/// </summary>
	private void onSkinLibraryBtnClick(GameObject go){
		if(isRecording)
		stopRecord();
		Common.ui.navigationPush("UI/Character/CharacterPanel");

	}

	private void onFriendClick(GameObject go){
		if(isRecording)
		stopRecord();
		dispatcher.Dispatch(FRIEND);
	}

	private void onOptionClick(GameObject go){
		if(isRecording)
		stopRecord();
		dispatcher.Dispatch(OPTION);
	}
}
