/*
 * Shows rank reward tiers for the personal ranking (type 0) or the legion ranking (any other type)
 * in a scrolling list backed by a pool of ten row objects. Init picks the endpoint. OnAckGetList
 * fills the points label, keeps the tier list in m_JsData, builds the ten rows and resets the
 * panel's clip and baseline. Update then follows the panel's y position and moves rows from one
 * end of m_objRecords to the other, placing each at index times cellHeight and filling it again.
 * OnLoad must run before the reply arrives because it looks up the panel references.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class JourneyRankAwardInterface : UILayer
{
    public UIGrid               m_objGrids;
    public UILabel              m_labelPoints;
    public GameObject           m_objJourneyRankAwardItem;
    private UIDraggablePanel    m_objDraggablePanel;
    private UIPanel             m_objPanel;
    private LitJson.JsonData    m_JsData;
    private float               m_fOrignalY;
    private float               m_fLastY;
    private int                 m_type;

    /// <summary>
    /// Pairs a pooled row object with the tier index it currently shows.
    /// </summary>
    private class Item
    {
        public int m_n32Index;
        public GameObject m_pobjGameObject;
    }

    /// <summary>
    /// Kept in ascending order of m_n32Index with consecutive values; Update reads only the first
    /// and last entries to decide which rows to move.
    /// </summary>
    private  List<Item>     m_objRecords       = new List<Item>();

    protected override void OnLoad(UISystem.Navigation op)
    {
        // The grid's parent carries both the draggable panel and the clipping UIPanel.
        m_objDraggablePanel = m_objGrids.gameObject.transform.parent.GetComponent<UIDraggablePanel>();
        m_objPanel          = m_objDraggablePanel.gameObject.GetComponent<UIPanel>();
        op.startLoading     = true;
    }

    public void Init( int t )
    {
        m_type = t;
        // Both requests reply to OnAckGetList, which picks the list key from m_type.
        if(t == 0)
        {
            GameServer.Instance.Request("Journey.php?do=GetRankRewardList" ,null , OnAckGetList);
        }
        else
        {
            GameServer.Instance.Request("Journey.php?do=GetLegionRankRewardList" ,null , OnAckGetList);
        }
    }

    void OnAckGetList(GameServer.Response res)
    {
        if(res.NetError || !res.Success)
        {
            UISystem.Instance.OnLoadOK(this.gameObject);
            UISystem.Instance.Backward(this.gameObject);
            return;
        }

        // A later reply destroys the old rows, and DetachChildren removes them from the grid now
        // so Reposition sees only the new rows.
        if(m_objRecords.Count != 0)
        {
            for(int i = 0 ; i <m_objRecords.Count ; i++)
                GameObject.Destroy(m_objRecords[i].m_pobjGameObject);
            m_objRecords.Clear();
            m_objGrids.gameObject.transform.DetachChildren();
        }
        
        m_labelPoints.text = res.Data["point"].ToString();
        string tag;
        if(m_type == 0)
        {
            m_JsData = res.Data["rankRewardList"];
            tag = "rankRewardList";
        }
        else
        {
            m_JsData = res.Data["legionRewardList"];
            tag = "legionRewardList";
        }

        // Ten rows are built whatever the list length. Rows past the end stay hidden in the pool
        // for reuse, so with 4 tiers rows 0 to 3 are shown and 4 to 9 are hidden.
        for(int i = 0 ; i < 10 ; i ++)
        {
            GameObject obj = GameObject.Instantiate(m_objJourneyRankAwardItem) as GameObject;
            obj.transform.parent        = m_objGrids.transform;
            obj.transform.localPosition = new Vector3(0f,0f,0f);
            obj.transform.localScale    = Vector3.one;
            obj.name                    = i.ToString("000");
            if(i < res.Data[tag].Count)
            {
                obj.GetComponent<JourneyRankAwardItem>().Init(res.Data[tag][i]);
            }
            else
            {
                obj.SetActive(false);
            }
            Item item = new Item();
            item.m_n32Index = i;
            item.m_pobjGameObject = obj;
            m_objRecords.Add(item);
        }
        
        m_objGrids.Reposition();

        // The clip offset goes back to the origin while keeping its size, and the current y
        // becomes the baseline for scrolling.
        m_objPanel.clipRange = new Vector4(0f ,0f , m_objPanel.clipRange.z , m_objPanel.clipRange.w);
        m_fOrignalY = m_objPanel.transform.localPosition.y;
        m_fLastY = m_objPanel.transform.localPosition.y;

        UISystem.Instance.OnLoadOK(this.gameObject);
    }

    void Update()
    {
        // Until OnAckGetList fills the pool there are no rows to move.
        if(m_objRecords.Count < 2)
            return;

        if(m_fLastY < m_objPanel.transform.localPosition.y)
        {
            float displaceMent = m_objPanel.transform.localPosition.y - m_fOrignalY;
            // Example: with cellHeight 100 and the panel moved up 550, displaceItem is 5, then 3
            // after subtracting 2. Rows 0, 1 and 2 move to the end as 10, 11 and 12, which keeps
            // two rows above the top visible one.
            var displaceItem = (Int32)(displaceMent / m_objGrids.cellHeight);
            m_fLastY = m_objPanel.transform.localPosition.y;
            displaceItem -= 2;
            while(m_objRecords[0].m_n32Index < displaceItem)
            {
                var record = m_objRecords[0];
                m_objRecords.RemoveAt(0);
                record.m_n32Index = m_objRecords[m_objRecords.Count -1].m_n32Index + 1;
                m_objRecords.Add(record);
                record.m_pobjGameObject.transform.localPosition = new Vector3(0f , -record.m_n32Index * m_objGrids.cellHeight,0f );
                
                // Indices outside the tier list hide the row rather than filling it.
                if(record.m_n32Index >= m_JsData.Count || record.m_n32Index < 0)
                {
                    record.m_pobjGameObject.SetActive(false);
                }
                else
                {
                    record.m_pobjGameObject.SetActive(true);
                    record.m_pobjGameObject.GetComponent<JourneyRankAwardItem>().Init(m_JsData[record.m_n32Index]);
                }
            }
        }
        else if(m_fLastY > m_objPanel.transform.localPosition.y)
        {
            float displaceMent = m_objPanel.transform.localPosition.y - m_fOrignalY;
            var displaceItem = (Int32)(displaceMent / m_objGrids.cellHeight);
            m_fLastY = m_objPanel.transform.localPosition.y;
            displaceItem -= 2;
            // The lower bound is the top visible index minus 2 plus the pool size of 10. Example:
            // with rows 3 to 12 pooled and the panel back at 300, the bound is 11, so row 12 moves
            // to the front as index 2.
            displaceItem += 10;
            while(m_objRecords[m_objRecords.Count-1].m_n32Index > displaceItem)
            {
                var record = m_objRecords[m_objRecords.Count -1];
                m_objRecords.RemoveAt(m_objRecords.Count-1);
                record.m_n32Index = m_objRecords[0].m_n32Index -1;
                m_objRecords.Insert(0 , record);
                record.m_pobjGameObject.transform.localPosition = new Vector3(0f , -record.m_n32Index * m_objGrids.cellHeight,0f );
                if(record.m_n32Index >= m_JsData.Count || record.m_n32Index < 0)
                {
                    record.m_pobjGameObject.SetActive(false);
                }
                else
                {
                    record.m_pobjGameObject.SetActive(true);
                    record.m_pobjGameObject.GetComponent<JourneyRankAwardItem>().Init(m_JsData[record.m_n32Index]);
                }
            }
        }
        
        // Recording y every frame lets the next frame tell which way the panel moved.
        m_fLastY = m_objPanel.transform.localPosition.y;
    }

    void OnReturn()
    {
        UISystem.Instance.Backward(this.gameObject);
    }
}
