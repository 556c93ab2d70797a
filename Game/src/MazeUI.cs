/*
 * Shows a maze stage's status from the server's Show reply and routes the player to a manual run,
 * an automatic run or a reset. Init records the stage and map IDs and sends the first Show
 * request; OnRefresh and a successful reset send it again. Each reply lands in OnGetMazeData,
 * which stores it in m_pobjMazeInfo and sets the buttons and labels. The start, reset and
 * deduction handlers all read that stored reply, so they depend on a Show having succeeded.
 */
using UnityEngine;

public class MazeUI : UILayer
{
	public UILabel m_pobjName;
	public GameObject m_pobjHint;
	public UIButton m_pobjMazeButton;
	public UIButton m_pobjAutoMazeButton;
	public StringIDLabel m_pobjLabelFloor;
	public StringIDLabel m_pobjLabelBrief;

	private string m_strStageID;
	private string m_strMazeMapID;
	/// <summary>
	/// Last Show reply; Layer, Clear, FreeReset, ResetCash and Name are read from it.
	/// </summary>
	private LitJson.JsonData m_pobjMazeInfo;

	protected override void OnLoad( UISystem.Navigation op )
	{
		m_pobjAutoMazeButton.gameObject.SetActive( false );
		op.startLoading = true;
	}

	protected override void OnRefresh( UISystem.Navigation op )
	{
		// Refresh reuses m_strStageID, so Init must have run earlier.
		op.startLoading = true;

		m_pobjAutoMazeButton.gameObject.SetActive(false);

		WWWForm form = new WWWForm();

		MapDataBase.StageData stageData = Singleton<MapDataBase>.Instance.GetStageData( m_strStageID );

		form.AddField( "MapStageId",stageData.MapID );
		GameServer.Instance.Request("maze.php?do=Show",form,OnGetMazeData);
	}
	
	public void Init ( string stageID )
	{
		m_pobjLabelBrief.stringID = "mazeInfo";
		
		m_strStageID = stageID;

		MapDataBase.StageData stageData = Singleton<MapDataBase>.Instance.GetStageData( stageID );
		
		m_strMazeMapID = stageData.MapID;

		m_pobjName.text = stageData.Name;

		// Paired with OnLoadOK at the start of OnGetMazeData.
		UISystem.Instance.StartLoading( gameObject );

		WWWForm form = new WWWForm();
		
		form.AddField( "MapStageId",m_strMazeMapID );
		GameServer.Instance.Request("maze.php?do=Show",form,OnGetMazeData);
	}
	
	private void OnGetMazeData( GameServer.Response ret )
	{
		// Loading ends before the success check so a failed reply still clears it; failure then
		// leaves this layer.
		UISystem.Instance.OnLoadOK( gameObject );
		
		if( false == ret.Success )
		{
			UISystem.Instance.Backward( gameObject );
			return;
		}
		
		m_pobjMazeInfo = ret.Data;
		
		MapDataBase.StageData stageData = Singleton<MapDataBase>.Instance
										.GetStageData( m_strStageID );
		MapDataBase.MapData mapData = Singleton<MapDataBase>.Instance.GetMapData( stageData.MapID );
		
		int currLayer = int.Parse(m_pobjMazeInfo["Layer"].ToString());
		// Clear equal to 1 marks the maze as passed; any other value is treated as unfinished.
		bool passed = m_pobjMazeInfo["Clear"].Equals(1);
		
		if(passed)
		{
			m_pobjLabelFloor.stringID = "ui_maze_passed";
			// The hint shows only for a passed maze that still has a free reset left.
			m_pobjHint.SetActive( int.Parse(m_pobjMazeInfo["FreeReset"].ToString()) > 0 );
			m_pobjAutoMazeButton.gameObject.SetActive(false);
		}
		else
		{
			m_pobjHint.SetActive( false );
			m_pobjLabelFloor.gameObject.SetActive(true);
			m_pobjLabelFloor.stringID = "ui_maze_curFloor";
			m_pobjLabelFloor.Format(new string[]{ currLayer.ToString() });
			// Automatic running is offered only while the maze is unfinished.
			m_pobjAutoMazeButton.gameObject.SetActive(true);
		}
		
		// A passed maze greys out the start button and disables both its click and its scale
		// effect.
		m_pobjMazeButton.enabled = passed == false;
		Common.setGrayColor(m_pobjMazeButton.gameObject,passed);
		m_pobjMazeButton.GetComponent<UIButtonScale>().enabled = passed == false;
		
		Singleton<GuideSystem>.Instance.OnEvent(GuideEvent.EnterMaze);
	}

