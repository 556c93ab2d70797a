/*
 * Drives the first-purchase reward entry: an idle treasure-box animation loop and a popup panel
 * filled from the server's welfare list. Init records the small award slots' positions, hooks the
 * box tween's finish to BoxCoverOpen, schedules the first shake and fetches welfare data silently.
 * That fetch also decides whether this object shows at all and which button appears. The box
 * cycles BoxShake, BoxCoverOpen, OnBoxAnimFinished and back to BoxShake through
 * GameClient.NextTick delays, and m_bBoxShaking gates star twinkles in Update. Receiving posts to
 * the server, queues the bonuses, and after they are shown closes the panel and hides this object.
 */
using UnityEngine;
using System;
using LitJson;

public class FirstPayController : MonoBehaviour
{
	/// <summary>
	/// Welfare entry id matched against each PayWelfare item's Id, and sent as the id field when
	/// receiving.
	/// </summary>
	const string FirstPayID = "1001";
	[SerializeField] float m_bBoxCoverMoveTime = 0.6f;
	[SerializeField] Vector3 m_vecBoxCoverClose = new Vector3(0, 0, -18);
	[SerializeField] float m_fStarShiningDeley = 2;
	public TweenRotation m_tweenBox;
	public GameObject m_objBoxCover;
	public GameObject m_objLight;
	public StarPlayer[] m_stars;

	public GameObject m_objFirstPayPanel;
	public GameObject m_objMask, m_objContent, m_objBtnRecharge, m_objBtnRecieve;
	public WelfareAward m_bigAward;
	public WelfareAward[] m_smallAwards;

	/// <summary>
	/// Set in Init; every request path uses its gameObject as the owner of the loading indicator,
	/// so Init must run first.
	/// </summary>
	MainInterface m_mainInterface;
	bool m_bInLoading, m_bBoxShaking;
	float m_fCounter = 0;
	/// <summary>
	/// Authored local positions of m_smallAwards, captured once in Init so re-centering always
	/// starts from the original layout and not from a previously shifted one.
	/// </summary>
	Vector3[] m_vecPosRecords;

	public void Init(MainInterface main)
	{
		m_mainInterface = main;

		// The panel starts hidden with a transparent mask and zero-scale content, which is the
		// state the open tweens in OnClickBtnFirstPay animate from.
		m_objMask.GetComponent<UIWidget>().alpha = 0;
		m_objContent.transform.localScale = Vector3.zero;
		m_objFirstPayPanel.SetActive(false);

		int count = m_smallAwards.Length;
		m_vecPosRecords = new Vector3[count];
		while(--count > -1) {
			m_vecPosRecords[count] = m_smallAwards[count].transform.localPosition;
		}

		m_tweenBox.onFinished = BoxCoverOpen;
		// The first shake starts after a random delay of 0 to 3 seconds.
		GameClient.Instance.NextTick(BoxShake, UnityEngine.Random.Range(0.0f, 3.0f));

		RequestWelfareData(false, null);
	}

