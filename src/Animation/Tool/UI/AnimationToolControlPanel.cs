/*
 * Connects the Play, Pause and Stop buttons and a seek slider to Common.animationToolMain. Each
 * frame it also copies the animation's current and total time, which are stored as strings, into
 * input fields and the slider position. Play and Pause swap visibility so only one of them shows,
 * and Stop always brings Play back.
 */
using UnityEngine;

public class AnimationToolControlPanel : MonoBehaviour {
	public GameObject PlayBtn;
	public GameObject PauseBtn;
	public GameObject StopBtn;
	public GameObject Slider;
	public GameObject CurTimeTf;
	public GameObject TotalTimeTf;
	public GameObject StepTf;

	void Awake () {
		NGUITools.SetActive(PauseBtn,false);
		UIEventListener.Get(PlayBtn).onClick += OnPlayBtn;
		UIEventListener.Get(PauseBtn).onClick += OnPauseBtn;
		UIEventListener.Get(StopBtn).onClick += OnStopBtn;
		EventDelegate.Add(Slider.GetComponent<UISlider>().onChange, OnSliderChange);
	}
	void OnSliderChange(){
		// Seeking only happens while Play is visible, that is, while playback is paused or
		// stopped.
		if(!PlayBtn.activeSelf){
			return;
		}
		if (Slider.GetComponent<UISlider>().value >1) {
			Slider.GetComponent<UISlider>().value = 1;
		}
		Common.animationToolMain.pause();
		// The slider fraction scales the total time: a value of 0.5 with totalTime "10" seeks to
		// 5.
		float time = Slider.GetComponent<UISlider>().value * float.Parse(Common.animationToolMain.animation.totalTime);
		Common.animationToolMain.playToTime(time.ToString());
	}

	void OnPlayBtn(GameObject go){
		Common.animationToolMain.play();
		// Flipping both buttons instead of setting fixed states relies on exactly one of them
		// being active.
		NGUITools.SetActive(PauseBtn,!PauseBtn.activeSelf);
		NGUITools.SetActive(PlayBtn,!PlayBtn.activeSelf);
	}

	void OnPauseBtn(GameObject go){
		Common.animationToolMain.pause();
		NGUITools.SetActive(PauseBtn,!PauseBtn.activeSelf);
		NGUITools.SetActive(PlayBtn,!PlayBtn.activeSelf);
	}

	void OnStopBtn(GameObject go){
		Common.animationToolMain.stop();
		NGUITools.SetActive(PauseBtn,false);
		NGUITools.SetActive(PlayBtn,true);
	}

	public string curTime{
		get { return CurTimeTf.GetComponent<UIInput>().value; }
	}
	
	public string step{
		get { return StepTf.GetComponent<UIInput>().value; }
		set { StepTf.GetComponent<UIInput>().value = value; }
	}
	
	void Update () {
		CurTimeTf.GetComponent<UIInput>().value = Common.animationToolMain.animation.curTime;
		TotalTimeTf.GetComponent<UIInput>().value = Common.animationToolMain.animation.totalTime;
		// Current time divided by total time gives the slider fraction, e.g. "2.5" of "10" puts
		// the slider at 0.25.
		Slider.GetComponent<UISlider>().value = float.Parse(Common.animationToolMain.animation.curTime) / float.Parse(Common.animationToolMain.animation.totalTime);
	}
}
