/*
 * Builds a scrollable list of cross-server battle rewards from a server request and switches
 * between two reward views. OnLoad and the two tab handlers each post the same form, differing
 * only in m_type, to the battle server's GetRewardList, and every reply lands in OnGetAward. That
 * handler discards the previous rows, builds one CrossServerAwardPersonItem per reward entry,
 * repositions the grid and then restores the scroll position saved in OnLoad. The items read
 * m_type back through their parent reference, so it must already hold the tab's value when the
 * reply arrives.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using LitJson;

public class CrossServerAwardInterface : UILayer
{
 
    public UIGrid m_objGrids;
    public UIButton m_L;
    public UIButton m_R;
    public GameObject m_objperson;
    JsonData m_JsData;

    private List<GameObject> m_objRecords = new List<GameObject>();
    /// <summary>
    /// 1 selects the winReward and failReward lists, 0 selects rankReward. It defaults to 1, which
    /// matches the tab tinting done at the end of OnLoad.
    /// </summary>
    public int m_type = 1;
    /// <summary>
    /// This and UIPanelClip are captured once in OnLoad and written back after each rebuild and tab
    /// switch, so every list starts from the same scroll offset.
    /// </summary>
    Vector3 dragPanelPosition;
    Vector4 UIPanelClip;
    public UIDraggablePanel m_objDraggablePanel;
    public UIPanel m_objPanel;
    protected override void OnLoad(UISystem.Navigation op)
    {
        dragPanelPosition = m_objGrids.gameObject.transform.parent.transform.localPosition;
        UIPanelClip = m_objGrids.gameObject.transform.parent.gameObject.GetComponent<UIPanel>().clipRange;
        // The loading state stays on until OnGetAward calls OnLoadOK.
        op.startLoading = true;
        WWWForm form = new WWWForm();
        form.AddField("Type", m_type.ToString());
        form.AddField("Sign",UserData.Instance.CrossServer.GetSign());
        form.AddField("Domain", GameClient.Instance.m_strHost);
        form.AddField("Time", UserData.Instance.CrossServer.Gettime().ToString());
        form.AddField("Uid", UserData.Instance.Info.UID);
        GameServer.Instance.Request(UserData.Instance.CrossServer.GetBattleServer() + "crossServerBattle.php?do=GetRewardList", form,  this.OnGetAward);

        m_R.UpdateColor(false, true);
      }

    private void OnGetAward(GameServer.Response res)
    {
        
        // This runs before the error check, so the loading state ends on both success and failure.
        UISystem.Instance.OnLoadOK(gameObject);
        if (res.NetError || !res.Success)
        {
            // On failure the layer is closed and the server's error text is shown in a message
            // box.
            UISystem.Instance.Backward(gameObject);
            UISystem.Instance.CreateMessageBox("GUI/CommonWindows/Alpha_MsgBox", layer =>
            {
                Alpha_MsgBox box = layer.GetComponent<Alpha_MsgBox>();
                box.Init("", "dialog_sclose");
                box.setInfoText(res.ErrorMessage);
            });
            return;
        }
        // Unity's Destroy takes effect only at the end of the frame, so the rows are also
        // detached; otherwise Reposition below would still lay out the dying rows.
        if (m_objRecords.Count != 0)
        {
            for (int i = 0; i < m_objRecords.Count; ++i)
            {
                Destroy(m_objRecords[i]);
            }
            m_objRecords.Clear();
            m_objGrids.gameObject.transform.DetachChildren();
        }
        // With m_type 1 the first block holds winning-side rewards, and with 0 it holds rank
        // rewards.
        if (m_type == 1)
        {
            m_JsData = res.Data["winReward"];
        }
        else
        {
            m_JsData = res.Data["rankReward"];
        }
        for (int i = 0; i < m_JsData.Count; ++i)
        {
            GameObject go = Instantiate(m_objperson) as GameObject;
            go.transform.parent = m_objGrids.transform;
            go.transform.localPosition = new Vector3(0,0,0);
            go.transform.localScale = Vector3.one;
            // The third argument tells the item which side's title to show; it matters only while
            // m_type is 1.
            go.GetComponent<CrossServerAwardPersonItem>().Init(m_JsData[i],this, true);
            // Zero-padded names keep text order equal to index order, for example row 7 becomes
            // "007" and sorts before "010".
            go.name = i.ToString("000");
            m_objRecords.Add(go);
        }

        // Only the win/fail view has a second block, and its rows are appended after the win rows
        // with win set to false.
        if (m_type == 1)
        {
            m_JsData = res.Data["failReward"];
            for (int i = 0; i < res.Data["failReward"].Count; ++i)
            {
                GameObject go = Instantiate(m_objperson) as GameObject;
                go.transform.parent = m_objGrids.transform;
                go.transform.localPosition = new Vector3(0, 0, 0);
                go.transform.localScale = Vector3.one;
                go.GetComponent<CrossServerAwardPersonItem>().Init(m_JsData[i], this, false);
                go.name = (m_JsData.Count + i).ToString("000");
                m_objRecords.Add(go);
            }
        }
        m_objGrids.Reposition();
        // The saved position and clip are applied through NextTick, a tick after Reposition,
        // instead of immediately.
        GameClient.Instance.NextTick(()=> 
        {
            m_objDraggablePanel.transform.localPosition = dragPanelPosition;
            m_objPanel.clipRange = UIPanelClip;
        });
    }

    void OnClickBack()
    {
        UISystem.Instance.Backward(this.gameObject);
    }

    void OnClickR()
    {
        // A click on the tab already shown returns early, so it sends no duplicate request.
        if (m_type == 0)
        {
            return;
        }
        m_type = 0;
        UISystem.Instance.StartLoading(this.gameObject);
        // A SpringPanel still animating would keep moving the panel away from the position
        // restored below, so it is stopped first.
        if (m_objPanel.gameObject.GetComponent<SpringPanel>())
        {
            m_objPanel.gameObject.GetComponent<SpringPanel>().enabled = false;
        }
        WWWForm form = new WWWForm();
        form.AddField("Type", m_type.ToString());
        form.AddField("Sign", UserData.Instance.CrossServer.GetSign());
        form.AddField("Domain", GameClient.Instance.m_strHost);
        form.AddField("Time", UserData.Instance.CrossServer.Gettime().ToString());
        form.AddField("Uid", UserData.Instance.Info.UID);
        GameServer.Instance.Request(UserData.Instance.CrossServer.GetBattleServer() + "crossServerBattle.php?do=GetRewardList", form, this.OnGetAward);
        
        // The tint is swapped before the reply arrives, while the old rows stay visible until
        // OnGetAward replaces them.
        m_R.UpdateColor(true, true);
        m_L.UpdateColor(false, true);
        m_objDraggablePanel.transform.localPosition = dragPanelPosition;
        m_objPanel.clipRange = UIPanelClip;
    }

    void OnClickL()
    {
        if (m_type == 1)
        {
            return;
        }
        m_type = 1;
        UISystem.Instance.StartLoading(this.gameObject);
        if (m_objPanel.gameObject.GetComponent<SpringPanel>())
        {
            m_objPanel.gameObject.GetComponent<SpringPanel>().enabled = false;
        }
        WWWForm form = new WWWForm();
        form.AddField("Type", m_type.ToString());
        form.AddField("Sign", UserData.Instance.CrossServer.GetSign());
        form.AddField("Domain", GameClient.Instance.m_strHost);
        form.AddField("Time", UserData.Instance.CrossServer.Gettime().ToString());
        form.AddField("Uid", UserData.Instance.Info.UID);
        GameServer.Instance.Request(UserData.Instance.CrossServer.GetBattleServer() + "crossServerBattle.php?do=GetRewardList", form, this.OnGetAward);

        m_R.UpdateColor(false, true);
        m_L.UpdateColor(true, true);
        m_objDraggablePanel.transform.localPosition = dragPanelPosition;
        m_objPanel.clipRange = UIPanelClip;
    }
}
