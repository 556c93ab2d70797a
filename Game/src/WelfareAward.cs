/*
 * Renders one award entry from JSON. Card and rune awards use a head object that is created under
 * m_tranCardRuneParent on first use and reused afterwards. Piece, coin and diamond awards show a
 * currency sprite and a count label. OnClickHead opens details for whichever head object is
 * currently active.
 */
using UnityEngine;
using LitJson;

public class WelfareAward : MonoBehaviour {

	public GameObject				m_objNormalFrame;
	public UISprite					m_sprCurrency;
	public Transform				m_tranCardRuneParent;
	public UILabel 					m_labName;

	private CardObject				m_cardObj;
	private RuneObject				m_runeObj;

	public void Init(JsonData data)
	{
		// Resets to the currency look first, so a reused entry does not keep the previous award's
		// card or rune head visible.
		m_objNormalFrame.SetActive(true);
		m_sprCurrency.gameObject.SetActive(true);
		if(m_cardObj)		m_cardObj.gameObject.SetActive(false);
		if(m_runeObj)		m_runeObj.gameObject.SetActive(false);

		// Reads AwardType and AwardValue, falling back to WelfareType and WelfareId, and otherwise
		// to empty strings. An empty type matches no case and leaves the reset look with the old
		// sprite name.
		string type  = data.Contains("AwardType")  ? data["AwardType"].ToString()  : (data.Contains("WelfareType")   ? data["WelfareType"].ToString()   : string.Empty);
		string value = data.Contains("AwardValue") ? data["AwardValue"].ToString() : (data.Contains("WelfareId")     ? data["WelfareId"].ToString()     : string.Empty);
		
		switch(type)
		{
			case "1":  // award card
				m_sprCurrency.gameObject.SetActive(false);
				CardData cardData = Singleton<CardDataBase>.Instance.GetCardForID(value);
				// An unknown card ID returns with both the currency sprite and the head hidden,
				// leaving only the normal frame.
				if(cardData == null)	return;
				m_objNormalFrame.SetActive(false);
				if(!m_cardObj)
				{
					m_cardObj = CardObject.Create(CardObject.Type.Head, m_tranCardRuneParent);
					m_cardObj.independentPanel = false;
				}
				else m_cardObj.gameObject.SetActive(true);
				m_cardObj.Init(cardData);
				
				if(m_labName)	m_labName.text = cardData.CardName;
				break;
			case "2":  // award rune
				m_sprCurrency.gameObject.SetActive(false);
				RuneData runeData = Singleton<RuneDataBase>.Instance.GetRuneForID(value);
				if(runeData == null)	return;
				m_objNormalFrame.SetActive(false);
				if(!m_runeObj)
				{
					m_runeObj  = RuneObject.Create(RuneObject.Type.Head, m_tranCardRuneParent);
					m_runeObj.independentPanel = false;
				}
				else m_runeObj.gameObject.SetActive(true);
				m_runeObj.Init(runeData);

				if(m_labName)	m_labName.text = runeData.RuneName;
				break;
			case "3":  // award piece
				m_sprCurrency.spriteName = "icon_piece_1";
				if(m_labName)	m_labName.text = LanguageSystem.Instance.IDTable.GetUIString("Award_3") + "x" + value;
				break;
			case "4":  // award coin
				m_sprCurrency.spriteName = "icon_coin_1";
				// The label is the localized name, then x, then the value; a coin award of 500
				// shows the name followed by x500.
				if(m_labName)	m_labName.text = LanguageSystem.Instance.IDTable.GetUIString("dungeonAward1") + "x" + value;
				break;
			case "5":  // award diamond
				m_sprCurrency.spriteName = "icon_dimond_2";
				if(m_labName)	m_labName.text = LanguageSystem.Instance.IDTable.GetUIString("Award_2") + "x" + value;
				break;
		}
	}

	private void OnClickHead()
	{
		if(m_cardObj  &&  m_cardObj.gameObject.activeSelf) TiptopCardRuneDetails.ShowBaseCard(m_cardObj.baseCardData, null);
		else if(m_runeObj  &&  m_runeObj.gameObject.activeSelf) TiptopCardRuneDetails.ShowBaseRune(m_runeObj.baseRuneData, null);
	}
}
