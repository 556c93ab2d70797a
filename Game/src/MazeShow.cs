/*
 * Hosts a maze floor screen. Init picks between the mystic maze (empty stage id, map "100") and a
 * normal stage, and requests the floor. OnGetMaze stores the response, fills the floor, treasure,
 * monster and luck counters, and hands the data to Maze. DownStairs and UpStairs re-run Init for a
 * neighbouring floor and record the direction for Maze. Battle opens the battle window, applies
 * the exp, coin and energy results, queues drop and clear bonuses, and reports win or loss through
 * the callback. Controller keys map to back, buy energy and deck.
 */
using UnityEngine;
using LitJson;
using System;

public class MazeShow : UILayer
{
	public Maze m_pobjMaze;
	public UILabel m_pobjName;
	public UILabel m_pobjLabelLuck;
	public UILabel m_pobjLabelFloor;
	public UILabel m_pobjLabelTreasure;
	public UILabel m_pobjLabelMob;

	private string m_strStageID;
	private string m_strMapID;

	private int m_n32Floor;

	private int m_n32TreasureCount;
	private int m_n32TreasureMax;

	private int m_n32MobCount;
	private int m_n32MobMax;

	/// <summary>
	/// Direction of the last floor change, passed to Maze.Init. It starts as true for the first
	/// floor shown.
	/// </summary>
	private bool m_bUpStairs = true;

	/// <summary>
	/// The last maze response. FloorMax and the luck label read from it, so FloorMax works only
	/// after OnGetMaze has run.
	/// </summary>
	private JsonData m_pobjMazeData;

	public string StageID
	{
		get { return m_strStageID; }
	}

	public string MapID
	{
		get { return m_strMapID; }
	}

	public int Floor
	{
		get { return m_n32Floor; }
	}

	public int FloorMax
	{
		get { return int.Parse(m_pobjMazeData["TotalLayer"].ToString()); }
	}

	public int TreasureCount
	{
		get { return m_n32TreasureCount; }
		set { m_n32TreasureCount = value; }
	}

	public int TreasureMax
	{
		get { return m_n32TreasureMax; }
	}

	public int MobCount
	{
		get { return m_n32MobCount; }
		set { m_n32MobCount = value; }
	}

	public int MobMax
	{
		get { return m_n32MobMax; }
	}

	public bool AllTreasureGot
	{
		// Equality means every box on the floor has been opened.
		get { return TreasureCount == TreasureMax; }
	}

	public bool AllMobSlain
	{
		get { return MobCount == MobMax; }
	}

	public void Init(string stageID, int layer)
	{
		// An empty stage id selects the mystic maze with a fixed map id of "100"; Battle uses that
		// id to choose its clear message.
		if (string.IsNullOrEmpty(stageID))
		{
			UISystem.Instance.StartLoading(gameObject);

			WWWForm form = new WWWForm();
			form.AddField("Layer", layer.ToString());
			GameServer.Instance.Request("maze.php?do=MysticMazeInfo", form, OnGetMaze);

			m_n32Floor = layer;
			m_strMapID = "100";
			m_strStageID = stageID;

			if (m_pobjName != null)
			{
				m_pobjName.text = LanguageSystem.Instance.IDTable.GetUIString("HD_shenmizhita");
			}
		}
		else
		{
			m_strStageID = stageID;
			// A normal stage takes its map id and display name from MapDataBase.
			MapDataBase.StageData stage = Singleton<MapDataBase>.Instance.GetStageData(stageID);

			m_strMapID = stage.MapID;
			m_n32Floor = layer;

			if (m_pobjName != null)
				m_pobjName.text = stage.Name;

			UISystem.Instance.StartLoading(gameObject);
			WWWForm form = new WWWForm();
			form.AddField("MapStageId", MapID);
			form.AddField("Layer", layer);
			GameServer.Instance.Request("maze.php?do=Info", form, OnGetMaze);
		}
	}

	protected override void OnLoad(UISystem.Navigation op)
	{
		// Only flags loading. The matching OnLoadOK comes from OnGetMaze after Init's request
		// returns.
		op.startLoading = true;
	}

