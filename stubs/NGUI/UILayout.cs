// Stand-in for the NGUI 2.x UI kit (Tasharen): layout and scrolling. UIGrid places its children in
// cells (sorted by name when sorted); UIDraggablePanel moves a clipped UIPanel over its content;
// SpringPanel springs a panel to a position in engine time and calls onFinished; UICenterOnChild
// springs the panel to the child nearest its centre; UIDragPanelContents names the panel it drags.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Lays out a grid's children in cells, keeps a clipped panel's view over its content, and springs
/// a panel to a target position. UIGrid.Reposition clears the draggable panel's cached bounds,
/// which RestrictWithinBounds and SetDragAmount then recompute. RestrictWithinBounds and
/// UICenterOnChild move the panel through SpringPanel, which shifts the clip centre opposite to the
/// transform so the view stays over the same content.
/// </summary>
[AddComponentMenu("NGUI/UIGrid")]
public class UIGrid : MonoBehaviour
{
    public enum Arrangement { Horizontal, Vertical }

    public Arrangement arrangement = Arrangement.Horizontal;
    public int maxPerLine = 0;
    public float cellWidth = 200f;
    public float cellHeight = 200f;
    public bool repositionNow = false;
    public bool sorted = false;
    public bool hideInactive = true;

    bool mStarted = false;

    void Start() { mStarted = true; Reposition(); }

    void Update()
    {
        if (repositionNow) { repositionNow = false; Reposition(); }
    }

    static int SortByName(Transform a, Transform b) { return string.Compare(a.name, b.name); }

    /// <summary>Lays the children out in cells; before Start it waits for the next Update.</summary>
    public void Reposition()
    {
        if (!mStarted) { repositionNow = true; return; }
        Transform myTrans = transform;
        List<Transform> list = new List<Transform>();
        for (int i = 0; i < myTrans.childCount; ++i)
        {
            Transform t = myTrans.GetChild(i);
            if (t != null && (!hideInactive || t.gameObject.activeInHierarchy)) list.Add(t);
        }
        if (sorted) list.Sort(SortByName);

        int x = 0, y = 0;
        foreach (Transform t in list)
        {
            float depth = t.localPosition.z;
            t.localPosition = (arrangement == Arrangement.Horizontal) ?
                new Vector3(cellWidth * x, -cellHeight * y, depth) :
                new Vector3(cellWidth * y, -cellHeight * x, depth);
            if (++x >= maxPerLine && maxPerLine > 0) { x = 0; ++y; }
        }

        UIDraggablePanel drag = NGUITools.FindInParents<UIDraggablePanel>(gameObject);
        if (drag != null) drag.UpdateScrollbars(true);
    }
}

/// <summary>A panel whose clipped view moves over its content (scale: which axes move).</summary>
[AddComponentMenu("NGUI/UIDraggablePanel")]
public class UIDraggablePanel : MonoBehaviour
{
    public delegate void OnDragFinished();

    public Vector3 scale = Vector3.one;
    public Vector2 relativePositionOnReset = Vector2.zero;
    public bool repositionClipping = false;
    public OnDragFinished onDragFinished;

    UIPanel mPanel;
    Bounds mBounds;
    bool mCalculatedBounds = false;

    public UIPanel panel { get { if (mPanel == null) mPanel = GetComponent<UIPanel>(); return mPanel; } }

    /// <summary>Bounds of the content widgets in the panel's space.</summary>
    public Bounds bounds
    {
        get
        {
            if (!mCalculatedBounds) { mCalculatedBounds = true; mBounds = NGUIMath.CalculateRelativeWidgetBounds(transform, transform); }
            return mBounds;
        }
    }

    /// <summary>
    /// In this stub this only marks the bounds for recomputation, while NGUI's UpdateScrollbars
    /// also sets the values and sizes of the panel's attached scroll bars.
    /// </summary>
    public void UpdateScrollbars(bool recalculateBounds) { if (recalculateBounds) mCalculatedBounds = false; }

    /// <summary>Moves the content back inside the clipped area; springs there unless instant.</summary>
    public bool RestrictWithinBounds(bool instant)
    {
        Bounds b = bounds;
        Vector3 constraint = panel.CalculateConstrainOffset(b.min, b.max);
        if (constraint.magnitude > 0.001f)
        {
            if (!instant) SpringPanel.Begin(panel.gameObject, transform.localPosition + constraint, 13f);
            else MoveRelative(constraint);
            return true;
        }
        return false;
    }

    void DisableSpring()
    {
        SpringPanel sp = GetComponent<SpringPanel>();
        if (sp != null) sp.enabled = false;
    }

