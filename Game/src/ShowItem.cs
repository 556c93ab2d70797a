/*
 * Holds the owner a list row forwards its clicks to, and toggles the row's background, which
 * headers turn off and items keep on.
 */
using UnityEngine;

public class ShowItem : MonoBehaviour
{
    public GameObject m_objBG;
    GameObject m_objParent;
    public void Init(GameObject obj)
    {
        Init(obj, true);
    }
    public void Init(GameObject obj,bool showBG)
    {
        m_objParent = obj;
        m_objBG.SetActive(showBG);
    }
    void OnClick()
    {
        // Rows never initialized, or whose owner was destroyed, ignore clicks.
        if (m_objParent)
        {
            m_objParent.SendMessage("OnClick");
        }
    }
}
