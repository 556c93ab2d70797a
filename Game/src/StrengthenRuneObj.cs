/*
 * Fills the detail panel of a rune strengthen result: experience gained, the levels before and
 * after, the lock skill tied to each level and the progress toward the next level.
 * StrengthenResult.InitRune instantiates it and calls Init with its own arguments. The exp label
 * gets exp - preExp, so exp 140 after preExp 100 shows 40.
 */
using UnityEngine;

public class StrengthenRuneObj : MonoBehaviour 
{
	public UILabel m_labelExp;
	public UILabel m_labelLevel1;
	public UILabel m_labelLevel2;
	public StringIDLabel m_labelSkill1;
	public StringIDLabel m_labelSkill2;
	public UISprite 	m_uisprExpRed;
	public UISprite 	m_uisprExpBack;
	public UILabel		m_labeExpNum;
	public UILabel		m_uilabLevel1;
	public UILabel		m_uilabLevel2;
	
	public void Init( string id, int exp, int preExp, int level1, int level2 )
	{
		UserRuneInfo	userRuneInfo = null;
		// The id must be non-empty to search either collection; an empty id, or a rune found in
		// neither, leaves every label untouched.
		if( !string.IsNullOrEmpty(id) && UserData.Instance.Runes != null ){
			userRuneInfo = UserData.Instance.Runes.GetUserRuneInfo(id);
		} else if( !string.IsNullOrEmpty(id) && UserData.Instance.CardGroup != null ) {
			userRuneInfo = UserData.Instance.CardGroup.GetUserRuneInfo(id);
		}
		
		if ( userRuneInfo == null )
		{
			return;
		}
		
		RuneData rune = Singleton<RuneDataBase>.Instance.GetRuneForID(userRuneInfo.RuneId);
		
		m_labelExp.text = ( exp - preExp ).ToString();
		m_labelLevel1.text = "LV" + level1.ToString();
		m_labelLevel2.text = "LV" + level2.ToString();
		if( m_uilabLevel1 != null ){
			m_uilabLevel1.text = "LV" + level2.ToString();
		}
		string skillID1 = string.Empty;
		string skillID2 = string.Empty;
		
		// level1 values 0 to 3 map to LockSkill1 to LockSkill4, and level2 values 0 to 4 map to
		// LockSkill1 to LockSkill5; a level outside that range, or an empty entry, leaves the id
		// empty.
		if ( (level1 == 0) && !string.IsNullOrEmpty(rune.LockSkill1) )
		{
			skillID1 = rune.LockSkill1;
		}
		else if ( (level1 == 1) && !string.IsNullOrEmpty(rune.LockSkill2) )
		{
			skillID1 = rune.LockSkill2;
		}
		else if ( (level1 == 2) && !string.IsNullOrEmpty(rune.LockSkill3) )
		{
			skillID1 = rune.LockSkill3;
		}
		else if ( (level1 == 3) && !string.IsNullOrEmpty(rune.LockSkill4) )
		{
			skillID1 = rune.LockSkill4;
		}
		
		if ( (level2 == 0) && !string.IsNullOrEmpty(rune.LockSkill1) )
		{
			skillID2 = rune.LockSkill1;
		}
		else if ( (level2 == 1) && !string.IsNullOrEmpty(rune.LockSkill2) )
		{
			skillID2 = rune.LockSkill2;
		}
		else if ( (level2 == 2) && !string.IsNullOrEmpty(rune.LockSkill3) )
		{
			skillID2 = rune.LockSkill3;
		}
		else if ( (level2 == 3) && !string.IsNullOrEmpty(rune.LockSkill4) )
		{
			skillID2 = rune.LockSkill4;
		}
		else if ( (level2 == 4) && !string.IsNullOrEmpty(rune.LockSkill5) )
		{
			skillID2 = rune.LockSkill5;
		}
		
		// Two different skills show only when the level changed and both ids exist; level1 2 and
		// level2 3 give LockSkill3 then LockSkill4. Otherwise the old skill fills both labels, and
		// with no old skill the labels stay as they were.
		if ( (level1 != level2) && !string.IsNullOrEmpty(skillID1) && !string.IsNullOrEmpty(skillID2) )
		{
			SkillData skill1 = Singleton<SkillDataBase>.Instance.GetSkillData(skillID1);
			SkillData skill2 = Singleton<SkillDataBase>.Instance.GetSkillData(skillID2);
			setRuneSkill( skill1.Name, skill2.Name );
		}
		else if (!string.IsNullOrEmpty(skillID1))
		{
			SkillData skill = Singleton<SkillDataBase>.Instance.GetSkillData(skillID1);
			setRuneSkill( skill.Name, skill.Name );
		}
		
		// update exp
		int expIndex = level2;
		if ( expIndex >= RuneData.MaxLevel )
		{
			if ( m_uisprExpRed != null )
			{
				// This bar is driven by the sprite's fillAmount, while StrengthenResult scales its
				// bar's width.
				m_uisprExpRed.fillAmount = 1.0f;
			}
			
			if ( m_labeExpNum != null )
			{
				m_labeExpNum.text = "max";
			}
		}
		else
		{
			if ( m_uisprExpRed != null )
			{
				float v = (float)( exp - rune.ExpArray[level2] ) / (float)( rune.ExpArray[expIndex + 1] - rune.ExpArray[expIndex] );
				m_uisprExpRed.fillAmount = v;
			}
			
			if ( m_labeExpNum != null )
			{
				m_labeExpNum.text = (exp - rune.ExpArray[level2]).ToString() + "/" + (rune.ExpArray[expIndex + 1] - rune.ExpArray[expIndex]).ToString();
			}
		}
	}
	
	private void setRuneSkill( string skill1, string skill2 )
	{
		m_labelSkill1.text = skill1;
		m_labelSkill2.text = skill2;
	}
}
