/*
 * Listens for card and rune sort-type messages and caches a child UILabel in Awake; both handlers
 * stop early when no label was found.
 */
using UnityEngine;

public class UISortTxt : MonoBehaviour {

    private UILabel m_txt;

    void Awake()
    {
        m_txt = GetComponentInChildren<UILabel>();
    }

    void OnGUICardSortTxt(Common.UICardSortType star)
    {
        if (m_txt == null)
        {
            return;
        }
    }

    void OnGUIRuneSortTxt(Common.UIRuneSortType star)
    {
        if (m_txt == null)
        {
            return;
        }
    }
}
