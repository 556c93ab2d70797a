// Stand-in for the NGUI 2.x UI kit (Tasharen), compiled into the game's assembly as the original was:
// the widgets (UIWidget, UILabel, UISprite, UITexture), UIPanel, UIDrawCall, UIFont, UIAtlas, UIRoot,
// UIAnchor and UIStretch. Widgets hold their state; the only drawing is into a camera's target texture
// (Camera.Render): each active widget on the camera's layers a flat rectangle in its material's colour (its
// own where it has none). As in NGUI 2.x a widget's size is its transform's localScale (a label's is its
// printed size in font units times that scale).
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[AddComponentMenu("NGUI/UIWidget")]
public class UIWidget : MonoBehaviour
{
    public enum Pivot { TopLeft, Top, TopRight, Left, Center, Right, BottomLeft, Bottom, BottomRight }

    [SerializeField] Color mColor = Color.white;
    [SerializeField] Pivot mPivot = Pivot.Center;
    [SerializeField] int mDepth = 0;
    Transform mTrans;

    static UIWidget() { Camera.onPostRender += Draw; }

    /// <summary>The active widgets on the camera's layers, by depth, as flat rectangles (GL quads).</summary>
    static void Draw(Camera cam)
    {
        foreach (UIWidget w in FindObjectsOfType<UIWidget>().Where(w => w.enabled && (cam.cullingMask & (1 << w.gameObject.layer)) != 0).OrderBy(w => w.depth))
        {
            GL.Begin(GL.QUADS);
            GL.Color(w.material != null ? w.material.color : w.color);
            foreach (Vector3 corner in NGUIMath.Corners(w)) GL.Vertex(w.cachedTransform.TransformPoint(corner));
            GL.End();
        }
    }

    public Color color { get { return mColor; } set { mColor = value; } }
    public float alpha { get { return mColor.a; } set { Color c = mColor; c.a = value; mColor = c; } }
    public Pivot pivot { get { return mPivot; } set { mPivot = value; } }
    public int depth { get { return mDepth; } set { mDepth = value; } }
    public Transform cachedTransform { get { if (mTrans == null) mTrans = transform; return mTrans; } }
    public UIPanel panel { get { return NGUITools.FindInParents<UIPanel>(gameObject); } }
    [SerializeField] Material mMat;   // serialized as the kit does, so clones keep it
    public virtual Material material { get { return mMat; } set { mMat = value; } }
    public virtual Texture mainTexture { get { return material != null ? material.mainTexture : null; } set { } }

    /// <summary>Size in units of the transform's scale (1x1 for a plain widget).</summary>
    public virtual Vector2 relativeSize { get { return Vector2.one; } }

    /// <summary>Offset of the widget's top-left corner from its pivot, in relative-size units (NGUI 2.x).</summary>
    public Vector2 pivotOffset
    {
        get
        {
            Vector2 v = Vector2.zero;
            if (mPivot == Pivot.Top || mPivot == Pivot.Center || mPivot == Pivot.Bottom) v.x = -0.5f;
            else if (mPivot == Pivot.TopRight || mPivot == Pivot.Right || mPivot == Pivot.BottomRight) v.x = -1f;
            if (mPivot == Pivot.Left || mPivot == Pivot.Center || mPivot == Pivot.Right) v.y = 0.5f;
            else if (mPivot == Pivot.BottomLeft || mPivot == Pivot.Bottom || mPivot == Pivot.BottomRight) v.y = 1f;
            return v;
        }
    }

    public virtual void MarkAsChanged() { }

    public virtual void MakePixelPerfect()
    {
        Vector3 pos = cachedTransform.localPosition;
        cachedTransform.localPosition = new Vector3(Mathf.Round(pos.x), Mathf.Round(pos.y), pos.z);
        Vector3 scale = cachedTransform.localScale;
        cachedTransform.localScale = new Vector3(Mathf.Max(1f, Mathf.Round(scale.x)), Mathf.Max(1f, Mathf.Round(scale.y)), 1f);
    }
}

[AddComponentMenu("NGUI/UILabel")]
public class UILabel : UIWidget
{
    [SerializeField] UIFont mFont;
    [SerializeField] string mText = "";
    [SerializeField] int mLineWidth = 0;
    [SerializeField] bool mEncoding = true;
    [SerializeField] UIFont.SymbolStyle mSymbols = UIFont.SymbolStyle.Uncolored;
    [SerializeField] Color mEffectColor = Color.black;

    public UIFont font { get { return mFont; } set { mFont = value; } }
    public string text { get { return mText; } set { mText = value ?? ""; } }
    public int lineWidth { get { return mLineWidth; } set { mLineWidth = value; } }
    public bool supportEncoding { get { return mEncoding; } set { mEncoding = value; } }
    public UIFont.SymbolStyle symbolStyle { get { return mSymbols; } set { mSymbols = value; } }
    /// <summary>Colour of the label's shadow or outline.</summary>
    public Color effectColor { get { return mEffectColor; } set { mEffectColor = value; } }

