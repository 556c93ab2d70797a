/*
 * Drives the arena opponent-selection screen: on load or refresh it requests the opponent list
 * from the game server, rebuilds up to three GetOpponentItem rows under a grid, and fills in the
 * player's war zone, next-zone reward, rank, score and fight counters. Rows report clicks upward
 * through OnClickThieve, which stores the chosen opponent ID in m_strSelect and broadcasts it back
 * down so each row toggles its highlight. OnClickFight opens the battle window with that ID, and
 * OnBattleResult applies coins, experience and awarded cards to the shared UserData. Buying extra
 * battles goes through a confirmation box, a server request and NetRFreshSkill, which updates the
 * price and the fight count.
 */
using System;
using UnityEngine;
using LitJson;

public class GetOpponent : UILayer
{

	public GameObject m_objThieveElement;
	public UIGrid m_gridParent;

	public UILabel m_labelCurRank;
	public UILabel m_labelCurPoint;
	public UILabel m_labelNextPoint;
	public GameObject m_objNext;
	public UITexture m_uitexCardTex;
	public UISprite m_uiHeaderSprite;
	public UILabel m_Value;
	public StarNumManager m_StarNumManager;
	public UITexture m_texBK;

	/// <summary>
	/// Price of the next extra-battle purchase. It is shown in the confirmation box, subtracted
	/// from the player's cash when a purchase succeeds, and then replaced by the server's NextCash.
	/// </summary>
	private int m_nBuyBattlesCash = 0;
	/// <summary>
	/// Fight count shown in m_SLabelLostNum; at 5 or more the recovery countdown's parent is
	/// hidden.
	/// </summary>
	private int m_nFightCount = 0;

	/// <summary>
	/// Current war zone, refreshed from each server reply. It is passed to the ranking window and
	/// used to build zone sprite names and string IDs such as "jjc3" and "warzone_3".
	/// </summary>
	private int m_WarZone = 1;

	private int m_nWinNum = 0;

	public StringIDLabel m_SLabelLostNum;
	public StringIDLabel m_SLabelWinNum;
	public StringIDLabel m_warzonename1;
	public StringIDLabel m_warzonename2;
	public UISprite m_warUp;
	public UISprite m_warPicZone;

	public TimeCountdown m_CDTime;

	/// <summary>
	/// Reward list for the next war zone, kept from the last reply so that OnClickCard can show
	/// details of a card reward.
	/// </summary>
	private JsonData m_JsNextAward;

	/// <summary>
	/// Seeds the counters and the two formatted labels before the server reply arrives;
	/// NetRGetOpponent later overwrites all of them. The lost-number label is formatted with the
	/// fight count, not with a loss count.
	/// </summary>
	public void Init( int cash , int winNum , int fightCount)
	{
		m_nBuyBattlesCash = cash;
		m_nWinNum = winNum;
		m_nFightCount = fightCount;
		string[] stringValue = new string[1];
		stringValue[0] = m_nWinNum.ToString();
		m_SLabelWinNum.Format(stringValue);
		stringValue[0] = m_nFightCount.ToString();
		m_SLabelLostNum.Format(stringValue);
	}

	/// <summary>
	/// Marks the navigation as loading; NetRGetOpponent ends the loading state with OnLoadOK when
	/// the reply arrives.
	/// </summary>
	protected override void OnLoad (UISystem.Navigation op)
	{
		op.startLoading = true;
		WWWForm _form = new WWWForm();
		GameServer.Instance.Request("arenaking.php?do=GetOpponent", _form, NetRGetOpponent);
	}

	/// <summary>
	/// Sends the same request as OnLoad, but starts the loading indicator directly on this layer.
	/// </summary>
	protected override void OnRefresh (UISystem.Navigation op)
	{
		WWWForm _form = new WWWForm();
		GameServer.Instance.Request("arenaking.php?do=GetOpponent", _form, NetRGetOpponent);
		UISystem.Instance.StartLoading(gameObject);

	}

