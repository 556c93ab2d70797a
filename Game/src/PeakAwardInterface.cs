/*
 * Shows the peak war award tables in a scrolling grid with two tabs. Loading records the scroll
 * panel's start position and clip range, then requests the award data. The reply keeps that data,
 * fills the grid with rank rewards and sets the player's rank and peak labels. Each tab press
 * rebuilds the grid from the stored data through InsertAwards and puts the panel back at the
 * recorded position and clip.
 */
using LitJson;
using System;
using System.Collections.Generic;
using UnityEngine;

public class PeakAwardInterface : UILayer
{
    public UILabel m_labelMyRank;
    public UILabel m_labelMyPeak;
    public UIGrid m_objGrids;
    public UIDraggablePanel m_objDraggablePanel;
    public UIPanel m_objPanel;
    private JsonData m_JsData;
    public UIButton m_L;
    public UIButton m_R;
    public GameObject m_objPeakAward;
    private List<GameObject> m_objRecords = new List<GameObject>();
    private Vector3 dragPanelPosition;
    private Vector4 UIPanelClip;

    private void InsertAwards(string type)
    {
        // Old rows are destroyed and the list emptied first; Destroy takes effect at frame end, so
        // DetachChildren takes them out of the grid at once and Reposition lays out only the new
        // rows.
        if (this.m_objRecords.Count != 0)
        {
            for (int i = 0; i < this.m_objRecords.Count; i++)
            {
                UnityEngine.Object.Destroy(this.m_objRecords[i]);
            }
            this.m_objRecords.Clear();
            this.m_objGrids.gameObject.transform.DetachChildren();
        }
        if (type == "LevelReward")
        {
            for (int j = 0; j < this.m_JsData[type].Count; j++)
            {
                GameObject obj = UnityEngine.Object.Instantiate(this.m_objPeakAward) as GameObject;
                obj.transform.parent = this.m_objGrids.transform;
                obj.transform.localPosition = new Vector3(0f, 0f, 0f);
                obj.transform.localScale = Vector3.one;
                // Level rewards pass the entry's level field, and rank rewards below pass 0.
                obj.GetComponent<AwardTarget>().Init(this.m_JsData[type][j], "saijipaimingjiangli", type, this.m_JsData[type][j]["level"].ToString());
                // Zero-padded names such as 002 and 010 sort as text in the same order as by
                // index.
                obj.name = j.ToString("000");
                this.m_objRecords.Add(obj);
            }
        }
        else if (type == "RankReward")
        {
            for (int k = 0; k < this.m_JsData[type].Count; k++)
            {
                GameObject obj = UnityEngine.Object.Instantiate(this.m_objPeakAward) as GameObject;
                obj.transform.parent = this.m_objGrids.transform;
                obj.transform.localPosition = new Vector3(0f, 0f, 0f);
                obj.transform.localScale = Vector3.one;
                obj.GetComponent<AwardTarget>().Init(this.m_JsData[type][k], "wangzhejifenpaimingjiangli", type, "0");
                obj.name = k.ToString("000");
                this.m_objRecords.Add(obj);
            }
        }
        UISystem.Instance.OnLoadOK(base.gameObject);
        this.m_objGrids.Reposition();
        // The position and clip are set again on the next tick, after Reposition has run, so they
        // hold after the grid's new layout.
        GameClient.Instance.NextTick(delegate {
            this.m_objDraggablePanel.transform.localPosition = this.dragPanelPosition;
            this.m_objPanel.clipRange = this.UIPanelClip;
        });
    }

    private void OnClickBack()
    {
        UISystem.Instance.Backward(base.gameObject);
    }

    private void OnClickL()
    {
        UISystem.Instance.StartLoading(base.gameObject);
        // Any SpringPanel on the panel is turned off so it stops moving the panel while it is
        // reset.
        if (this.m_objPanel.gameObject.GetComponent<SpringPanel>())
        {
            this.m_objPanel.gameObject.GetComponent<SpringPanel>().enabled = false;
        }
        this.InsertAwards("RankReward");
        // The left tab shows rank rewards and the right tab level rewards, and the button colours
        // are set to match.
        this.m_R.UpdateColor(false, true);
        this.m_L.UpdateColor(true, true);
        this.m_objDraggablePanel.transform.localPosition = this.dragPanelPosition;
        this.m_objPanel.clipRange = this.UIPanelClip;
    }

    private void OnClickR()
    {
        UISystem.Instance.StartLoading(base.gameObject);
        if (this.m_objPanel.gameObject.GetComponent<SpringPanel>())
        {
            this.m_objPanel.gameObject.GetComponent<SpringPanel>().enabled = false;
        }
        this.InsertAwards("LevelReward");
        this.m_R.UpdateColor(true, true);
        this.m_L.UpdateColor(false, true);
        this.m_objDraggablePanel.transform.localPosition = this.dragPanelPosition;
        this.m_objPanel.clipRange = this.UIPanelClip;
    }

    protected override void OnLoad(UISystem.Navigation op)
    {
        this.dragPanelPosition = this.m_objGrids.gameObject.transform.parent.transform.localPosition;
        this.UIPanelClip = this.m_objGrids.gameObject.transform.parent.gameObject.GetComponent<UIPanel>().clipRange;
        this.m_R.UpdateColor(false, true);
        op.startLoading = true;
        GameServer.Instance.Request("peakwar.php?do=GetAward", null, new System.Action<GameServer.Response>(this.OnGetAwards));
    }

    private void OnGetAwards(GameServer.Response res)
    {
        UISystem.Instance.OnLoadOK(base.gameObject);
        if (res.NetError || !res.Success)
        {
            UISystem.Instance.Backward(base.gameObject);
        }
        else
        {
            this.m_JsData = res.Data;
            this.InsertAwards("RankReward");
            // A MyRank of 0 shows a UI string looked up by ID instead of a number.
            if (int.Parse(res.Data["MyRank"].ToString()) == 0)
            {
                this.m_labelMyRank.text = LanguageSystem.Instance.IDTable.GetUIString("weishangbang");
            }
            else
            {
                this.m_labelMyRank.text = res.Data["MyRank"].ToString();
            }
            // The peak shown is MyLevel divided by 3 in integers, plus 1, so MyLevel 0 to 2 gives
            // 1 and 7 gives 3.
            this.m_labelMyPeak.text = (((int.Parse(res.Data["MyLevel"].ToString()) / 3) + 1)).ToString();
        }
    }
}
