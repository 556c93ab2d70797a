/*
 * Shows one card slot on the boss screen. SetCard replaces the head view for the given ID and
 * shows the card's name, and a click opens the base card details for the stored ID.
 */
using UnityEngine;

public class FeebleCard : MonoBehaviour 
{
	public UILabel m_labelName;
	public Transform m_tranCardParent;
	private string m_strID;
	
	private CardObject cardObject;
	public void SetCard (string id)
	{
		CardObject.Destroy(cardObject);
		
		CardData card = Singleton<CardDataBase>.Instance.GetCardForID (id);

		// The head object is created even when the card is not found; m_strID and the name then
		// keep the previous card's values.
		cardObject = CardObject.Create(CardObject.Type.Head, m_tranCardParent);
		cardObject.Init (card);
		cardObject.showWait = false;

		if (card != null) 
		{
			m_strID = id;
			m_labelName.text = card.CardName;
		}
	}

	void OnClick()
	{
		if (false == string.IsNullOrEmpty (m_strID)) 
		{
			TiptopCardRuneDetails.ShowBaseCard(m_strID, null);
		}
	}
}
