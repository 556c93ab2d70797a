/*
 * A bet-area button that forwards clicks to RouletteInterface.Bet under its m_nBetID and shows the
 * returned total in m_pobjBetCount. Init must run first, because it caches the UIButton and parent
 * and fixes the grey disabled colour that Clear and LightUP restore. Counts are redrawn when the
 * interface broadcasts OnRefreshTokens.
 */
using UnityEngine;

public class ButtonBet : MonoBehaviour
{
    public int m_nBetID;
    public UILabel m_pobjBetCount;
    private UIButton m_pobjButton;
    /// <summary>
    /// Saved copy of the grey set in Init; LightUP(true) may overwrite disabledColor with white,
    /// and this is what puts it back.
    /// </summary>
    private Color m_colorDisabled;
    private RouletteInterface m_pobjParent;

    public bool isEnabled
    {
        get
        {
            return m_pobjButton.isEnabled;
        }
        set
        {
            m_pobjButton.isEnabled = value;
        }
    }

    public void Init(RouletteInterface parent)
    {	
        m_pobjParent = parent;
        m_pobjButton = GetComponent<UIButton>();
        m_pobjButton.disabledColor = new Color(0.3f, 0.3f, 0.3f, 1f);
        m_colorDisabled = m_pobjButton.disabledColor;
        Clear();
    }

    public void Clear()
    {
        m_pobjBetCount.text = string.Empty;
        m_pobjBetCount.gameObject.SetActive(false);
        m_pobjButton.disabledColor = m_colorDisabled;
        LightUP(false);
    }

    public void SetBetToken(int count)
    {
        // Zero or less leaves the label unchanged, so a refused bet (Bet returns 0) does not blank
        // a count already shown.
        if( count <= 0) { return; }
        m_pobjBetCount.text = count.ToString();
        m_pobjBetCount.gameObject.SetActive(true);
        LightUP(false);
    }

    void OnClick()
    {        
        if(m_pobjParent != null)
        {
            SetBetToken(m_pobjParent.Bet(m_nBetID));
        }
    }

    void OnRefreshTokens()
    {
        // Reached through BroadcastMessage; a bet id missing from the table hides the count.
        if(m_pobjParent != null && m_pobjParent.m_dictBetTable.ContainsKey(m_nBetID))
        {
            SetBetToken(m_pobjParent.m_dictBetTable[m_nBetID]);
        }else
        {
            m_pobjBetCount.gameObject.SetActive(false);
        }
    }

    public void LightUP(bool enable)
    {
        if(enable)
        {
            if(isEnabled)
            {
                m_pobjButton.defaultColor = Color.white;
            }
            else
            {
                m_pobjButton.disabledColor = Color.white;
            }
            m_pobjButton.UpdateColor(isEnabled, true);
        }
        else
        {
            if(!isEnabled)
            {
                m_pobjButton.disabledColor = m_colorDisabled;
            }
            m_pobjButton.UpdateColor(isEnabled, true);
        }
    }
}