	/// <summary>
	/// Handles the GetOpponent reply. Loading is cleared first so that it ends on both success and
	/// failure, and a failed request closes this layer.
	/// </summary>
	private void NetRGetOpponent(GameServer.Response ret)
	{
		UISystem.Instance.OnLoadOK(this.gameObject);

		if (ret.Success == true)
		{
			// Clears the previous choice so that OnClickFight does nothing until a row from the
			// new list is picked.
			m_strSelect = null;

			// Destroy only takes effect at the end of the frame, so the children are also detached
			// right away. This leaves the grid empty before the new rows are added and Reposition
			// runs.
			for (int nIndex = 0; nIndex < m_gridParent.transform.childCount; ++nIndex)
			{
				Destroy(m_gridParent.transform.GetChild(nIndex).gameObject);
			}
			m_gridParent.transform.DetachChildren();

			// Parse the Result
			for (int i = 1; i <= ret.Data["Opponents"].Count; ++i)
			{
				// Opponents is read by the string keys "1", "2" and "3", so at most three rows are
				// built; with four entries the loop stops at i = 4.
				if (i > 3)
				{
					break;
				}

				// Each row is a copy of the template, reparented into the grid with unit scale and
				// named "_1", "_2", and so on by its key, before its item script reads the
				// opponent's data.
				GameObject objThieveElement = GameObject.Instantiate(m_objThieveElement) as GameObject;

				objThieveElement.transform.parent = m_gridParent.transform;
				objThieveElement.transform.localPosition = new Vector3(0f, 0f, -1f);
				objThieveElement.transform.localScale = new Vector3(1f, 1f, 1f);
				objThieveElement.name = "_" + i.ToString();

				GetOpponentItem objScript = objThieveElement.GetComponent<GetOpponentItem>();
				objScript.Init(ret.Data["Opponents"][i.ToString()]);
			}

			m_gridParent.Reposition();
			// WarZone and RecoverCD are parsed with int.Parse, so a non-numeric value throws here.
			m_WarZone =	int.Parse(ret.Data["UserFightInfo"]["WarZone"].ToString());
			m_warzonename1.stringID = "warzone_" + m_WarZone.ToString();
			m_CDTime.setTime(int.Parse(ret.Data["UserFightInfo"]["RecoverCD"].ToString()));
			// The arrow shows "top" when the next zone is higher and "down" when it is lower, and
			// it is hidden when the two are equal or NextWarZone is absent. For example, zone 3
			// with NextWarZone 4 shows "top".
			if(ret.Data["UserFightInfo"].Contains("NextWarZone"))
			{
				int NextWarZone = int.Parse(ret.Data["UserFightInfo"]["NextWarZone"].ToString());

				if(NextWarZone > m_WarZone)
				{
					m_warUp.spriteName = "top";
				}
				else if(NextWarZone < m_WarZone)
				{
					m_warUp.spriteName = "down";
				}
				else
				{
					m_warUp.gameObject.SetActive(false);
				}
			}
			else
			{
				m_warUp.gameObject.SetActive(false);
			}

			// The count label starts hidden and is shown only by the coin, diamond, piece and prop
			// reward branches.
			m_Value.gameObject.SetActive(false);
			// A next-zone preview exists only up to zone 6. At zone 5 the label shows "warzone_6";
			// at zone 6 the next-zone label is blanked and m_objNext keeps its previous state.
			if(m_WarZone +1 <= 6)
			{
				m_warzonename2.stringID = "warzone_" + (m_WarZone + 1).ToString();
				m_JsNextAward = ret.Data["UserFightInfo"]["NextZoneReward"];
				m_objNext.SetActive(true);
				// Only the first entry of NextZoneReward is shown. Types 1, 2 and 3 show a fixed
				// sprite with an "X" count taken from AwardValue. Types 4 and 6 show a card head
				// with its star count, and type 6 also shows m_texBK. Type 10 shows a prop icon
				// with its AwardNum count, and any other type hides the reward panel.
				if(ret.Data["UserFightInfo"]["NextZoneReward"][0]["AwardType"].ToString() == "1")
				{
					m_uiHeaderSprite.spriteName = "icon_coin_1";
					m_Value.text = "X" + ret.Data["UserFightInfo"]["NextZoneReward"][0]["AwardValue"].ToString();
					m_Value.gameObject.SetActive(true);
					m_uiHeaderSprite.gameObject.SetActive(true);
					m_StarNumManager.gameObject.SetActive(false);
					m_uitexCardTex.gameObject.SetActive(false);
					m_texBK.gameObject.SetActive(false);
				}
				else if(ret.Data["UserFightInfo"]["NextZoneReward"][0]["AwardType"].ToString() == "2")
				{
					m_uiHeaderSprite.spriteName = "icon_dimond_2";
					m_Value.text = "X" + ret.Data["UserFightInfo"]["NextZoneReward"][0]["AwardValue"].ToString();
					m_Value.gameObject.SetActive(true);
					m_uiHeaderSprite.gameObject.SetActive(true);
					m_StarNumManager.gameObject.SetActive(false);
					m_uitexCardTex.gameObject.SetActive(false);
					m_texBK.gameObject.SetActive(false);
				}
				else if(ret.Data["UserFightInfo"]["NextZoneReward"][0]["AwardType"].ToString() == "3")
				{
					m_uiHeaderSprite.spriteName = "icon_piece_1";
					m_Value.text = "X" + ret.Data["UserFightInfo"]["NextZoneReward"][0]["AwardValue"].ToString();
					m_Value.gameObject.SetActive(true);
					m_uiHeaderSprite.gameObject.SetActive(true);
					m_StarNumManager.gameObject.SetActive(false);
					m_uitexCardTex.gameObject.SetActive(false);
					m_texBK.gameObject.SetActive(false);
				}
				else if(ret.Data["UserFightInfo"]["NextZoneReward"][0]["AwardType"].ToString() == "4")
				{
					CardData data = Singleton<CardDataBase>.Instance.GetCardForID(ret.Data["UserFightInfo"]["NextZoneReward"][0]["AwardValue"].ToString());

					// An unknown card ID returns from the whole handler, so the rank, score, win,
					// fight count and purchase price below are left unchanged.
					if (data == null)
					{
						return;
					}
					// The texture arrives later through the callback, while the panel is switched
					// to texture mode immediately.
					ResourceSystem.LoadAsync(Common.GetCardHeadPath(data.CardId), (UnityEngine.Object asset) =>
					{
						m_uitexCardTex.mainTexture = asset as Texture;
					});
					
					m_uitexCardTex.gameObject.SetActive(true);
					m_uiHeaderSprite.gameObject.SetActive(false);
					m_Value.gameObject.SetActive(false);

					m_StarNumManager.setStarNum(data.Star);
					m_StarNumManager.gameObject.SetActive(true);
					m_texBK.gameObject.SetActive(false);
					
				}
				else if(ret.Data["UserFightInfo"]["NextZoneReward"][0]["AwardType"].ToString() == "6")
				{
					CardData data = Singleton<CardDataBase>.Instance.GetCardForID(ret.Data["UserFightInfo"]["NextZoneReward"][0]["AwardValue"].ToString());
					
					if (data == null)
					{
						return;
					}
					ResourceSystem.LoadAsync(Common.GetCardHeadPath(data.CardId), (UnityEngine.Object asset) =>
					                         {
						m_uitexCardTex.mainTexture = asset as Texture;
					});
					
					m_uitexCardTex.gameObject.SetActive(true);
					m_uiHeaderSprite.gameObject.SetActive(false);
					m_Value.gameObject.SetActive(false);
					
					m_StarNumManager.setStarNum(data.Star);
					m_StarNumManager.gameObject.SetActive(true);
					m_texBK.gameObject.SetActive(true);
				}
				else if(ret.Data["UserFightInfo"]["NextZoneReward"][0]["AwardType"].ToString() == "10")
				{
					PropData data =  Singleton<PropDataBase>.Instance.GetPropDataForID(ret.Data["UserFightInfo"]["NextZoneReward"][0]["AwardValue"].ToString());
					
					// The prop icon path is "Imgs/props/ICON" followed by the prop ID; for this
					// type AwardValue holds the prop ID and AwardNum holds the count.
					ResourceSystem.LoadAsync("Imgs/props/ICON" + data.PropId, (UnityEngine.Object asset) =>
					                         {
						m_uitexCardTex.mainTexture = asset as Texture;
					});
					
					m_uitexCardTex.gameObject.SetActive(true);
					m_uiHeaderSprite.gameObject.SetActive(false);
					m_Value.text = "X" + ret.Data["UserFightInfo"]["NextZoneReward"][0]["AwardNum"].ToString();
					m_Value.gameObject.SetActive(true);
					m_StarNumManager.gameObject.SetActive(false);
					m_texBK.gameObject.SetActive(false);
				}
				else
				{
					m_objNext.SetActive(false);
				}
			}
			else
			{
				m_warzonename2.stringID = string.Empty;
			}
			m_warPicZone.spriteName = "jjc" + m_WarZone.ToString();
			m_labelCurRank.text = ret.Data["UserFightInfo"]["Rank"].ToString();
			m_labelCurPoint.text = ret.Data["UserFightInfo"]["Score"].ToString();
			string[] stringValue = new string[1];
			stringValue[0] = ret.Data["UserFightInfo"]["Win"].ToString();
			m_SLabelWinNum.Format(stringValue);
			stringValue[0] = ret.Data["UserFightInfo"]["FightCount"].ToString();
			// The fight count is kept as an int for the timer check and for the increment in
			// NetRFreshSkill.
			m_nFightCount = int.Parse( stringValue[0]);
			m_SLabelLostNum.Format(stringValue);
			m_nBuyBattlesCash = int.Parse(ret.Data["UserFightInfo"]["BuyBattlesCash"].ToString());

			// With 5 or more fights held, the recovery countdown is hidden; for example,
			// FightCount 4 shows it and 5 hides it.
			if(m_nFightCount >= 5)
			{
				m_CDTime.transform.parent.gameObject.SetActive(false);
			}
			else
			{
				m_CDTime.transform.parent.gameObject.SetActive(true);
			}
		}
		else
		{
			UISystem.Instance.Backward(gameObject);
		}
	}