	void BoxShake()
	{
		// Delayed callbacks can fire after this component is destroyed; Unity's overloaded bool
		// check makes !this true then, so the callback stops.
		if (!this)
			return;

		m_tweenBox.Reset();
		// The assignment sets m_bBoxShaking to true and passes true to Play, which pauses star
		// twinkles in Update until BoxCoverOpen clears it.
		m_tweenBox.Play(m_bBoxShaking = true);
	}
	void BoxCoverOpen(UITweener t)
	{
		m_bBoxShaking = false;

		var tw1 = TweenRotation.Begin(m_objBoxCover, m_bBoxCoverMoveTime, Quaternion.identity);
		tw1.delay = 0.1f;
		tw1.method = UITweener.Method.EaseInOut;

		var tw2 = TweenAlpha.Begin(m_objLight, m_bBoxCoverMoveTime, 1);
		tw2.delay = 0.1f;
		tw2.method = UITweener.Method.EaseInOut;
		// Once the light has faded in, the same tween is reused as an endless 0.6-second ping-pong
		// between alpha 1 and 0.6, and the star timer restarts with a 0 to 2 second first delay;
		// clearing onFinished keeps this setup from running again.
		tw2.onFinished = tw => {
			m_fCounter = 0;
			m_fStarShiningDeley = UnityEngine.Random.Range(0, 2.0f);

			var twa = tw as TweenAlpha;
			twa.from = 1;
			twa.to = 0.6f;
			twa.duration = 0.6f;
			twa.Reset();

			twa.onFinished = null;
			twa.style = UITweener.Style.PingPong;
			twa.method = UITweener.Method.Linear;
			twa.Play(true);
		};

		// The cover stays open for 3 to 6 seconds before OnBoxAnimFinished closes it.
		GameClient.Instance.NextTick(OnBoxAnimFinished, UnityEngine.Random.Range(3.0f, 6.0f));
	}
	void OnBoxAnimFinished()
	{
		if (!this)
			return;

		var tw = TweenRotation.Begin(m_objBoxCover, m_bBoxCoverMoveTime, Quaternion.Euler(m_vecBoxCoverClose));
		tw.method = UITweener.Method.EaseInOut;
		TweenAlpha.Begin(m_objLight, m_bBoxCoverMoveTime, 0).method = UITweener.Method.EaseInOut;

		// With the default move time of 0.6, the next shake waits between 1.8 and 2.6 seconds,
		// leaving time for the close tween to finish.
		GameClient.Instance.NextTick(BoxShake, UnityEngine.Random.Range(m_bBoxCoverMoveTime * 3, 2.6f));
	}

	void Update()
	{
		if (m_bBoxShaking)
			return;

		m_fCounter += Time.deltaTime;
		// Every 0.3 to 2.5 seconds one random star plays, so m_stars must hold at least one star.
		if (m_fCounter > m_fStarShiningDeley) {
			m_fCounter = 0;
			m_fStarShiningDeley = UnityEngine.Random.Range(0.3f, 2.5f);

			m_stars[UnityEngine.Random.Range(0, m_stars.Length)].Play();
		}
	}

