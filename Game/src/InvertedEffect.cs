/*
 * Keeps a child orthographic camera and a child quad sized together every frame. setRender
 * switches the camera on for one manual render and turns it off again on the next tick.
 */
using UnityEngine;

public class InvertedEffect : MonoBehaviour
{
    public float m_Size = 1;
    public int m_manualHeight = 640;
    private bool m_binit;
    private Camera m_Cam;
    private GameObject m_QuadObj;
    void Awake()
    {
        m_Cam = GetComponentInChildren<Camera>();
        m_QuadObj = GetComponentInChildren<MeshFilter>().gameObject;
    }

    void Update()
    {
        m_Cam.orthographicSize = m_Size;
        // The quad is m_manualHeight times m_Size in x and y, e.g. 640 and 1.5 give 960 by 960.
        m_QuadObj.transform.localScale = new Vector3(m_manualHeight, m_manualHeight, 1) * m_Size;
    }

    public void setRender()
    {
        DebugLog.Log("---------Render-------------");
        m_Cam.gameObject.SetActive(true);
        m_Cam.Render();
        GameClient.Instance.NextTick(() => m_Cam.gameObject.SetActive(false));
    }
}
