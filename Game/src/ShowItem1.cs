/*
 * Forwards this row's click to the object given to Init, if it still exists.
 */
using UnityEngine;

public class ShowItem1 : MonoBehaviour
{
    GameObject m_objParent;
    public void Init(GameObject obj)
    {
        m_objParent = obj;
    }
    void OnClick()
    {
        if (m_objParent)
        {
            m_objParent.SendMessage("OnClick");
        }
    }
}