	void OnGetMaze(GameServer.Response ret)
	{
		UISystem.Instance.OnLoadOK(gameObject);

		if (!ret.Success)
		{
			UISystem.Instance.Backward(gameObject);
			return;
		}

		m_pobjMazeData = ret.Data;

		m_n32TreasureMax = int.Parse(m_pobjMazeData["BoxNum"].ToString());
		// The count is derived from the remaining boxes. For example, BoxNum 6 and RemainBoxNum 2
		// give 4, shown as "4/6".
		m_n32TreasureCount = m_n32TreasureMax - int.Parse(m_pobjMazeData["RemainBoxNum"].ToString());

		m_n32MobMax = int.Parse(m_pobjMazeData["MonsterNum"].ToString());
		m_n32MobCount = m_n32MobMax - int.Parse(m_pobjMazeData["RemainMonsterNum"].ToString());

		m_pobjLabelFloor.text = Floor + "/" + FloorMax;
		m_pobjLabelTreasure.text = TreasureCount + "/" + TreasureMax;
		m_pobjLabelMob.text = MobCount + "/" + MobMax;
		// The luck label is optional, and it is hidden when the response lacks either luck field.
		if (m_pobjLabelLuck)
		{
			if (m_pobjMazeData.Contains("RandomNow5") && m_pobjMazeData.Contains("RandomMax5"))
			{
				m_pobjLabelLuck.text = m_pobjMazeData["RandomNow5"].ToString() + "/" + m_pobjMazeData["RandomMax5"].ToString();
			}
			else
			{
				m_pobjLabelLuck.gameObject.SetActive(false);
			}
		}

		// The direction flag tells Maze which way the player arrived on this floor.
		m_pobjMaze.Init(this, ret.Data, m_bUpStairs);
		DebugLog.Log(ret.Data.ToJson());

		Singleton<GuideSystem>.Instance.OnEvent(GuideEvent.EnterMazeEntrance);
	}

	public void DownStairs()
	{
		// Floor 1 is the lowest; the call does nothing there.
		if (Floor <= 1) return;

		m_bUpStairs = false;
		// Changing floors reloads the whole floor through Init with the same stage.
		Init(StageID, Floor - 1);
	}

	public void UpStairs()
	{
		// This guard relies on FloorMax, which reads the stored response.
		if (Floor >= FloorMax) return;

		m_bUpStairs = true;
		Init(StageID, Floor + 1);
	}

	public void RaiseTreasure()
	{
		TreasureCount++;
		m_pobjLabelTreasure.text = TreasureCount + "/" + TreasureMax;
	}

	public void RaiseMob()
	{
		MobCount++;
		m_pobjLabelMob.text = MobCount + "/" + MobMax;
	}

	public void BackWard()
	{
		UISystem.Instance.Backward(gameObject);
	}

