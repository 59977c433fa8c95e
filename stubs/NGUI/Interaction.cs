// Stand-in for NGUI's input side: UICamera sends a click, press, drag or typing to an object as NGUI
// does (OnPress, OnSelect, OnClick, OnDrag, OnInput), UIEventListener turns those into delegates, and the
// interactive widgets (UIInput, UICheckbox, UIPopupList, UIImageButton, UISlider, UIScrollBar) react.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class UICamera : MonoBehaviour
{
	public static Camera currentCamera;
	public static Vector2 lastTouchPosition;
	static GameObject mSelected;

	public static GameObject selectedObject
	{
		get { return mSelected; }
		set
		{
			if (mSelected == value) return;
			if (mSelected != null) mSelected.SendMessage("OnSelect", false, SendMessageOptions.DontRequireReceiver);
			mSelected = value;
			if (value != null) value.SendMessage("OnSelect", true, SendMessageOptions.DontRequireReceiver);
		}
	}

	/// <summary>The finger (the first mouse button) goes down or up over the object.</summary>
	static void At(GameObject go, bool down)
	{
		currentCamera = Camera.main;
		lastTouchPosition = currentCamera != null ? (Vector2)currentCamera.WorldToScreenPoint(go.transform.position) : (Vector2)go.transform.position;
		Input.SetMouse(lastTouchPosition, down);
	}

	/// <summary>A finger down on the object: OnPress(true), then it becomes the selection.</summary>
	public static void Press(GameObject go)
	{
		At(go, true);
		go.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
		selectedObject = go;
	}

	/// <summary>The finger up again: OnPress(false).</summary>
	public static void Release(GameObject go)
	{
		At(go, false);
		go.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
	}

	/// <summary>A tap: press, release and OnClick.</summary>
	public static void Click(GameObject go)
	{
		Press(go);
		Release(go);
		go.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
	}

	/// <summary>A finger drag on the object by (dx, dy) screen pixels: press, OnDrag as the finger moves, release there.</summary>
	public static void Drag(GameObject go, float dx, float dy)
	{
		Press(go);
		Vector2 start = lastTouchPosition, step = new Vector2(dx, dy) / 4f;
		for (int i = 1; i <= 4; i++)
		{
			lastTouchPosition = start + step * i;
			Input.mousePosition = lastTouchPosition;
			go.SendMessage("OnDrag", step, SendMessageOptions.DontRequireReceiver);
		}
		go.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
	}

	/// <summary>Typing into an object: it is selected, then gets OnInput with the text.</summary>
	public static void Type(GameObject go, string text)
	{
		selectedObject = go;
		go.SendMessage("OnInput", text, SendMessageOptions.DontRequireReceiver);
	}
}

public class UIEventListener : MonoBehaviour
{
	public delegate void VoidDelegate(GameObject go);
	public delegate void BoolDelegate(GameObject go, bool state);
	public delegate void StringDelegate(GameObject go, string text);

	public VoidDelegate onSubmit;
	public VoidDelegate onClick;
	public BoolDelegate onPress;
	public BoolDelegate onSelect;
	public StringDelegate onInput;

	void OnSubmit() { if (onSubmit != null) onSubmit(gameObject); }
	void OnClick() { if (onClick != null) onClick(gameObject); }
	void OnPress(bool isPressed) { if (onPress != null) onPress(gameObject, isPressed); }
	void OnSelect(bool selected) { if (onSelect != null) onSelect(gameObject, selected); }
	void OnInput(string text) { if (onInput != null) onInput(gameObject, text); }

	public static UIEventListener Get(GameObject go)
	{
		UIEventListener listener = go.GetComponent<UIEventListener>();
		return listener ?? go.AddComponent<UIEventListener>();
	}
}

public class UIInput : MonoBehaviour
{
	public delegate char Validator(string currentText, char nextChar);
	public delegate void OnSubmit(string inputString);

	public UILabel label;
	public bool isPassword;
	public Validator validator;
	public OnSubmit onSubmit;
	[SerializeField] string mText = "";

	public string text
	{
		get { return mText; }
		set
		{
			mText = value ?? "";
			if (label != null) label.text = isPassword ? new string('*', mText.Length) : mText;
		}
	}
	public bool selected
	{
		get { return UICamera.selectedObject == gameObject; }
		set { if (value) UICamera.selectedObject = gameObject; else if (selected) UICamera.selectedObject = null; }
	}
	public string defaultText { get; set; }

