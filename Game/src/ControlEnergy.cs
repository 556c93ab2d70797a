/*
 * Sets this sprite's fill to current energy over maximum energy. It refreshes at Start and on
 * user-info messages, and does nothing while no user info is loaded.
 */
using UnityEngine;

public class ControlEnergy : MonoBehaviour
{
    private UISprite m_pobjSprite;

    // Use this for initialization
    void Start()
    {
        SetFill();
    }

    void OnGetUserInfo(GameServer.Response ret)
    {
        SetFill();
    }

    void OnUpdateUserInfo()
    {
        SetFill();
    }

    private void SetFill()
    {
        if (UserData.Instance.Info == null)
        {
            return;
        }

        if (m_pobjSprite == null)
        {
            m_pobjSprite = gameObject.GetComponent<UISprite>();
        }

        int n32Energies = UserData.Instance.Info.Energy;
        int n32MaxEnergy = UserData.Instance.Info.EnergyMax;

        // Capped at 1, and raised to 0.05 so a little energy still shows. Exactly 0 energy shows
        // empty; for example, 1 of 50 gives 0.02, shown as 0.05.
        float nFillCount = (float)n32Energies / (float)n32MaxEnergy;
        if (nFillCount > 1f)
        {
            nFillCount = 1f;
        }
        if (nFillCount < 0.05f)
        {
            nFillCount = 0.05f;
        }
        if (n32Energies == 0f)
        {
            nFillCount = 0f;
        }

        m_pobjSprite.fillAmount = nFillCount;

    }
}
