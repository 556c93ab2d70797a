/*
 * Runs the animated reveal for a gatcha draw, a composed card and an enchanted card or rune by
 * chaining Effect callbacks, each stage starting the next one from the previous effect's
 * SetCallback handler. Every public entry first calls Init to stop all seven effects and hide the
 * backface panel, sets playing, and passes its onFinished to the final stage. Gatcha and compose
 * share the deplate stage and GathaResult, which shows the card under a star-dependent emphasize
 * locator; Skip jumps straight to that result. While playing is true, Update keeps the backface
 * panel's clip height tied to the deplate effect's position.
 */
using UnityEngine;
using System;

public class CardBornEffect : MonoBehaviour {
	public Effect effect_born;
	public Effect effect_deplate;
	public Effect effect_emphasizeStrong;
	public Effect effect_emphasizeMedium;
	public Effect effect_emphasizeWeak;
	public Effect effect_absorb;
	public Effect effect_echant;

	public Transform locator_card;
	public UIPanel panel_backface;
	public Transform locator_emphasize_cardStrong;
	public Transform locator_emphasize_cardMedium;
	public Transform locator_emphasize_cardWeak;

	/// <summary>
	/// Set true by every Init* entry and cleared in the final NextTick, just before onFinished
	/// runs; Update and the interface's OnClick both check it.
	/// </summary>
	public bool playing {
		get;
		protected set;
	}

	/// <summary>
	/// Set by GathaResult, so Skip does not run the result stage again once it has been shown.
	/// </summary>
	public bool gatchaFinished {
		get;
		protected set;
	}

	CardObject cardObject;
	RuneObject runeObject;

	CardData card;
	Action onFinished;

	/// <summary>
	/// Local y span of the deplate effect, mapped onto the clip height span panel_down..panel_up in
	/// CalculateBackfacePanelClip.
	/// </summary>
	float effect_down	= -0.74f;
	float effect_up		= 2.94f;
	
	float panel_down	= 1270;
	float panel_up		= 115;

	/// <summary>
	/// Stops every effect and hides the backface panel, so a new sequence can start while an
	/// earlier one is still mid-play.
	/// </summary>
	void Init() {
		effect_born.name = "fx_cardborn_chuka";
		effect_born.Stop();
		effect_born.doNotDestory = true;

		effect_deplate.name = "fx_cardborn_tuidu";
		effect_deplate.Stop();
		effect_deplate.doNotDestory = true;

		effect_emphasizeWeak.name = "fx_cardborn_qiangdiao";
		effect_emphasizeWeak.Stop();
		effect_emphasizeWeak.doNotDestory = true;

		effect_emphasizeMedium.name = "fx_cardborn_qiangdiao";
		effect_emphasizeMedium.Stop();
		effect_emphasizeMedium.doNotDestory = true;

		effect_emphasizeStrong.name = "fx_cardborn_qiangdiao";
		effect_emphasizeStrong.Stop();
		effect_emphasizeStrong.doNotDestory = true;

		effect_absorb.name = "fx_cardborn_guangqiu";
		effect_absorb.Stop();
		effect_absorb.doNotDestory = true;

		effect_echant.name = "fx_cardborn_qianghua";
		effect_echant.Stop();
		effect_echant.doNotDestory = true;

		panel_backface.gameObject.SetActive(false);
	}

	public void InitGatcha(CardData card, Action onFinished) {
		Init();

		// The previous card is removed at once, but the new one is only built in the born effect's
		// callback, so no card is visible during the born stage.
		CardObject.Destroy(cardObject);

		this.card = card;
		this.onFinished = onFinished;
		playing = true;
		gatchaFinished = false;		

		effect_born.Play();
		effect_born.SetTrigger(() => {
			panel_backface.gameObject.SetActive(true);
		});
		// Stage order for a gatcha: born, then card creation, then deplate, then GathaResult.
		effect_born.SetCallback(() => {
			CreateGatchaCard();

			effect_deplate.Play();
			effect_deplate.SetCallback(() => {
				GathaResult();
			});
		});
	}

	void CreateGatchaCard() {
		CardObject.Destroy(cardObject);
		cardObject = CardObject.Create(CardObject.Type.Big, locator_card);
		NGUITools.SetLayer(cardObject.gameObject, LayerMask.NameToLayer("Default"));
		cardObject.Init(card);
	}

