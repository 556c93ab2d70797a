// Stand-in for the NGUI 2.x UI kit (Tasharen): the helper classes NGUITools and NGUIMath.
using System.Collections.Generic;
using UnityEngine;

public static class NGUITools
{
    static float mGlobalVolume = 1f;
    static bool mLoaded = false;

    /// <summary>Volume of the kit's own sounds, kept in PlayerPrefs under "Sound" as NGUI does.</summary>
    public static float soundVolume
    {
        get { if (!mLoaded) { mLoaded = true; mGlobalVolume = PlayerPrefs.GetFloat("Sound", 1f); } return mGlobalVolume; }
        set { if (mGlobalVolume != value) { mLoaded = true; mGlobalVolume = value; PlayerPrefs.SetFloat("Sound", value); } }
    }

    public static bool GetActive(GameObject go) { return go != null && go.activeInHierarchy; }

    public static T FindInParents<T>(GameObject go) where T : Component
    {
        if (go == null) return null;
        T comp = go.GetComponent<T>();
        Transform t = go.transform.parent;
        while (t != null && comp == null)
        {
            comp = t.gameObject.GetComponent<T>();
            t = t.parent;
        }
        return comp;
    }

    public static T[] FindActive<T>() where T : Component
    {
        T[] all = (T[])Object.FindObjectsOfType(typeof(T));
        List<T> list = new List<T>();
        foreach (T comp in all)
            if (comp != null && GetActive(comp.gameObject)) list.Add(comp);
        return list.ToArray();
    }

    public static Camera FindCameraForLayer(int layer)
    {
        int layerMask = 1 << layer;
        foreach (Camera cam in FindActive<Camera>())
            if ((cam.cullingMask & layerMask) != 0) return cam;
        return null;
    }

    public static void SetLayer(GameObject go, int layer)
    {
        go.layer = layer;
        Transform t = go.transform;
        for (int i = 0, imax = t.childCount; i < imax; ++i) SetLayer(t.GetChild(i).gameObject, layer);
    }

    /// <summary>Adds (or resizes) a box collider covering the object's widgets.</summary>
    public static BoxCollider AddWidgetCollider(GameObject go)
    {
        if (go == null) return null;
        BoxCollider box = go.GetComponent<BoxCollider>();
        if (box == null) box = go.AddComponent<BoxCollider>();
        Bounds b = NGUIMath.CalculateRelativeWidgetBounds(go.transform, go.transform);
        box.center = b.center;
        box.size = new Vector3(b.size.x, b.size.y, 0f);
        return box;
    }

    /// <summary>Length of the colour code ([rrggbb] or [-]) starting at index, or 0.</summary>
    internal static int ParseSymbol(string text, int index)
    {
        if (text[index] != '[') return 0;
        if (index + 2 < text.Length && text[index + 1] == '-' && text[index + 2] == ']') return 3;
        if (index + 7 < text.Length && text[index + 7] == ']')
        {
            for (int i = index + 1; i < index + 7; ++i)
                if (!System.Uri.IsHexDigit(text[i])) return 0;
            return 8;
        }
        return 0;
    }
}

public static class NGUIMath
{
    /// <summary>Bounds of every widget under the transform, in world space.</summary>
    public static Bounds CalculateAbsoluteWidgetBounds(Transform trans)
    {
        UIWidget[] widgets = trans.GetComponentsInChildren<UIWidget>();
        if (widgets.Length == 0) return new Bounds(trans.position, Vector3.zero);
        bool isSet = false;
        Bounds b = new Bounds();
        foreach (UIWidget w in widgets)
            foreach (Vector3 corner in Corners(w))
            {
                Vector3 v = w.cachedTransform.TransformPoint(corner);
                if (isSet) b.Encapsulate(v); else { b = new Bounds(v, Vector3.zero); isSet = true; }
            }
        return b;
    }

    public static Bounds CalculateRelativeWidgetBounds(Transform trans)
    {
        return CalculateRelativeWidgetBounds(trans, trans);
    }

    /// <summary>Bounds of every widget under child, in root's local space.</summary>
    public static Bounds CalculateRelativeWidgetBounds(Transform root, Transform child)
    {
        UIWidget[] widgets = child.GetComponentsInChildren<UIWidget>();
        if (widgets.Length == 0) return new Bounds(Vector3.zero, Vector3.zero);
        bool isSet = false;
        Bounds b = new Bounds();
        foreach (UIWidget w in widgets)
            foreach (Vector3 corner in Corners(w))
            {
                Vector3 v = root.InverseTransformPoint(w.cachedTransform.TransformPoint(corner));
                if (isSet) b.Encapsulate(v); else { b = new Bounds(v, Vector3.zero); isSet = true; }
            }
        return b;
    }

    /// <summary>The widget's four corners in its own space (NGUI 2.x: size in units of the transform's scale).</summary>
    internal static Vector3[] Corners(UIWidget w)
    {
        Vector2 size = w.relativeSize;
        Vector2 offset = w.pivotOffset;
        float x = (offset.x + 0.5f) * size.x;
        float y = (offset.y - 0.5f) * size.y;
        size *= 0.5f;
        return new Vector3[] {
            new Vector3(x - size.x, y - size.y, 0f), new Vector3(x - size.x, y + size.y, 0f),
            new Vector3(x + size.x, y + size.y, 0f), new Vector3(x + size.x, y - size.y, 0f) };
    }

    /// <summary>Offset that moves the rect (minRect, maxRect) inside the area (minArea, maxArea).</summary>
    public static Vector2 ConstrainRect(Vector2 minRect, Vector2 maxRect, Vector2 minArea, Vector2 maxArea)
    {
        Vector2 offset = Vector2.zero;
        float contentX = maxRect.x - minRect.x, contentY = maxRect.y - minRect.y;
        float areaX = maxArea.x - minArea.x, areaY = maxArea.y - minArea.y;
        if (contentX > areaX) { float diff = contentX - areaX; minArea.x -= diff; maxArea.x += diff; }
        if (contentY > areaY) { float diff = contentY - areaY; minArea.y -= diff; maxArea.y += diff; }
        if (minRect.x < minArea.x) offset.x += minArea.x - minRect.x;
        if (maxRect.x > maxArea.x) offset.x -= maxRect.x - maxArea.x;
        if (minRect.y < minArea.y) offset.y += minArea.y - minRect.y;
        if (maxRect.y > maxArea.y) offset.y -= maxRect.y - maxArea.y;
        return offset;
    }

    /// <summary>Fraction of the way a spring of this strength travels in deltaTime (stepped per millisecond).</summary>
    public static float SpringLerp(float strength, float deltaTime)
    {
        // NGUI caps deltaTime at one second before stepping, but this stub does not, so a
        // three-second frame runs 3000 millisecond steps and the spring travels that much further
        // in one call.
        int ms = Mathf.RoundToInt(deltaTime * 1000f);
        float step = 0.001f * strength;
        float cumulative = 0f;
        for (int i = 0; i < ms; ++i) cumulative = cumulative + (1f - cumulative) * step;
        return cumulative;
    }

    public static Vector3 SpringLerp(Vector3 from, Vector3 to, float strength, float deltaTime)
    {
        return from + (to - from) * SpringLerp(strength, deltaTime);
    }
}