    /// <summary>Height of one printed line: the font size, which is the label's scale in NGUI 2.x.</summary>
    public float lineHeight { get { return cachedTransform.localScale.y; } }

    /// <summary>The text wrapped to lineWidth (in pixels, so lineWidth / scale font units per line).</summary>
    public string processedText
    {
        get
        {
            float scale = cachedTransform.localScale.x;
            if (mLineWidth <= 0 || scale <= 0f) return mText;
            return UIFont.WrapText(mText, mLineWidth / scale, mEncoding);
        }
    }

    public override Vector2 relativeSize
    {
        get
        {
            Vector2 size = UIFont.PrintedSize(processedText, mEncoding);
            float scale = cachedTransform.localScale.x;
            if (mLineWidth > 0 && scale > 0f) size.x = Mathf.Max(size.x, mLineWidth / scale);
            return new Vector2(Mathf.Max(size.x, 1f), Mathf.Max(size.y, 1f));
        }
    }
}

[AddComponentMenu("NGUI/UISprite")]
public class UISprite : UIWidget
{
    public enum Type { Simple, Sliced, Tiled, Filled }

    [SerializeField] UIAtlas mAtlas;
    [SerializeField] string mSpriteName;
    [SerializeField] Type mType = Type.Simple;
    [SerializeField] float mFillAmount = 1f;

    public UIAtlas atlas { get { return mAtlas; } set { mAtlas = value; } }
    public string spriteName { get { return mSpriteName; } set { mSpriteName = value; } }
    public virtual Type type { get { return mType; } set { mType = value; } }
    public float fillAmount { get { return mFillAmount; } set { mFillAmount = Mathf.Clamp01(value); } }
}

[AddComponentMenu("NGUI/UITexture")]
public class UITexture : UIWidget
{
    [SerializeField] Texture mTexture;
    [SerializeField] Shader mShader;
    [SerializeField] Rect mRect = new Rect(0f, 0f, 1f, 1f);

    public override Texture mainTexture { get { return mTexture; } set { mTexture = value; } }
    public Shader shader { get { return mShader; } set { mShader = value; } }
    public Rect uvRect { get { return mRect; } set { mRect = value; } }

    /// <summary>Scales the widget to its texture's pixel size, as NGUI does.</summary>
    public override void MakePixelPerfect()
    {
        Texture tex = mainTexture;
        if (tex != null)
            cachedTransform.localScale = new Vector3(tex.width * mRect.width, tex.height * mRect.height, 1f);
        base.MakePixelPerfect();
    }
}

[AddComponentMenu("NGUI/UIDrawCall")]
public class UIDrawCall : MonoBehaviour
{
    public enum Clipping { None, HardClip, AlphaClip, SoftClip }
}

[AddComponentMenu("NGUI/UIPanel")]
public class UIPanel : MonoBehaviour
{
    [SerializeField] float mAlpha = 1f;
    [SerializeField] UIDrawCall.Clipping mClipping = UIDrawCall.Clipping.None;
    [SerializeField] Vector4 mClipRange = Vector4.zero;
    [SerializeField] Vector2 mClipSoftness = new Vector2(40f, 40f);
    List<UIWidget> mWidgets = new List<UIWidget>();
    Transform mTrans;

    public float alpha { get { return mAlpha; } set { mAlpha = Mathf.Clamp01(value); } }
    public UIDrawCall.Clipping clipping { get { return mClipping; } set { mClipping = value; } }
    /// <summary>Clip centre (x, y) and size (z, w) in the panel's space.</summary>
    public Vector4 clipRange { get { return mClipRange; } set { mClipRange = value; } }
    public Vector2 clipSoftness { get { return mClipSoftness; } set { mClipSoftness = value; } }
    public Transform cachedTransform { get { if (mTrans == null) mTrans = transform; return mTrans; } }

    public void AddWidget(UIWidget w) { if (w != null && !mWidgets.Contains(w)) mWidgets.Add(w); }
    public void RemoveWidget(UIWidget w) { mWidgets.Remove(w); }

    /// <summary>Rebuilds the draw calls in NGUI; nothing is drawn here.</summary>
    public void Refresh() { }

