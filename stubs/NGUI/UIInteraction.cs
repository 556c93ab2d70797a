// Stand-in for the NGUI 2.x UI kit (Tasharen): the event side. UICamera turns a click into the
// messages NGUI sends (OnPress(true), OnSelect, OnPress(false), OnClick, by SendMessage with
// DontRequireReceiver); UIButton, UIButtonMessage, UIButtonScale, UICheckbox, UIInput, UIPopupList and
// UIScrollBar answer those messages and call their receivers as NGUI does.
using System.Collections.Generic;
using UnityEngine;

[AddComponentMenu("NGUI/UICamera")]
public class UICamera : MonoBehaviour
{
    public class MouseOrTouch
    {
        public Vector2 pos;
        public Vector2 delta;
        public Vector2 totalDelta;
        public GameObject current;
        public GameObject pressed;
        public GameObject dragged;
        public float clickTime = 0f;
    }

    static List<UICamera> mList = new List<UICamera>();
    static GameObject mSel;
    static MouseOrTouch mMouse = new MouseOrTouch();

    public static UICamera current;
    public static MouseOrTouch currentTouch;
    /// <summary>Also receives every message sent to a widget, when set.</summary>
    public static GameObject genericEventHandler;

    public LayerMask eventReceiverMask = -1;

    Camera mCam;

    public Camera cachedCamera { get { if (mCam == null) mCam = GetComponent<Camera>(); return mCam; } }

    /// <summary>The object that has the focus (a clicked button, a typed-in input); OnSelect tells it.</summary>
    public static GameObject selectedObject
    {
        get { return mSel; }
        set
        {
            if (mSel == value) return;
            if (mSel != null) Notify(mSel, "OnSelect", false);
            mSel = value;
            if (mSel != null) Notify(mSel, "OnSelect", true);
        }
    }

    void Awake() { if (!mList.Contains(this)) mList.Add(this); }
    void OnDestroy() { mList.Remove(this); }

    public static void Notify(GameObject go, string funcName, object obj)
    {
        if (go == null) return;
        go.SendMessage(funcName, obj, SendMessageOptions.DontRequireReceiver);
        if (genericEventHandler != null && genericEventHandler != go)
            genericEventHandler.SendMessage(funcName, obj, SendMessageOptions.DontRequireReceiver);
    }

    /// <summary>The active UI camera whose event mask and culling mask take in the layer.</summary>
    public static UICamera FindCameraForLayer(int layer)
    {
        int layerMask = 1 << layer;
        foreach (UICamera cam in mList)
        {
            if (cam == null || !cam.enabled || !cam.gameObject.activeInHierarchy) continue;
            Camera uc = cam.cachedCamera;
            if (uc != null && (uc.cullingMask & (int)cam.eventReceiverMask & layerMask) != 0) return cam;
        }
        return null;
    }

    /// <summary>
    /// The object whose enabled collider, on a layer an active UICamera takes events from, lies under the screen
    /// position nearest to its camera (as NGUI's raycast finds it), else null.
    /// </summary>
    public static GameObject Raycast(Vector3 inPos)
    {
        GameObject hit = null;
        float nearest = float.MaxValue;
        foreach (Collider col in FindObjectsOfType<Collider>())
        {
            UICamera cam = col.enabled ? FindCameraForLayer(col.gameObject.layer) : null;
            if (cam == null) continue;
            Bounds b = col.bounds;
            Vector3 min = cam.cachedCamera.WorldToScreenPoint(b.min), max = cam.cachedCamera.WorldToScreenPoint(b.max);
            if (inPos.x < Mathf.Min(min.x, max.x) || inPos.x > Mathf.Max(min.x, max.x) || inPos.y < Mathf.Min(min.y, max.y) || inPos.y > Mathf.Max(min.y, max.y)) continue;
            float z = Mathf.Min(min.z, max.z);
            if (z < nearest) { nearest = z; hit = col.gameObject; }
        }
        return hit;
    }

