/*
 * Shows one skill wash result for a user card: the wash count, the skill's maximum level, the old
 * and new skill names, and an optional preview marker.
 */
using UnityEngine;

public class EvolutionWashObj : MonoBehaviour {
    public UILabel m_labelWashTime;
    public UILabel m_labelMaxLevel;
    public UILabel m_labelSkilEl;
    public UILabel m_labelSkilE2;
    public GameObject m_LabelPreview;
    
    /// <summary>
    /// With an old skill present the count shows one more than washTime, so 2 becomes "3", and with
    /// none it shows washTime unchanged; the new name is written only when strSkillNew is set,
    /// otherwise that label keeps its previous text.
    /// </summary>
    public void Init(string id, string strSkillNew, string strSkillLevel, string strSkillOld, int washTime, bool isPreview)
    {
        UserCardInfo userCard = null;
        // Cards is searched first, and CardGroup is consulted only when Cards itself is null, not
        // when the lookup there fails; a missing card logs an error and leaves every label
        // untouched.
        if (UserData.Instance.Cards != null)
        {
            userCard = UserData.Instance.Cards.GetUserCardInfo(id);
        }
        else if (UserData.Instance.CardGroup != null)
        {
            userCard = UserData.Instance.CardGroup.GetUserCardInfo(id);
        }
        if (userCard == null)
        {
            DebugLog.LogError("userCard == null");
            return;
        }
        CardData cardData = Singleton<CardDataBase>.Instance.GetCardForID(userCard.CardId);

        // wash time
        if(string.IsNullOrEmpty(strSkillOld) && strSkillOld != "0") 
            m_labelWashTime.text = washTime.ToString();
        else
            m_labelWashTime.text = (washTime+1).ToString();

        // skill max level
        m_labelMaxLevel.text = strSkillLevel;
        // skill name
        if(string.IsNullOrEmpty(strSkillOld) && strSkillOld != "0") 
            m_labelSkilEl.text = null ;
        else if (Singleton<SkillDataBase>.Instance.GetSkillData(strSkillOld) == null)
            m_labelSkilEl.text = null;
        else
            m_labelSkilEl.text = Singleton<SkillDataBase>.Instance.GetSkillData(strSkillOld).Name;
        // skill new name
        if(!string.IsNullOrEmpty(strSkillNew))
            m_labelSkilE2.text = Singleton<SkillDataBase>.Instance.GetSkillData(strSkillNew).Name;

        // The preview object is only ever hidden here, never re-shown.
        if(!isPreview) 
            m_LabelPreview.SetActive(false);
    }
}
