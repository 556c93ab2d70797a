/*
 * Shows one stage's crossing, earned stars and energy cost, and offers battle, explore and
 * strategy views. Init reads the player's star count and picks the normal or nightmare stage data,
 * which decide which buttons survive and what cost is shown. OnExplore sends the explore request,
 * and OnGetExplore applies the reply to the local user data and queues the rewards in BonusShow.
 * Battle is handed back to the layer underneath by message instead of being run here.
 */
using UnityEngine;

public class StageUI : UILayer
{
	public GridAutoCenter m_pobjStarGrid;
	public UISprite m_pobjName;
	public UILabel m_pobjLabelName;
	public UILabel m_pobjPower;
	public UIButton m_pobjButtonBattle;
	public UIButton m_pobjButtonExplore;
	public GameObject m_pobjStarPrefab;
	public ButtonBattle[] m_szobjButtons;
	
	/// <summary>
	/// Energy of the next unbeaten level; 0 once every level has a star.
	/// </summary>
	private int m_n32BattleEnergy;
	/// <summary>
	/// Explore cost of the highest beaten level; it stays 0 with no stars, when the explore button
	/// is removed.
	/// </summary>
	private int m_n32ExploreEnergy;
	private int m_n32StarCount;
	private string m_strStageID;
	private bool CurrentIsNightmare;
	
	protected override void OnLoad ( UISystem.Navigation op )
	{

	}
	
	public void Init( string stageID, bool _CurrentIsNightmare)
	{
		CurrentIsNightmare = _CurrentIsNightmare;
		m_strStageID = stageID;
		UserStage userStage = UserData.UserMapStageManager.GetStage( stageID );
		MapDataBase.StageData stageData = Singleton<MapDataBase>.Instance.GetStageData( stageID );
		if (CurrentIsNightmare) {
			stageData = Singleton<MapDataBaseHard>.Instance.GetStageData( stageID );
		}
		// The sprite suffix is Rank plus one, e.g. map 3 with rank 0 gives "Crossing3_1".
		m_pobjName.spriteName = "Crossing" + stageData.MapID + "_" + (stageData.Rank+1).ToString();
		m_pobjLabelName.text = stageData.Name;
		
		int energy = 0;

		if(  userStage != null )
		{
			m_n32StarCount = userStage.Star;
			
			if( m_n32StarCount > 0 )
			{
				m_n32ExploreEnergy = stageData.GetLevel( userStage.Star - 1 ).EnergyExplore;
			}
		}
		
		// Example with LevelCount 3: 1 star sets the explore cost from level 0 and shows the
		// battle energy of level 1; 3 stars shows the explore energy of level 2 and removes the
		// battle button.
		if( m_n32StarCount >= stageData.LevelCount )
		{
			energy = stageData.GetLevel( stageData.LevelCount -1 ).EnergyExplore;
			m_n32BattleEnergy = 0;
		}
		else
		{
			m_n32BattleEnergy = energy = stageData.GetLevel( m_n32StarCount ).Energy;
		}

		m_pobjPower.text = energy.ToString();
		if( m_n32StarCount >= stageData.LevelCount )
		{
			m_pobjButtonBattle.gameObject.SetActive(false);
			Destroy( m_pobjButtonBattle.gameObject);
		}
		
		// With no stars, exploring is removed, leaving only battle.
		if( m_n32StarCount == 0 )
		{
			m_pobjButtonExplore.gameObject.SetActive(false);
			Destroy( m_pobjButtonExplore.gameObject);
		}
				
		// One star sprite per earned star.
		for( int i = 0; i < m_n32StarCount; ++ i )
		{
			GameObject starClone = (GameObject)GameObject.Instantiate( m_pobjStarPrefab );
			starClone.transform.parent = m_pobjStarGrid.transform;
			starClone.transform.localPosition = Vector3.zero;
			starClone.transform.localScale = new Vector3(26,26,1);
			starClone.name = "Star";
		}
		
		m_pobjStarGrid.RefreshPosition();
		
		for( int i = 0; i < m_szobjButtons.Length; ++ i )
		{
			m_szobjButtons[i].SetLevel( i );
			m_szobjButtons[i].Init(stageData,m_n32StarCount );
		}
		
		Singleton<GuideSystem>.Instance.OnEvent( GuideEvent.EnterStageUI );
	}
	
	private void OnStartBattle ()
	{
		// Backward returns the layer underneath, which receives StartBattle with the stage ID.
		UISystem.Instance.Backward( gameObject ).SendMessage("StartBattle", m_strStageID);
	}

	private void OnExplore ()
	{
		UISystem.Instance.StartLoading( gameObject );
		WWWForm form = new WWWForm();
		form.AddField("MapStageDetailId",m_strStageID);
		GameServer.Instance.Request(CurrentIsNightmare?"mapstagehard.php?do=Explore":"mapstage.php?do=Explore",form,OnGetExplore ); 
	}
	
