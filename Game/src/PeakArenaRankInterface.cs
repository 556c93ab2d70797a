/*
 * Shows a recycling ranking list of up to 150 entries from peakarena.php?do=GetArenaRank, starting
 * either at rank 1 or at the player's own rank. Every request is handled by OnGetUserRanks, which
 * rebinds the list, clears the selection and selects the first row. Init must supply the player's
 * rank before OnClickMyRank or the awards window use it.
 */
using UnityEngine;
using System;
using LitJson;

public class PeakArenaRankInterface : UILayer
{
	PeakArenaRankTarget		m_objSelectRecord;
	JsonData				m_JsData;
	ListCycle				cycle;
	string					m_strSelectUdid;
    /// <summary>
    /// Set by Init; null until Init is called.
    /// </summary>
    string                  m_myRank;

	protected override void OnLoad(UISystem.Navigation op)
	{
		cycle = GetComponent<ListCycle>();
        m_myRank = null;
        op.startLoading = true;
        WWWForm form = new WWWForm();
        form.AddField("StartRank", "1");
        form.AddField("Amount", "150");
        GameServer.Instance.Request("peakarena.php?do=GetArenaRank", form, OnGetUserRanks);
	}
    /// <summary>
    /// 在跳转到排行榜前需要获取自身排名信息
    /// </summary>
    /// <param name="myRank"></param>
    public void Init(string myRank)
    {
        m_myRank = myRank;
    }
    
	private void OnGetUserRanks(GameServer.Response res)
	{
        UISystem.Instance.OnLoadOK(this.gameObject);
		if (!res.Success)
        {
            UISystem.Instance.Backward(this.gameObject);
            return;
        }
		// Cleared before binding, so no row is drawn highlighted from the previous page.
		m_strSelectUdid = null;
		m_JsData = res.Data["Opponents"];
		// Rows are bound by index as needed. Each row compares its Uid with the current
		// m_strSelectUdid to decide its background.
		cycle.Init(res.Data["Opponents"].Count, delegate(int index, GameObject obj)
		{
			obj.GetComponent<PeakArenaRankTarget>().Init(m_JsData[index], m_strSelectUdid, this);
		});
		cycle.ResetPosition();
		if (res.Data["Opponents"].Count > 0)
		{
			// Clicking the first row highlights it and, through SelectRecord, records it as the
			// selection.
			cycle.m_objRecords[0].m_pobjGameObject.GetComponent<PeakArenaRankTarget>().OnClickRecord();
		}
	}
	
	/// <summary>
	/// 更新选择结果
	/// </summary>
	/// <param name="obj"></param>
	public void	SelectRecord(PeakArenaRankTarget obj)
	{
		// Ignores a missing or destroyed row and a repeat of the selected uid. Otherwise the
		// previous row is un-highlighted and the new one stored; the new row highlights itself in
		// its own OnClickRecord.
		if (!obj)
		{
			return;
		}
		if (m_strSelectUdid == obj.GetUid())
		{
			return;
		}
		if (m_objSelectRecord)
		{
			m_objSelectRecord.Cancel();
		}
		m_objSelectRecord = obj;
		m_strSelectUdid = m_objSelectRecord.GetUid();
	}

	///////////////////////////////////////////////////////////
    //
    // UI callback
    //
    ///////////////////////////////////////////////////////////
    private void OnClickBack()
    {
        UISystem.Instance.Backward(this.gameObject);
    }

    private void OnClickMyRank()
    {
        WWWForm form = new WWWForm();
        form.AddField("StartRank", m_myRank);
        form.AddField("Amount", "150");
        GameServer.Instance.Request("peakarena.php?do=GetArenaRank", form, OnGetUserRanks);
        UISystem.Instance.StartLoading(this.gameObject);
    }

    private void OnClickTop()
    {
        UISystem.Instance.StartLoading(this.gameObject);
        WWWForm form = new WWWForm();
        form.AddField("StartRank", "1");
        form.AddField("Amount", "150");
        GameServer.Instance.Request("peakarena.php?do=GetArenaRank", form, OnGetUserRanks);
    }

    private void OnClickPeakAwards()
    {
        UISystem.Instance.CreateWindow("GUI/PeakArena/PeakArenaAwards", delegate(UILayer layer)
        {
            layer.GetComponent<PeakArenaAwards>().Init(m_myRank);
        });
    }
}
