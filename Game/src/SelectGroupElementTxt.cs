/*
 * The clickable label of a SelectGroupElement row. It forwards the parent row's id, not its own
 * m_n32ID, and reacts only when the parent row is the one centred by the UICenterOnChild on its
 * grandparent. Presses go to the picker's EnableSelfReset through the parent row.
 */
using UnityEngine;

public class SelectGroupElementTxt : MonoBehaviour
{

    StringIDLabel m_uilabTxt;
    SelectGroupElement m_SelectGroupElement;
    int m_n32ID;
    public SelectGroup m_SelectGroup;
    public int ID { get { return m_n32ID; } }

    void Awake()
    {
        m_SelectGroupElement = transform.parent.GetComponent<SelectGroupElement>();
        m_uilabTxt = gameObject.GetComponent<StringIDLabel>();
    }

    void OnClick()
    {
        UICenterOnChild centerOnChild = transform.parent.parent.GetComponent<UICenterOnChild>();
        if (centerOnChild != null)
        {
            GameObject obj = transform.parent.gameObject;
            if (centerOnChild.centeredObject == obj)
            {
                SendMessageUpwards("OnSelectGroupClickElement", m_SelectGroupElement.ID);
            }
        }

    }
    void OnPress(bool pressed)
    {
        if (pressed)
        {
            m_SelectGroupElement.m_SelectGroup.EnableSelfReset();
        }
    }
}
