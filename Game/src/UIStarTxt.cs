/*
 * Sets the key of a child StringIDLabel to match the OnGUIStar message. Star_1 to Star_5 each have
 * their own key, and any other value keeps the all-levels default key.
 */
using UnityEngine;

public class UIStarTxt : MonoBehaviour
{
    private StringIDLabel m_txt;

    void Awake()
    {
        // Found once, and the search includes this object itself; if none exists, OnGUIStar
        // returns without doing anything.
        m_txt = GetComponentInChildren<StringIDLabel>();
    }

    void OnGUIStar(Common.UIStar star)
    {
        if (m_txt == null)
        {
            return;
        }

        // The default key for any star value that no case below matches.
        string id = "allStartLv";
        switch (star)
        {
            case Common.UIStar.Star_1:
                id = "startLv_1";
                break;
            case Common.UIStar.Star_2:
                id = "startLv_2";
                break;
            case Common.UIStar.Star_3:
                id = "startLv_3";
                break;
            case Common.UIStar.Star_4:
                id = "startLv_4";
                break;
            case Common.UIStar.Star_5:
                id = "startLv_5";
                break;
            default:
                break;
        }
        m_txt.stringID = id;
    }
}
