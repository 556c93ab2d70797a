/*
 * Shows a ranking list of competitors using a recycled pool of ten rows. RankBattleTarget fills
 * one row from a JSON record, shows a win rate or scores and a rank badge, and on click highlights
 * itself and notifies its owner, which it picks by a source string. RankInterface requests the
 * rank data, builds the pool and tracks the selected uid, so only that row stays highlighted. As
 * the panel scrolls, Update moves rows from one end of the pool to the other. Loading, selection
 * and scrolling all share the record list, its index order and m_strSelectUdid.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class RankBattleTarget : MonoBehaviour
{
	public UISprite m_objBackground;
	public UISprite m_sprLeftBG;
	public GameObject m_objHighlight;
	public UILabel m_labelName;
	public UILabel m_labelLevel;
	public UILabel m_labelRate;
	public UILabel m_labelCnt;
	public UILabel m_labelRank;
	public UITexture m_objHeaderTex;
	public StringIDLabel rate;
	
	/// <summary>
	/// The record last passed to Init; the getters return null until Init has run.
	/// </summary>
	private LitJson.JsonData m_JsData;
	
	private GameObject m_objInterface;
	private string m_strSource;
	
	public string GetNickName()
	{
		return m_JsData == null ? null : m_JsData["NickName"].ToString();
	}
	
	public void Init( LitJson.JsonData data, GameObject Interface, string source )
	{
		m_JsData = data;
		m_strSource = source;
		m_objInterface = Interface;

		
		m_labelName.text = data["NickName"].ToString();
		m_labelLevel.text = data["Level"].ToString();

		// cnt is the total number of games: 7 wins and 3 losses give 10 games and 7*100/10 = 70%,
		// and integer division turns 2 of 3 into 66%.
		int cnt = int.Parse(data["Win"].ToString()) + int.Parse(data["Lose"].ToString());

		// With no games there is no rate, which also avoids dividing by zero.
		if( int.Parse(data["Win"].ToString()) == 0 && int.Parse(data["Lose"].ToString()) == 0 )
		{
			m_labelRate.text = "--";
		}
		else
		{
			m_labelRate.text = (int.Parse(data["Win"].ToString()) * 100 / cnt).ToString() + "%";
		}

		// When the record carries Scores, they replace the rate in the same label and the caption
		// changes; the source UserInfo1 selects the second caption.
		if( data.Contains("Scores") )
		{
			m_labelRate.text = data["Scores"].ToString();

			if( source == "UserInfo1" )
			{
				rate.stringID = "RankBattleStarExpeditionTargetRate2";
			}
			else
			{
				rate.stringID = "RankBattleStarExpeditionTargetRate1";
			}
		}
		
		m_labelCnt.text = cnt.ToString();
		m_labelRank.text = data["Rank"].ToString();

		string labelrank = data["Rank"].ToString();
		m_labelRank.text = labelrank;
		// Ranks 1 to 3 get their own badge sprite named after the rank; any other value, including
		// a non-numeric one, gets the fourth badge.
		switch( labelrank )
		{
			case "1":
			case "2":
			case "3":
				m_sprLeftBG.spriteName = "icon_rank_" + m_labelRank.text;
				break;
			default:
				m_sprLeftBG.spriteName = "icon_rank_4";
				break;
		}
		
		// The avatar texture is assigned whenever the asynchronous load completes, not during
		// Init.
		ResourceSystem.LoadAsync(Common.GetCardHeadPath(data["Avatar"].ToString(), data["Sex"].ToString()), delegate(UnityEngine.Object texture) {
			m_objHeaderTex.mainTexture = texture as Texture;
		});
	}
	
	public void Cancel()
	{
		m_objHighlight.SetActive( false );
	}
	
	public void Active()
	{
		m_objHighlight.SetActive( true );
	}

	public string GetUid()
	{
		return m_JsData == null ? null : m_JsData["Uid"].ToString();
	}
	
	public string GetRank()
	{
		return m_JsData == null ? null : m_JsData["Rank"].ToString();
	}
	
	public void OnClickRecord()
	{
		// The row highlights itself first, then the owner clears the previous selection; with an
		// unknown source, only the highlight happens.
		Active();

		if( m_strSource == "RankInterface" )
		{
			m_objInterface.GetComponent<RankInterface>().SelectRecord( this );
		}
		else if( m_strSource == "RankBattle" )
		{
			m_objInterface.GetComponent<RankBattle>().SelectRecord( this );
		}
	}

	void OnClickAvatar()
	{
		PlayerInfo.ShowOther(GetUid(), true);
	}
}

public class RankInterface : UILayer
{
	/// <summary>
	/// Pairs a pooled row with the list index it currently shows; that index may fall below zero or
	/// past the data, in which case the row is hidden.
	/// </summary>
	private class Item
	{
		public int m_n32Index;
		public GameObject m_pobjGameObject;
	};

	public UIGrid m_objGrids;
	public GameObject m_objRankBattleTargetRecord;

	private RankBattleTarget m_objSelectRecord;
	private UIDraggablePanel m_objDraggablePanel;
	private UIPanel m_objPanel;
	private LitJson.JsonData m_JsData;

	/// <summary>
	/// m_fOrignalY is the panel y at load, used as the origin for turning scroll distance into a
	/// row index; m_fLastY is the y at the last frame and gives the scroll direction.
	/// </summary>
	private float m_fOrignalY;
	private float m_fLastY;

	private List<Item> m_objRecords = new List<Item>();

	private string m_strSelectUdid = null;
			
	
	protected override void OnLoad(UISystem.Navigation op)
	{
		// The grid's parent must carry the draggable panel, and that same object must carry the
		// clipping UIPanel.
		m_objDraggablePanel = m_objGrids.gameObject.transform.parent.GetComponent<UIDraggablePanel>();
		m_objPanel = m_objDraggablePanel.gameObject.GetComponent<UIPanel> ();
		op.startLoading = true;
		
		WWWForm r = new WWWForm();
		r.AddField("Amount", "150");
		GameServer.Instance.Request("arena.php?do=GetRank", r, OnGetUserRanks);
	}

	void OnGetUserRanks(GameServer.Response res)
	{
		if (res.NetError || !res.Success)
		{
			UISystem.Instance.OnLoadOK (this.gameObject);
			UISystem.Instance.Backward(this.gameObject);
			return;
		}

		// A reload destroys the old pool and detaches it, so the grid's Reposition sees only the
		// new rows.
		if (m_objRecords.Count != 0) 
		{
			for (int i=0; i<m_objRecords.Count; ++i) 
			{
				Destroy( m_objRecords[i].m_pobjGameObject );
			}
			
			m_objRecords.Clear();
			m_objGrids.gameObject.transform.DetachChildren();
		}

		// The selection is cleared so that the first record, clicked below, becomes the new
		// selection.
		m_strSelectUdid = null;

		m_JsData = res.Data["Competitors"];
		
		// Exactly ten rows are pooled whatever the record count; rows without a record are created
		// but hidden, so Update always works on a pool of the same size.
		for (int i=0; i<10; ++i)
		{
			GameObject record = GameObject.Instantiate(m_objRankBattleTargetRecord) as GameObject;
			record.transform.parent = m_objGrids.transform;
			record.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
			record.transform.localScale = Vector3.one;
			// Zero-padded names such as 003 keep the grid's name order the same as the index
			// order.
			record.name = i.ToString("000");

			if( i < res.Data["Competitors"].Count )
			{
				record.GetComponent<RankBattleTarget>().Init( res.Data["Competitors"][i], gameObject, "RankInterface" );

				// Clicking the first row goes through SelectRecord, which stores its uid in
				// m_strSelectUdid.
				if( i == 0 )
				{
					record.GetComponent<RankBattleTarget>().OnClickRecord();
				}
			}
			else
			{
				record.SetActive( false );
			}
			
			Item newitem = new Item();
			newitem.m_n32Index = i;
			newitem.m_pobjGameObject = record;
			m_objRecords.Add (newitem);
		}
		
		m_objGrids.Reposition();
		
		// Resetting the scroll position and clip origin makes m_fOrignalY below match row 0.
		m_objDraggablePanel.transform.localPosition = Vector3.zero;
		m_objPanel.clipRange = new Vector4(0, 0, m_objPanel.clipRange.z, m_objPanel.clipRange.w);
		
		m_fOrignalY = m_objPanel.transform.localPosition.y;
		m_fLastY = m_objPanel.transform.localPosition.y;

		UISystem.Instance.OnLoadOK (this.gameObject);
	}

	private GameObject findSelectGameObject( string uid )
	{
		// Returns the pooled row that shows uid, or null when uid is empty or no pooled row
		// currently shows it.
		if( string.IsNullOrEmpty(uid) )
		{
			return null;
		}

		for( int i=0; i<m_objRecords.Count; ++i )
		{
			if( m_objRecords[i] == null )
			{
				continue;
			}

			if( uid == m_objRecords[i].m_pobjGameObject.GetComponent<RankBattleTarget>().GetUid() )
			{
				return m_objRecords[i].m_pobjGameObject;
			}
		}

		return null;
	}

	public void SelectRecord( RankBattleTarget obj )
	{
		if( obj == null )
		{
			return;
		}
		
		RankBattleTarget script = obj.GetComponent<RankBattleTarget>();

		// Selecting the already selected uid does nothing, so its highlight stays.
		if( script.GetUid() == m_strSelectUdid )
		{
			return;
		}

		if( m_strSelectUdid != script.GetUid() && m_strSelectUdid != null )
		{
			GameObject oldobj = findSelectGameObject( m_strSelectUdid );
			
			if( oldobj )
			{
				RankBattleTarget oldscript = oldobj.GetComponent<RankBattleTarget>();
				oldscript.Cancel();
			}
		}

		m_strSelectUdid = script.GetUid();
	}

	void Update()
	{
		// Recycling needs at least two rows in the pool.
		if (m_objRecords.Count < 2)
			return;

		int index;
		if (m_fLastY < m_objPanel.transform.localPosition.y)
		{
			float d = m_objPanel.transform.localPosition.y - m_fOrignalY;
			// This is the number of rows scrolled past, minus two spare rows kept above. For d 350
			// and cell 100, that gives 3 - 2 = 1, so the front row, index 0, moves to the back as
			// index 10.
			index = (int)(d / m_objGrids.cellHeight);
			m_fLastY = m_objPanel.transform.localPosition.y;

			index -= 2;	//保证后面多两个item

			while (m_objRecords[0].m_n32Index < index)
			{							//循环list数据
				Item newitem = m_objRecords[0];
				m_objRecords.RemoveAt(0);
				newitem.m_n32Index = m_objRecords[m_objRecords.Count - 1].m_n32Index + 1;
				m_objRecords.Add(newitem);
				// Rows are placed by their index rather than by the grid, at y = -index *
				// cellHeight.
				newitem.m_pobjGameObject.transform.localPosition = new Vector3(0, -newitem.m_n32Index * m_objGrids.cellHeight, 0);

				// A row whose index falls outside the data is hidden. Otherwise it is refilled and
				// its highlight reset by comparing its uid with the selection, because the reused
				// object may still carry another record's highlight.
				if (newitem.m_n32Index >= m_JsData.Count || newitem.m_n32Index < 0  )		//界面数据显示
				{
					newitem.m_pobjGameObject.SetActive( false );
				}
				else
				{
					newitem.m_pobjGameObject.SetActive( true );
					newitem.m_pobjGameObject.GetComponent<RankBattleTarget>().Init( m_JsData[newitem.m_n32Index], this.gameObject, "RankInterface" );
					RankBattleTarget script = newitem.m_pobjGameObject.GetComponent<RankBattleTarget>();

					if( script.GetUid() != m_strSelectUdid )
					{
						script.Cancel();
					}
					else
					{
						script.Active();
					}
				}
			}
		}
		else if (m_fLastY > m_objPanel.transform.localPosition.y) //发现进入视野
		{
			// This is the last index to keep: rows scrolled past, minus 2, plus 10. With rows 1 to
			// 10 in the pool, d 150 and cell 100 give 1 - 2 + 10 = 9, so row 10 moves to the front
			// as index 0.
			float d = m_objPanel.transform.localPosition.y - m_fOrignalY;
			index = (int)(d / m_objGrids.cellHeight);	
			m_fLastY = m_objPanel.transform.localPosition.y;
			index -= 2;		//保证前面多2个后面多两个	
			index += 10;
			while (m_objRecords[m_objRecords.Count - 1].m_n32Index  > index)
			{									//循环list数据
				Item newitem = m_objRecords[m_objRecords.Count - 1];
				m_objRecords.RemoveAt(m_objRecords.Count - 1);
				newitem.m_n32Index = m_objRecords[0].m_n32Index - 1;
				m_objRecords.Insert(0,newitem);
				newitem.m_pobjGameObject.transform.localPosition = new Vector3(0, -newitem.m_n32Index * m_objGrids.cellHeight, 0);

				if (newitem.m_n32Index >= m_JsData.Count || newitem.m_n32Index < 0  )		//界面数据显示
				{
					newitem.m_pobjGameObject.SetActive( false );
				}
				else
				{
					newitem.m_pobjGameObject.SetActive( true );
					newitem.m_pobjGameObject.GetComponent<RankBattleTarget>().Init(m_JsData[newitem.m_n32Index], this.gameObject, "RankInterface");
					RankBattleTarget script = newitem.m_pobjGameObject.GetComponent<RankBattleTarget>();
				
					if( script.GetUid() != m_strSelectUdid )
					{
						script.Cancel();
					}
					else
					{
						script.Active();
					}
				}
			}
		}

		// Stored again so the next frame compares against the current position even when neither
		// branch ran.
		m_fLastY = m_objPanel.transform.localPosition.y;
	}
	
	private void OnClickBack()
	{
		UISystem.Instance.Backward(this.gameObject);
	}

	private void OnClickMyRank()
	{
		// Sends the same request as on load; the reply rebuilds the whole pool and resets the
		// selection.
		WWWForm r = new WWWForm();
		r.AddField("Amount", "150");
		GameServer.Instance.Request("arena.php?do=GetRank", r, OnGetUserRanks);
		UISystem.Instance.StartLoading(this.gameObject);
	}

	private void OnClickTop()
	{
		UserData.Instance.RequestUserRanks();
		UISystem.Instance.StartLoading(this.gameObject);
	}

	private void OnClickRankAwards()
	{
		UISystem.Instance.CreateWindow("GUI/Arena/RankBattle/RankBattleAwards");
	}
}