	/// <summary>
	/// Opens details only for card rewards: type 4 opens as a base card and type 6 as a user card
	/// marked as a fragment. Other types and an unknown card do nothing. The method relies on
	/// m_JsNextAward having been set by a successful reply.
	/// </summary>
	private void OnClickCard()
	{
		if(m_JsNextAward.IsArray && m_JsNextAward.Count > 0 
		   && m_JsNextAward[0]["AwardType"].ToString() == "4")
		{
			CardData data = Singleton<CardDataBase>.Instance.GetCardForID(m_JsNextAward[0]["AwardValue"].ToString());
			
			if (data == null)
			{
				return;
			}
			TiptopCardRuneDetails.ShowBaseCard(data.CardId,null);

		}
		else if(m_JsNextAward.IsArray && m_JsNextAward.Count > 0 
		        && m_JsNextAward[0]["AwardType"].ToString() == "6")
		{
			CardData data = Singleton<CardDataBase>.Instance.GetCardForID(m_JsNextAward[0]["AwardValue"].ToString());
			if (data == null)
			{
				return;
			}
			TiptopCardRuneDetails.ShowUserCard (data.CardId, TiptopCardRuneDetails.ButtonType.None, TiptopCardRuneDetails.ButtonType.None, null).isFragment = true;
		}
	}

