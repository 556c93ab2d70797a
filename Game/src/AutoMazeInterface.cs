/*
 * Runs an automatic maze clear as a per-frame state machine. Update advances one floor at a time,
 * asks the server for that floor's fightable cells, and feeds them one by one into an
 * AutoMazeResult row, which reports back through OnBattleResult. Two flags carry the hand-off:
 * m_bNextFloor means the enemy queue is drained and the next layer must be fetched, and
 * m_bNextEnemy means the head of m_listEnemies is ready to fight. Both flags are false while a
 * request or battle is in flight, so Update idles. Init must run before StartBattle so the map ID
 * used in requests is set.
 */
using UnityEngine;
using System.Collections.Generic;

public class AutoMazeInterface : UILayer
{
	public UILabel m_pobjName;
	public UITexture m_pobjIndicator;
	public RollingDots m_pobjDots;
	public UIButton m_pobjStartAttack;
	public UIButton m_pobjPause;
	public UIButton m_pobjContinue;
	public UIGrid m_pobjBattleList;
	public UIDraggablePanel m_pobjPanel;
	public UICheckbox m_pobjSkipGuard; //看守跳过

	private string m_strStageID;
	private string m_strMapID;
	private int m_n32Index;
	/// <summary>
	/// Row that is currently fighting; it stays set after a null result so the same row is reused
	/// on resume, and is cleared only once a result arrives.
	/// </summary>
	private AutoMazeResult m_pobjCurrentBattle;
	/// <summary>
	/// Gate for Update; every branch of the loop does nothing while it is false.
	/// </summary>
	private bool m_bInBattle;

	private int m_n32Layer;
	/// <summary>
	/// Acts as the upper bound until the first floor reply replaces it with the server's
	/// TotalLayer, so the loop can start before the real count is known.
	/// </summary>
	private int m_n32TotalLayer = 100000;
	/// <summary>
	/// Starts true so the first Update raises m_n32Layer from 0 to 1 and fetches that layer.
	/// </summary>
	private bool m_bNextFloor = true;
	private bool m_bNextEnemy = true;
	private List<Enemy> m_listEnemies = new List<Enemy>();
	
	/// <summary>
	/// Read each time it is used, so toggling the checkbox mid-run affects the next enemy picked.
	/// </summary>
	public bool skipMonster{
		get{ return m_pobjSkipGuard.isChecked; }
	}

	/// <summary>
	/// One fightable cell: the map, the layer it was read on, its position in the floor's Items
	/// array and its cell type (only 2, 3 and 5 are queued).
	/// </summary>
	public struct Enemy{
		public string mapID;
		public int layer;
		public int index;
		public int type;
	}

	protected override void OnLoad( UISystem.Navigation op )
	{
		op.startLoading = false;
		m_pobjIndicator.gameObject.SetActive( false );
		m_pobjStartAttack.gameObject.SetActive( true );
		m_pobjPause.gameObject.SetActive( false );
		m_pobjContinue.gameObject.SetActive( false );
	}
	
	public void Init( string stageID)
	{
		m_strStageID = stageID;
		MapDataBase.StageData stageData = Singleton<MapDataBase>.Instance.GetStageData( stageID );
		m_strMapID = stageData.MapID;
		m_pobjName.text = stageData.Name;
	}
	
	public void StartBattle ()
	{
		m_bInBattle = true;
				
		m_pobjIndicator.gameObject.SetActive( true );
		m_pobjStartAttack.gameObject.SetActive( false );
		m_pobjPause.gameObject.SetActive( true );
		m_pobjContinue.gameObject.SetActive( false );
		m_pobjDots.StartRoll();
	}

	public void PauseBattle ()
	{
		m_pobjIndicator.gameObject.SetActive( false );
		m_pobjStartAttack.gameObject.SetActive( false );
		m_pobjPause.gameObject.SetActive( false );
		m_pobjContinue.gameObject.SetActive( true );
		m_pobjDots.StopRoll();
		
		m_bInBattle = false;
	}

