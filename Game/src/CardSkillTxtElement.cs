/*
 * Fills one skill row on a card with its name and text, colouring both yellow when the super-clear
 * flag is set, and shows an unlock-level label; GetHeight lets a caller measure the row for
 * stacking.
 */
using UnityEngine;

public class CardSkillTxtElement : MonoBehaviour 
{
	public UILabel m_SkillName;
	public StringIDLabel m_SkillTxt;
	public StringIDLabel m_LockTxt5;

	public void SetSkill(string name, string Txt, bool isSuperClear)
	{
		m_SkillName.text = name;
		m_SkillTxt.text = Txt;

		if (isSuperClear)
		{
			// highlight
			m_SkillName.color = Color.yellow;
			m_SkillTxt.color = Color.yellow;
		}
	}

	public void SetLockLevel(int level)
	{
		// Each of the three skill-level constants shows the lock label with its own number (5, 10
		// or 15); any other level changes nothing.
		if (level == CardData.m_cn32SkillLevel1)
		{
			m_LockTxt5.gameObject.SetActive(true);
			m_LockTxt5.Format("5");
		}
		else if (level == CardData.m_cn32SkillLevel2)
		{
			m_LockTxt5.gameObject.SetActive(true);
			m_LockTxt5.Format("10");
		}
		else if (level == CardData.m_cn32SkillLevel3)
		{
			m_LockTxt5.gameObject.SetActive(true);
			m_LockTxt5.Format("15");
		}
	}

	public float GetHeight()
	{
		// The height comes from the NGUI widget bounds of this row measured relative to its
		// parent, so child widgets count as well.
		Bounds pigBound = NGUIMath.CalculateRelativeWidgetBounds(this.transform.parent, this.transform);
		return pigBound.size.y;
	}
}
