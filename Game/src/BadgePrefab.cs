/*
 * A clickable cell in the badge chooser. Init gives it the chooser object and a 1-based index. A
 * click passes the shown texture's name and this cell to the chooser, then keeps that name for
 * GetSelectPicName.
 */
using UnityEngine;

public class BadgePrefab : MonoBehaviour {

    public GameObject m_objPic;

    private GameObject m_objChangeBadgeInterface;
    private System.String m_strSelectPicName;
    private int m_n32Index = -1;

    public int GetIndex()
    {
        return m_n32Index;
    }

    public System.String GetSelectPicName()
    {
        return m_strSelectPicName;
    }

    public void Init(GameObject obj, int index)
    {
        m_objChangeBadgeInterface = obj;

        m_n32Index = index;
    }

    void OnClick()
    {
        ChangeBadgeInterface cbi =  m_objChangeBadgeInterface.GetComponent<ChangeBadgeInterface>();
        UITexture t = m_objPic.GetComponent<UITexture>();
        cbi.ChangeBadge(t.mainTexture.name, gameObject);
        m_strSelectPicName = t.mainTexture.name;
    }
}