    /// <summary>
    /// A mouse click on the object, as NGUI processes one whose ray hit the object's collider: the
    /// press (OnPress(true), clearing the selection when it moves), the release (OnPress(false),
    /// OnSelect(true) for a newly selected object, OnClick). Returns false, sending nothing, when the
    /// click cannot reach the object: inactive, without an enabled collider, or on a layer no active
    /// UICamera takes events from.
    /// </summary>
    public static bool Click(GameObject go)
    {
        if (go == null || !go.activeInHierarchy) return false;
        Collider col = go.GetComponent<Collider>();
        if (col == null || !col.enabled) return false;
        UICamera cam = FindCameraForLayer(go.layer);
        if (cam == null) return false;

        current = cam;
        currentTouch = mMouse;
        mMouse.current = go;
        mMouse.delta = Vector2.zero;
        mMouse.totalDelta = Vector2.zero;

        // Press
        mMouse.pressed = go;
        mMouse.dragged = go;
        Notify(go, "OnPress", true);
        if (go != mSel) selectedObject = null;

        // Release
        Notify(go, "OnPress", false);
        if (go != mSel) { mSel = go; Notify(go, "OnSelect", true); }
        float time = Time.unscaledTime;
        Notify(go, "OnClick", null);
        if (mMouse.clickTime + 0.35f > time) Notify(go, "OnDoubleClick", null);
        mMouse.clickTime = time;
        mMouse.pressed = null;
        mMouse.dragged = null;

        currentTouch = null;
        current = null;
        return true;
    }
}

/// <summary>A button: colours its target on enable/disable; isEnabled is its collider's state.</summary>
[AddComponentMenu("NGUI/UIButton")]
public class UIButton : MonoBehaviour
{
    public GameObject tweenTarget;
    public Color disabledColor = Color.grey;

    Color mColor;
    bool mInitDone = false;

    public Color defaultColor { get { Init(); return mColor; } set { Init(); mColor = value; } }

    public bool isEnabled
    {
        get { Collider col = GetComponent<Collider>(); return col != null && col.enabled; }
        set
        {
            Collider col = GetComponent<Collider>();
            if (col == null) return;
            if (col.enabled != value) { col.enabled = value; UpdateColor(value, false); }
        }
    }

    void Init()
    {
        if (mInitDone) return;
        mInitDone = true;
        if (tweenTarget == null) tweenTarget = gameObject;
        UIWidget widget = tweenTarget.GetComponent<UIWidget>();
        mColor = widget != null ? widget.color : Color.white;
    }

    void OnEnable() { if (!isEnabled) UpdateColor(false, true); }

    public void UpdateColor(bool shouldBeEnabled, bool immediate)
    {
        Init();
        Color c = shouldBeEnabled ? defaultColor : disabledColor;
        if (immediate)
        {
            UIWidget widget = tweenTarget.GetComponent<UIWidget>();
            if (widget != null) widget.color = c;
        }
        else TweenColor.Begin(tweenTarget, 0.15f, c);
    }
}

/// <summary>Sends functionName (with this object) to target when its trigger happens.</summary>
[AddComponentMenu("NGUI/UIButtonMessage")]
public class UIButtonMessage : MonoBehaviour
{
    public enum Trigger { OnClick, OnMouseOver, OnMouseOut, OnPress, OnRelease, OnDoubleClick }

    public GameObject target;
    public string functionName;
    public Trigger trigger = Trigger.OnClick;
    public bool includeChildren = false;

    void OnHover(bool isOver)
    {
        if (enabled && ((isOver && trigger == Trigger.OnMouseOver) || (!isOver && trigger == Trigger.OnMouseOut))) Send();
    }

    void OnPress(bool isPressed)
    {
        if (enabled && ((isPressed && trigger == Trigger.OnPress) || (!isPressed && trigger == Trigger.OnRelease))) Send();
    }

    void OnClick() { if (enabled && trigger == Trigger.OnClick) Send(); }
    void OnDoubleClick() { if (enabled && trigger == Trigger.OnDoubleClick) Send(); }

    void Send()
    {
        if (string.IsNullOrEmpty(functionName)) return;
        if (target == null) target = gameObject;
        if (includeChildren)
        {
            foreach (Transform t in target.GetComponentsInChildren<Transform>())
                t.gameObject.SendMessage(functionName, gameObject, SendMessageOptions.DontRequireReceiver);
        }
        else target.SendMessage(functionName, gameObject, SendMessageOptions.DontRequireReceiver);
    }
}