	public void Battle(int index, Action<bool> callback)
	{
		UISystem.Instance.CreateWindow("GUI/Battle/BattleGround", delegate(UILayer box) {
			BattleGroundBase battle = box.GetComponent<BattleGroundBase>();

			battle.StartMazeBattle(MapID, Floor, index, delegate(bool bWin, JsonData result) {
				// A null result reports failure without touching user data.
				if (result == null)
				{
					callback(false);
					return;
				}

				//更新用户经验
				UserData.Instance.Info.Exp = int.Parse(result["User"]["Exp"].ToString());
				// 更新上级经验
				UserData.Instance.Info.PrevExp = int.Parse(result["User"]["PrevExp"].ToString());
				// 更新下级经验
				int nextExp=0;
				// TryParse leaves 0 when NextExp is not an integer.
				int.TryParse(result["User"]["NextExp"].ToString(),out nextExp);
				UserData.Instance.Info.NextExp = nextExp;

				//如果升级，更新用户信息
				if (int.Parse(result["User"]["Level"].ToString()) > UserData.Instance.Info.Level) {
					// Only a level increase triggers a full user info refresh.
					UserData.Instance.RequestUserInfo();
				}

				int addcoins = int.Parse(result["Award"]["Coins"].ToString());
				// Coins are added and 2 energy is subtracted for every non-null result, whether
				// the battle was won or lost.
				int energyCost=2;
				UserData.Instance.Info.Coins += addcoins;
				UserData.Instance.Info.Energy -= energyCost;

				// The luck text is refreshed from the stored maze data, not from the battle
				// result.
				if (m_pobjLabelLuck && m_pobjMazeData.Contains("RandomNow5") && m_pobjMazeData.Contains("RandomMax5"))
				{
					m_pobjLabelLuck.text = m_pobjMazeData["RandomNow5"].ToString() + "/" + m_pobjMazeData["RandomMax5"].ToString();
				}

				if (!bWin)
				{
					callback(false);
					return;
				}
				bool isClear=false;
				CardData sharecard = null;
				// A CardId of 0 means no card dropped.
				if (!result["Award"]["CardId"].Equals(0))
				{
					var card = Singleton<CardDataBase>.Instance.GetCardForID(result["Award"]["CardId"].ToString());
					if (card != null && card.Star >= Common.Elite_Star_For_Share)
					{
						sharecard = card;
					}
					BonusShow.AddBonus("Card_" + result["Award"]["CardId"]);
				}

				if (result["Award"].Contains("Chip"))
				{
					BonusShow.AddBonus("Chip_" + result["Award"]["Chip"]);
				}

				if(result.Contains ("CardChip")){
					for(int i=0;i<result["CardChip"].Count;i++){
						CardData card=Singleton<CardDataBase>.Instance.GetCardForID(result["CardChip"][i]["ChipId"].ToString());
						if(card!=null){
							string cardstr="CardChip_"+result["CardChip"][i]["ChipId"].ToString()+"_"+result["CardChip"][i]["Num"].ToString();
							BonusShow.AddBonus(cardstr);
						}
					}
				}

				if (result["Award"].Contains("SecondDropCard"))
				{
					for (int i = 0; i < result["Award"]["SecondDropCard"].Count; i++)
						BonusShow.AddBonus("Card_" + result["Award"]["SecondDropCard"][i]["CardId"]);
				}
				// An IsClear value of 1 means the floor was cleared, which adds clear coins,
				// stones and cards as bonuses.
				if (result["Clear"]["IsClear"].Equals(1))
				{
					isClear = true;
					if (!result["Clear"]["Coins"].Equals(0))
					{
						int clearcoins = int.Parse(result["Clear"]["Coins"].ToString());
						addcoins += clearcoins;
						UserData.Instance.Info.Coins += clearcoins;
						BonusShow.AddBonus("MazeCoinsExp_" + result["Clear"]["Coins"] + "_0");
					}

					if (result["Clear"].Contains("TrialStone") && !result["Clear"]["TrialStone"].Equals(0))
					{
						BonusShow.AddBonus("TrialStone_" + result["Clear"]["TrialStone"]);
					}

					if (!result["Clear"]["CardId"].Equals(0))
					{
						var card = Singleton<CardDataBase>.Instance.GetCardForID(result["Clear"]["CardId"].ToString());
						if (card != null && card.Star >= Common.Elite_Star_For_Share)
						{
							sharecard = card;
						}

						BonusShow.AddBonus("MazeCard_" + result["Clear"]["CardId"]);
					}
					if (result["Clear"].Contains("SecondDropCard"))
					{
						for (int i = 0; i < result["Clear"]["SecondDropCard"].Count; i++)
							BonusShow.AddBonus("Card_" + result["Clear"]["SecondDropCard"][i]["CardId"]);
					}
				}
				// The callback runs once the bonus popup is dismissed. On a clear it runs
				// alongside the message box, and closing that box backs out of the maze.
				BonusShow.Show(delegate(int res) {
					if(isClear){
						UISystem.Instance.CreateMessageBox("GUI/CommonWindows/Alpha_MsgBox",delegate(UIMessageBox layer){
							Alpha_MsgBox msg=layer.GetComponent<Alpha_MsgBox>();
							// Map "100" (mystic maze) and normal stages get different clear
							// messages.
							msg.Init(m_strMapID=="100"?"mystic_cleartips":"mazeChallengeSuccess","dialog_sclose");
							msg.SetCallback(delegate(int ret2) {
								UISystem.Instance.Backward(gameObject);
								return;
							});
							return;
						});
					}
					callback(true);
					return;
				});
				return;
			});
			return;
		});
	}

	protected override void OnLAxisMove(Vector2 delta)
	{
		m_pobjMaze.OnLAxisMove(delta);
	}

	protected override void OnXboxKey(UILayer.KeyEvent env)
	{
		// Only the key press acts; key release is ignored.
		if (!env.pressDown) return;

		switch (env.key)
		{
		case UILayer.XboxKeyCode.B:
			UISystem.Instance.Backward(gameObject);
			break;

		case UILayer.XboxKeyCode.X:
			popWindow_Buy.PopBuyEnergy();
			break;

		case UILayer.XboxKeyCode.Y:
			UISystem.Instance.CreateWindow("Console/GUI/Deck/HD_Deck");
			break;
		}
	}
}