    /// <summary>Offset that moves the rectangle (min, max) inside the clipped area.</summary>
    public Vector3 CalculateConstrainOffset(Vector2 min, Vector2 max)
    {
        float offsetX = mClipRange.z * 0.5f;
        float offsetY = mClipRange.w * 0.5f;
        Vector2 minArea = new Vector2(mClipRange.x - offsetX, mClipRange.y - offsetY);
        Vector2 maxArea = new Vector2(mClipRange.x + offsetX, mClipRange.y + offsetY);
        if (mClipping == UIDrawCall.Clipping.SoftClip)
        {
            minArea.x += mClipSoftness.x; minArea.y += mClipSoftness.y;
            maxArea.x -= mClipSoftness.x; maxArea.y -= mClipSoftness.y;
        }
        return NGUIMath.ConstrainRect(min, max, minArea, maxArea);
    }
}

[AddComponentMenu("NGUI/UIFont")]
public class UIFont : MonoBehaviour
{
    public enum SymbolStyle { None, Uncolored, Colored }

    [SerializeField] UIFont mReplacement;
    [SerializeField] bool mDynamic;

    public UIFont replacement { get { return mReplacement; } set { mReplacement = (value == this) ? null : value; } }
    /// <summary>True for a font drawn from a dynamic (OS) font rather than a bitmap.</summary>
    public bool isDynamic { get { return mDynamic; } }

    /// <summary>Printed size in font units: one unit per line, half a unit per narrow glyph, one per wide one.</summary>
    public Vector2 CalculatePrintedSize(string text, bool encoding, SymbolStyle symbolStyle)
    {
        return PrintedSize(text, encoding);
    }

    internal static Vector2 PrintedSize(string text, bool encoding)
    {
        if (string.IsNullOrEmpty(text)) return Vector2.zero;
        string[] lines = text.Split('\n');
        float width = 0f;
        foreach (string line in lines) width = Mathf.Max(width, LineWidth(line, encoding));
        return new Vector2(width, lines.Length);
    }

    static float LineWidth(string line, bool encoding)
    {
        float w = 0f;
        for (int i = 0; i < line.Length; ++i)
        {
            if (encoding) { int skip = NGUITools.ParseSymbol(line, i); if (skip > 0) { i += skip - 1; continue; } }
            w += GlyphWidth(line[i]);
        }
        return w;
    }

    static float GlyphWidth(char c) { return c < 0x1100 ? 0.5f : 1f; }

    /// <summary>Breaks the text into lines no wider than maxWidth font units, at spaces where it can.</summary>
    internal static string WrapText(string text, float maxWidth, bool encoding)
    {
        var sb = new System.Text.StringBuilder();
        float w = 0f;
        int lastSpace = -1;
        for (int i = 0; i < text.Length; ++i)
        {
            char c = text[i];
            if (c == '\n') { sb.Append(c); w = 0f; lastSpace = -1; continue; }
            if (encoding) { int skip = NGUITools.ParseSymbol(text, i); if (skip > 0) { sb.Append(text, i, skip); i += skip - 1; continue; } }
            float g = GlyphWidth(c);
            if (w + g > maxWidth && w > 0f)
            {
                if (c == ' ') { sb.Append('\n'); w = 0f; lastSpace = -1; continue; }
                if (lastSpace >= 0)
                {
                    sb[lastSpace] = '\n';
                    w = LineWidth(sb.ToString(lastSpace + 1, sb.Length - lastSpace - 1), encoding);
                    lastSpace = -1;
                }
                else { sb.Append('\n'); w = 0f; }
            }
            if (c == ' ') lastSpace = sb.Length;
            sb.Append(c);
            w += g;
        }
        return sb.ToString();
    }
}

[AddComponentMenu("NGUI/UIAtlas")]
public class UIAtlas : MonoBehaviour
{
}

[AddComponentMenu("NGUI/UIRoot")]
public class UIRoot : MonoBehaviour
{
    public enum Scaling { PixelPerfect, FixedSize, FixedSizeOnMobiles }

    public Scaling scalingStyle = Scaling.PixelPerfect;
    public int manualHeight = 720;
    public int minimumHeight = 320;
    public int maximumHeight = 1536;

    public int activeHeight
    {
        get
        {
            int height = Mathf.Max(2, Screen.height);
            if (scalingStyle == Scaling.FixedSize) return manualHeight;
            if (height < minimumHeight) return minimumHeight;
            if (height > maximumHeight) return maximumHeight;
            return height;
        }
    }

    public float pixelSizeAdjustment { get { return (float)activeHeight / Mathf.Max(2, Screen.height); } }
}

[AddComponentMenu("NGUI/UIAnchor")]
public class UIAnchor : MonoBehaviour
{
    public enum Side { BottomLeft, Left, TopLeft, Top, TopRight, Right, BottomRight, Bottom, Center }

    public UIWidget widgetContainer;
    public Side side = Side.Center;
}

[AddComponentMenu("NGUI/UIStretch")]
public class UIStretch : MonoBehaviour
{
    public UIWidget widgetContainer;
}
