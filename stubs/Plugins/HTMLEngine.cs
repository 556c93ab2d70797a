// Stand-in for "HTMLEngine for NGUI" (an asset-store package compiled into the game): the HtEngine
// settings and registration calls, and the NGUIHTML label, which shows the text of its HTML as child
// UILabels (links get an NGUILinkText and a collider; a click on one sends onLinkClicked upwards).
// Nothing is drawn.
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;

namespace HTMLEngine
{
    public abstract class HtLogger
    {
    }

    public abstract class HtDevice
    {
    }

    public class PoolableObject
    {
    }

    public static class HtEngine
    {
        public static HtLogLevel LogLevel = HtLogLevel.Warning;
        public static string DefaultFontFace = "Arial";
        public static int DefaultFontSize = 16;
        public static string DefaultLinkColor = "#0000FF";
        public static string LinkHoverColor = "#FF0000";

        public static void RegisterLogger(HtLogger logger) { }
        public static void RegisterDevice(HtDevice device) { }
    }
}

namespace HTMLEngine.Core
{
    internal class Reader
    {
    }
}

namespace HTMLEngine.Unity3D
{
    public class Unity3DLogger : HtLogger
    {
    }
}

namespace HTMLEngine.NGUI
{
    public class NGUIDevice : HtDevice
    {
    }
}

/// <summary>A link run of an NGUIHTML text; a click sends onLinkClicked(this object) up the tree.</summary>
[AddComponentMenu("NGUI/NGUILinkText")]
public class NGUILinkText : MonoBehaviour
{
    public string linkText;

    void OnClick()
    {
        SendMessageUpwards("onLinkClicked", gameObject, SendMessageOptions.DontRequireReceiver);
    }
}

/// <summary>
/// Lays out html as child UILabels, one per run of text, wrapping runs past maxLineWidth; &lt;br&gt;
/// breaks a line and &lt;a href="..."&gt; makes a link run. Height is the laid-out height in pixels.
/// </summary>
[AddComponentMenu("NGUI/NGUIHTML")]
public class NGUIHTML : MonoBehaviour
{
    public string html = "";
    public int maxLineWidth = 400;
    public Color m_FontColor = Color.white;

    float mHeight;

    public float Height { get { return mHeight; } }

    static readonly Regex Tag = new Regex(@"<\s*(/?)\s*([a-zA-Z0-9]+)([^>]*)>");
    static readonly Regex Href = new Regex(@"href\s*=\s*[""']?([^""'\s>]*)");

    public void Process()
    {
        Transform trans = transform;
        for (int i = trans.childCount - 1; i >= 0; --i)
        {
            GameObject old = trans.GetChild(i).gameObject;
            old.transform.parent = null;
            Destroy(old);
        }

        int size = HTMLEngine.HtEngine.DefaultFontSize;
        float x = 0f, y = 0f;
        string link = null;
        int pos = 0;
        string source = html ?? "";
        foreach (Match m in Tag.Matches(source + "<br>"))
        {
            string text = System.Net.WebUtility.HtmlDecode(source.Substring(pos, System.Math.Min(m.Index, source.Length) - pos));
            pos = System.Math.Min(m.Index + m.Length, source.Length);
            if (text.Length > 0)
            {
                float width = UIFont.PrintedSize(text, false).x * size;
                if (maxLineWidth > 0 && x > 0f && x + width > maxLineWidth) { x = 0f; y += size; }
                AddRun(text, link, new Vector3(x, -y, 0f), size);
                x += width;
            }
            if (m.Index >= source.Length) { y += size; break; }
            string name = m.Groups[2].Value.ToLowerInvariant();
            bool closing = m.Groups[1].Value == "/";
            if (name == "br" || (name == "p" && closing)) { x = 0f; y += size; }
            else if (name == "a") link = closing ? null : Href.Match(m.Groups[3].Value).Groups[1].Value;
        }
        mHeight = y;
    }

    void AddRun(string text, string link, Vector3 pos, int size)
    {
        GameObject go = new GameObject(link == null ? "text" : "link");
        go.layer = gameObject.layer;
        go.transform.parent = transform;
        go.transform.localPosition = pos;
        go.transform.localScale = new Vector3(size, size, 1f);
        UILabel label = go.AddComponent<UILabel>();
        label.pivot = UIWidget.Pivot.TopLeft;
        label.color = m_FontColor;
        label.text = text;
        if (link != null)
        {
            go.AddComponent<NGUILinkText>().linkText = link;
            NGUITools.AddWidgetCollider(go);
        }
    }
}
