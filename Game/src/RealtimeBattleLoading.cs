/*
 * Counts down a loading panel in unscaled time, so it keeps running when Time.timeScale is 0, and
 * fills the progress bar from 0 toward 1 as the time runs out. Expiry and the cancel button both
 * end loading and invoke the same callback.
 */
using System;
using UnityEngine;

public class RealtimeBattleLoading : MonoBehaviour
{
    private float countdown;
    private float total;
    private Action onExpired;

    public StringIDLabel m_pobjInfo;
    public SlicedProgressBar m_pobjProgress;

    public void Init(string infoId, float expires, Action onExpired)
    {
        m_pobjInfo.stringID = infoId;
        total = expires;
        countdown = total;
        this.onExpired = onExpired;
        m_pobjProgress.value = 0;
    }

    void Update()
    {
        countdown -= Time.unscaledDeltaTime;
        m_pobjProgress.value = 1f - countdown / total;
        if (countdown <= 0)
        {
            UISystem.Instance.OnLoadOK(null);
            if (onExpired != null)
            {
                onExpired();
            }
        }
    }

    void OnClickCancel()
    {
        UISystem.Instance.OnLoadOK(null);
        if (onExpired != null)
        {
            onExpired();
        }
    }
}