	private void OnShowGuide ()
	{
		UISystem.Instance.CreateWindow("GUI/MapStage/StageRecord",
		                               delegate(UILayer layer){
							layer.GetComponent<StageRecordUI>().Init(CurrentIsNightmare, m_strStageID,m_n32StarCount);
								});
	}
	
	
	private void OnGetExplore ( GameServer.Response ret )
	{
		UISystem.Instance.OnLoadOK( gameObject );
		if( false == ret.Success)
		{
			return;
		}
		
		if( ret.Data.Contains("ThievesInfo") )
		{
			UISystem.Instance.CreateWindow("GUI/ThieveWar/ThieveWar",delegate( UILayer layer )
			                               {
				ThieveWar win = layer.GetComponent<ThieveWar>();
				Thief thief = new Thief( ret.Data["ThievesInfo"] );
				win.SetThief( thief, int.Parse( ret.Data["Countdown"].ToString() ) );
			});
		}
		
		if( ret.Data.Contains("JourneyInfo") )
		{
			UISystem.Instance.CreateWindow("GUI/Journey/JourneyShow",delegate( UILayer layer )
			{
				layer.GetComponent<JourneyShow>().Init( ret.Data["JourneyInfo"] );
			});
		}
		
		// A higher level in the reply triggers a full user info reload; the exp values are set
		// directly from the reply.
		if( int.Parse(ret.Data["UserLevel"].ToString()) > UserData.Instance.Info.Level )
		{
			UserData.Instance.RequestUserInfo();
		}
		
		UserData.Instance.Info.Exp = int.Parse(ret.Data["Exp"].ToString()); //有进行操作的话就需要记录当前的经验值
		UserData.Instance.Info.PrevExp = int.Parse(ret.Data["PrevExp"].ToString());

		int nextValue = 0;
		// A NextExp that does not parse leaves 0.
		int.TryParse ( ret.Data ["NextExp"].ToString (), out nextValue);
		UserData.Instance.Info.NextExp = nextValue;

		// Energy is deducted locally, using the cost worked out in Init.
		UserData.Instance.Info.Energy = UserData.Instance.Info.Energy - m_n32ExploreEnergy;
		
		string coins = "0";
		string exp = "0";
		string chips = "0";
		
		CardData newCardData = null;
		
		// The first pass takes amounts from "Coins_N", "Exp_N" and "Chip_N" entries, and the last
		// entry of each kind wins. E.g. "Coins_120" and "Exp_35" become the combined bonus
		// "CoinsExp_120_35".
		for( int i = 0; i < ret.Data["Bonus"].Count; ++ i )
		{
			string bonusInfo = ret.Data["Bonus"][i].ToString();
			if( bonusInfo.StartsWith("Coins") )
			{
				coins = bonusInfo.Split('_')[1];
			}
			else if( bonusInfo.StartsWith("Exp") )
			{
				exp = bonusInfo.Split('_')[1];
			}
			else if( bonusInfo.StartsWith("Chip") )
			{
				chips = bonusInfo.Split('_')[1];
				DebugLog.Log("get chips" + chips);
			}
		}
		
		UserData.Instance.Info.Coins += int.Parse( coins );
		
		string coinsBonus = "CoinsExp_" + coins + "_" + exp;
		BonusShow.AddBonus( coinsBonus );
		
		if( int.Parse(chips) > 0 )
		{
			// Nightmare stages report chips as CardChip with a trailing _1; normal stages report
			// them as Chip.
			if (CurrentIsNightmare) {
				BonusShow.AddBonus("CardChip_" + chips + "_1");
			} else {
				BonusShow.AddBonus("Chip_"+chips);
			}
		}
		
		// The second pass queues every other entry as-is, noting card drops at or above the share
		// star threshold.
		for( int i = 0; i < ret.Data["Bonus"].Count; ++ i )
		{
			string bonusInfo = ret.Data["Bonus"][i].ToString();
			if( bonusInfo.StartsWith("Coins") || bonusInfo.StartsWith("Exp") || bonusInfo.StartsWith("Chip"))
			{
				continue;
			}
			
			if( bonusInfo.StartsWith("Card") )
			{
				string id = bonusInfo.Split('_')[1];
				CardData cardData = Singleton<CardDataBase>.Instance.GetCardForID( id );
				if( cardData != null )
				{
					if( cardData.Star >= Common.Elite_Star_For_Share )
					{
						newCardData = cardData;
					}
				}
			}
			
			BonusShow.AddBonus( bonusInfo );
		}
		
		// Show is called with an empty callback after all rewards are queued.
		BonusShow.Show( delegate( int res )
		               {
			
		});
	}
	
	private void Backward ()
	{
		UISystem.Instance.Backward(this.gameObject);
	}
}
