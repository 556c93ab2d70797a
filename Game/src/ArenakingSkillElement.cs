/*
 * Shows one candidate skill. Init looks up the skill data, fills in the name, description and
 * category icon, and records the element's index. A click sends OnSelect upward with that index,
 * but only while showBtn has enabled it. An unknown skill id makes Init return with nothing
 * changed.
 */
using UnityEngine;
using LitJson;

public class ArenakingSkillElement: MonoBehaviour {
	private string m_strID;	
	public StringIDLabel m_strName;
	public UILabel m_strDis;
	public UITexture m_icon;
	public GameObject m_objSelect;
	/// <summary>
	/// Starts at -2 so it never equals the -1 that means no selection.
	/// </summary>
	int m_nIndex = -2;
	bool isShow = false;

	public void Init(string id, int index)
	{
		SkillData data = SkillDataBase.Instance.GetSkillData (id);
		if (data == null) {
			return;
		}
		m_strID = id;
		m_nIndex = index;
		m_strName.text = data.Name;
		m_strDis.text = data.Desc;
		ResourceSystem.LoadAsync("UIAtlas/CardRuneObject/icon_skill_" + data.SkillCategory,delegate(Object tex) {
			m_icon.mainTexture = (tex as Texture);});
		SetSelect (-1);
		showBtn (true);
	}

	public void SetSelect(int index)
	{
		m_objSelect.SetActive(m_nIndex == index);
	}

	public void showBtn(bool show)
	{
		isShow = show;
		// A disabled element is greyed out, and isShow stops OnClickSelect from reporting it.
		Common.setGrayColor(this.gameObject, !show);
	}
	void OnClickSelect()
	{
		if (isShow) {
			SendMessageUpwards ("OnSelect", m_nIndex);
		}
	}

	public string ID
	{
		get{
			return m_strID;
		}
	}
}
