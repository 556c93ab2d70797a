/*
 * Shows a card's name and head image for a card id, and opens the card's details when the image is
 * tapped.
 */
using UnityEngine;
using LitJson;

public class JourneyCard : MonoBehaviour
{
	public StringIDLabel m_strlabelHint;
	public UITexture m_tex;
	private string cardid;

	public bool Init(string id)
	{
		cardid = id;
		CardData _cardData = Singleton<CardDataBase>.Instance.GetCardForID(cardid);
		// An unknown id hides the object and returns false, so the caller can react.
		if(_cardData==null)
		{
			gameObject.SetActive(false);
			DebugLog.LogError("don't find Card  " + id);
			return false;
		}
		m_strlabelHint.text = _cardData.CardName;
		ResourceSystem.LoadAsync(Common.GetCardHeadPath(_cardData.CardId), (asset) => {
			m_tex.mainTexture = asset as Texture;
		});
		return true;
	}

	void OnClickTex()
	{
		// The card is looked up again by the id stored in Init.
		CardData card = Singleton<CardDataBase>.Instance.GetCardForID(cardid);
		TiptopCardRuneDetails.ShowBaseCard(card, null).ShowActSubscript();
	}
}
