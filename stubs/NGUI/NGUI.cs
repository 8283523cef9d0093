// Stand-in for NGUI (the UI kit of the Unity project): widgets keep their state; clicks reach
// UIEventListener, UIButton and UIToggle through OnClick, typed text reaches UIInput; tweens finish
// at the next frame; tables, grids and scroll views reposition without any layout.
using System.Collections.Generic;
using UnityEngine;

public class EventDelegate
{
	public delegate void Callback();
	Callback callback;
	public EventDelegate(Callback call) { callback = call; }
	public bool isValid { get { return callback != null; } }
	public void Execute() { if (callback != null) callback(); }

	public static EventDelegate Set(List<EventDelegate> list, Callback callback)
	{
		list.Clear();
		return Add(list, callback);
	}
	public static EventDelegate Add(List<EventDelegate> list, Callback callback)
	{
		EventDelegate d = new EventDelegate(callback);
		list.Add(d);
		return d;
	}
	public static void Execute(List<EventDelegate> list)
	{
		if (list == null) return;
		foreach (EventDelegate d in list.ToArray()) d.Execute();
	}
	public static bool IsValid(List<EventDelegate> list)
	{
		if (list != null) foreach (EventDelegate d in list) if (d.isValid) return true;
		return false;
	}
}

public class UIEventListener : MonoBehaviour
{
	public delegate void VoidDelegate(GameObject go);
	public VoidDelegate onClick;
	public static UIEventListener Get(GameObject go)
	{
		// added at run time, after the prefab's own components
		return go.TryGetComponent(out UIEventListener listener) ? listener : go.AddComponent<UIEventListener>();
	}
	void OnClick() { if (onClick != null) onClick(gameObject); }
}

public static class NGUITools
{
	public static GameObject AddChild(GameObject parent)
	{
		GameObject go = new GameObject("GameObject");
		// Setting transform.parent keeps the world position and leaves the layer. NGUI's AddChild
		// also zeroes the local position, resets local rotation and scale, and copies the parent's
		// layer.
		if (parent != null) go.transform.parent = parent.transform;
		return go;
	}
	public static GameObject AddChild(GameObject parent, GameObject prefab)
	{
		GameObject go = (GameObject)Object.Instantiate(prefab);
		// As above, the instance keeps its world placement and its own layer, unlike NGUI.
		if (parent != null) go.transform.parent = parent.transform;
		return go;
	}
	public static void SetActive(GameObject go, bool state) { if (go != null) go.SetActive(state); }
	public static void Destroy(Object obj) { Object.Destroy(obj); }
}

public class UICamera : MonoBehaviour
{
	// the camera the UI's events come through: every camera of the stand-in projects alike
	public static Camera currentCamera { get { return Camera.main; } }
}

public class UIRoot : MonoBehaviour
{
	public int activeHeight = 1136;
}

public class UIAtlas : MonoBehaviour { }

public abstract class UIRect : MonoBehaviour
{
	public class AnchorPoint
	{
		public int absolute;
	}
	public AnchorPoint topAnchor = new AnchorPoint();
	public float alpha = 1;
}

public class UIWidget : UIRect
{
	public Color color = new Color(1, 1, 1);
	public int depth;
	public int width = 100;
	public int height = 100;
	public Vector2 localSize { get { return new Vector2(width, height); } }
}

public class UILabel : UIWidget
{
	public string text = string.Empty;
}

public class UISprite : UIWidget
{
	public UIAtlas atlas;
	public string spriteName = string.Empty;
}

public class UITexture : UIWidget
{
	public Texture mainTexture;
}

public class UIPanel : UIRect
{
	public Vector2 clipOffset;
	public float height = 1136;
	public int depth;
}

public class UIButton : MonoBehaviour
{
	public static UIButton current;
	public List<EventDelegate> onClick = new List<EventDelegate>();
	public bool isEnabled = true;
	void OnClick()
	{
		if (!isEnabled) return;
		UIButton previous = current;
		current = this;
		EventDelegate.Execute(onClick);
		current = previous;
	}
}

