/*
 * Lists revenge battles. On load it requests RevengeList and hands the result to a DynamisObj,
 * which builds one row per entry through AddObjCallBack. A row sends "NetSRevenge" upward with an
 * opponent id, which opens the battle ground and starts a revenge fight. OnBattleResult then
 * applies coin, experience and card rewards to UserData and reloads the list. The loading state
 * begins in OnLoad and ends with OnLoadOK on success or with a failed-load backward navigation.
 */
using UnityEngine;
using LitJson;

public class ArenakingRevengeList : UILayer {
	public DynamisObj m_DynamisObj;
	
	protected override void OnLoad(UISystem.Navigation op)
	{
		// The window stays in its loading state until the list request answers; the row callback
		// is set first because m_DynamisObj.Init creates rows through it.
		op.startLoading = true;
		m_DynamisObj.m_CreateObjCallback = new DynamisObj.CreateObjCallback(AddObjCallBack);
		NetSRevengeList ();
	}
	
	private void NetSRevengeList () {
		
		// Old rows are cleared before the request, so a reload after a battle does not mix old and
		// new entries.
		m_DynamisObj.Clear();
		WWWForm form = new WWWForm();
		GameServer.Instance.Request("arenaking.php?do=RevengeList", form, delegate(GameServer.Response ret){
			if (ret.Success) {
				UISystem.Instance.OnLoadOK(this.gameObject);
				m_DynamisObj.Init(ret.Data);
			} else {
				UISystem.Instance.OnWindowLoadFailedAndBackward(this);
			}
		});
	}
	
	private void AddObjCallBack(GameObject obj, JsonData data)
	{		
		ArenakingRevengeListItem script = obj.GetComponent<ArenakingRevengeListItem>();
		script.Init(data);
	}
	
	private void OnClickBack()
	{
		UISystem.Instance.Backward(this.gameObject);
		
	}

	/// <summary>
	/// Reached by SendMessage from a row; an empty id does nothing.
	/// </summary>
	private void NetSRevenge(string id)
	{
		if (!string.IsNullOrEmpty (id)) {
				UISystem.Instance.StartLoading(this.gameObject);
				UISystem.Instance.CreateWindow("GUI/Battle/BattleGround", delegate(UILayer layer){
					BattleGroundBase battleGround = layer.GetComponent<BattleGroundBase>();
					battleGround.StartFightRevengeBattle(id, new BattleGroundBase.BattleCallback(OnBattleResult));
				}, default(Color));
		}
	}

	void OnBattleResult(bool bWin, JsonData result)
	{
		// Ends the loading state begun in NetSRevenge before any early return.
		UISystem.Instance.OnLoadOK(this.gameObject);
		if(result == null) {
			return;
		}

		if(result.Contains("Award"))
		{
			if(result["Award"].Contains("Coins")) {
				// Coins are added as a delta, while the experience fields below overwrite the
				// stored values.
				UserData.Instance.Info.Coins += int.Parse(result["Award"]["Coins"].ToString());
			}
		}

		if (result.Contains("User")) {
			UserData.Instance.Info.Exp = int.Parse(result["User"]["Exp"].ToString());
			UserData.Instance.Info.PrevExp = int.Parse(result["User"]["PrevExp"].ToString());
			
			int Next = 0;
			// NextExp uses TryParse, so a non-numeric value becomes 0; the other User fields use
			// int.Parse and throw instead.
			int.TryParse(result["User"]["NextExp"].ToString(), out Next);
			UserData.Instance.Info.NextExp = Next;
			
			// A level change triggers a full user info request rather than setting the level
			// locally.
			if(UserData.Instance.Info.Level != int.Parse(result["User"]["Level"].ToString()))
			{
				UserData.Instance.RequestUserInfo ();
			}
		}
		
		if(bWin && result.Contains("AwardCards"))
		{		
			bool hasAward = false;
			
			bool isGeneral = false;
			string[] cardInfo = new string[3];
			cardInfo[0] = string.Empty;
			cardInfo[1] = string.Empty;
			cardInfo[2] = string.Empty;
			// Card ids missing from CardDataBase are skipped; each known card queues a "Card_<id>"
			// bonus.
			for(int i = 0; i < result["AwardCards"].Count; ++i)
			{
				CardData cardData = CardDataBase.Instance.GetCardForID(result["AwardCards"][i].ToString());
				if (cardData != null) {
					if (cardData.Star >= Common.Elite_Star_For_Share)
					{
						isGeneral = true;			
						cardInfo[0] = cardData.Star.ToString();
						cardInfo[1] = cardData.CardName;
						cardInfo[2] = UserData.Instance.Info.InviteCode;
						
					}
					
					hasAward = true;
					
					string bonus = "Card_" + result["AwardCards"][i].ToString();
					BonusShow.AddBonus(bonus);
				}
			}		

			if(result.Contains("AwardChips"))
			{
				for(int i = 0; i < result["AwardChips"].Count; ++i)
				{
					CardData cardData = CardDataBase.Instance.GetCardForID(result["AwardChips"][i]["ChipId"].ToString());
					if (cardData != null) {
						hasAward = true;						
						// For example, ChipId 1203 with Num 5 queues "CardChip_1203_5".
						string bonus = "CardChip_" + result["AwardChips"][i]["ChipId"].ToString() + "_" + result["AwardChips"][i]["Num"].ToString();
						BonusShow.AddBonus(bonus);
					}
				}
			}
			
			// The bonus screen is shown only for a win whose result has an AwardCards key; after
			// it closes, the thieves list is re-requested and this window navigates back.
			if(hasAward)
			{
				BonusShow.Show(delegate(int res)
				               {
					               UserData.Instance.RequestThieves();
					               UISystem.Instance.Backward(this.gameObject);
				               });
			}
		}

		// Runs for every non-null result, so the list is requested again even while the bonus
		// screen is still open.
		NetSRevengeList ();

	}
}
