/*
 * Message box that fills the same five rule labels as UIArenakingRule from a JSON record; SetData
 * and Init do identical work. Closing only hides the box, while cancelling destroys it and then
 * invokes the callback with 0.
 */
using UnityEngine;

public class UIRulePanel : UIMessageBox {
	public StringIDLabel		m_labelOrder;
	public StringIDLabel		m_labelLevel;
	public StringIDLabel		m_labelCard;
	public StringIDLabel		m_labelCost;
	public StringIDLabel		m_labelRune;

	public void SetData(LitJson.JsonData data)
	{
		m_labelOrder.text = data["Rule"]["Order"].ToString();
		m_labelLevel.text = data["Rule"]["Level"].ToString();
		m_labelCard.text = data["Rule"]["Card"].ToString();
		m_labelCost.text = data["Rule"]["Cost"].ToString();
		setRules(data["Rule"]["Rune"].ToString(), data["usableRuneIds"].ToString());
	}

	public void Init(LitJson.JsonData data)
	{
		m_labelOrder.text = data["Rule"]["Order"].ToString();
		m_labelLevel.text = data["Rule"]["Level"].ToString();
		m_labelCard.text = data["Rule"]["Card"].ToString();
		m_labelCost.text = data["Rule"]["Cost"].ToString();
		setRules(data["Rule"]["Rune"].ToString(), data["usableRuneIds"].ToString());
	}

	/// <summary>
	/// Same comma join as UIArenakingRule.setRules; unknown rune ids keep their commas.
	/// </summary>
	void setRules(string tex ,string ids)
	{
		string strRules = string.Empty;
		string[] idss = ids.Split('_');

		for (int i =0 ;i < idss.Length; i++ )
		{
			if(i!=0)
			{
				strRules += ",";
			}
			RuneData rData = Singleton<RuneDataBase>.Instance.GetRuneForID(idss[i]);
			if(rData != null)
			{
				strRules += rData.RuneName;
			}
		}
		
		m_labelRune.text = tex + strRules;
	}


	void OnCloseBtn()
	{
        gameObject.SetActive(false);
	}

	void OnCancelButton()
	{
		UISystem.Instance.DestroyMessageBox(gameObject);
		// The callback runs after the box is destroyed, and only when one is set.
		if(m_pfunCallback != null)
		{
			m_pfunCallback(0);
		}
	}
}
