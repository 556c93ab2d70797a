/*
 * Shows a scene-surviving NGUI log panel and runs typed console commands. The static Log,
 * LogWarning and LogError methods write to the Unity console, then append the line to the panel's
 * label through the singleton found by Instance. Lines logged after an instance is found but
 * before its label is assigned are queued in a static list, which Start flushes. Update scrolls
 * the label with the scroll bar. OnSubmit reads the input field, performs hide, show, clear, load
 * or quit, and echoes the command back through Log.
 */
using UnityEngine;
using System.Collections.Generic;

public class DebugLog : MonoBehaviour
{
    static private DebugLog _instance = null;
    /// <summary>
    /// Searches the scene once and caches the result, so later calls return the cached value even
    /// when it is null. Awake clears the flag so that a newly created object triggers a fresh
    /// search. A found instance is renamed and kept across level loads.
    /// </summary>
    static public DebugLog Instance
    {
        get
        {
            if (_bHasSearched)
                return _instance;

            if (_instance == null)
            {
                _instance = FindObjectOfType(typeof(DebugLog)) as DebugLog;

                _bHasSearched = true;

                // If no DebugLog instance, return null
                if (_instance == null)
                    return null;

                _instance.gameObject.name = "DebugRoot";
                // Make sure it doesn't get destroyed on Application.LoadLevel
                DontDestroyOnLoad(_instance.gameObject);
            }

            return _instance;
        }
    }

    public UILabel m_pobjLabel;
    public UIInput m_pobjInput;
    public UIScrollBar m_pobjScrollBar;
    public UIPanel m_pobjLogPanel;

    /// <summary>
    /// Set after the first search in Instance; reset in Awake.
    /// </summary>
    static private bool _bHasSearched = false;
    /// <summary>
    /// Holds the index of the last scene loaded through the "load" command.
    /// </summary>
    private int m_n32CurrScene = 0;
    /// <summary>
    /// Static so that log calls made before the label is wired can queue lines; Start drains it and
    /// then sets it to null.
    /// </summary>
    static private List<string> m_listPending = new List<string>();

    void Awake()
    {
        // Forces Instance to search again, so a second copy finds the existing one, sees it is not
        // itself, and destroys its own object.
        _bHasSearched = false;

        if (Instance != this)
        {
            DestroyImmediate(this.gameObject);
            return;
        }
    }

    void Start()
    {
        // Replays the queued lines in the order they were logged.
        foreach (string str in m_listPending)
        {
            _internal_log(str);
        }

        m_listPending.Clear();
        m_listPending = null;
    }

    void Update()
    {
        Vector3 vecPos = Vector3.zero;
        // Offsets the label by its scaled height minus 406, times the scroll value. For example,
        // height 1000, scale 1 and scrollValue 0.5 give y = -(1000 - 406) * 0.5 = -297.
        vecPos.y = -(m_pobjLabel.relativeSize.y * m_pobjLabel.transform.localScale.y - 406.0f) * m_pobjScrollBar.scrollValue;
        m_pobjLabel.transform.localPosition = vecPos;
    }

    void _internal_log(string txt)
    {
        m_pobjLabel.text += txt;

        // Splits the rendered text into non-empty lines so that the oldest ones can be trimmed.
        string[] strLines = m_pobjLabel.processedText.Split("\n".ToCharArray(), System.StringSplitOptions.RemoveEmptyEntries);
        int nMax = 100;
        // Keeps about 100 lines. With 103 lines the count is 3, and the text of the first three
        // lines is replaced with empty strings; with 100 or fewer lines the loop does not run.
        int n32Count = strLines.Length - nMax;
        for (int i = 0; i < n32Count; ++i)
        {
            m_pobjLabel.text = m_pobjLabel.text.Replace(strLines[i], string.Empty);
        }

        // An empty trim array makes TrimStart strip leading whitespace, which removes the newlines
        // left at the front after older lines are deleted.
        m_pobjLabel.text = m_pobjLabel.text.TrimStart("".ToCharArray());
    }