	/// <summary>
	/// Needs a selected opponent; the loading indicator started here is cleared in OnBattleResult.
	/// </summary>
	private void OnClickFight()
	{
		if (!string.IsNullOrEmpty(m_strSelect))
		{
			UISystem.Instance.StartLoading(this.gameObject);
			
			//进入战斗场景
			UISystem.Instance.CreateWindow( "GUI/Battle/BattleGround", (UILayer layer) =>
			{
				BattleGroundBase battleground = layer.GetComponent<BattleGroundBase>(); 
				
				battleground.StartArenakingBattle(m_strSelect, new BattleGroundBase.BattleCallback(OnBattleResult));
				
			});
		}
	}

	/// <summary>
	/// Applies the battle outcome to UserData. Coins are added, experience values are replaced, and
	/// a level change triggers a full user-info request. NextExp falls back to 0 when it does not
	/// parse.
	/// </summary>
	void OnBattleResult(bool bWin, JsonData result)
	{
		UISystem.Instance.OnLoadOK(this.gameObject);

		if(result == null)
			return;
		if (result.Contains("Award") && result ["Award"].Contains ("Coins")) 
		{
			UserData.Instance.Info.Coins += int.Parse( result ["Award"] ["Coins"].ToString ());
		}
		if (result.Contains("User")) 
		{
			UserData.Instance.Info.Exp = int.Parse( result["User"]["Exp"].ToString());
			UserData.Instance.Info.PrevExp = int.Parse( result["User"]["PrevExp"].ToString());
			int nextExp = 0;
			int.TryParse( result["User"]["NextExp"].ToString(), out nextExp);
			UserData.Instance.Info.NextExp = nextExp;
			if(UserData.Instance.Info.Level != int.Parse( result["User"]["Level"].ToString()))
				UserData.Instance.RequestUserInfo();
		}
		// Bonuses are queued only on a win and only for IDs found in CardDataBase, as "Card_<id>"
		// for cards and "CardChip_<id>_<num>" for chips; for example, chip 1001 with Num 3 gives
		// "CardChip_1001_3". When anything was queued, closing the bonus display also closes this
		// layer; otherwise the layer stays open.
		if(bWin == true && result.Contains("AwardCards"))
		{
			bool bHasBonus = false;
			for(int i = 0; i < result["AwardCards"].Count; ++i)
			{
				CardData tempData = Singleton<CardDataBase>.Instance.GetCardForID(result["AwardCards"][i].ToString());
				if(tempData != null)
				{
					bHasBonus = true;
					string bonusReq = "Card_" + result["AwardCards"][i].ToString();
					BonusShow.AddBonus(bonusReq);
				}
			}
			
			if(result.Contains("AwardChips"))
			{
				for(int i = 0; i < result["AwardChips"].Count; ++i)
				{
					CardData tempData = Singleton<CardDataBase>.Instance.GetCardForID(result["AwardChips"][i]["ChipId"].ToString());
					if(tempData != null)
					{
						bHasBonus = true;
						
						string bonusReq = "CardChip_" + result["AwardChips"][i]["ChipId"].ToString() + "_" + result["AwardChips"][i]["Num"].ToString();
						BonusShow.AddBonus(bonusReq);
					}
				}
			}
			
			if(bHasBonus)
			{
				BonusShow.Show(res =>
				               {
					UISystem.Instance.Backward(gameObject);}
				);
			}
		}
	}