    /// <summary>Scrolls so the view sits at (x, y) of the content: 0 is the left/top end, 1 the right/bottom.</summary>
    public void SetDragAmount(float x, float y, bool updateScrollbars)
    {
        DisableSpring();
        Bounds b = bounds;
        if (b.min.x == b.max.x || b.min.y == b.max.y) return;
        Vector4 cr = panel.clipRange;
        float hx = cr.z * 0.5f, hy = cr.w * 0.5f;
        float left = b.min.x + hx, right = b.max.x - hx;
        float bottom = b.min.y + hy, top = b.max.y - hy;
        if (panel.clipping == UIDrawCall.Clipping.SoftClip)
        {
            left -= panel.clipSoftness.x; right += panel.clipSoftness.x;
            bottom -= panel.clipSoftness.y; top += panel.clipSoftness.y;
        }
        float ox = left + (right - left) * x;
        float oy = top + (bottom - top) * y;
        if (!updateScrollbars)
        {
            Vector3 pos = transform.localPosition;
            if (scale.x != 0f) pos.x += cr.x - ox;
            if (scale.y != 0f) pos.y += cr.y - oy;
            transform.localPosition = pos;
        }
        cr.x = ox;
        cr.y = oy;
        panel.clipRange = cr;
    }

    public void ResetPosition()
    {
        mCalculatedBounds = false;
        SetDragAmount(relativePositionOnReset.x, relativePositionOnReset.y, false);
        SetDragAmount(relativePositionOnReset.x, relativePositionOnReset.y, true);
    }

    public void MoveRelative(Vector3 relative)
    {
        transform.localPosition += relative;
        Vector4 cr = panel.clipRange;
        cr.x -= relative.x;
        cr.y -= relative.y;
        panel.clipRange = cr;
    }
}

/// <summary>
/// This stub only names the panel, while NGUI's UIDragPanelContents forwards the press, drag and
/// scroll events of its object to that panel.
/// </summary>
[AddComponentMenu("NGUI/UIDragPanelContents")]
public class UIDragPanelContents : MonoBehaviour
{
    public UIDraggablePanel draggablePanel;
}

/// <summary>Springs a panel to target, keeping its clip centre over the same content; calls onFinished there.</summary>
[AddComponentMenu("NGUI/SpringPanel")]
public class SpringPanel : MonoBehaviour
{
    public delegate void OnFinished();

    public Vector3 target = Vector3.zero;
    public float strength = 10f;
    public OnFinished onFinished;

    float mThreshold = 0f;

    void Update()
    {
        UIPanel panel = GetComponent<UIPanel>();
        Transform t = transform;
        if (mThreshold == 0f) mThreshold = (target - t.localPosition).magnitude * 0.005f;
        bool trigger = false;
        Vector3 before = t.localPosition;
        Vector3 after = NGUIMath.SpringLerp(before, target, strength, Time.unscaledDeltaTime);
        if (mThreshold >= (after - target).magnitude) { after = target; enabled = false; trigger = true; }
        t.localPosition = after;
        if (panel != null)
        {
            Vector3 offset = after - before;
            Vector4 cr = panel.clipRange;
            cr.x -= offset.x;
            cr.y -= offset.y;
            panel.clipRange = cr;
        }
        if (trigger && onFinished != null) onFinished();
    }

    public static SpringPanel Begin(GameObject go, Vector3 pos, float strength)
    {
        SpringPanel sp = go.GetComponent<SpringPanel>();
        if (sp == null) sp = go.AddComponent<SpringPanel>();
        sp.target = pos;
        sp.strength = strength;
        sp.onFinished = null;
        if (!sp.enabled) { sp.mThreshold = 0f; sp.enabled = true; }
        return sp;
    }
}

/// <summary>On enable and after each drag, springs the draggable panel above to centre the nearest child.</summary>
[AddComponentMenu("NGUI/UICenterOnChild")]
public class UICenterOnChild : MonoBehaviour
{
    public SpringPanel.OnFinished onFinished;

    UIDraggablePanel mDrag;
    GameObject mCenteredObject;

    public GameObject centeredObject { get { return mCenteredObject; } }

    void OnEnable() { Recenter(); }
    void OnDragFinished() { if (enabled) Recenter(); }

    public void Recenter()
    {
        if (mDrag == null)
        {
            mDrag = NGUITools.FindInParents<UIDraggablePanel>(gameObject);
            if (mDrag == null) { enabled = false; return; }
            mDrag.onDragFinished = OnDragFinished;
        }
        UIPanel panel = mDrag.panel;
        if (panel == null) return;

        Vector4 clip = panel.clipRange;
        Transform dt = panel.cachedTransform;
        Vector3 center = dt.localPosition;
        center.x += clip.x;
        center.y += clip.y;
        if (dt.parent != null) center = dt.parent.TransformPoint(center);

        float min = float.MaxValue;
        Transform closest = null;
        Transform trans = transform;
        for (int i = 0; i < trans.childCount; ++i)
        {
            Transform t = trans.GetChild(i);
            float sqrDist = (t.position - center).sqrMagnitude;
            if (sqrDist < min) { min = sqrDist; closest = t; }
        }

        if (closest != null)
        {
            mCenteredObject = closest.gameObject;
            Vector3 offset = dt.InverseTransformPoint(closest.position) - dt.InverseTransformPoint(center);
            if (mDrag.scale.x == 0f) offset.x = 0f;
            if (mDrag.scale.y == 0f) offset.y = 0f;
            if (mDrag.scale.z == 0f) offset.z = 0f;
            SpringPanel.Begin(mDrag.gameObject, dt.localPosition - offset, 8f).onFinished = onFinished;
        }
        else mCenteredObject = null;
    }
}
