/*
 * Sets the string id of a sibling StringIDLabel to a card or rune prompt, with the pair chosen by
 * m_nType in Awake.
 */
using UnityEngine;
public class TxtForMsgType : MonoBehaviour {

	public int m_nType = 0; // 0是强化类型 1是材料类型 2是其他类型
	string m_strIDCard = "选择材料卡牌";
	string m_strIDRune = "选择材料符文";

	void Awake()
	{
		// Types outside 0–2 keep the field initializers, which are the same as type 1.
		switch (m_nType) {
		case 0:
			m_strIDCard = "选择强化卡牌";
			m_strIDRune = "选择强化符文";
			break;
		case 1:
			m_strIDCard = "选择材料卡牌";
			m_strIDRune = "选择材料符文";
			break;

		case 2:
			m_strIDCard = "卡牌";
			m_strIDRune = "符文";
			break;
		default:
			break;
		}
	}

	/// <summary>
	/// An id of 0 selects the card text; any other id selects the rune text.
	/// </summary>
	void OnMsgType(int id)
	{
		StringIDLabel str = this.gameObject.GetComponent<StringIDLabel>();
		if(id == 0)
		{
			str.stringID = m_strIDCard;
		}
		else
		{
			str.stringID = m_strIDRune;
		}
	}
}
