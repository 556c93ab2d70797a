/*
 * Shows the arena opponent list. On load and on every refresh it requests the competitor list,
 * rebuilds one record per competitor under the grid, selects the first one and starts the cooldown
 * countdown from the server's value. Records report clicks through SelectRecord, which keeps a
 * single selection by un-highlighting the previous record. Fighting opens the battle ground window
 * for the selected record's uid, but only while the countdown is at zero. The battle result
 * restarts the countdown, requests the list again and shows any chip award.
 */
using UnityEngine;
using System;
using LitJson;

public class FreeBattle : UILayer
{
    public UIGrid m_objGrids;
    public GameObject m_objFreeBattleTargetRecord;
	private FreeBattleTarget m_objSelectRecord = null;
	public TimeCountdown m_labelCDTime;
    private GameObject[] m_objFreeRecords = null;
    private UIDraggablePanel m_objDraggablePanel = null;

    protected override void OnLoad(UISystem.Navigation op)
    {
        // The draggable panel is the grid's parent; it is cached so ListRefresh can reset the
        // scroll position.
        m_objDraggablePanel = m_objGrids.gameObject.transform.parent.GetComponent<UIDraggablePanel>();
        // The loading state stays on until OnAckGetCompetitor calls OnLoadOK.
        op.startLoading = true;

        GameServer.Instance.Request("arena.php?do=GetCompetitors", null, OnAckGetCompetitor);
    }

    private void OnAckGetCompetitor(GameServer.Response res)
    {
        // Loading is cleared before the result is checked, so it also ends on failure; the window
        // then navigates back.
        UISystem.Instance.OnLoadOK(base.gameObject);

        if (res.NetError == true || res.Success == false)
        {
            UISystem.Instance.Backward(base.gameObject);
            return;
        }

        // Old records are destroyed and then detached. Destroy only takes effect at the end of the
        // frame, so DetachChildren keeps Reposition from laying them out.
        if (m_objFreeRecords != null)
        {
            for (int i = 0; i < m_objFreeRecords.Length; i++)
            {
                Destroy(m_objFreeRecords[i]);
            }
            m_objGrids.gameObject.transform.DetachChildren();
            m_objFreeRecords = null;
        }
        m_objFreeRecords = new GameObject[res.Data["Competitors"].Count];

        for (int i = 0; i < res.Data["Competitors"].Count; i++)
        {
            m_objFreeRecords[i] = Instantiate(m_objFreeBattleTargetRecord) as GameObject;
            m_objFreeRecords[i].transform.parent = m_objGrids.transform;
            m_objFreeRecords[i].transform.localPosition = new Vector3(0, 0, 0);
            m_objFreeRecords[i].transform.localScale = Vector3.one;
            // Zero-padded names such as "007" or "012" make names sort in index order.
            m_objFreeRecords[i].name = i.ToString("000");
            m_objFreeRecords[i].GetComponent<FreeBattleTarget>().Init(res.Data["Competitors"][i], this);
			
			// The first record is clicked automatically, so Fight has a target without any user
			// input. With an empty list, no record is clicked here.
			if(i == 0){
				m_objFreeRecords[i].GetComponent<FreeBattleTarget>().OnClickRecord();
			}
        }
        m_objGrids.Reposition();

		// The countdown arrives as a value that is parsed from its string form; a non-integer
		// value throws.
		int iCDTime = int.Parse(res.Data["Countdown"].ToString());
		m_labelCDTime.setTime(iCDTime);
		
		// This is deferred one tick so the panel reset and the grid layout run after the new
		// children are in place.
		GameClient.Instance.NextTick(ListRefresh);
    }
    
    /// <summary>
    /// Clicking the current selection again is ignored. The clicked record has already shown its
    /// own highlight before it calls this.
    /// </summary>
    public void SelectRecord(FreeBattleTarget obj)
	{
		if(m_objSelectRecord == obj){
			return;
		}
		
		if(m_objSelectRecord != null){
			m_objSelectRecord.Cancel();	
		}
		
		m_objSelectRecord = obj;
	}

	private void ListRefresh()
	{
		m_objDraggablePanel.ResetPosition();
		m_objGrids.Reposition();
	}
    
    private void OnClickFight()
    {
		if(m_objSelectRecord == null){ return; }
		
		// Fight is refused while the countdown runs; it reaches zero by ticking down or through
		// OnBuyFreeBattleTime.
		if(m_labelCDTime.NowTime > 0){
			GameClient.Instance.PopGeneralMessageBox("bossLineupCdTip");
			return;
		}
		
        UISystem.Instance.CreateWindow("GUI/Battle/BattleGround", (UILayer layer) =>
        {
            BattleGroundBase insBg = layer.GetComponent<BattleGroundBase>();
            insBg.StartFreeBattle(OnBattleResult,m_objSelectRecord.GetUid(),true);
        });
    }
    
    private void OnBattleResult(bool bWin,JsonData result)
    {
        // A null result updates nothing, not even the list.
        if (result == null)
        {
            return;
        }

		// The countdown restarts at 600 only if it is not already running, so remaining time is
		// never extended.
		if( m_labelCDTime.NowTime <= 0 ){
			m_labelCDTime.setTime(600);
		}
        // The list is requested again even when the result is empty.
        OnClickRefresh();
        
        if (result.Count == 0)
        {
            return;
        }
		
		if( result.Contains("Award") )
		{
			DebugLog.Log(result.ToJson());
			if( result["Award"].Contains("Chip") )
			{
				// The chip award becomes a bonus key; for example, Chip 5 gives "Chip_5".
				BonusShow.AddBonus("Chip_"+result["Award"]["Chip"].ToString());
				BonusShow.Show (null);
			}
		}
    }
    
    private void OnClickRefresh()
    {
        GameServer.Instance.Request("arena.php?do=GetCompetitors", null, OnAckGetCompetitor);
        // Loading started here is cleared by the OnLoadOK call in OnAckGetCompetitor.
        UISystem.Instance.StartLoading(this.gameObject);
    }
    
    private void OnClickBack()
    {
        UISystem.Instance.Backward(this.gameObject);
    }
	
	void OnBuyTime()
	{
		UserData.Instance.RequestBuyTime(UserData.ECoolTimeType.FreeBattle, m_labelCDTime.NowTime);
	}

	private void OnBuyFreeBattleTime(GameServer.Response res)
	{	
		if (res.Success == true)
		{
			// On success the countdown drops to zero and the server's "Cash" value is subtracted
			// from the local cash.
			m_labelCDTime.setTime(0);
			UserData.Instance.Info.Cash -= System.Int32.Parse(res.Data["Cash"].ToString());
		}
	}
}
