/*
 * Radio group of direction toggles: center, up and down are required, left and right may be
 * absent, and center is checked after Awake or reset. A click unchecks all of them, checks the
 * clicked one, then runs the onChange delegates. direction reads or sets the choice as a string,
 * and isEnable blocks clicks by disabling the colliders.
 */
using UnityEngine;
using System.Collections.Generic;

public class MoePhotoToolDirectionCheckBox : MonoBehaviour {
	public GameObject center;
	public GameObject up;
	public GameObject down;
	public GameObject left;
	public GameObject right;

	public List<EventDelegate> onChange = new List<EventDelegate> ();

	void Awake () {
		UIEventListener.Get(center).onClick += OnCB;
		UIEventListener.Get(up).onClick += OnCB;
		UIEventListener.Get(down).onClick += OnCB;
		if(left != null)
			UIEventListener.Get(left).onClick += OnCB;
		if(right != null)
			UIEventListener.Get(right).onClick += OnCB;
		reset();
	}

	public void clear () {
		center.GetComponent<UIToggle>().Set(false);
		up.GetComponent<UIToggle>().Set(false);
		down.GetComponent<UIToggle>().Set(false);
		if(left != null)
			left.GetComponent<UIToggle>().Set(false);
		if(right != null)
			right.GetComponent<UIToggle>().Set(false);
	}

	public void reset () {
		clear();
		center.GetComponent<UIToggle>().Set(true);
	}

	void OnCB (GameObject go) {
		clear();
		go.GetComponent<UIToggle>().Set(true);
		if (EventDelegate.IsValid(this.onChange))
		{
			EventDelegate.Execute(this.onChange);
		}
	}

	public string direction {
		get {
			// Empty string when nothing is checked; if several were checked the last test wins, so
			// right beats left, which beats down.
			string str = string.Empty;
			if(center.GetComponent<UIToggle>().value)
				str = "center";
			if(up.GetComponent<UIToggle>().value)
				str = "up";
			if(down.GetComponent<UIToggle>().value)
				str = "down";
			if(left != null && left.GetComponent<UIToggle>().value)
				str = "left";
			if(right != null && right.GetComponent<UIToggle>().value)
				str = "right";
			return str;
		}
		set {
			clear();
			// An unknown string leaves every toggle cleared, so the getter then returns an empty
			// string.
			switch(value) {
			case "center":
				center.GetComponent<UIToggle>().Set(true);
				break;
			case "up":
				up.GetComponent<UIToggle>().Set(true);
				break;
			case "down":
				down.GetComponent<UIToggle>().Set(true);
				break;
			case "left":
				left.GetComponent<UIToggle>().Set(true);
				break;
			case "right":
				right.GetComponent<UIToggle>().Set(true);
				break;
			}
		}
	}

	public bool isEnable {
		set {
			// Disabling resets to center first, so a locked group reads "center".
			if(value == false)
				reset();
			center.GetComponent<BoxCollider>().enabled = value;
			up.GetComponent<BoxCollider>().enabled = value;
			down.GetComponent<BoxCollider>().enabled = value;
			if(left != null)
				left.GetComponent<BoxCollider>().enabled = value;
			if(right)
			right.GetComponent<BoxCollider>().enabled = value;
		}
	}
	
}
