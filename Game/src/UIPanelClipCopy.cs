/*
 * Makes this object's UIPanel clip to the same region as the nearest UIPanel among its ancestors
 * below the root. Start finds that panel once. Each Update converts the target's clip centre into
 * this object's local space and copies the clip width and height unchanged.
 */
using UnityEngine;

public class UIPanelClipCopy : MonoBehaviour {
    UIPanel m_TargetPanel;
    UIPanel m_MyPanel;
    void Start () 
    {
        m_MyPanel = GetComponent<UIPanel>();

        //当前父窗口
        Transform _T = null;
        _T = transform.parent;
        // The walk stops before checking the root itself. If no panel is found, or the parent is
        // the root, m_TargetPanel stays null.
        while (_T != transform.root)
        {
            m_TargetPanel = _T.GetComponent<UIPanel>();
            if (m_TargetPanel != null)
            {
                break;
            }
            _T = _T.parent;
        }
    }
	
	void Update () 
    {
        float lx,ly,lz,lw;
        Vector4 localracip;
        Vector3 worldpos=Vector3.zero,localpos;

        lx = m_TargetPanel.clipRange.x;
        ly = m_TargetPanel.clipRange.y;
        lz = m_TargetPanel.clipRange.z;
        lw = m_TargetPanel.clipRange.w;

        worldpos.x = lx;
        worldpos.y = ly;
        worldpos = m_TargetPanel.transform.TransformPoint(worldpos);
        localpos = transform.InverseTransformPoint(worldpos);
        
        // Only the centre is transformed; z and w, the clip size, are copied as they are, so scale
        // differences between the two transforms are not applied to the size.
        localracip = new Vector4(localpos.x, localpos.y, lz, lw);
        m_MyPanel.clipRange = localracip;
	}
}