/// <summary>Scales its target up while hovered and down while pressed.</summary>
[AddComponentMenu("NGUI/UIButtonScale")]
public class UIButtonScale : MonoBehaviour
{
    public Transform tweenTarget;
    public Vector3 pressed = new Vector3(1.05f, 1.05f, 1.05f);
    public float duration = 0.2f;

    Vector3 mScale;
    bool mStarted = false;

    void OnPress(bool isPressed)
    {
        if (!enabled) return;
        if (tweenTarget == null) tweenTarget = transform;
        if (!mStarted) { mStarted = true; mScale = tweenTarget.localScale; }
        TweenScale.Begin(tweenTarget.gameObject, duration, isPressed ? Vector3.Scale(mScale, pressed) : mScale).method = UITweener.Method.EaseInOut;
    }
}

/// <summary>A checkbox or radio button: a click flips isChecked; a change tells onStateChange and eventReceiver.functionName.</summary>
[AddComponentMenu("NGUI/UICheckbox")]
public class UICheckbox : MonoBehaviour
{
    public delegate void OnStateChange(bool state);

    public static UICheckbox current;

    public UISprite checkSprite;
    public bool startsChecked = true;
    public Transform radioButtonRoot;
    public bool optionCanBeNone = false;
    public GameObject eventReceiver;
    public string functionName = "OnActivate";
    public OnStateChange onStateChange;

    bool mChecked = true;
    bool mStarted = false;

    public bool isChecked
    {
        get { return mChecked; }
        set { if (radioButtonRoot == null || value || optionCanBeNone || !mStarted) Set(value); }
    }

    void Awake() { if (checkSprite != null) checkSprite.alpha = startsChecked ? 1f : 0f; }

    void Start()
    {
        if (eventReceiver == null) eventReceiver = gameObject;
        mChecked = !startsChecked;
        mStarted = true;
        Set(startsChecked);
    }

    void OnClick() { if (enabled) isChecked = !isChecked; }

    void Set(bool state)
    {
        if (!mStarted)
        {
            mChecked = state;
            startsChecked = state;
            if (checkSprite != null) checkSprite.alpha = state ? 1f : 0f;
        }
        else if (mChecked != state)
        {
            if (radioButtonRoot != null && state)
            {
                foreach (UICheckbox cb in radioButtonRoot.GetComponentsInChildren<UICheckbox>(true))
                    if (cb != this && cb.radioButtonRoot == radioButtonRoot) cb.Set(false);
            }
            mChecked = state;
            if (checkSprite != null) TweenAlpha.Begin(checkSprite.gameObject, 0.15f, mChecked ? 1f : 0f);
            current = this;
            if (onStateChange != null) onStateChange(mChecked);
            if (eventReceiver != null && !string.IsNullOrEmpty(functionName))
                eventReceiver.SendMessage(functionName, mChecked, SendMessageOptions.DontRequireReceiver);
            current = null;
        }
    }
}

/// <summary>
/// A text field. Clicking it selects it (UICamera.selectedObject); typed characters arrive as OnInput;
/// Enter, or Submit(), tells onSubmit and sends functionName (with the text) to eventReceiver, then
/// deselects. Its label shows the text (with the caret while selected) or defaultText when empty.
/// </summary>
[AddComponentMenu("NGUI/UIInput")]
public class UIInput : MonoBehaviour
{
    public delegate void OnSubmit(string inputString);

    public static UIInput current;

    public UILabel label;
    public int maxChars = 0;
    public string caratChar = "|";
    public bool useLabelTextAtStart = false;
    public Color activeColor = Color.white;
    public GameObject eventReceiver;
    public string functionName = "OnSubmit";
    public OnSubmit onSubmit;

    string mText = "";
    string mDefaultText = "";
    Color mDefaultColor = Color.white;
    bool mDoInit = true;

    public string defaultText
    {
        get { Init(); return mDefaultText; }
        set { Init(); if (label != null && label.text == mDefaultText) label.text = value; mDefaultText = value; }
    }

