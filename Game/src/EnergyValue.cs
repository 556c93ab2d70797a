/*
 * Shows energy as "current/max" on this label, refreshed at Start and on user-info messages, once
 * user info exists.
 */
using UnityEngine;

public class EnergyValue : MonoBehaviour
{
    private UILabel m_pobjLabel;

    // Use this for initialization
    void Start()
    {
        SetValue();
    }

    void OnGetUserInfo(GameServer.Response ret)
    {
        SetValue();
    }

    void OnUpdateUserInfo()
    {
        SetValue();
    }

    private void SetValue()
    {
        if (UserData.Instance.Info == null)
        {
            return;
        }
        if (m_pobjLabel == null)
        {
            m_pobjLabel = gameObject.GetComponent<UILabel>();
        }

        int n32Energies = UserData.Instance.Info.Energy;
        int n32MaxEnergy = UserData.Instance.Info.EnergyMax;

        // Energy above the maximum is wrapped in an NGUI colour tag; for example, 130 of 100 reads
        // "[64f0ff]130[-]/100".
        if (n32MaxEnergy < n32Energies)
        {
            m_pobjLabel.text = "[64f0ff]" + n32Energies.ToString() + "[-]";
        }
        else
        {
            m_pobjLabel.text = n32Energies.ToString();
        }

        m_pobjLabel.text += "/" + n32MaxEnergy.ToString();
    }
}