	/// <summary>Each typed character goes through the validator; '\b' erases, '\n' submits.</summary>
	void OnInput(string input)
	{
		foreach (char c in input)
		{
			if (c == '\b') { if (mText.Length > 0) text = mText.Substring(0, mText.Length - 1); continue; }
			if (c == '\n' || c == '\r')
			{
				if (onSubmit != null) onSubmit(mText);
				continue;
			}
			char ch = validator != null ? validator(mText, c) : c;
			if (ch == 0) continue;
			text = mText + ch;
		}
		SendMessage("OnInputChanged", this, SendMessageOptions.DontRequireReceiver);
	}

	public override string ToString() { return mText; }
}

public class UICheckbox : MonoBehaviour
{
	public UISprite checkSprite;
	public bool startsChecked;
	public Transform radioButtonRoot;
	/// <summary>The garden's item boxes name the floor controller that they activate.</summary>
	public GameObject floorReceiver;
	[SerializeField] bool mChecked;
	bool mStarted;

	public bool isChecked
	{
		get { return mChecked; }
		set { if (!mStarted) { startsChecked = value; mChecked = value; } else if (radioButtonRoot == null || value) Set(value); }
	}

	void Awake() { mChecked = startsChecked; }

	void Start()
	{
		mStarted = true;
		mChecked = startsChecked;
		if (checkSprite != null) checkSprite.alpha = mChecked ? 1f : 0f;
	}

	void OnClick() { if (enabled) isChecked = !mChecked; }

	void Set(bool state)
	{
		if (mChecked == state) return;
		if (radioButtonRoot != null && state)
			foreach (UICheckbox cb in radioButtonRoot.GetComponentsInChildren<UICheckbox>(true))
				if (cb != this && cb.radioButtonRoot == radioButtonRoot) cb.Set(false);
		mChecked = state;
		if (checkSprite != null) checkSprite.alpha = state ? 1f : 0f;
		if (floorReceiver != null) floorReceiver.SendMessage("OnActivate", gameObject, SendMessageOptions.DontRequireReceiver);
	}
}

/// <summary>A click opens the list as child objects named after the items; a click on one selects it.</summary>
public class UIPopupList : MonoBehaviour
{
	public delegate void OnSelectionChange(string item);

	public List<string> items = new List<string>();
	public UILabel textLabel;
	public OnSelectionChange onSelectionChange;
	[SerializeField] string mSelectedItem;
	GameObject mChild;

	public string selection
	{
		get { return mSelectedItem; }
		set
		{
			if (mSelectedItem == value) return;
			mSelectedItem = value;
			if (textLabel != null) textLabel.text = value;
			if (onSelectionChange != null) onSelectionChange(value);
		}
	}

	void Start()
	{
		if (string.IsNullOrEmpty(mSelectedItem) && items.Count > 0) selection = items[0];
		else if (textLabel != null) textLabel.text = mSelectedItem;
	}

	void OnClick()
	{
		if (mChild != null) { NGUITools.Destroy(mChild); mChild = null; return; }
		mChild = NGUITools.AddChild(gameObject);
		mChild.name = "Drop-down List";
		foreach (string item in items)
		{
			GameObject row = NGUITools.AddChild(mChild);
			row.name = item;
			row.AddComponent<UILabel>().text = item;
			string chosen = item;
			UIEventListener.Get(row).onClick = go => { selection = chosen; NGUITools.Destroy(mChild); mChild = null; };
		}
	}
}

/// <summary>Shows the pressed sprite while pressed and the normal one otherwise.</summary>
public class UIImageButton : MonoBehaviour
{
	public UISprite target;
	public string normalSprite;
	public string hoverSprite;
	public string pressedSprite;

	void OnPress(bool pressed)
	{
		if (target == null || !enabled) return;
		string s = pressed ? pressedSprite : normalSprite;
		if (!string.IsNullOrEmpty(s)) target.spriteName = s;
	}
}

public class UISlider : MonoBehaviour
{
	[SerializeField] float mValue = 1f;
	public float sliderValue { get { return mValue; } set { mValue = Mathf.Clamp01(value); } }
}

public class UIScrollBar : MonoBehaviour
{
}