    public string text
    {
        get { Init(); return mText; }
        set
        {
            Init();
            mText = value ?? "";
            if (maxChars > 0 && mText.Length > maxChars) mText = mText.Substring(0, maxChars);
            UpdateLabel(selected);
        }
    }

    public bool selected
    {
        get { return UICamera.selectedObject == gameObject; }
        set
        {
            if (!value && UICamera.selectedObject == gameObject) UICamera.selectedObject = null;
            else if (value) UICamera.selectedObject = gameObject;
        }
    }

    void Init()
    {
        if (!mDoInit) return;
        mDoInit = false;
        if (label == null) label = GetComponentInChildren<UILabel>();
        if (label != null)
        {
            if (useLabelTextAtStart) mText = label.text;
            mDefaultText = label.text;
            mDefaultColor = label.color;
            label.supportEncoding = false;
        }
        else enabled = false;
    }

    void UpdateLabel(bool sel)
    {
        if (label == null) return;
        if (string.IsNullOrEmpty(mText) && !sel) { label.text = mDefaultText; label.color = mDefaultColor; }
        else { label.text = sel ? mText + caratChar : mText; label.color = activeColor; }
    }

    void OnSelect(bool isSelected)
    {
        Init();
        if (label != null && enabled && gameObject.activeInHierarchy) UpdateLabel(isSelected);
    }

    void OnInput(string input)
    {
        if (!selected || !enabled || !gameObject.activeInHierarchy) return;
        foreach (char c in input)
        {
            if (c == '\b') { if (mText.Length > 0) mText = mText.Substring(0, mText.Length - 1); }
            else if (c == '\r' || c == '\n') { Submit(); return; }
            else if (c >= ' ' && (maxChars <= 0 || mText.Length < maxChars)) mText += c;
        }
        UpdateLabel(true);
    }

    /// <summary>What the Enter key does: tells onSubmit and eventReceiver.functionName, then deselects.</summary>
    public void Submit()
    {
        Init();
        current = this;
        if (onSubmit != null) onSubmit(mText);
        if (eventReceiver == null) eventReceiver = gameObject;
        eventReceiver.SendMessage(functionName, mText, SendMessageOptions.DontRequireReceiver);
        current = null;
        selected = false;
    }
}

/// <summary>A drop-down list: setting selection shows it on textLabel and sends functionName to eventReceiver.</summary>
[AddComponentMenu("NGUI/UIPopupList")]
public class UIPopupList : MonoBehaviour
{
    public delegate void OnSelectionChange(string item);

    public static UIPopupList current;

    public List<string> items = new List<string>();
    public UILabel textLabel;
    public GameObject eventReceiver;
    public string functionName = "OnSelectionChange";
    public OnSelectionChange onSelectionChange;

    [SerializeField] string mSelectedItem;

    public string selection
    {
        get { return mSelectedItem; }
        set
        {
            if (mSelectedItem == value) return;
            mSelectedItem = value;
            if (textLabel != null) textLabel.text = value;
            current = this;
            if (onSelectionChange != null) onSelectionChange(mSelectedItem);
            if (eventReceiver != null && !string.IsNullOrEmpty(functionName))
                eventReceiver.SendMessage(functionName, mSelectedItem, SendMessageOptions.DontRequireReceiver);
            current = null;
        }
    }
}

/// <summary>A scroll bar: changing scrollValue or barSize calls onChange.</summary>
[AddComponentMenu("NGUI/UIScrollBar")]
public class UIScrollBar : MonoBehaviour
{
    public delegate void OnScrollBarChange(UIScrollBar sb);

    public OnScrollBarChange onChange;

    [SerializeField] float mScroll = 0f;
    [SerializeField] float mSize = 1f;

    public float scrollValue
    {
        get { return mScroll; }
        set { float val = Mathf.Clamp01(value); if (mScroll != val) { mScroll = val; if (onChange != null) onChange(this); } }
    }

    public float barSize
    {
        get { return mSize; }
        set { float val = Mathf.Clamp01(value); if (mSize != val) { mSize = val; if (onChange != null) onChange(this); } }
    }
}
