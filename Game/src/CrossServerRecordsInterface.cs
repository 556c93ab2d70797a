/*
 * Fetches the player's cross-server fight records from the battle server and shows one list entry
 * per record. OnLoad sends a signed request and keeps the loading screen up, and OnAckGetRecords
 * clears it, builds the entries under the grid, lays them out and resets the scroll panel. Each
 * entry is given this layer, so its selection comes back through SelectRecord, which keeps at most
 * one entry selected by cancelling the previous one.
 */
using UnityEngine;

public class CrossServerRecordsInterface : UILayer
{
    UIDraggablePanel m_objDraagablePanel;
    public GameObject m_objRecordPrefab;              //数据单元预设
    public UIGrid m_objGrids;                         //列表

    CrossServerRecord m_objSelectRecord;              //当前被选中的战报
    CrossServerRecord[] m_objRecords;                 //战报列表
    protected override void OnLoad(UISystem.Navigation op)
    {
        // The scroll panel is looked up on the grid's parent, so the grid must sit directly under
        // a UIDraggablePanel. RefreshList depends on this reference.
        m_objDraagablePanel = m_objGrids.gameObject.transform.parent.GetComponent<UIDraggablePanel>();
        op.startLoading = true;
        WWWForm form = new WWWForm();
        // Sign, Domain, Time and Uid are the same four fields that each battle-server request in
        // these screens sends.
        form.AddField("Sign", UserData.Instance.CrossServer.GetSign());
        form.AddField("Domain", GameClient.Instance.m_strHost);
        form.AddField("Time", UserData.Instance.CrossServer.Gettime());
        form.AddField("Uid", UserData.Instance.Info.UID);
        GameServer.Instance.Request(UserData.Instance.CrossServer.GetBattleServer() + "crossServerBattle.php?do=GetFightRecords", form, OnAckGetRecords);
    }
    /// <summary>
    /// 获取战报回调
    /// </summary>
    /// <param name="res"></param>
    private void OnAckGetRecords(GameServer.Response res)
    {
        // The loading screen is released before the result is checked, so it also closes on
        // failure.
        UISystem.Instance.OnLoadOK(gameObject);
        if (res.NetError || !res.Success)
        {
            UISystem.Instance.Backward(gameObject);
            return;
        }
        m_objRecords = new CrossServerRecord[res.Data["userFightRecords"].Count];
        for (int i = 0; i < res.Data["userFightRecords"].Count; i++)
        {
            m_objRecords[i] = ((GameObject)Instantiate(m_objRecordPrefab)).GetComponent<CrossServerRecord>();
            m_objRecords[i].gameObject.transform.parent = m_objGrids.transform;
            m_objRecords[i].gameObject.transform.localPosition=new Vector3(0,0,0);
            m_objRecords[i].gameObject.transform.localScale = Vector3.one;
            // Entries are named by zero-padded index, so index 7 becomes "007" and the names keep
            // the server's order as text.
            m_objRecords[i].gameObject.name = i.ToString("000");
            // Passing this lets the entry report clicks back to SelectRecord.
            m_objRecords[i].Init(res.Data["userFightRecords"][i], this);
        }
        m_objGrids.Reposition();
        RefreshList();
    }
    /// <summary>
    /// 选中战报
    /// </summary>
    /// <param name="obj"></param>
    public void SelectRecord(CrossServerRecord obj)
    {
        // Clicking the entry that is already selected does nothing. Otherwise the previous entry
        // is told to Cancel before the new one is stored, so only one stays selected.
        if (obj == m_objSelectRecord)
        {
            return;
        }
        if (m_objSelectRecord!=null)
        {
            m_objSelectRecord.Cancel();
        }
        m_objSelectRecord = obj;
    }
    /// <summary>刷新列表位置</summary>
    private void RefreshList()
    {
        m_objDraagablePanel.ResetPosition();
        m_objDraagablePanel.ResetPosition();
    }
    /// <summary>
    /// 返回
    /// </summary>
    void OnClickBack()
    {
        UISystem.Instance.Backward(gameObject);
    }
}
