/*
 * Fills a result panel comparing a card before and after it gains experience. The panel shows the
 * gained exp, the old and new levels, attack and HP at both levels, skills unlocked by crossing
 * levels 5, 10 or 15, and progress toward the next level. InitRune only sets the gained rune exp
 * and hides the skill label. An empty ID clears the text labels instead.
 */
using UnityEngine;

public class StrengthenCardObj : MonoBehaviour
{
    public UILabel m_labelExp;         //Exp:
    public UILabel m_labelLevel1;      //LV:    LV3 -> LV4
    public UILabel m_labelLevel2;      //LV:    LV3 -> LV4
    public UILabel m_labelAttack1;     //Attack LV3 -> LV4
    public UILabel m_labelAttack2;
    public UILabel m_labelHp1;         //Hp     LV3 -> LV4
    public UILabel m_labelHp2;
    public UILabel m_labelSkill;       //Skill  Add Attack1     //技能
    public UISprite m_uisprExpRed;
    public UISprite m_uisprExpBack;
    public UILabel m_labeExpNum;
    public UILabel m_uilabLevel1;
    /// <summary>
    /// exp minus preExp is shown as the gained amount; level1 and level2 are the levels before and
    /// after.
    /// </summary>
    public void Init(string id, int exp, int preExp, int level1, int level2)
    {
        if (string.IsNullOrEmpty(id))
        {
            clear();
            return;
        }
        
        UserCardInfo userCardInfo = null;
        // CardGroup is consulted only when Cards itself is null, not when the lookup in Cards
        // returns null.
        if (UserData.Instance.Cards != null)
        {
            userCardInfo = UserData.Instance.Cards.GetUserCardInfo(id);
        }
        else if (UserData.Instance.CardGroup != null)
        {
            userCardInfo = UserData.Instance.CardGroup.GetUserCardInfo(id);
        }
        if (userCardInfo == null)
        {
            DebugLog.LogError("userCard == null");
            return;
        }
        //convert Carddata
        CardData carddata = Singleton<CardDataBase>.Instance.GetCardForID(userCardInfo.CardId);

        //acquire exp
        m_labelExp.text = (exp - preExp).ToString();
        
        //LV
        m_labelLevel1.text = "LV" + level1.ToString();
        m_labelLevel2.text = "LV" + level2.ToString();
        if (m_uilabLevel1 != null)
        {
            m_uilabLevel1.text = "LV" + level2.ToString();
        }
            

        //Skill
        string skillName = string.Empty;
        // A skill is added only when the range crosses its level. Example: 4→6 adds LockSkill1,
        // 8→11 adds LockSkill2 after four spaces, and 4→10 adds both.
        if (level1 < 5 && level2 >= 5 && !string.IsNullOrEmpty(carddata.LockSkill1))
        {
            SkillData skillData = Singleton<SkillDataBase>.Instance.GetSkillData(carddata.LockSkill1);
            if (skillData != null)
            {
                skillName += skillData.Name;
            }
        }
        if (level1 < 10 && level2 >= 10 && !string.IsNullOrEmpty(carddata.LockSkill2))
        {
            SkillData skillData = Singleton<SkillDataBase>.Instance.GetSkillData(carddata.LockSkill2);
            skillName += "    ";
            if (skillData != null)
            {
                skillName += skillData.Name;
            }
        }

        // 15 evolution  new skill
        if (userCardInfo.Evolution && level1 < 15 && level2 >= 15)
        {
            SkillData skillData = Singleton<SkillDataBase>.Instance.GetSkillData(userCardInfo.SkillNew);
            if (skillData != null)
            {
                skillName += skillData.Name;
            }
        }

        if (string.IsNullOrEmpty(skillName))
        {
            m_labelSkill.gameObject.SetActive(false);
        }
        else
        {
            m_labelSkill.gameObject.SetActive(true);
            m_labelSkill.text = skillName;
        }

        //Power and Damage
        // array length maybe is 16    
        if (level1 >= carddata.HpArray.Length)
        {
            level1 = carddata.HpArray.Length - 1;
        }
        if (level2 >= carddata.HpArray.Length)
        {
            level2 = carddata.HpArray.Length - 1;
        }
        
        m_labelAttack1.text = carddata.AttackArray[level1].ToString();
        m_labelAttack2.text = carddata.AttackArray[level2].ToString();
        m_labelHp1.text = carddata.HpArray[level1].ToString();
        m_labelHp2.text = carddata.HpArray[level2].ToString();

        if(m_labeExpNum != null && m_uisprExpRed != null)
        {
            // Past the cap (MaxLevelAfterEvolution for evolved cards, MaxLevel otherwise) the bar
            // is full and the label reads "max".
            int newLevel = level2 + 1;
            int maxExpLevel = userCardInfo.Evolution ? CardData.MaxLevelAfterEvolution : CardData.MaxLevel;
            if(newLevel > maxExpLevel)
            {
                m_uisprExpRed.fillAmount = 1.0f;
                m_labeExpNum.text = "max";
            }
            else
            {
                // Progress runs from ExpArray[level2] across that level's span. Example:
                // ExpArray[4]=250, ExpArray[5]=450, exp 300, level2 4 gives "50/200" and a fill of
                // 0.25.
                float nScal = Mathf.Clamp((exp - carddata.ExpArray[level2]) / (float)(carddata.ExpArray[newLevel] - carddata.ExpArray[newLevel - 1]), 0.0f, 1.0f);
                m_uisprExpRed.fillAmount = nScal;
                m_labeExpNum.text = (exp - carddata.ExpArray[level2]).ToString() + "/" + (carddata.ExpArray[newLevel] - carddata.ExpArray[newLevel - 1]).ToString();
            }
        }
    }

    public void InitRune(string id, int exp, int level1, int level2)
    {
        if (string.IsNullOrEmpty(id))
        {
            clear();
            return;
        }

        UserRuneInfo userRuneInfo = null;
        if (UserData.Instance.Runes != null)
        {
            userRuneInfo = UserData.Instance.Runes.GetUserRuneInfo(id);
        }
        else if (UserData.Instance.CardGroup != null)
        {
            userRuneInfo = UserData.Instance.CardGroup.GetUserRuneInfo(id);
        }
        if (userRuneInfo == null)
        {
            DebugLog.LogError("userruneInfo == null");
            return;
        }
        // Shows exp minus the rune's stored Exp with an "EXP" suffix; the level and stat labels
        // are not touched.
        m_labelExp.text = (exp - userRuneInfo.Exp).ToString() + "EXP"; 
        m_labelSkill.gameObject.SetActive(false);
    }
    /// <summary>
    /// Empties only the text labels listed here; the bar and m_labeExpNum keep their values.
    /// </summary>
    private void clear()
    {
        m_labelExp.text = string.Empty;
        m_labelLevel1.text = string.Empty;
        m_labelLevel2.text = string.Empty;
        m_labelAttack1.text = string.Empty;
        m_labelAttack2.text = string.Empty;
        m_labelHp1.text = string.Empty;
        m_labelHp2.text = string.Empty;
        m_labelSkill.text = string.Empty;
    }
}