	private void OnReturn()
	{
		UISystem.Instance.Backward(this.gameObject);
	}

	private void OnClickBattleList()
	{
		UISystem.Instance.CreateWindow("GUI/Arenaking/ArenakingFightRecord",
		               (UILayer layer) =>
		               {

		});
	}

	private string m_strSelect;
	/// <summary>
	/// Receives row clicks sent upward by GetOpponentItem.OnClickRecord. Clicking the row that is
	/// already selected is ignored; otherwise the new ID is stored and broadcast to every child, so
	/// each row highlights itself or clears its highlight. RequireReceiver makes Unity log an error
	/// if nothing handles the message.
	/// </summary>
	void OnClickThieve( string id )
	{
		if (id.Equals(m_strSelect) == true)
		{
			return;
		}
		m_strSelect = id;
	
		
		BroadcastMessage("OnCancelSelect", m_strSelect, SendMessageOptions.RequireReceiver);
	}

	private void OnClickRank()
	{
		UISystem.Instance.CreateWindow("GUI/Arenaking/ArenakingRank",
		               (UILayer layer) =>
		               {
			ArenakingRank temp = layer.GetComponent<ArenakingRank>();
			temp.Init(m_WarZone, true);
		});
	}

	/// <summary>
	/// Shows the price in the confirmation text; only a result of 1 sends the purchase request.
	/// </summary>
	private void OnBuyBattlesCash()
	{
		UISystem.Instance.CreateMessageBox("GUI/CommonWindows/Agree_Cancel_MsgBox",
		                                   
		               (UIMessageBox layer) =>
		               {
			Agree_Cancel_MsgBox agree = layer.GetComponent<Agree_Cancel_MsgBox>();
			
			agree.Init("buyPvpBattlesTips$0");
			string[] temp = new string[1];
			temp[0] = m_nBuyBattlesCash.ToString();
			agree.Format(temp);
			agree.SetCallback(ret => { if (ret == 1) NetSBuyBattles(); });
		});
	}

	private void NetSBuyBattles()
	{
		UISystem.Instance.StartLoading(this.gameObject);
		
		WWWForm _form = new WWWForm();
		GameServer.Instance.Request("arenaking.php?do=BuyBattles", _form , NetRFreshSkill);
	}

	/// <summary>
	/// Handles the BuyBattles reply. The old price is deducted from local cash before NextCash
	/// replaces it, and the fight count grows by one; for example, 4 becomes 5 and the countdown is
	/// hidden. On failure nothing changes.
	/// </summary>
	private void NetRFreshSkill(GameServer.Response ret)
	{
		UISystem.Instance.OnLoadOK(gameObject);
		if(ret.Success == true)
		{
			UserData.Instance.Info.Cash -= m_nBuyBattlesCash;
			m_nBuyBattlesCash = int.Parse(ret.Data["NextCash"].ToString());
			string[] stringValue = new string[1];
			++m_nFightCount ;
			stringValue[0] = m_nFightCount.ToString();
			m_SLabelLostNum.Format(stringValue);

			if(m_nFightCount >= 5)
			{
				m_CDTime.transform.parent.gameObject.SetActive(false);
			}
			else
			{
				m_CDTime.transform.parent.gameObject.SetActive(true);
			}
		}


	}

	private void OnClickRevengeList()
	{
		UISystem.Instance.CreateWindow("GUI/Arenaking/ArenakingRevengeList",
		               (UILayer layer) =>
		               {
		});
	}
}
