/*
 * Shows one card as a head icon. setCardID looks up the card and replaces any previous head object
 * under this transform, and a click opens the card's detail view with its buttons hidden.
 */
using UnityEngine;

public class UIArenakingCardPlaceElement : MonoBehaviour {
	private string cardId;
	private int m_n32Cost;
	private CardObject  cardObject;

	public void setCardID(string id)
	{
		cardId = id;
		CardData data = Singleton<CardDataBase>.Instance.GetCardForID(id);
		if(data != null)
		{
			m_n32Cost = data.EvoCost;
		}
		
		// Destroying the old head first keeps only one icon when the ID is set again.
		CardObject.Destroy(cardObject);
		
		cardObject = CardObject.Create(CardObject.Type.Head , transform);
		
		cardObject.Init(data);
		
		cardObject.independentPanel = false;
	}

	private void OnClick()
	{
		UserCardInfo card = new UserCardInfo("0", cardId, 15, true, null, 0,0,0,0);
		
		TiptopCardRuneDetails.ShowUserCard (card, TiptopCardRuneDetails.ButtonType.DontShow, TiptopCardRuneDetails.ButtonType.DontShow , null);
	}
}
