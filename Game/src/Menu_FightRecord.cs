/*
 * The fight record screen. OnLoad requests the records. In the response, element 0 of FightRecords
 * is the player's own summary and the remaining elements become rows cloned from a template.
 * SelectRecord keeps at most one selected row; the battle and friend-request buttons act on it. A
 * category picker hides rows by Type. After a free battle, all rows are destroyed and fetched
 * again.
 */
using UnityEngine;
using LitJson; //Json库，用于构建和读取Json结构。

//界面逻辑
public class Menu_FightRecord : UILayer
{
	//菜单和设置
	public UITexture  m_objHeaderTex;
	public UILabel    m_objName;
	public UILabel    m_objLevel;
	public UILabel    m_objRate;
	public UILabel    m_objCnt;
	public UIDraggablePanel m_objDraagablePanel;
	//复制对象.
	public GameObject m_objFightRecord;
	public UIGrid     m_objGrids;

	
	//当前焦点对象.
	private FightRecord m_objSelectRecord;
	/// <summary>
	/// Filter label keys. The index doubles as the record Type, with 0 meaning all.
	/// </summary>
	private string[] m_strRecordClass;
    
    
    //记录索引
	FightRecord[] m_objRecords;
	protected override void OnLoad( UISystem.Navigation op )
	{
		
		m_strRecordClass = new string[5];
		m_strRecordClass[0] = "Label_all";
		m_strRecordClass[1] = "Label_ziqc";
		m_strRecordClass[2] = "Label_pwz";
        m_strRecordClass[3] = "xiuxianmoshi";
        m_strRecordClass[4] = "jingjimoshi";
		op.startLoading = true;
        GameServer.Instance.Request("record.php?do=GetFightRecord", null, OnAckGetFightRecords);
	}

	void OnAckGetFightRecords( GameServer.Response res )
	{
		UISystem.Instance.OnLoadOK( gameObject );

        if (res.NetError || !res.Success)
        {
            // Any failure navigates back rather than leaving an empty screen.
            UISystem.Instance.Backward( gameObject );
            return ;
        }

        // Drops the selection before the rows are rebuilt.
        SelectRecord(null);
       
        m_objName.text = res.Data["FightRecords"][0]["NickName"].ToString();
        m_objLevel.text = res.Data["FightRecords"][0]["Level"].ToString();
        // Uses the same truncated percentage as the rows: 3 wins of 4 give 75%.
        if (int.Parse(res.Data["FightRecords"][0]["Total"].ToString()) == 0)
        {
            m_objRate.text = "--";
        }
        else
        {
            m_objRate.text = (int.Parse(res.Data["FightRecords"][0]["Win"].ToString()) * 100 / int.Parse(res.Data["FightRecords"][0]["Total"].ToString())).ToString() + "%";
        }
        m_objCnt.text = res.Data["FightRecords"][0]["Total"].ToString();
        //加载头像.
        ResourceSystem.LoadAsync( Common.GetCardHeadPath(res.Data["FightRecords"][0]["Avatar"].ToString(), res.Data["FightRecords"][0]["Sex"].ToString() ), delegate (Object asset) {
                m_objHeaderTex.mainTexture = asset as Texture;
                });
        //清空当前的记录.
        if (m_objRecords != null)
        {
            for (int i = 0; i < m_objRecords.Length; i++)
            {
                GameObject.Destroy(m_objRecords[i].gameObject);
            }
            m_objRecords = null;
            m_objGrids.gameObject.transform.DetachChildren();
        }
        // The row count is one less than the entry count, so 6 entries give 5 rows.
        m_objRecords = new FightRecord[res.Data["FightRecords"].Count - 1];
        for (int i = 1; i < res.Data["FightRecords"].Count; i++)
        {
            m_objRecords[i - 1] = GameObject.Instantiate(m_objFightRecord).GetComponent<FightRecord>();

            m_objRecords[i - 1].gameObject.transform.parent = m_objGrids.transform;
            m_objRecords[i - 1].gameObject.transform.localPosition = new Vector3(0, 0, 0);
            m_objRecords[i - 1].gameObject.transform.localScale = Vector3.one;
            // Zero-padded names such as 000012 keep server order if the grid sorts by name.
            m_objRecords[i - 1].gameObject.name = (i - 1).ToString("000000");
            m_objRecords[i - 1].Init(res.Data["FightRecords"][i],this);
        }

        m_objGrids.Reposition();
        RefreshList();        
	}

