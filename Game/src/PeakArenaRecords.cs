/*
 * Lists the player's peak-arena battle records from peakarena.php?do=GetRankRecord in a recycling
 * list and keeps one selected row, identified by its Url. After each reply the selection is
 * cleared and the first row is selected. SelectRecord is where the highlight moves from one row to
 * another.
 */
using UnityEngine;
using System;
using LitJson;

public class PeakArenaRecords : UILayer
{
	PeakArenaRecordTarget		m_objSelectRecord;
	JsonData					m_JsData;
	ListCycle					cycle;
	string						m_strSelectUrl;
	
	protected override void OnLoad(UISystem.Navigation op)
	{
        op.startLoading = true;
		cycle = GetComponent<ListCycle>();
        GameServer.Instance.Request("peakarena.php?do=GetRankRecord", null, OnAckGetRecords);
	}

    private void OnAckGetRecords(GameServer.Response res)
    {
        UISystem.Instance.OnLoadOK(this.gameObject);
        if (!res.Success)
        {
            UISystem.Instance.Backward(this.gameObject);
            return;
        }
        m_strSelectUrl = null;
        m_JsData = res.Data["Records"];
        cycle.Init(res.Data["Records"].Count, delegate(int index, GameObject obj)
        {
            obj.GetComponent<PeakArenaRecordTarget>().Init(m_JsData[index], m_strSelectUrl, this);
        });
        cycle.ResetPosition();
        if (res.Data["Records"].Count > 0)
        {
            cycle.m_objRecords[0].m_pobjGameObject.GetComponent<PeakArenaRecordTarget>().OnClickRecord();
        }
    }

	/// <summary>
	/// 更新选择结果
	/// </summary>
	/// <param name="obj"></param>
	public void	SelectRecord(PeakArenaRecordTarget obj)
	{
		// Unlike the ranking list, this method calls Active on the new row itself, because a
		// record row's click does not highlight the row.
		if (!obj)//	未定义  fake null
		{
			return;
		}
		if (obj.Url == m_strSelectUrl)
		{
			return;
		}
		if (m_objSelectRecord)//	定义且非null
		{
			m_objSelectRecord.Cancel();
		}
        m_objSelectRecord = obj;
        m_objSelectRecord.Active();
		m_strSelectUrl = obj.Url;
	}

	private void OnClickBack()
	{
		UISystem.Instance.Backward(this.gameObject);
	}
}
