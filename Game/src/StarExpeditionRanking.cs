/*
 * Ranking screen with two tabs, point rank and layer rank, that requests up to 150 entries from
 * the server and shows them through a pool of ten recycled rows. Each response destroys the old
 * rows, builds ten new ones from the row prefab, fills those that have data, hides the rest, then
 * scrolls back to the top. Update watches the panel's vertical position and moves rows that
 * scrolled out at one end to the other end, re-initialising them with the entry at their new
 * index. The selected row is tracked by uid so its highlight follows the data through recycling.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class StarExpeditionRanking : UILayer
{
    public UIGrid m_objGrids;
    public GameObject m_objRankBattleTargetRecord;

    public GameObject _left_liang;
    public GameObject _left_an;
    public GameObject _right_liang;
    public GameObject _right_an;
    /// <summary>
    /// 0 for the point-rank tab, 1 for the layer-rank tab; OnClickMyRank and OnClickTop use it to
    /// pick the request, and rows get the source "UserInfo" + rankType.
    /// </summary>
    int rankType = 0;

    /// <summary>
    /// Row pool kept in display order: the first item has the lowest entry index, and Update keeps
    /// the indexes consecutive by moving items between the two ends.
    /// </summary>
    private List<Item> m_objRecords = new List<Item>();

    private RankBattleTarget m_objSelectRecord;
    private UIDraggablePanel m_objDraggablePanel;
    private UIPanel m_objPanel;
    private LitJson.JsonData m_JsData;

    /// <summary>
    /// Panel y right after the last rebuild; scroll distance in Update is measured from here.
    /// </summary>
    float m_fOrignalY;
    /// <summary>
    /// Panel y seen on the previous frame, compared each frame to tell the scroll direction.
    /// </summary>
    float m_fLastY;

    /// <summary>
    /// Uid of the highlighted entry, or null when none; cleared on every rebuild.
    /// </summary>
    String m_strSelectUdid = null;

    protected override void OnLoad(UISystem.Navigation op)
    {
        // The grid sits directly under the draggable panel, and the same object carries the
        // clipping UIPanel.
        m_objDraggablePanel = m_objGrids.gameObject.transform.parent.GetComponent<UIDraggablePanel>();
        m_objPanel = m_objDraggablePanel.gameObject.GetComponent<UIPanel>();
        // Keeps the screen in its loading state until a response handler calls OnLoadOK.
        op.startLoading = true;
        LoadBPRanking(0);
        rankType = 0;

        _left_liang.SetActive(true);
        _left_an.SetActive(false);
        _right_liang.SetActive(false);
        _right_an.SetActive(true);
    }

    /// <summary>
    /// Requests point ranks starting at rank i, 150 entries at a time; the response goes to
    /// OnGetUserBPRanks.
    /// </summary>
    void LoadBPRanking(int i)
    {
        WWWForm form = new WWWForm();
        form.AddField("PointStartRank", i);
        form.AddField("Amount", 150);
        GameServer.Instance.Request("pve.php?do=GetPointRank", form, OnGetUserBPRanks);
    }

    /// <summary>
    /// Same endpoint as the point ranks but sends LayerStartRank, and the response is read from
    /// UserLayerRank by OnGetUserCSRanks.
    /// </summary>
    void LoadCSRanking(int i)
    {
        var form = new WWWForm();
        form.AddField("LayerStartRank", i);
        form.AddField("Amount", 150);
        GameServer.Instance.Request("pve.php?do=GetPointRank", form, OnGetUserCSRanks);
    }


    void OnGetUserCSRanks(GameServer.Response res)
    {
        UISystem.Instance.OnLoadOK(this.gameObject);
        // A failed request ends loading and leaves the screen.
        if (res.NetError || !res.Success)
        {
            UISystem.Instance.OnLoadOK(this.gameObject);
            UISystem.Instance.Backward(this.gameObject);
            return;
        }

        // Old rows are destroyed before new ones are built so the pool never holds more than ten.
        if (m_objRecords.Count != 0)
        {
            for (int i = 0; i < m_objRecords.Count; ++i)
                Destroy(m_objRecords[i].m_pobjGameObject);
            m_objRecords.Clear();
        }

        m_strSelectUdid = null;
        // Kept so Update can fill recycled rows with entries past the first ten.
        m_JsData = res.Body["UserLayerRank"];

        // Only ten rows exist whatever the entry count: with 150 entries, rows 0-9 show entries
        // 0-9 and Update fills later ones while scrolling; with 4 entries, rows 4-9 are created
        // hidden.
        for (int i = 0; i < 10; ++i)
        {
            GameObject obj = Instantiate(m_objRankBattleTargetRecord) as GameObject;
            obj.transform.parent = m_objGrids.transform;
            obj.transform.localPosition = new Vector3(0, 0, 0);
            obj.transform.localScale = Vector3.one;
            obj.name = i.ToString("000");
            if (i < res.Body["UserLayerRank"].Count)
            {
                obj.GetComponent<StarExpeditionRankBattleTarget>().Init(res.Body["UserLayerRank"][i], this.gameObject, "UserInfo" + rankType);
                // The first entry is selected automatically, which highlights it and makes its uid
                // the selection.
                if (i == 0)
                    obj.GetComponent<StarExpeditionRankBattleTarget>().OnClickRecord();
            }
            else
                obj.SetActive(false);

            Item it = new Item();
            it.m_n32Index = i;
            it.m_pobjGameObject = obj;

            m_objRecords.Add(it);
        }

        // Scroll is reset to the top and both reference ys are read after the reset, so Update
        // starts from zero movement.
        m_objGrids.Reposition();
        m_objDraggablePanel.transform.localPosition = Vector3.zero;
        m_objPanel.clipRange = new Vector4(0, 0, m_objPanel.clipRange.z, m_objPanel.clipRange.w);
        m_fOrignalY = m_objPanel.transform.localPosition.y;
        m_fLastY = m_objPanel.transform.localPosition.y;

        UISystem.Instance.OnLoadOK(this.gameObject);
        m_objGrids.GetComponent<UIGrid>().repositionNow = true;
    }


    /// <summary>
    /// Same rebuild as OnGetUserCSRanks, but from the UserPointRank array of the point-rank
    /// response.
    /// </summary>
    void OnGetUserBPRanks(GameServer.Response res)
    {
        UISystem.Instance.OnLoadOK(this.gameObject);
        if (res.NetError || !res.Success)
        {
            UISystem.Instance.OnLoadOK(this.gameObject);
            UISystem.Instance.Backward(this.gameObject);
            return;
        }

        if (m_objRecords.Count != 0)
        {
            for (int i = 0; i < m_objRecords.Count; ++i)
                Destroy(m_objRecords[i].m_pobjGameObject);
            m_objRecords.Clear();
        }

        m_strSelectUdid = null;
        m_JsData = res.Body["UserPointRank"];

        for (int i = 0; i < 10; ++i)
        {
            GameObject obj = Instantiate(m_objRankBattleTargetRecord) as GameObject;
            obj.transform.parent = m_objGrids.transform;
            obj.transform.localPosition = new Vector3(0, 0, 0);
            obj.transform.localScale = Vector3.one;
            obj.name = i.ToString("000");
            if (i < res.Body["UserPointRank"].Count)
            {
                obj.GetComponent<StarExpeditionRankBattleTarget>().Init(res.Body["UserPointRank"][i], this.gameObject, "UserInfo" + rankType);
                if (i == 0)
                    obj.GetComponent<StarExpeditionRankBattleTarget>().OnClickRecord();
            }
            else
                obj.SetActive(false);

            Item it = new Item();
            it.m_n32Index = i;
            it.m_pobjGameObject = obj;

            m_objRecords.Add(it);
        }

        m_objGrids.Reposition();
        m_objDraggablePanel.transform.localPosition = Vector3.zero;
        m_objPanel.clipRange = new Vector4(0, 0, m_objPanel.clipRange.z, m_objPanel.clipRange.w);
        m_fOrignalY = m_objPanel.transform.localPosition.y;
        m_fLastY = m_objPanel.transform.localPosition.y;

        UISystem.Instance.OnLoadOK(this.gameObject);
        m_objGrids.GetComponent<UIGrid>().repositionNow = true;
    }

    /// <summary>
    /// Pairs a row object with the entry index it currently shows; Update changes the index when it
    /// recycles the row.
    /// </summary>
    class Item
    {
        public int m_n32Index;
        public GameObject m_pobjGameObject;
    }

    /// <summary>
    /// Linear search of the pool for the row whose current entry has this uid; returns null for a
    /// null or empty uid, or when no pooled row is showing that entry at the moment.
    /// </summary>
    private GameObject findSelectGameObject(string uid)
    {
        if (string.IsNullOrEmpty(uid))
            return null;
   
        for (int i = 0; i < m_objRecords.Count; ++i)
        {
            if (m_objRecords[i] == null)
                continue;
   
            if (uid == m_objRecords[i].m_pobjGameObject.GetComponent<StarExpeditionRankBattleTarget>().GetUid())
                return m_objRecords[i].m_pobjGameObject;
        }
   
        return null;
    }

    /// <summary>
    /// Called by a clicked row after it has highlighted itself: unhighlights the previously
    /// selected row if it is still in the pool, then records the new uid. Clicking the row that is
    /// already selected changes nothing.
    /// </summary>
    public void SelectRecord(StarExpeditionRankBattleTarget obj)
    {
        if (obj == null)
            return;
        StarExpeditionRankBattleTarget tar = obj.GetComponent<StarExpeditionRankBattleTarget>();

        if (tar.GetUid() == m_strSelectUdid)
            return;

        if (m_strSelectUdid != tar.GetUid() && m_strSelectUdid != null)
        {
            GameObject Obj = findSelectGameObject(m_strSelectUdid);
            if (Obj)
            {
                StarExpeditionRankBattleTarget objTarget = Obj.GetComponent<StarExpeditionRankBattleTarget>();
                objTarget.Cancel();
            }
        }



        m_strSelectUdid = tar.GetUid();
    }

    /// <summary>
    /// Recycles rows as the list scrolls; with fewer than two rows there is nothing to move.
    /// </summary>
    void Update()
    {
        if (m_objRecords.Count < 2)
            return;

        int index;

        // Panel y grew, so the list scrolled toward later entries. index is the number of whole
        // cells scrolled minus a two-row margin, and each front row below it moves to the back
        // with an index one past the last. Example: cellHeight 100 and a move of 450 give 4 - 2 =
        // 2, so rows showing 0 and 1 become rows 10 and 11.
        if (m_fLastY < m_objPanel.transform.localPosition.y)
        {
            float moveDistance = m_objPanel.transform.localPosition.y - m_fOrignalY;
            index = (int)(moveDistance / m_objGrids.cellHeight);
            m_fLastY = m_objPanel.transform.localPosition.y;
            index -= 2;
   
            while (m_objRecords[0].m_n32Index < index)
            {
                Item record = m_objRecords[0];
                m_objRecords.RemoveAt(0);
                record.m_n32Index = m_objRecords[m_objRecords.Count - 1].m_n32Index + 1;
                m_objRecords.Add(record);
                // Row position follows its entry index, e.g. index 10 with cellHeight 100 sits at
                // y = -1000.
                record.m_pobjGameObject.transform.localPosition
                    = new Vector3(0, -record.m_n32Index * m_objGrids.cellHeight, 0);
                // Indexes outside the data, past the end or below zero, leave the row hidden;
                // otherwise the row is re-initialised and highlighted only if its uid is the
                // selection.
                if (record.m_n32Index >= m_JsData.Count || record.m_n32Index < 0)
                    record.m_pobjGameObject.SetActive(false);
                else
                {
                    record.m_pobjGameObject.SetActive(true);
                    record.m_pobjGameObject.GetComponent<StarExpeditionRankBattleTarget>().Init(m_JsData[record.m_n32Index], this.gameObject, "UserInfo" + rankType);
                    StarExpeditionRankBattleTarget objTarget = record.m_pobjGameObject.GetComponent<StarExpeditionRankBattleTarget>();
                    if (objTarget.GetUid() != m_strSelectUdid)
                        objTarget.Cancel();
                    else
                        objTarget.Active();
                }
            }
        }
        else if (m_fLastY > m_objPanel.transform.localPosition.y)
        {
            float moveDistance = m_objPanel.transform.localPosition.y - m_fOrignalY;
            index = (int)(moveDistance / m_objGrids.cellHeight);
            m_fLastY = m_objPanel.transform.localPosition.y;
            index -= 2;
            index += 10;
            while (m_objRecords[m_objRecords.Count - 1].m_n32Index > index)
            {
                Item record = m_objRecords[m_objRecords.Count - 1];
                m_objRecords.RemoveAt(m_objRecords.Count - 1);
                record.m_n32Index = m_objRecords[0].m_n32Index - 1;
                m_objRecords.Insert(0, record);
                record.m_pobjGameObject.transform.localPosition
                    = new Vector3(0, -record.m_n32Index * m_objGrids.cellHeight, 0);
                if (record.m_n32Index >= m_JsData.Count || record.m_n32Index < 0)
                    record.m_pobjGameObject.SetActive(false);
                else
                {
                    record.m_pobjGameObject.SetActive(true);
                    record.m_pobjGameObject.GetComponent<StarExpeditionRankBattleTarget>().Init(m_JsData[record.m_n32Index], this.gameObject, "UserInfo" + rankType);
                    StarExpeditionRankBattleTarget objTarget = record.m_pobjGameObject.GetComponent<StarExpeditionRankBattleTarget>();
                    if (objTarget.GetUid() != m_strSelectUdid)
                        objTarget.Cancel();
                    else
                        objTarget.Active();
                }
            }
        }

        // Records this frame's y for the next comparison, including frames where nothing moved.
        m_fLastY = m_objPanel.transform.localPosition.y;
    }

    /// <summary>
    /// Point-rank tab: lights the left button, dims the right one and reloads from rank 0.
    /// </summary>
    void button_left_an()
    {
        _left_liang.SetActive(true);
        _left_an.SetActive(false);
        _right_liang.SetActive(false);
        _right_an.SetActive(true);

        LoadBPRanking(0);
        rankType = 0;
    }

    /// <summary>
    /// Layer-rank tab: lights the right button, dims the left one and reloads from rank 0.
    /// </summary>
    void button_right_an()
    {
        _left_liang.SetActive(false);
        _left_an.SetActive(true);
        _right_liang.SetActive(true);
        _right_an.SetActive(false);

        LoadCSRanking(0);
        rankType = 1;
    }

    void OnClickBack()
    {
        UISystem.Instance.Backward(this.gameObject);
    }

    /// <summary>
    /// Requests the current tab with a start rank of 1 instead of 0.
    /// </summary>
    void OnClickMyRank()
    {
        switch (rankType)
        {
            case 0:
                LoadBPRanking(1);
                break;
            case 1:
                LoadCSRanking(1);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Reloads the current tab from rank 0 and shows the loading state, which the response handler
    /// ends with OnLoadOK.
    /// </summary>
    void OnClickTop()
    {
        switch (rankType)
        {
            case 0:
                LoadBPRanking(0);
                break;
            case 1:
                LoadCSRanking(0);
                break;
            default:
                break;
        }

        UISystem.Instance.StartLoading(this.gameObject);
    }

    void OnClickRankAwards()
    {
        UISystem.Instance.CreateWindow("GUI/Arena/RankBattle/RankBattleStarExpeditionAwards");
    }
}