public class UIToggle : MonoBehaviour
{
	public static UIToggle current;
	public int group;
	public List<EventDelegate> onChange = new List<EventDelegate>();
	bool mIsActive;
	public bool value { get { return mIsActive; } set { Set(value); } }
	public void Set(bool state)
	{
		if (mIsActive == state) return;
		if (state && group != 0)
			foreach (UIToggle other in Object.FindObjectsOfType<UIToggle>())
				if (other != this && other.group == group) other.Set(false);
		mIsActive = state;
		UIToggle previous = current;
		current = this;
		EventDelegate.Execute(onChange);
		current = previous;
	}
	void OnClick() { if (enabled) value = group == 0 ? !value : true; }
}

public class UIInput : MonoBehaviour
{
	public static UIInput current;
	public List<EventDelegate> onSubmit = new List<EventDelegate>();
	public List<EventDelegate> onChange = new List<EventDelegate>();
	public UILabel label;
	public bool isSelected;
	string mValue = string.Empty, mDefaultText = string.Empty;
	// the label that shows the typed text, where none is set: the input's own; its text from the prefab is
	// the default text, shown while the value is empty
	void Awake()
	{
		if (label == null) label = gameObject.TryGetComponent(out UILabel own) ? own : null;
		if (label != null) mDefaultText = label.text;
	}
	public string value
	{
		get { return mValue; }
		set
		{
			if (mValue == value) return;
			mValue = value ?? string.Empty;
			if (label != null) label.text = mValue == string.Empty ? mDefaultText : mValue;
			UIInput previous = current;
			current = this;
			EventDelegate.Execute(onChange);
			current = previous;
		}
	}
	public void Submit()
	{
		UIInput previous = current;
		current = this;
		EventDelegate.Execute(onSubmit);
		current = previous;
	}
}

public class UIProgressBar : UIWidget
{
	public List<EventDelegate> onChange = new List<EventDelegate>();
	float mValue;
	public float value
	{
		get { return mValue; }
		set
		{
			if (mValue == value) return;
			// No clamping here, whereas NGUI's progress bar clamps the value to the range 0 to 1.
			mValue = value;
			EventDelegate.Execute(onChange);
		}
	}
}
public class UISlider : UIProgressBar { }
public class UIScrollBar : UISlider { }

public class UIScrollView : MonoBehaviour
{
	/// <summary>
	/// Both bodies are empty: the content never moves back to its start and no scroll bar is
	/// updated, unlike NGUI's scroll view.
	/// </summary>
	public void ResetPosition() { }
	public void UpdatePosition() { }
}
public class UIDragScrollView : MonoBehaviour { }

public class UITable : MonoBehaviour
{
	public bool repositionNow;
	public void Reposition() { repositionNow = false; }
	void Update() { if (repositionNow) Reposition(); }
}

public abstract class UITweener : MonoBehaviour
{
	public float duration = 1;
	public List<EventDelegate> onFinished = new List<EventDelegate>();
	bool forward = true;
	public void PlayForward() { Play(true); }
	public void PlayReverse() { Play(false); }
	public void Play(bool forward)
	{
		this.forward = forward;
		enabled = true;
	}
	public void ResetToBeginning() { Apply(false); }
	// the tween finishes at the next frame: its end state set, onFinished fired
	void Update()
	{
		Apply(forward);
		enabled = false;
		EventDelegate.Execute(onFinished);
	}
	protected abstract void Apply(bool atEnd);
}
public class TweenPosition : UITweener
{
	public Vector3 from, to;
	protected override void Apply(bool atEnd) { transform.localPosition = atEnd ? to : from; }
}
public class TweenScale : UITweener
{
	public Vector3 from = Vector3.one, to = Vector3.one;
	protected override void Apply(bool atEnd) { transform.localScale = atEnd ? to : from; }
}
public class TweenRotation : UITweener
{
	public Vector3 from, to;
	/// <summary>
	/// Sets world euler angles, whereas NGUI's TweenRotation sets the local rotation; the two
	/// differ under a rotated parent.
	/// </summary>
	protected override void Apply(bool atEnd) { transform.eulerAngles = atEnd ? to : from; }
}
public class TweenAlpha : UITweener
{
	public float from = 1, to = 1;
	protected override void Apply(bool atEnd)
	{
		UIRect rect = GetComponent<UIRect>();
		if (rect != null) rect.alpha = atEnd ? to : from;
	}
}
public class TweenHeight : UITweener
{
	public int from = 100, to = 100;
	protected override void Apply(bool atEnd)
	{
		UIWidget w = GetComponent<UIWidget>();
		if (w != null) w.height = atEnd ? to : from;
	}
}
