/*
 * Fills a skill detail panel from SkillData, or from a skill id looked up in the SkillDataBase
 * singleton, showing name, HTML description and category icon. It can also gray the whole panel
 * and show an unlock level. Wash counts and the condition text are set through separate optional
 * labels.
 */
using UnityEngine;

public class DetailSkillItem : MonoBehaviour 
{
	public UITexture tex_icon;
	public UILabel label_name;
	public SkillDiscrptionHtml html_description;
	public UILabel label_washtime;
	public UILabel label_superwashtime;
	public UILabel label_condition;
	public StringIDLabel label_unlockCondition;
	SkillData skill;

	/// <summary>
	/// 设置技能
	/// </summary>
	public void SetSkill(SkillData skill, bool isLock = false, int unlockLevel = 0)
	{
		this.skill = skill;
		if (this.skill != null)
		{
			label_name.text = skill.Name;
			string description = string.Empty;
			// The main description comes first, and the extra text is appended after it as a gray
			// size-18 paragraph.
			description +=  skill.DescNew;
			if (!string.IsNullOrEmpty(skill.DescExtra))
			{
				// With no main description, the extra text is left-aligned on its own; otherwise
				// it is right-aligned and prefixed with dashes, like an attribution line under the
				// main text.
				if (string.IsNullOrEmpty(description))
				{
					description += "<p/><p align=\"left\"><font size=\"18\" color=\"#aaaaaa\">" + skill.DescExtra + "</font></p>";
				}
				else
				{
					description += "<p/><p align=\"right\"><font size=\"18\" color=\"#aaaaaa\">— — " + skill.DescExtra + "</font></p>";
				}
			}
			html_description.Init(description);
			// The icon path ends with the skill category, so each category maps to one texture
			// under UIAtlas/CardRuneObject.
			tex_icon.mainTexture = ResourceSystem.Load<Texture>(("UIAtlas/CardRuneObject/icon_skill_" + skill.SkillCategory));
		}
		else
		{
			// A null skill shows the localized "none" string as both name and description, and the
			// icon is left unchanged.
			label_name.text = LanguageSystem.Instance.IDTable.GetUIString("none");
			html_description.Init(LanguageSystem.Instance.IDTable.GetUIString("none"));
		}

		if (isLock)
		{
			label_unlockCondition.gameObject.SetActive(true);
			// The unlock label is formatted with the level number, and the whole object is then
			// grayed out.
			label_unlockCondition.Format(unlockLevel.ToString());

			Common.setGrayColor(this.gameObject, true);
		}
		else
		{
			if (label_unlockCondition != null)
				label_unlockCondition.gameObject.SetActive(false);
		}
	}

	public void SetSkill(string skillId, bool isLock = false, int unlockLevel = 0)
	{
		SetSkill(Singleton<SkillDataBase>.Instance.GetSkillData(skillId), isLock, unlockLevel);
	}

	public void SetWash(int wash, int superwash)
	{
		if (label_washtime != null)
		{
			label_washtime.text = wash.ToString();
		}
		if (label_superwashtime != null)
		{
			label_superwashtime.text = superwash.ToString();
		}
	}

	public void SetCondition(string condition)
	{
		if (label_condition != null)
		{
			label_condition.text = condition;
		}
	}
}
