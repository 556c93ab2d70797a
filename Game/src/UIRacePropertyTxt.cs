/*
 * Sets the key of a child StringIDLabel to match the race filter or rune-property filter that
 * arrives through the OnGUICardRace and OnGUIRuneProperty messages. Each listed value maps to a
 * fixed key, and any other value keeps the default "all" key.
 */
using UnityEngine;

public class UIRacePropertyTxt : MonoBehaviour
{
    private StringIDLabel m_txt;

    void Awake()
    {
        // Found once in Awake, and the search includes this object itself; if none exists, both
        // handlers return without doing anything.
        m_txt = GetComponentInChildren<StringIDLabel>();
    }

    void OnGUICardRace(Common.UICardRace type)
    {
        if (m_txt == null)
        {
            return;
        }

        // The default key is used for any value that no case below matches.
        string id = "all_races";
        switch (type)
        {
            case Common.UICardRace.KingDom:
                id = "kindom";
                break;
            case Common.UICardRace.ShenLin:
                id = "senlin";
                break;
            case Common.UICardRace.Hell:
                id = "hell";
                break;
            case Common.UICardRace.MangHuan:
                id = "manghuan";
                break;
            case Common.UICardRace.MoZu:
                id = "mozu";
                break;
            default:
                break;
        }
        m_txt.stringID = id;
    }

    void OnGUIRuneProperty(Common.UIRuneProperty type)
    {
        if (m_txt == null)
        {
            return;
        }

        // The default key for rune-property values that no case below matches.
        string id = "all_qua";
        switch (type)
        {
            case Common.UIRuneProperty.Good:
                id = "g_qua";
                break;
            case Common.UIRuneProperty.Bad:
                id = "w_qua";
                break;
            case Common.UIRuneProperty.Weird:
                id = "wi_qua";
                break;
            case Common.UIRuneProperty.Fly:
                id = "f_qua";
                break;
            default:
                break;
        }

        m_txt.stringID = id;
    }
}