	/// <summary>
	/// Ends the deplate stage and plays one emphasize effect, with the card parented to the
	/// matching locator until that effect's trigger.
	/// </summary>
	void GathaResult() {
		gatchaFinished = true;

		effect_born.Stop();
		effect_deplate.Stop();
		panel_backface.gameObject.SetActive(false);

		Effect emphasize_effect = effect_emphasizeWeak;
		Transform card_locator = locator_emphasize_cardWeak;
		// The second check overrides the first: Star 3 gives the weak pair, Star 4 the medium
		// pair, and Star 5 or higher the strong pair.
		if(card.Star >= 4) {
			emphasize_effect = effect_emphasizeMedium;
			card_locator = locator_emphasize_cardMedium;
		}
		if(card.Star >= 5) {
			emphasize_effect = effect_emphasizeStrong;
			card_locator = locator_emphasize_cardStrong;
		}

		emphasize_effect.Play();

		// A Skip that lands before the born callback reaches this point with no card yet, so the
		// card is built here.
		if(cardObject == null) {
			CreateGatchaCard();
		}

		cardObject.transform.parent = card_locator;

		// Disabling and re-enabling the card's UIPanel right after the reparent sends the panel
		// through its enable path under its new parent.
		cardObject.GetComponent<UIPanel>().enabled = false;
		cardObject.GetComponent<UIPanel>().enabled = true;

		emphasize_effect.SetTrigger(() => {
			cardObject.transform.parent = locator_card;
		});
		emphasize_effect.SetCallback(() => {
			GameClient.Instance.NextTick(() => {
				playing = false;
				
				// onFinished is read and cleared before it is called, so a second GathaResult in
				// the same draw finds null and does not fire it again.
				Action action = onFinished;
				onFinished = null;
				
				if (action != null) {
					action();
				}				
			});
		});
	}

	/// <summary>
	/// Unlike InitGatcha, the backface panel and the card appear at once, and the absorb effect
	/// replaces the born effect before the shared deplate stage.
	/// </summary>
	public void InitCompose(CardData card, Action onFinished) {
		Init();

		playing = true;

		CardObject.Destroy(cardObject);

		this.card = card;
		this.onFinished = onFinished;
		gatchaFinished = false;

		panel_backface.gameObject.SetActive(true);
		CreateGatchaCard();

		effect_absorb.Play();
		effect_absorb.SetCallback(() => {
			effect_deplate.Play();
			effect_deplate.SetCallback(() => {
				GathaResult();
			});
		});
	}

	/// <summary>
	/// rate maps y linearly from -0.74..2.94 to 0..1, and the clip height becomes 1270 - 1155 *
	/// rate, so y = 1.1 gives rate 0.5 and height 692.5. Nothing clamps it, so a y outside that
	/// span extrapolates. When the deplate effect is inactive, the height falls back to panel_down.
	/// </summary>
	void CalculateBackfacePanelClip() {
		if (effect_deplate.gameObject.activeInHierarchy) {
			float y = effect_deplate.transform.localPosition.y;
			float rate = (y - effect_down) / (effect_up - effect_down);
			float value = panel_down + (panel_up - panel_down) * rate;

			Vector4 range = panel_backface.clipRange;
			range.w = value;
			panel_backface.clipRange = range;
		} else {
			Vector4 range = panel_backface.clipRange;
			range.w = panel_down;
			panel_backface.clipRange = range;
		}
	}

	void Update() {
		if (playing) {
			CalculateBackfacePanelClip();
		}
	}	
	
	/// <summary>
	/// Enchant stages are absorb, then enchant; no GathaResult runs and onFinished is called
	/// straight from the closure without being cleared.
	/// </summary>
	public void InitEnchant(UserCardInfo userCard, Action onFinished) {
		Init();

		playing = true;

		CardObject.Destroy(cardObject);
		cardObject = CardObject.Create(CardObject.Type.Big, locator_card);
		cardObject.Init(userCard);
		NGUITools.SetLayer(cardObject.gameObject, LayerMask.NameToLayer("Default"));
	
		effect_absorb.Play();
		effect_absorb.SetCallback(() => {
			effect_echant.Play();
			// At the enchant effect's trigger the card is rebuilt from the same userCard object,
			// so it shows whatever values userCard holds at that moment.
			effect_echant.SetTrigger(() => {
				cardObject.Init(userCard);
			});
			effect_echant.SetCallback(() => {
				GameClient.Instance.NextTick(() => {
					playing = false;
					if (onFinished != null) {
						onFinished();
					}
				});
			});
		});
	}

	/// <summary>
	/// Same sequence for a rune; it uses runeObject and leaves cardObject as it was.
	/// </summary>
	public void InitEnchant(UserRuneInfo userRune, Action onFinished) {
		Init();

		playing = true;

		RuneObject.Destroy(runeObject);
		runeObject = RuneObject.Create(RuneObject.Type.Big, locator_card);
		runeObject.Init(userRune);
		NGUITools.SetLayer(runeObject.gameObject, LayerMask.NameToLayer("Default"));
	
		effect_absorb.Play();
		effect_absorb.SetCallback(() => {
			effect_echant.Play();
			effect_echant.SetTrigger(() => {
				runeObject.Init(userRune);
			});
			effect_echant.SetCallback(() => {
				GameClient.Instance.NextTick(() => {
					playing = false;
					if (onFinished != null) {
						onFinished();
					}
				});
			});
		});
	}

	/// <summary>
	/// Forces the result stage; a second call after GathaResult has run does nothing.
	/// </summary>
	public void Skip () {
		if (!gatchaFinished) {
			GathaResult();
		}
	}
}