	void OnClickBtnFirstPay()
	{
		// Taps are ignored while a welfare request is in flight; the panel opens only after fresh
		// data arrives.
		if (m_bInLoading)
			return;

		RequestWelfareData(true, () => {
			if (!this)
				return;

			m_objFirstPayPanel.SetActive(true);
			TweenAlpha.Begin(m_objMask, 0.2f, 1);
			TweenScale.Begin(m_objContent, 0.2f, Vector3.one);
		});
	}
	void RequestWelfareData(bool showLoading, Action callback)
	{
		// Set before the request and cleared in the response before the success check, so a failed
		// request does not block later taps.
		m_bInLoading = true;
		if (showLoading) {
			UISystem.Instance.StartLoading(m_mainInterface.gameObject);
		}
		GameServer.Instance.Request("shop.php?do=GetWelfare", null, res => {
			if (!this)
				return;

			m_bInLoading = false;
			if (showLoading) {
				UISystem.Instance.OnLoadOK(m_mainInterface.gameObject);
			}

			if (!res.Success) {
				return;
			}

			JsonData awardData = null;
			int length = 0;

			if (res.Data.Contains("PayWelfare")) {
				awardData = res.Data["PayWelfare"];
				length = awardData.Count;
				for (int i = 0; i < length; i++) {
					// Get status "2" hides the whole entry, "1" shows only the receive button and
					// "0" only the recharge button; any other value hides both buttons but keeps
					// the entry visible.
					if (awardData[i]["Id"].ToString() == FirstPayID) {
						string getStatus = awardData[i]["Get"].ToString();
						gameObject.SetActive(getStatus != "2");
						m_objBtnRecieve.SetActive(getStatus == "1");
						m_objBtnRecharge.SetActive(getStatus == "0");

						// After a match, awardData becomes that entry's Award list, or null when
						// it has none, which ends processing.
						awardData = awardData[i].Contains("Award") ? awardData[i]["Award"] : null;
						break;
					}
				}
			}

			if (awardData == null) {
				return;
			}

			length = awardData.Count;
			if (length < 1) {
				return;
			}

			// The first award fills the big slot; awards 1 onward fill the small slots in order,
			// and unused slots are hidden.
			m_bigAward.Init(awardData[0]);

			int sMax = m_smallAwards.Length;
			for (int i = 0; i < sMax; i++) {
				if (i + 1 < length) {
					m_smallAwards[i].gameObject.SetActive(true);
					m_smallAwards[i].Init(awardData[i + 1]);
				} else {
					m_smallAwards[i].gameObject.SetActive(false);
				}
			}

			// When the awards fit, each shown slot is placed at the mean of diff+1 consecutive
			// recorded positions, which centers the group. Example: 4 slots and 3 awards give
			// activeSize 2 and diff 2, so slot 0 averages records 0 to 2 and slot 1 averages
			// records 1 to 3. With equal counts diff is 0 and each slot keeps its own record.
			int activeSize = length - 1;
			if (activeSize <= sMax) {
				int diff = sMax - activeSize;
				for (int i = 0; i < activeSize; i++) {

					Vector3 pos = Vector3.zero;
					for (int j = i, count = j + diff + 1; j < count; j++) {
						pos += m_vecPosRecords[j];
					}
					m_smallAwards[i].transform.localPosition = pos / (diff + 1);
				}
			}

			// The callback runs only when an award list was parsed; every early return skips it,
			// so the panel stays closed.
			if(callback != null) {
				callback();
			}
		});
	}
	void OnClickCloseFirstPay()
	{
		CloseFirstPay(null);
	}
	void CloseFirstPay(Action callback)
	{
		TweenAlpha.Begin(m_objMask, 0.2f, 0);
		// The panel is deactivated and the callback run only after the 0.2-second scale-down
		// finishes.
		TweenScale.Begin(m_objContent, 0.2f, Vector3.zero).onFinished = t => {
			if (!this)
				return;

			m_objFirstPayPanel.SetActive(false);
			if (callback != null) {
				callback();
			}
		};
	}
	void OnClickBtnRecharge()
	{
        // Recharge requires a bound ID card or phone; otherwise the binding choice box opens
        // instead.
        if (UserPassportData.isIDCardBound || UserPassportData.isPhoneBound)
        {
            UISystem.Instance.CreateWindow("GUI/Store/Recharge");
        }
        else
        {
            UISystem.Instance.CreateMessageBox("GUI/Store/ChooseBindingTypeMessagebox", box =>
            {
            });
        }
	}
	void OnClickBtnRecieve()
	{
		var form = new WWWForm();
		form.AddField("type", "1");
		form.AddField("id", FirstPayID);

		UISystem.Instance.StartLoading(m_mainInterface.gameObject);
		// OnAckReceive clears the loading indicator started here.
		GameServer.Instance.Request("shop.php?do=RecieveAward", form, OnAckReceive);
	}

	void OnAckReceive(GameServer.Response res)
	{
		UISystem.Instance.OnLoadOK(m_mainInterface.gameObject);

		if(!res.Success || res.Data == null) {
			return;
		}

		// The response carries either an Award list, where each element is queued, or a single
		// award in Data itself.
		if(res.Data.Contains("Award")) {
			for(int i = 0, count = res.Data["Award"].Count; i < count; i++) {
				AddBonus(res.Data["Award"][i]);
			}
		} else {
			AddBonus(res.Data);
		}

		// After the bonus display closes, user info is refreshed, the panel is closed, and then
		// this entry is hidden.
		BonusShow.Show(ret => {
			UserData.Instance.RequestUserInfo();
			CloseFirstPay(() => {
				gameObject.SetActive(false);
			});
		});
	}

	void AddBonus(JsonData data)
	{
		string awardType = data.Contains("AwardType") ? data["AwardType"].ToString() : null;
		// Type codes 1 to 5 map to bonus names, and a missing or unknown type skips the award.
		// Example: AwardType "4" with AwardValue "500" queues "Coins_500".
		awardType = (awardType == "1") ? "Card" : (awardType == "2") ? "Rune" : (awardType == "3") ? "Ticket" : (awardType == "4") ? "Coins" : (awardType == "5") ? "Cash" : null;
		if (awardType == null) {
			return;
		}

		awardType += "_" + data["AwardValue"].ToString();
		BonusShow.AddBonus(awardType);
	}
}
