using UnityEngine;
using LitJson;

/// <summary>
/// A list built from data: Init makes one copy of the row prefab per entry under the grid and
/// hands each to m_CreateObjCallback with its entry; Clear removes the rows.
/// </summary>
public class DynamisObj : MonoBehaviour
{
    public delegate void CreateObjCallback(GameObject obj, JsonData data);

    public GameObject m_objPrefab;
    public UIGrid m_objGrid;
    public CreateObjCallback m_CreateObjCallback;

    public void Init(JsonData data)
    {
        Clear();
        Transform parent = m_objGrid != null ? m_objGrid.transform : transform;
        for (int i = 0; i < data.Count; i++)
        {
            GameObject obj = Instantiate(m_objPrefab) as GameObject;
            obj.transform.parent = parent;
            obj.transform.localScale = Vector3.one;
            obj.SetActive(true);
            if (m_CreateObjCallback != null)
                m_CreateObjCallback(obj, data[i]);
        }
        if (m_objGrid != null)
            m_objGrid.Reposition();
    }

    public void Clear()
    {
        Transform parent = m_objGrid != null ? m_objGrid.transform : transform;
        for (int i = parent.childCount - 1; i >= 0; i--)
        {
            GameObject child = parent.GetChild(i).gameObject;
            if (child != m_objPrefab)
                Destroy(child);
        }
    }
}