	void Update ()
	{
		if( !m_bInBattle ) return;

		if( m_bNextFloor )
		{
			m_n32Layer++;
			// Example: with TotalLayer 10, finishing layer 10 raises the counter to 11, which is
			// past the bound, so the run ends.
			if( m_n32Layer > m_n32TotalLayer )
			{
				OnFinish();
				return;
			}

			// Both flags drop so nothing runs until the floor reply sets one of them again.
			m_bNextFloor = false;
			m_bNextEnemy = false;
			
			GetFloorInfo();
			return;

		}

		if( m_bNextEnemy )
		{
			// Cleared first so the enemy is dispatched once; OnBattleResult raises it again.
			m_bNextEnemy = false;
			if( m_listEnemies.Count == 0 )
			{
				m_bNextFloor = true;
				return;
			}

			// With the guard-skip box checked, type 3 cells are dropped from the head until
			// another type appears or the floor runs out.
			while( skipMonster && m_listEnemies[0].type == 3 )
			{
				m_listEnemies.RemoveAt(0);
				if( m_listEnemies.Count == 0 )
				{
					m_bNextFloor = true;
					return;
				}
			}

			CreateBattle();
		}
	}

	private void GetFloorInfo()
	{
		WWWForm form = new WWWForm();
		form.AddField( "MapStageId",m_strMapID );
		form.AddField( "Layer",m_n32Layer );
		GameServer.Instance.Request("maze.php?do=Info",form, delegate(GameServer.Response ret){
			if( false == ret.Success )
			{
				PauseBattle();
				// On a failed request the run pauses and this floor is requested again on resume,
				// so the layer that was already counted is stepped back.
				m_n32Layer--;
				m_bNextFloor = true;
				return;
			}
			
			// TotalLayer from the reply becomes the finish bound for later Update checks.
			m_n32TotalLayer = int.Parse(ret.Data["TotalLayer"].ToString());
			
			for( int i = 0; i < ret.Data["Map"]["Items"].Count; ++ i )
			{
				int n32Type = int.Parse(ret.Data["Map"]["Items"][i].ToString());
				// Types 2 and 3 are always queued; type 5 only while the map's IsFinish is false.
				// The list is empty here, because a floor is only fetched once the previous queue
				// was drained.
				if( n32Type == 2 || n32Type == 3 || ( n32Type == 5 && ret.Data["Map"]["IsFinish"].Equals(false) ) )
				{
					Enemy enemy;
					enemy.mapID = m_strMapID;
					enemy.layer = m_n32Layer;
					enemy.index = i;
					enemy.type = n32Type;
					m_listEnemies.Add(enemy);				
				}
			}

			if( m_listEnemies.Count == 0 )
			{
				m_bNextFloor = true;
				return;
			}

			// A type 5 cell at the head is rotated to the back, so [5,2,3] becomes [2,3,5] and it
			// is fought after the others.
			if( m_listEnemies[0].type == 5 )
			{
				m_listEnemies.Add(m_listEnemies[0]);
				m_listEnemies.RemoveAt(0);
			}
			
			m_bNextEnemy = true;
		});
	}

	private void CreateBattle()
	{
		// A row left over from a null result is re-initialised with the same index instead of
		// creating a new one.
		if( m_pobjCurrentBattle != null )
		{
			m_pobjCurrentBattle.Init( m_n32Index,m_listEnemies[0],OnBattleResult );
		}
		else
		{
			// The index is raised before the async load; the callback reads it when it runs and
			// names the row with four digits, e.g. 7 becomes "0007".
			m_n32Index++;
			ResourceSystem.LoadAsync( "GUI/Maze/AutoMazeResult", delegate ( Object prefab ){
				if( prefab == null ) return;
				
				GameObject clone = Instantiate(prefab) as GameObject;
				
				clone.transform.parent = m_pobjBattleList.transform;
				clone.name = m_n32Index.ToString("0000");
				
				clone.transform.localScale = Vector3.one;
				clone.transform.localPosition = Vector3.zero;
				
				m_pobjBattleList.Reposition();
				// Once four rows exist, the draggable panel is reset after repositioning.
				if( m_pobjBattleList.transform.childCount >= 4 )
				{
					m_pobjPanel.ResetPosition();
				}
				
				m_pobjCurrentBattle = clone.GetComponent<AutoMazeResult>();
				m_pobjCurrentBattle.Init( m_n32Index,m_listEnemies[0],OnBattleResult );
			});
		}
	}
	