    static public void Log(object txt)
    {
        // The milliseconds are not zero-padded, so 12:00:05 and 7 ms yields "12:00:05.7: text".
        string strOut = System.DateTime.Now.ToString("HH:mm:ss") + "." + System.DateTime.Now.Millisecond + ": " + txt.ToString() + "\n";
        Debug.Log(strOut);
        // Every message reaches the Unity console first; with no DebugLog in the scene, that is
        // the only output.
        if (Instance == null)
            return;

        if (Instance != null && Instance.m_pobjLabel != null)
        {
            Instance._internal_log(strOut);
        }
        else
        {
            // The label is not assigned yet, so the line waits in the pending list until Start.
            m_listPending.Add(strOut);
        }
    }

    static public void LogWarning(string txt)
    {
        // Same flow as Log, but the timestamp has no milliseconds.
        string strOut = System.DateTime.Now.ToString("HH:mm:ss") + ": " + txt.ToString() + "\n";
        Debug.LogWarning(strOut);
        if (Instance == null)
            return;

        if (Instance != null && Instance.m_pobjLabel != null)
        {
            Instance._internal_log(strOut);
        }
        else
        {
            m_listPending.Add(strOut);
        }
    }

    static public void LogError(string txt)
    {
        string strOut = System.DateTime.Now.ToString("HH:mm:ss") + ": " + txt.ToString() + "\n";
        Debug.LogError(strOut);

        if (Instance == null)
            return;

        if (Instance != null && Instance.m_pobjLabel != null)
        {
            Instance._internal_log(strOut);
        }
        else
        {
            m_listPending.Add(strOut);
        }
    }

    void OnInput(string txt)
    {
        // The argument is ignored; the command is always read from the input field.
        OnSubmit();
    }

    void OnSubmit()
    {
        string command = m_pobjInput.text;
        if (string.IsNullOrEmpty(command))
            return;

        // A null separator array splits on whitespace, so "load  3" becomes {"load", "3"}.
        string[] s = command.Split((char[])null, System.StringSplitOptions.RemoveEmptyEntries);
        // Known commands are echoed wrapped in green NGUI color markup, which the closing tag
        // ends.
        string head = "[00ff00]command/> ";
        string tail = "[-]";
        string error = string.Empty;
        switch (s[0])
        {
            case "hide":
                {
                    m_pobjLogPanel.gameObject.SetActive(false);
                }
                break;
            case "show":
                {
                    m_pobjLogPanel.gameObject.SetActive(true);
                }
                break;
            case "clear":
                {
                    m_pobjLabel.text = string.Empty;
                }
                break;
            case "load":
                {
                    if (s.Length < 2)
                    {
                        error = "Need Scene Index Param";
                    }
                    else
                    {
                        int n32Index = 0;
                        if (int.TryParse(s[1], out n32Index))
                        {
                            // The index must be below the number of levels in the build; for
                            // example, with 4 levels, "load 4" reports "Bad Scene Index".
                            if (n32Index < Application.levelCount)
                            {
                                m_n32CurrScene = n32Index;
                                Application.LoadLevel(m_n32CurrScene);
                            }
                            else
                            {
                                error = "Bad Scene Index";
                            }
                        }
                        else
                        {
                            error = "Bad Scene Index";
                        }
                    }
                }
                break;
            case "quit":
                {
                    Application.Quit();
                }
                break;
            default:
                {
                    // Unknown input is echoed as plain text with no color markup.
                    head = string.Empty;
                    tail = string.Empty;
                }
                break;
        }

        Log(head + command + tail);

        if (!string.IsNullOrEmpty(error))
        {
            // Errors are logged in red after the echoed command.
            Log("[ff0000]Error: " + error + "[-]");
        }

        m_pobjInput.text = string.Empty;
    }
}
