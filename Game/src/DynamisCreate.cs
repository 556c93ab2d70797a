using UnityEngine;
using LitJson;

/// <summary>
/// A list built from data on its own: Init makes one copy of the row prefab per entry under the
/// grid and sends it "Init" with its entry.
/// </summary>
public class DynamisCreate : MonoBehaviour
{
    public GameObject m_objPrefab;
    public UIGrid m_objGrid;

    public void Init(JsonData data)
    {
        Transform parent = m_objGrid != null ? m_objGrid.transform : transform;
        for (int i = 0; i < data.Count; i++)
        {
            GameObject obj = Instantiate(m_objPrefab) as GameObject;
            obj.transform.parent = parent;
            obj.transform.localScale = Vector3.one;
            obj.SetActive(true);
            obj.SendMessage("Init", data[i], SendMessageOptions.DontRequireReceiver);
        }
        if (m_objGrid != null)
            m_objGrid.Reposition();
    }
}
