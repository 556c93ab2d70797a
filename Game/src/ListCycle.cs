/*
 * Shows a long vertical list in an NGUI clipped, draggable panel by recycling a fixed pool of item
 * objects. Init builds the pool under the grid and has the callback fill each item for a data
 * index. Each frame, Update compares the panel's y with the last frame's and moves items from one
 * end of m_objRecords to the other, refilling them through the callback. Outside loop mode,
 * AdjustScrollBar makes the scroll bar follow the panel and OnScrollBarChanged lets the bar drive
 * it, with m_bIgnoreScrollCB keeping the two from feeding each other.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class ListCycle : MonoBehaviour
{
    public class Item
    {
        /// <summary>
        /// Row slot of the item, which sets its position. It can run past the data range or below
        /// zero; in loop mode the data index is this slot wrapped by the total count.
        /// </summary>
        public int m_n32Index;
        public GameObject m_pobjGameObject;
    } 

    public UIGrid m_objGrids;
    /// <summary>
    /// Kept sorted by consecutive slots; Update relies on this when it takes a recycled item's slot
    /// from the first or last record.
    /// </summary>
    public List<Item> m_objRecords = new List<Item>();
    //record the origin position of panel
    Vector4 clipRange;
    /// <summary>
    /// Panel y at Init; every scroll offset is measured from it in units of cellHeight.
    /// </summary>
    float m_fOrignalY;
    float m_fLastY;
    int m_n32Count;
    bool m_bIsLoop;
    /// <summary>
    /// Set while AdjustScrollBar writes to the bar, so OnScrollBarChanged ignores the change this
    /// causes.
    /// </summary>
    bool m_bIgnoreScrollCB;
    /// <summary>
    /// Rows that fit in the clip height, possibly fractional: a clip 400 high with cells 100 high
    /// gives 4.
    /// </summary>
    float m_fMaxObjNumInScreen;
    int prefabCount = 10;
    UIPanel m_objPanel;
    UIDraggablePanel m_objDraggablePanel;
    public GameObject m_objPrefab;
    public UIScrollBar m_scrollBar;

    public delegate void UpdateCallback(int index, GameObject change);
    UpdateCallback m_UpdateCallback;

    public bool IsLoopMode { get { return m_bIsLoop; } }

    /// <summary>
    /// reset the scroll view after clear the all items
    /// </summary>
    public void ResetPosition()
    {
        //reset the drag panel by springpanel
        if (m_objDraggablePanel)
        {
            m_objDraggablePanel.ResetPosition();
        }
    }

    /// <summary>
    /// 初始化LIST组件
    /// </summary>
    /// <param name="totalCount">LIST要显示的数据项总数</param>
    /// <param name="callback">LIST调用来设置每一项的回调方法</param>
    public void Init(int totalCount, UpdateCallback callback)
    {
        Init(totalCount, 10, false, callback);
    }

    /// <summary>
    /// 初始化LIST组件
    /// </summary>
    /// <param name="totalCount">LIST要显示的数据项总数</param>
    /// <param name="loop">是否支持循环显示模式</param>
    /// <param name="callback">LIST调用来设置每一项的回调方法</param>
    public void Init(int totalCount, bool loop, UpdateCallback callback)
    {
        Init(totalCount, 10, loop, callback);
    }
    /// <summary>
    /// 初始化LIST组件
    /// </summary>
    /// <param name="totalCount">LIST要显示的数据项总数</param>
    /// <param name="prefabCount">LIST中要显示的最大项目数（可通过控制此数字来优化界面）</param>
    /// <param name="callback">LIST调用来设置每一项的回调方法</param>
    public void Init(int totalCount, int prefabCount, UpdateCallback callback)
    {
        Init(totalCount, prefabCount, false, callback);
    }
    /// <summary>
    /// 初始化LIST组件
    /// </summary>
    /// <param name="totalCount">LIST要显示的数据项总数</param>
    /// <param name="prefabCount">LIST中要显示的最大项目数（可通过控制此数字来优化界面）</param>
    /// <param name="loop">是否支持循环显示模式</param>
    /// <param name="callback">LIST调用来设置每一项的回调方法</param>
    public void Init(int totalCount, int prefabCount, bool loop, UpdateCallback callback)
    {
        Clear();
        this.prefabCount = prefabCount;
        m_UpdateCallback = callback;
        m_n32Count = totalCount;
        m_bIsLoop = loop;
		// Requires the grid to sit under a UIDraggablePanel whose object also carries the UIPanel.
		m_objDraggablePanel = NGUITools.FindInParents<UIDraggablePanel>(m_objGrids.gameObject);
		m_objPanel = m_objDraggablePanel.GetComponent<UIPanel>();
        for (int i = 0; i < prefabCount; i++)
        {
            GameObject obj = (GameObject)Instantiate(m_objPrefab);
            obj.transform.parent = m_objGrids.transform;
            obj.transform.localPosition = Vector3.zero;
            obj.transform.localScale = Vector3.one;
            obj.name = i.ToString("000");
            // With loop on, data indices repeat across the pool: 3 items and 10 prefabs give
            // 0,1,2,0,1,2 and so on. With loop off, slots at or past the count are hidden.
            int index = m_bIsLoop && m_n32Count > 0 ? i % m_n32Count : i;
            if (index < m_n32Count)
                m_UpdateCallback(index, obj);
            else
                obj.SetActive(false);
            m_objRecords.Add(new Item() { m_n32Index = i, m_pobjGameObject = obj });
        }
        m_objGrids.Reposition();
        m_objDraggablePanel.transform.localPosition = Vector3.zero;
        Vector4 range = m_objPanel.clipRange;
        if (m_objDraggablePanel.scale.x != 0) range.x = 0;
        m_objPanel.clipRange = clipRange = range;
		m_fLastY = m_fOrignalY = m_objPanel.transform.localPosition.y;

        //adjust the ScrollBar
        if (m_scrollBar)
        {
            m_scrollBar.gameObject.SetActive(!m_bIsLoop);
            if (!m_bIsLoop)
            {
                m_scrollBar.onChange = OnScrollBarChanged;
                m_fMaxObjNumInScreen = range.w / m_objGrids.cellHeight;
                // Bar size is visible rows over the rows left to scroll: 4 visible of 20 gives
                // 4/16 = 0.25. When everything fits, the bar is hidden and the size clamps to 1.
                float num = totalCount - m_fMaxObjNumInScreen;
                if (num < 1)
                {
                    m_scrollBar.gameObject.SetActive(false);
                    num = 1;
                }
                m_scrollBar.barSize = Mathf.Clamp01(m_fMaxObjNumInScreen / num);
                m_scrollBar.scrollValue = 0;
            }
        }
    }
    /// <summary>
    /// 清除所有显示内容，LIST还原到Init(...)调用前的状态
    /// </summary>
    public void Clear()
    {
        // Nothing to undo before the first Init, which also keeps the still-unset m_objPanel from
        // being touched.
        if (m_objRecords.Count == 0)
        {
            return;
        }

        m_bIsLoop = false;

        // reset to origin position and clear range
        Vector3 range = m_objPanel.transform.localPosition;
        m_fLastY = m_fOrignalY;
        range.y = m_fOrignalY;
        m_objPanel.transform.localPosition = range;
        m_objPanel.clipRange = clipRange;

        for (int i = 0, imax = m_objRecords.Count; i < imax; ++i)
            Destroy(m_objRecords[i].m_pobjGameObject);
        // Destroy takes effect only at the end of the frame, so the old items are also detached
        // below; a following Init then repositions only the new ones.
        m_objRecords.Clear();

        //detach the remaining children of uigrid
        m_objGrids.transform.DetachChildren();

        if (m_scrollBar)
        {
            m_scrollBar.gameObject.SetActive(false);
        }
        m_bIgnoreScrollCB = false;
    }

    /// <summary>
    /// We want to update the list every change of its Y position.
    /// </summary>
    void Update()
    {
        // A recycled item takes its slot from the record at the other end, so at least two records
        // are needed.
        if (m_objRecords.Count < 2)
            return;

        // Slot that should head the pool, kept about prefabCount/2.5 rows above the first visible
        // row: with y 500 above the origin, cells 100 high and 10 prefabs, this gives 5 - 4 = 1.
        int n32Index = Mathf.RoundToInt((m_objPanel.transform.localPosition.y - m_fOrignalY) / m_objGrids.cellHeight - prefabCount / 2.5f);
        if (m_fLastY < m_objPanel.transform.localPosition.y)
        {
            // The panel moved up, so lower rows come into view. Records whose slot is below the
            // top target move to the end with slot last+1: slots 0..9 with target 1 move slot 0 to
            // 10.
            while (m_objRecords[0].m_n32Index < n32Index)
            {
                // We want to move records from top's to bottom
                Item tmp = m_objRecords[0];
                m_objRecords.RemoveAt(0);

                int count = tmp.m_n32Index = m_objRecords[m_objRecords.Count - 1].m_n32Index + 1;
                if (m_bIsLoop && m_n32Count > 0)
                {
                    // C# % keeps the sign of the dividend, so negative slot indices need
                    // +m_n32Count to land in 0..m_n32Count-1. With no items nothing is wrapped.
                    count %= m_n32Count;
                    if (count < 0)
                        count += m_n32Count;
                }
                m_objRecords.Add(tmp);

                tmp.m_pobjGameObject.transform.localPosition = Vector3.down * tmp.m_n32Index * m_objGrids.cellHeight;

                /* Update our list's item*/
                if (count >= m_n32Count || count < 0)
                {
                    tmp.m_pobjGameObject.SetActive(false);
                }
                else
                {
                    tmp.m_pobjGameObject.SetActive(true);
                    this.m_UpdateCallback(count, tmp.m_pobjGameObject);
                }
            }
            AdjustScrollBar();
        }
        else if (m_fLastY > m_objPanel.transform.localPosition.y)
        {
            // Bottom target is the top target plus the pool size. At y 200 the top target is 2 - 4
            // = -2 and the bottom is 8, so of slots 1..10, slots 10 and 9 move to 0 and -1.
            n32Index += prefabCount;
            while (m_objRecords[m_objRecords.Count - 1].m_n32Index > n32Index)
            {
                // We want to move records from bottom's to top
                Item tmp = m_objRecords[m_objRecords.Count - 1];
                m_objRecords.RemoveAt(m_objRecords.Count - 1);

                int count = tmp.m_n32Index = m_objRecords[0].m_n32Index - 1;
                if (m_bIsLoop && m_n32Count > 0)
                {
                    count %= m_n32Count;
                    if (count < 0)
                        count += m_n32Count;
                }
                m_objRecords.Insert(0, tmp);

                tmp.m_pobjGameObject.transform.localPosition = Vector3.down * tmp.m_n32Index * m_objGrids.cellHeight;

                /* Update our list's item*/
                if (count >= m_n32Count || count < 0)
                {
                    tmp.m_pobjGameObject.SetActive(false);
                }
                else
                {
                    tmp.m_pobjGameObject.SetActive(true);
                    this.m_UpdateCallback(count, tmp.m_pobjGameObject);
                }
            }
            AdjustScrollBar();
        }
        // Recorded after recycling so the next frame compares against this position.
        m_fLastY = m_objPanel.transform.localPosition.y;
    } 

    void AdjustScrollBar()
    {
        if (!m_scrollBar || !m_scrollBar.gameObject.activeSelf || !m_objPanel)
        {
            return;
        }
        // OnScrollBarChanged returns early while this flag is set, so writing scrollValue here
        // does not move the panel again.
        m_bIgnoreScrollCB = true;
        float shownObjIndex = (m_objPanel.transform.localPosition.y - m_fOrignalY) / m_objGrids.cellHeight;
        float maxShownObjIndexBottom = m_n32Count - m_fMaxObjNumInScreen;
        // Position as a fraction of the scrollable rows: 8 rows scrolled with 20 items and 4
        // visible gives 8/16 = 0.5.
        m_scrollBar.scrollValue = Mathf.Clamp01(shownObjIndex / maxShownObjIndexBottom);
        // Rows scrolled past either end, as during a spring-back after overscrolling, shrink the
        // bar: 1 row above the top with 4 visible gives a factor of 0.75, and never less than 0.1.
        float shownObjNum = m_fMaxObjNumInScreen - (shownObjIndex < 0 ? -shownObjIndex : shownObjIndex > maxShownObjIndexBottom ? shownObjIndex - maxShownObjIndexBottom : 0);
        m_scrollBar.barSize = Mathf.Clamp01(m_fMaxObjNumInScreen / maxShownObjIndexBottom) * Mathf.Clamp(shownObjNum / m_fMaxObjNumInScreen, 0.1f, 1);
        m_bIgnoreScrollCB = false;
    }

    public void ScrolBottom()
    {
        if (this.m_n32Count > this.m_objPanel.clipRange.w / this.m_objGrids.cellHeight)
        {
            Vector3 range = m_objPanel.transform.localPosition;
            // The panel moves up and the clip centre moves down by the same amount. With 20 items,
            // a 400-high clip and 100-high cells, both change by 1600.
            range.y = m_fOrignalY + m_objGrids.cellHeight * (m_n32Count - m_objPanel.clipRange.w / m_objGrids.cellHeight);
            m_objPanel.transform.localPosition = range;
            Vector4 add = m_objPanel.clipRange;
            add.y = clipRange.y - m_objGrids.cellHeight * (m_n32Count - m_objPanel.clipRange.w / m_objGrids.cellHeight);
            m_objPanel.clipRange = add;
            // Runs at once so items are recycled for the new position without waiting for the next
            // frame.
            Update();
        }
    }

    public void ScrolUp()
    {
        if (this.m_n32Count > this.m_objPanel.clipRange.w / this.m_objGrids.cellHeight)
        {
            Vector3 range = m_objPanel.transform.localPosition;
            range.y = m_fOrignalY;
            m_objPanel.transform.localPosition = range;
            m_objPanel.clipRange = clipRange;

            Update();
        }
    }
    public void Show(bool flag)
    {
        if (m_objPanel)
        {
            TweenAlpha.Begin(m_objPanel.gameObject, 0.2f, flag ? 1 : 0);
        }
    }
    public void ScrollTo(int index)
    {
        if(m_objRecords.Count < 5 || index >= m_n32Count)
            return;
        // The target is shifted three rows before the bottom-scroll formula is applied: with 4
        // visible rows, index 10 scrolls 13 - 4 = 9 rows.
        index = index + 3;
        Vector4 panelRange = m_objPanel.clipRange;
        if (m_n32Count > panelRange.w / m_objGrids.cellHeight)
        {
            Vector3 range = m_objPanel.transform.localPosition;
            range.y = m_fOrignalY + m_objGrids.cellHeight * (index - panelRange.w / m_objGrids.cellHeight);
            m_objPanel.transform.localPosition = range;
            panelRange.y = clipRange.y - m_objGrids.cellHeight * (index - panelRange.w / m_objGrids.cellHeight);
            m_objPanel.clipRange = panelRange;

            Update();
        }
    }
    void OnScrollBarChanged(UIScrollBar sb)
    {
        if (!m_objPanel || m_bIgnoreScrollCB)
        {
            return;
        }
        // Stops a running spring animation so it does not pull the panel away from the position
        // set by the bar.
        SpringPanel com = m_objPanel.GetComponent<SpringPanel>();
        if (com && com.enabled)
        {
            com.enabled = false;
        }
        // Maps the bar value to a pixel offset over the scrollable rows: 0.5 with 16 scrollable
        // rows of 100 gives 800.
        float num = (m_n32Count - m_fMaxObjNumInScreen) * m_objGrids.cellHeight * sb.scrollValue;
        Vector3 range = m_objPanel.transform.localPosition;
        range.y = m_fOrignalY + num;
        m_objPanel.transform.localPosition = range;
        Vector4 add = m_objPanel.clipRange;
        add.y = clipRange.y - num;
        m_objPanel.clipRange = add;
        Update();
    }
}
