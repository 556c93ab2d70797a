/*
 * Hosts a CardBornEffect and chooses which reveal to run and what happens after it. Gatcha cards
 * are queued in a list and shown one at a time; OnClick is also passed to the effect as its finish
 * callback, so when a reveal ends with playing false the next queued card starts, or the layer
 * navigates back with a completion message.
 */
using UnityEngine;
using System.Collections.Generic;

public class CardRuneBornInterface : UILayer
{
	public enum Scene 
	{
		Gatcha,
		Enchant,
		Compose,
	}

	public CardBornEffect effectCamera;

	public Scene currentScene;

	List<CardData> gatchaCards;
	UserCardInfo userCard;
	UserRuneInfo userRune;

	
	protected override void OnLoad (UISystem.Navigation op)
	{
		op.startLoading = false;
		// The effect stays hidden until one of the Init methods activates it.
		effectCamera.gameObject.SetActive(false);
	}
	
	public void InitGatcha(List<CardData> cards)
	{
		currentScene = Scene.Gatcha;
		gatchaCards = cards;

		effectCamera.gameObject.SetActive(true);
		ShowGatcha();
	}

	public void InitCompose(CardData card) 
	{
		currentScene = Scene.Compose;

		effectCamera.gameObject.SetActive(true);
		effectCamera.InitCompose(card, OnClick);
	}

	public void InitEnchant(UserCardInfo userCard)
	{
		currentScene = Scene.Enchant;;

		this.userCard = userCard;

		effectCamera.gameObject.SetActive(true);
		effectCamera.InitEnchant(userCard, OnClick);
	}
	
	public void InitEnchant(UserRuneInfo userRune)
	{
		currentScene = Scene.Enchant;;
		
		this.userRune = userRune;
		
		effectCamera.gameObject.SetActive(true);
		effectCamera.InitEnchant(userRune, OnClick);
	}
	
	/// <summary>
	/// Takes the front card off the queue; an empty queue starts nothing.
	/// </summary>
	void ShowGatcha()
	{
		if (gatchaCards.Count <= 0)
		{
			return;
		}

		CardData card = gatchaCards[0];
		gatchaCards.RemoveAt(0);

		effectCamera.InitGatcha(card, OnClick);
	}

	/// <summary>
	/// While an effect is playing, a gatcha skips to its result and the other scenes ignore the
	/// call. Once playing has ended, a gatcha with cards left shows the next one; otherwise the
	/// scene's completion message goes to the layer returned by Backward.
	/// </summary>
	void OnClick()
	{
		if(destroyed) {
			return;
		}

		if(effectCamera.playing) {
			if (currentScene == Scene.Gatcha) {
				effectCamera.Skip();
			}
			return;
		}

		if (currentScene == Scene.Gatcha)
		{		
			if(gatchaCards.Count <= 0)
			{
				UISystem.Instance.Backward(gameObject).SendMessage("OnGatchaOver", SendMessageOptions.DontRequireReceiver);
				return;
			}

			ShowGatcha();
		}

		if (currentScene == Scene.Enchant)
		{
			UISystem.Instance.Backward(gameObject).SendMessage("OnEnchantOver", SendMessageOptions.DontRequireReceiver);
		}

		if (currentScene == Scene.Compose)
		{
			UISystem.Instance.Backward(gameObject).SendMessage("OnComposeOver", SendMessageOptions.DontRequireReceiver);
		}
	}

	/// <summary>
	/// Leaves the layer immediately whether or not an effect is still playing, and drops any gatcha
	/// cards left in the queue.
	/// </summary>
	void OnClickSkipButton()
	{
		if(destroyed) {
			return;
		}

		if (currentScene == Scene.Gatcha)
		{
			UISystem.Instance.Backward(gameObject).SendMessage("OnGatchaOver", SendMessageOptions.DontRequireReceiver);
		}
		else if (currentScene == Scene.Enchant)
		{
			UISystem.Instance.Backward(gameObject).SendMessage("OnEnchantOver", SendMessageOptions.DontRequireReceiver);
		}

		if (currentScene == Scene.Compose)
		{
			UISystem.Instance.Backward(gameObject).SendMessage("OnComposeOver", SendMessageOptions.DontRequireReceiver);
		}

	}
}
