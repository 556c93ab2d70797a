using UnityEngine;

/// <summary>
/// Sets the child label's key from the star filter; unlisted values show the all-stars key.
/// </summary>
public class UIStarTxt : MonoBehaviour
{
    private StringIDLabel m_txt;

    void Awake()
    {
        m_txt = GetComponentInChildren<StringIDLabel>();
    }

    void OnGUIStar(Common.UIStar star)
    {
        if (m_txt == null)
        {
            return;
        }

        string id = "allStartLv";
        switch (star)
        {
            case Common.UIStar.OneStar:
                id = "startLv_1";
                break;
            case Common.UIStar.TwoStar:
                id = "startLv_2";
                break;
            case Common.UIStar.ThreeStar:
                id = "startLv_3";
                break;
            case Common.UIStar.FourStar:
                id = "startLv_4";
                break;
            case Common.UIStar.FiveStar:
                id = "startLv_5";
                break;
            default:
                break;
        }
        m_txt.stringID = id;
    }
}