	private void OnBattleResult ( LitJson.JsonData result )
	{
		// Set before the null check, so after a pause the same enemy is retried on resume through
		// the retained row.
		m_bNextEnemy = true;
		
		if( result == null )
		{
			PauseBattle();
			return;
		}

		m_pobjCurrentBattle = null;
		
		// Only a cleared battle queues rewards; either way the head enemy is removed below.
		if( result["Clear"]["IsClear"].Equals(1) )
		{
			// Coins are added to the local user data after the reward window is queued; the other
			// rewards are only shown.
			int coins = 0;
			if( !result["Clear"]["Coins"].Equals(0) )
			{
				coins += int.Parse(result["Clear"]["Coins"].ToString());
				BonusShow.AddBonus("MazeCoinsExp_" + result["Clear"]["Coins"] + "_0");
			}
			
			if( result["Clear"].Contains("TrialStone") && !result["Clear"]["TrialStone"].Equals( 0 ) )
			{
				BonusShow.AddBonus("TrialStone_" + result["Clear"]["TrialStone"] );
			}
			
			if( !result["Clear"]["CardId"].Equals( 0 ) )
			{
				BonusShow.AddBonus("MazeCard_" + result["Clear"]["CardId"] );
			}
			
			if( result["Clear"].Contains("SecondDropCard") )
			{
				for( int i = 0; i < result["Clear"]["SecondDropCard"].Count; ++ i )
				{
					BonusShow.AddBonus("Card_" + result["Clear"]["SecondDropCard"][i]["CardId"] );
				}
			}

			if(GameClient.Instance.ConsoleMode){
				BonusShow.Show(delegate(int ret2){
					UISystem.Instance.CreateMessageBox("Console/GUI/CommonWindows/GeneralMessageBox",delegate (UIMessageBox layer){
						GeneralMessageBox msgBox = layer.GetComponent<GeneralMessageBox>();
						// Map ID "100" gets a different success text from every other map.
						if(m_strMapID == "100")
						{
							msgBox.SetText("mystic_cleartips");
						}
						else
						{
							msgBox.SetText("mazeChallengeSuccess");
						}
					});
				});
			} else{
				BonusShow.Show(delegate(int ret2){
					UISystem.Instance.CreateMessageBox("GUI/CommonWindows/Alpha_MsgBox",delegate (UIMessageBox layer){
						Alpha_MsgBox msgBox = layer.GetComponent<Alpha_MsgBox>();
						msgBox.Init(m_strMapID == "100" ? "mystic_cleartips":"mazeChallengeSuccess","dialog_sclose");
					});
				});
			}
			
			UserData.Instance.Info.Coins += coins;
		}
		
		// When this empties the queue, the next Update moves to the next layer.
		m_listEnemies.RemoveAt(0);
		if( m_listEnemies.Count == 0 )
		{
			m_bNextFloor = true;
			return;
		}
	}

	private void Backward ()
	{
		UISystem.Instance.Backward( gameObject );
	}

	private void OnFinish ()
	{
		// Unlike PauseBattle, this hides all four controls, leaving no button to restart the run.
		m_pobjIndicator.gameObject.SetActive( false );
		m_pobjStartAttack.gameObject.SetActive( false );
		m_pobjPause.gameObject.SetActive( false );
		m_pobjContinue.gameObject.SetActive( false );
		m_pobjDots.StopRoll();
		
		m_bInBattle = false;
	}

	private void OnStartBattle ()
	{
		StartBattle();
	}

	private void OnPauseBattle ()
	{
		PauseBattle();
	}
}
