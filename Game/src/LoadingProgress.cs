/*
 * Progress display with two modes set by Init: without a total the bar takes Value as a fraction,
 * with a total a current/total counter is shown and the bar shows Value divided by Total.
 */
using UnityEngine;

public class LoadingProgress : MonoBehaviour
{
    public StringIDLabel m_pobjInfo;
    public SlicedProgressBar m_pobjProgress;
    public UILabel m_pobjNumCurrent;
    public UILabel m_pobjNumTotal;

    public int Total
    {
        get;
        protected set;
    }

    public float Value
    {
        set
        {
            // Total 0 selects fraction mode and avoids dividing by zero; with Total 200, a Value
            // of 50.7 shows "50" and fills the bar to about 0.25.
            if (Total == 0)
            {
                m_pobjProgress.value = value;
            }
            else
            {
                m_pobjNumCurrent.text = ((int)value).ToString();
                m_pobjProgress.value = value / Total;
            }
        }
    }


    public void Init(string infoId)
    {
        m_pobjInfo.stringID = infoId;

        if (string.IsNullOrEmpty(infoId))
        {
            m_pobjInfo.gameObject.SetActive(false);
        }

        m_pobjNumCurrent.transform.parent.gameObject.SetActive(false);
        Total = 0;
        Value = 0;
    }

    public void Init(string infoId, int total)
    {
        m_pobjInfo.stringID = infoId;

        if (string.IsNullOrEmpty(infoId))
        {
            m_pobjInfo.gameObject.SetActive(false);
        }

        m_pobjNumCurrent.transform.parent.gameObject.SetActive(true);
        m_pobjNumTotal.text = total.ToString();
        m_pobjNumCurrent.text = "0";
        Total = total;
        Value = 0;
    }
}