    public void SelectRecord(FightRecord obj)
    {
        // Selecting the current row again, or passing null while nothing is selected, does
        // nothing.
        if (obj == m_objSelectRecord) return;

        if (m_objSelectRecord != null)
        {
            m_objSelectRecord.Cancel();
        }

        m_objSelectRecord = obj;
    }

    void RefreshList()
    {
        // Resetting the panel on both sides of Reposition makes the scroll bounds follow the final
        // layout.
        m_objDraagablePanel.ResetPosition();
        m_objGrids.Reposition();
        m_objDraagablePanel.ResetPosition();
    }

    //返回按钮.
    void OnClickBack()
    {
        UISystem.Instance.Backward( gameObject );
    }

    //对战.
    void OnClickBattle()
    {
        // Needs a selected row, because the free battle uses its Uid.
        if (m_objSelectRecord == null) return;

        UISystem.Instance.CreateWindow("GUI/Battle/BattleGround", delegate(UILayer layer){
            BattleGroundBase script = layer.GetComponent<BattleGroundBase>();
            script.StartFreeBattle( OnBattleResult, m_objSelectRecord.GetUid(), false );
            });

    }

	void OnBattleResult( bool bWin, JsonData result )
	{
        // The selection is cleared because its row is destroyed next. OnAckGetFightRecords
        // rebuilds the rows from the fresh response.
        m_objSelectRecord = null;
        //清空当前的记录.
        if (m_objRecords != null)
        {
            for (int i = 0; i < m_objRecords.Length; i++)
            {
                GameObject.Destroy(m_objRecords[i].gameObject);
            }
            m_objRecords = null;
            m_objGrids.gameObject.transform.DetachChildren();
        }
		//重新获取.
		GameServer.Instance.Request( "record.php?do=GetFightRecord", null, OnAckGetFightRecords ); //获取战斗记录.

        UISystem.Instance.StartLoading( gameObject );
	}

    void OnClickFriendApply()
    {
        // Unity's bool conversion also treats a destroyed row as false.
        if (!m_objSelectRecord) return;

        WWWForm form = new WWWForm();
        form.AddField("FUid", m_objSelectRecord.GetUid());

        GameServer.Instance.Request("friend.php?do=Apply", form, OnAckFriendApply);

        UISystem.Instance.StartLoading( gameObject );

    }

    void OnAckFriendApply(GameServer.Response res)
    {
        UISystem.Instance.OnLoadOK( gameObject );

        // The confirmation box appears only on success.
        if (!res.Success || res.NetError) return;

        UISystem.Instance.CreateMessageBox("GUI/CommonWindows/Alpha_MsgBox", delegate(UIMessageBox layer)
        {
            Alpha_MsgBox script = layer.GetComponent<Alpha_MsgBox>();
            script.Init("已发送好友申请", "dialog_sclose");
        });
    }

    void OnClickClass()
    {
        UISystem.Instance.CreateMessageBox("GUI/CommonWindows/SelectGroup", delegate(UIMessageBox layer)
        {
            SelectGroup sg = layer.GetComponent<SelectGroup>();
            for (int i = 0; i < m_strRecordClass.Length; i++)
            {
                sg.AddElement(m_strRecordClass[i], i);
            }
            // The picker always opens at index 0, which is "all", regardless of the active filter.
            sg.setSelectElement(0);
            sg.ShowGroup(OnClickRecordClass);
        });
    }
    void OnClickRecordClass(int id)
    {
        // id 0 shows every row. Any other id shows only rows whose Type string equals it, so id 3
        // keeps Type "3".
        for (int i = 0; i < m_objRecords.Length; i++)
        {
            if (id == 0)
            {
                m_objRecords[i].gameObject.SetActive(true);
            }
            else
            {
                if (m_objRecords[i].GetRecordType() == id.ToString())
                {
                    m_objRecords[i].gameObject.SetActive(true);
                }
                else
                {
                    m_objRecords[i].gameObject.SetActive(false);
                }
            }

        }
        // Repositions one tick later, after the active states change.
        GameClient.Instance.NextTick(RefreshList);
    }

}
