/*
 * Two-button box whose message is HTML rendered by an NGUIHTML component on html; cancel passes 0
 * and confirm 1 to the inherited callback.
 */
using UnityEngine;
using HTMLEngine;

public class Agree_Cancel_HtmlMsgBox : UIMessageBox
{
    private NGUIHTML m_pobjHtml;

    public GameObject html;

    public void Init(string strHtml)
    {
        m_pobjHtml = html.GetComponent<NGUIHTML>();

        // These defaults are static on HtEngine, so they carry over to any HTML processed later;
        // they are set before Process so this message uses them.
        HtEngine.DefaultFontFace = "Font_common";
        HtEngine.DefaultFontSize = 24;

        m_pobjHtml.html = strHtml;
        m_pobjHtml.Process();
    }

    void OnCancelButton()
    {
        UISystem.Instance.DestroyMessageBox(this.gameObject);
        if (null != m_pfunCallback)
            m_pfunCallback(0);
    }

    void OnSureButton()
    {
        UISystem.Instance.DestroyMessageBox(this.gameObject);
        if (null != m_pfunCallback)
            m_pfunCallback(1);
    }
}
