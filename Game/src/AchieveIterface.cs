/*
 * Shows the player's achievement list and lets them claim every pending reward at once. OnLoad
 * asks the server for the achievement definitions. OnAckGetAchievement builds one AchieveRecord
 * row per definition, keyed by id, and then asks for the user's progress. OnAckGetUserAchievement
 * matches that progress to the rows by id, marks the finished ones, sets their reward state and
 * updates the done counter. OnClickReceive claims all rewards, and OnAckGetPoint adds the
 * currencies, queues bonus popups and asks for progress again to refresh the rows.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using LitJson;

public class AchieveIterface:UILayer
{
	/// <summary>
	/// Maps achievement id to its row. It is filled from the definitions response and read when
	/// matching user progress. If an id appears twice, the map keeps only the last row, but both
	/// rows stay in the grid.
	/// </summary>
	Dictionary<string, AchieveRecord> m_dicAchievement;
    public GameObject m_objAchievementPrefab;
    public UIGrid m_objListGrids;
    public UILabel m_labelCnt;
    protected override void OnLoad(UISystem.Navigation op)
    {
        // Only sets the loading flag and sends the first request. The loading state is cleared by
        // whichever callback ends the chain.
        op.startLoading = true;
        GameServer.Instance.Request("achievement.php?do=GetAchievement", null, OnAckGetAchievement);
    }
    private void OnAckGetAchievement(GameServer.Response res)
    {
		// If the definitions request fails, no rows exist, so loading is cleared and the layer is
		// closed.
		if (!res.Success) 
		{
			UISystem.Instance.OnLoadOK(gameObject);
			UISystem.Instance.Backward(gameObject);
			return;
		}

		m_dicAchievement = new Dictionary<string, AchieveRecord>();
		for (int i = 0, imax = res.Data["Achievement"].Count; i < imax; i++) 
		{
			Transform pTransform = (Instantiate(m_objAchievementPrefab) as GameObject).transform;
			// Each row is placed under the grid at unit scale and zero position; the grid's
			// Reposition arranges the rows afterwards.
			pTransform.parent = m_objListGrids.transform;
			pTransform.localScale = Vector3.one;
			pTransform.localPosition = Vector3.zero;
			string szAchievementId = res.Data["Achievement"][i]["AchievementId"].ToString();
			pTransform.name = szAchievementId;
			AchieveRecord pAchievement = pTransform.GetComponent<AchieveRecord>();
			m_dicAchievement[szAchievementId] = pAchievement;
			pAchievement.Init(res.Data["Achievement"][i]);
		}
		m_objListGrids.Reposition();

		// Progress is requested only after every row exists, because OnAckGetUserAchievement looks
		// each id up in m_dicAchievement.
		GameServer.Instance.Request("achievement.php?do=GetUserAchievement", null, OnAckGetUserAchievement);
    }

	private void OnAckGetUserAchievement(GameServer.Response res)
	{
		// Runs both at load and after a bulk claim, so loading is cleared before the success
		// check.
		UISystem.Instance.OnLoadOK(gameObject);
		if (!res.Success)
		{
			UISystem.Instance.Backward(gameObject);
			return;
		}

		int iDoneCount = 0;
		for (int i = 0, imax = res.Data["Achievement"].Count; i < imax; i++) 
		{
			JsonData pAchievmentInfo = res.Data["Achievement"][i];
			string szAchievementId = pAchievmentInfo["AchievementId"].ToString();
			// Progress entries with no matching row are logged and skipped, and they are not
			// counted as done.
			if (!m_dicAchievement.ContainsKey(szAchievementId))
			{
				DebugLog.LogError("Cannot Find Achievement: " + szAchievementId);
				continue;
			}
			AchieveRecord pAchievement = m_dicAchievement[szAchievementId];

			// Select returns true when the row's required amount is reached; only those rows count
			// and get a reward state.
			if(pAchievement.Select(pAchievmentInfo["Num"].ToString()))
			{
				iDoneCount++;
				pAchievement.gameObject.name = "0000"+pAchievement.gameObject.name;
				
				// A missing IsReward field is treated as "0", which leaves the claim button
				// showing.
				if(pAchievmentInfo.Contains("IsReward"))
                    pAchievement.IsReward(pAchievmentInfo["IsReward"].ToString());
                else
                    pAchievement.IsReward("0");
			}
		}

		m_objListGrids.Reposition();
		// The denominator is the number of rows in the map. For example, 4 finished of 12 rows
		// gives "4/12".
		m_labelCnt.text=iDoneCount.ToString()+"/"+m_dicAchievement.Count.ToString();
	}

	void OnClickReceive()
	{
		UISystem.Instance.StartLoading(gameObject);
		// Claims all pending achievement rewards in one request.
		GameServer.Instance.Request("achievement.php?do=GetAllReward", null, OnAckGetPoint);
	}
	
	void OnAckGetPoint(GameServer.Response res)
	{
		UISystem.Instance.OnLoadOK(gameObject);
		// On a network error or failure, only the loading state is cleared; no user data changes.
		if (res.NetError || !res.Success)
			return;
		// Each currency is applied only when it is present and positive. For example, Coins "50"
		// adds 50 to the user's coins and queues "Coins_50".
		if (res.Data.Contains("reward")
			&& res.Data["reward"].Contains("Coins")
			&& int.Parse(res.Data["reward"]["Coins"].ToString()) > 0) {
			UserData.Instance.Info.Coins += int.Parse(res.Data["reward"]["Coins"].ToString());
			BonusShow.AddBonus("Coins_" + res.Data["reward"]["Coins"].ToString());
		}
		if (res.Data.Contains("reward")
			&& res.Data["reward"].Contains("Cash")
			&& int.Parse(res.Data["reward"]["Cash"].ToString()) > 0) {
			
			UserData.Instance.Info.Cash += int.Parse(res.Data["reward"]["Cash"].ToString());
			BonusShow.AddBonus("Cash_" + res.Data["reward"]["Cash"].ToString());
		}
		if (res.Data.Contains("reward")
			&& res.Data["reward"].Contains("Ticket")
			&& int.Parse(res.Data["reward"]["Ticket"].ToString()) > 0) {
			
			UserData.Instance.Info.Ticket += int.Parse(res.Data["reward"]["Ticket"].ToString());
			BonusShow.AddBonus("Ticket_" + res.Data["reward"]["Ticket"].ToString());
		}
		
        bool isShare=false;
		string[] cards = new string[3]{string.Empty,string.Empty,string.Empty};
		if (res.Data.Contains("reward")
			&& res.Data["reward"].Contains("Card")
			&& res.Data["reward"]["Card"].Count > 0) {
			
			// Card entries here are read as plain ids. Ids that CardDataBase does not know get no
			// bonus entry.
			for (int i = 0; i < res.Data["reward"]["Card"].Count; i++) {
				var cData=Singleton<CardDataBase>.Instance.GetCardForID(res.Data["reward"]["Card"][i].ToString());
				if(cData!=null){
					if(cData.Star>=Common.Elite_Star_For_Share){
                        isShare=true;
						cards[0]=cData.Star.ToString();
						cards[1]=cData.CardName;
						cards[2]=UserData.Instance.Info.InviteCode;
					}
					
					BonusShow.AddBonus("Card_" + res.Data["reward"]["Card"][i].ToString());
				}
			}
		}
		if (res.Data.Contains("reward")
			&& res.Data["reward"].Contains("Rune")
			&& res.Data["reward"]["Rune"].Count > 0) {
			
			for (int i = 0; i < res.Data["reward"]["Rune"].Count; i++) {
				BonusShow.AddBonus("Rune_" + res.Data["reward"]["Rune"][i].ToString());
			}
		}
		if (res.Data.Contains("reward")
			&& res.Data["reward"].Contains("CardChips")
			&& res.Data["reward"]["CardChips"].Count > 0) {
			
			for (int i = 0; i < res.Data["reward"]["CardChips"].Count; i++) {
				// Each chip entry becomes one bonus string joining chip id and count, such as
				// "CardChip_<ChipId>_<Num>".
				BonusShow.AddBonus("CardChip_" + res.Data["reward"]["CardChips"][i]["ChipId"].ToString()+"_"+res.Data["reward"]["CardChips"][i]["Num"].ToString());
			}
		}
		// The popup opens only when at least one bonus was queued.
		if (BonusShow.GetCount () == 0) {
		} else {
			BonusShow.Show (delegate(int t) {
			});
		}

		// Progress is fetched again so that the rows and the counter reflect the claimed rewards.
		GameServer.Instance.Request("achievement.php?do=GetUserAchievement", null, OnAckGetUserAchievement);
	}
	
	void OnClickBack()
	{
		UISystem.Instance.Backward(gameObject);
	}
}
