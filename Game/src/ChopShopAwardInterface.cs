/*
 * Shows a scrollable list of rank reward tiers fetched from the server. OnLoad records the scroll
 * panel's starting position and clip, marks the layer as loading and sends the request. OnGetAward
 * ends the loading state and goes back on any network or server failure. Otherwise it rebuilds one
 * ChopShopAwardItem row per entry under the grid, then restores the saved scroll state on the next
 * tick.
 */
using System.Collections.Generic;

using LitJson;

using UnityEngine;

/// <summary>
/// 排名奖励界面脚本
/// </summary>
public class ChopShopAwardInterface : UILayer
{
    private JsonData m_JsData;

    public UIGrid m_objGrids;
    private List<GameObject> m_objRecords = new List<GameObject>();

    public GameObject m_objperson;
    
    /// <summary>
    /// Captured once in OnLoad so that every rebuilt list opens at the panel's starting scroll
    /// position rather than where an earlier drag left it.
    /// </summary>
    Vector3 dragPanelPosition;
    Vector4 UIPanelClip;
    public UIDraggablePanel m_objDraggablePanel;
    public UIPanel m_objPanel;
    
    protected override void OnLoad(UISystem.Navigation op)
    {
        dragPanelPosition = m_objGrids.gameObject.transform.parent.transform.localPosition;
        UIPanelClip = m_objGrids.gameObject.transform.parent.gameObject.GetComponent<UIPanel>().clipRange;
        
        op.startLoading = true;
        GameServer.Instance.Request("devoteMazeActivity.php?do=GetRankRewardList", (WWWForm)null, OnGetAward);
    }

    private void OnGetAward(GameServer.Response res)
    {
        UISystem.Instance.OnLoadOK(this.gameObject);
        if (res.NetError || !res.Success)
        {
            UISystem.Instance.Backward(this.gameObject);
            return;
        }

        // 清空活动List
        if (m_objRecords.Count != 0)
        {
            for (int i = 0; i < m_objRecords.Count; ++i)
            {
                Destroy(m_objRecords[i]);
            }
            m_objRecords.Clear();
            m_objGrids.gameObject.transform.DetachChildren();
        }

        m_JsData = res.Data["rankRewardList"];
        for (int i = 0; i < m_JsData.Count; i++)
        {
            GameObject tempObj = GameObject.Instantiate(m_objperson) as GameObject;
            tempObj.transform.parent = m_objGrids.transform;
            tempObj.transform.localPosition = new Vector3(0, 0, 0);
            tempObj.transform.localScale = Vector3.one;
            tempObj.GetComponent<ChopShopAwardItem>().Init(m_JsData[i], this, true);
            // Zero-padded names keep the rows in index order when compared as text, e.g. index 5
            // becomes "005" and index 12 becomes "012".
            tempObj.name = i.ToString("000");
            m_objRecords.Add(tempObj);
        }

        m_objGrids.Reposition();
        // Deferred by one tick, after Reposition, to put the drag panel and clip back to the
        // values saved in OnLoad.
        GameClient.Instance.NextTick(() =>
        {
            this.m_objDraggablePanel.transform.localPosition = dragPanelPosition;
            m_objPanel.clipRange = UIPanelClip;
        });
    }
    /// <summary>
    /// 返回
    /// </summary>
    private void OnClickBack()
    {
        UISystem.Instance.Backward(this.gameObject);
    }
}
