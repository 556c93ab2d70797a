/*
 * Scans text that starts with a tag, accepts only properly nested a, u and font tags, and collects
 * the text outside the accepted tags. CheckTag drives the scan and hands each complete tag to
 * AddTag, which checks the name through IsHtmlTag and pushes or pops a shared stack. GetString
 * returns the text gathered by the most recent scan.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class HTMLParser 
{
    /// <summary>
    /// Matching in IsHtmlTag is exact and case-sensitive, so "A" or "FONT" is rejected.
    /// </summary>
    static private string[] m_strHtmlTags = new string[]       
    {    
        "a",     //超链接，href 属性指定链接目标
        "u",     //下划线
        "font",  //字体
    }; 

    /// <summary>
    /// Both fields are static and reset by each CheckTag call that passes the leading check, so
    /// each call overwrites the last one's results.
    /// </summary>
    static private Stack<string> m_pstkTags = new Stack<string>();
    static private string m_strContent;

	public HTMLParser () 
    {

	}

    //<u><a>sdfs</a></u> Correct
    //<u><a>sdfs</u></a> Error
    static public int CheckTag(string text)
    {
        // Returns without touching the shared fields, so GetString still gives the previous call's
        // text.
        if (!text.StartsWith("<"))
        {
            return 0;
        }

        m_pstkTags.Clear();
        m_strContent = string.Empty;

        int nStart = -1;
        int nStopIndex = 0;
        int nQuote = 0;
        for (int i = 0; i < text.Length; ++i )
        {
            // Quotes count only inside a tag, so a '>' within a quoted attribute value does not
            // end it; nQuote holds the opening quote until the same kind appears again.
            if (nStart >= 0 && (text[i] == '"' || text[i] == '\''))
            {
                if (nQuote == 0)
                    nQuote = text[i];
                else if (nQuote == text[i])
                    nQuote = 0;
            }
            if (text[i] == '<' && nQuote == 0)
            {
                if (nStart < 0)
                {
                    nStart = i;
                }
            }
            else if (text[i] == '>' && nStart >= 0 && nQuote == 0)
            {
                if (AddTag(text.Substring(nStart, i - nStart + 1)))
                {
                    nStopIndex = i + 1;
                    nStart = -1;

                    // Stops when the outermost tag closes: for "<u>ab</u>cd" this returns 9 and
                    // leaves "ab" as the content.
                    if (m_pstkTags.Count == 0)
                    {
                        break;
                    }
                }
                else
                {
                    // A rejected tag, such as an unknown name or a closing tag that does not
                    // match, stays in the content as literal text.
                    m_strContent += text.Substring(nStart, i - nStart + 1);
                }
            }
            else if (nStart < 0)
            {
                m_strContent = m_strContent + text[i];
            }
        }
        if (m_pstkTags.Count != 0)
        {
            DebugLog.LogWarning("Parse Html Tag Error, Not Completed Html"); //<a href= sfsdfsdf>333433</a>
        }
        return nStopIndex;
    }

    static bool AddTag(string tag)
    {
        string strTagName = string.Empty;
        int n32Index = 1;
        bool bStartTag = true;
        if (tag.Length > 1 && tag[1] == '/')
        {
            bStartTag = false;
            n32Index = 2;
        }
        for (; n32Index < tag.Length - 1; ++n32Index)
        {
            if (char.IsWhiteSpace(tag[n32Index]))
            {
                // <a class=a > </a>
                if (!string.IsNullOrEmpty(strTagName))
                    break;
            }
            else
            {
                strTagName = strTagName + tag[n32Index];
            }
        }

        //a
        //font
        //u
        if (bStartTag)
        {
            if (!IsHtmlTag(strTagName))
            {
                return false;
            }
            m_pstkTags.Push(strTagName);
        }
        else
        {
            // A closing tag is accepted only when it matches the innermost open tag, which
            // enforces the nesting shown above.
            if (m_pstkTags.Count == 0 || m_pstkTags.Peek() != strTagName)
            {
                return false;
            }
            m_pstkTags.Pop();
        }
        return true;
    }

    static public string GetString()
    {
        return m_strContent;
    }


    static public bool IsHtmlTag(string tagName)
    {
        for (int i = 0; i < m_strHtmlTags.Length; i++)
            if (m_strHtmlTags[i] == tagName)
                return true;
        return false;
    } 
}
