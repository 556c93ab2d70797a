/*
 * Fills a fixed set of labels showing one stat's change on enhancement: a localized heading chosen
 * by the stat kind, then old and new levels and old and new values.
 */
using UnityEngine;

public class EnhanceCardObj : MonoBehaviour {
    public UILabel m_labelTips = null;
    public StringIDLabel m_labelAtkHPTips = null;
    public UILabel m_labelLevel1 = null;
    public UILabel m_labelLevel2 = null;
    public UILabel m_labelAttack1 = null;
    public UILabel m_labelAttack2 = null;

    /// <summary>
    /// Values arrive preformatted and only the levels get a "Lv." prefix, so Init(true, "5", "6",
    /// "120", "150") shows Lv.5 and Lv.6 beside 120 and 150.
    /// </summary>
    public void Init(bool isAtk, string LvOld, string LvNew, string numberOld, string numberNew)
    {
        // attack or hp
        if (isAtk)
            m_labelAtkHPTips.stringID = "ui_strengthen_atkChange";
        else
            m_labelAtkHPTips.stringID = "ui_strengthen_hpChange";

        m_labelLevel1.text = "Lv." + LvOld;
        m_labelLevel2.text = "Lv." + LvNew;
        m_labelAttack1.text = numberOld;
        m_labelAttack2.text = numberNew;
        
    }

    public void InitRune(string id, int exp, int level1, int level2)
    {
    }

    void clear()
    {
        m_labelTips.text = string.Empty;
        m_labelAtkHPTips.text = string.Empty;
        m_labelLevel1.text = string.Empty;
        m_labelLevel2.text = string.Empty;
        m_labelAttack1.text = string.Empty;
        m_labelAttack2.text = string.Empty;
    }
}
