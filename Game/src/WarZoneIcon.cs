/*
 * Clickable war-zone icon that starts locked in Awake. While unlocked, a click sends ToZoneRank
 * with m_warZoneID up the hierarchy, and openZone unlocks it only when given its own id.
 */
using UnityEngine;

public class WarZoneIcon : MonoBehaviour
{
    public int m_warZoneID;
    public GameObject m_objLock;
    bool m_isLock;

    private void Awake()
    {
        setLock(true);
    }

	void OnClick()
    {
        if (!m_isLock)
        {
            SendMessageUpwards("ToZoneRank", m_warZoneID);
        }
    }

    public void setLock(bool bLock)
    {
        m_objLock.SetActive(bLock);
        m_isLock = bLock;
    }

    private void openZone(int id)
    {
        if (id == m_warZoneID)
        {
            setLock(false);
        }
    }
}