	private void OnStartMaze ()
	{
		// The handler re-checks Clear and shows the mazePass message instead of opening the run.
		bool passed = m_pobjMazeInfo["Clear"].Equals(1);
		
		if(passed)
		{
			UISystem.Instance.CreateMessageBox("GUI/CommonWindows/Alpha_MsgBox",delegate (UIMessageBox layer){
				Alpha_MsgBox msgBox = layer.GetComponent<Alpha_MsgBox>();
				msgBox.Init("mazePass","dialog_sclose");
			});
			
			return;
		}

		UISystem.Instance.CreateWindow( "GUI/Maze/MazeShow",delegate ( UILayer layer ){
			MazeShow mazeShow = layer.GetComponent<MazeShow>();
			// The run window opens at the layer from the stored reply.
			mazeShow.Init( m_strStageID,int.Parse(m_pobjMazeInfo["Layer"].ToString()) );
		});
	}

	private void OnResetMaze ()
	{
		// With a free reset left, the reset is sent at once; otherwise a paid confirmation showing
		// ResetCash comes first.
		if( int.Parse(m_pobjMazeInfo["FreeReset"].ToString()) > 0 )
		{
			UISystem.Instance.StartLoading( gameObject );
			WWWForm form = new WWWForm();
			form.AddField( "MapStageId",m_strMazeMapID );
			GameServer.Instance.Request("maze.php?do=Reset",form,OnResetResponse );
			return;
		}
		
		UISystem.Instance.CreateMessageBox("GUI/CommonWindows/Agree_Cancel_Buy_MsgBox",delegate ( UIMessageBox layer ){
			
			Agree_Cancel_Buy_MsgBox messageBox = layer.GetComponent<Agree_Cancel_Buy_MsgBox>();
			messageBox.SetCallback( OnConfirmReset );
			messageBox.Init("mazeResetCost",new string[]{ m_pobjMazeInfo["ResetCash"].ToString() } );
		});
	}
	
	private void OnAutoMaze ()
	{
		// Automatic runs open only when the isCardUser flag is set; other users get a notice.
		if(false == UserData.Instance.Info.isCardUser)
		{
			UISystem.Instance.CreateMessageBox("GUI/CommonWindows/Alpha_MsgBox",delegate (UIMessageBox layer){
				Alpha_MsgBox msgBox = layer.GetComponent<Alpha_MsgBox>();
				msgBox.Init("notOpenAutoClearMaze","dialog_sclose");
			});
			return;
		}
		UISystem.Instance.CreateWindow( "GUI/Maze/AutoMazeInterface",delegate (UILayer obj){
			AutoMazeInterface autoMazeInterface = obj.GetComponent<AutoMazeInterface>();
			autoMazeInterface.Init(m_strStageID);
		});
	}
	
	private void OnConfirmReset( int ret )
	{
		// Only a result of 1 from the confirm box sends the reset; any other value does nothing.
		if( ret == 1 )
		{
			UISystem.Instance.StartLoading( gameObject );
			WWWForm form = new WWWForm();
			form.AddField( "MapStageId",m_strMazeMapID );
			GameServer.Instance.Request("maze.php?do=Reset",form,OnResetResponse );
			return;
		}
	}
	
	private void OnResetResponse( GameServer.Response ret )
	{
		UISystem.Instance.OnLoadOK( gameObject );
		if( ret.Success == false )
		{
			return;
		}
	
		UISystem.Instance.CreateMessageBox("GUI/CommonWindows/Alpha_MsgBox",delegate (UIMessageBox layer){
			Alpha_MsgBox msgBox = layer.GetComponent<Alpha_MsgBox>();
			msgBox.Init("mazeReset","dialog_sclose");
			msgBox.setFormatInfo(new string[]{m_pobjMazeInfo["Name"].ToString()});
		});
		
		// FreeReset still comes from the reply received before the reset, so cash is deducted
		// locally only for a paid reset, before the new Show reply replaces m_pobjMazeInfo.
		if( int.Parse(m_pobjMazeInfo["FreeReset"].ToString()) <= 0 )
		{
			int cash = int.Parse(m_pobjMazeInfo["ResetCash"].ToString());
			UserData.Instance.Info.Cash -= cash;
		}
		
		// The maze data is fetched again so the screen reflects the reset state.
		UISystem.Instance.StartLoading( gameObject );
		WWWForm form = new WWWForm();
		
		MapDataBase.StageData stageData = Singleton<MapDataBase>.Instance.GetStageData( m_strStageID );
		
		form.AddField( "MapStageId",stageData.MapID );
		GameServer.Instance.Request("maze.php?do=Show",form,OnGetMazeData);
	}

	private void Backward (){
		UISystem.Instance.Backward(this.gameObject);
	}
}
