/*
 * Shows a scrolling list of roulette records of type 1, requesting up to 150 of them but using
 * only ten row objects. OnAckRank destroys any old rows, stores the records and the server's
 * remaining tokens, then loads ten RouletteResult rows asynchronously. Update watches the scroll
 * panel's local Y and moves rows that have left one end of the view to the other end, giving each
 * a new record index and new data. OnClickTop gives the rows indices 0 to 9 again and puts the
 * panel back at its starting offset.
 */
using UnityEngine;
using System.Collections.Generic;

public class RouletteRecords : UILayer
{
    public UIGrid m_Grid;
    public UILabel m_labelTokens;
    public UILabel m_labelCash;

    /// <summary>
    /// A pooled row and the record index it currently shows. The index can fall outside the record
    /// range, in which case the row is hidden.
    /// </summary>
    private class Item
    {
        public int m_n32Index;
        public GameObject m_pobjGameObject;
    }

    /// <summary>
    /// Rows are kept in ascending index order, lowest first. Update relies on this order to recycle
    /// rows from either end.
    /// </summary>
    private List<Item> m_objRecords = new List<Item>();
    private RouletteInterface m_pobjParent;
    private GameObject[] m_objs;
    private LitJson.JsonData m_JsData;
    private UIDraggablePanel m_objDraggablePanel;
    private UIPanel m_objPanel;
    /// <summary>
    /// Panel Y when the rows were laid out. Scroll distance is measured from this value.
    /// </summary>
    private float m_fOrignalY;
    /// <summary>
    /// Panel Y from the previous frame, used to tell which way the list scrolled.
    /// </summary>
    private float m_fLastY;

    public RouletteInterface GetParent()
    {
        return m_pobjParent;
    }

    protected override void OnLoad(UISystem.Navigation op)
    {
        // The grid's parent must hold the UIDraggablePanel, and that same object must hold the
        // UIPanel.
        m_objDraggablePanel = m_Grid.gameObject.transform.parent.GetComponent<UIDraggablePanel>();
        m_objPanel = m_objDraggablePanel.gameObject.GetComponent<UIPanel>();
        m_labelTokens.text = Singleton<PlayGroundData>.Instance.m_n32Tokens.ToString();
        m_labelCash.text = UserData.Instance.Info.Cash.ToString();

        op.startLoading = true;
        WWWForm form = new WWWForm();
        form.AddField("type", "1");
        form.AddField("suid", Singleton<PlayGroundData>.Instance.m_strSuid);
        form.AddField("listnum", "150");
        form.AddField("page", "1");
        PlayGroundServer.Instance.Request2("roulette.php?do=getRecords", form, OnAckRank);
    }

    public void SetParent(RouletteInterface parent)
    {
        m_pobjParent = parent;
    }

    void OnAckRank(PlayGroundServer.Response res)
    {
        if (!res.Success)
        {
            UISystem.Instance.OnLoadOK(gameObject);
            UISystem.Instance.Backward(gameObject);
            return;
        }
        // Destroys the rows from an earlier response and detaches the grid's children, so the new
        // set is laid out on its own.
        if (m_objRecords.Count != 0)
        {
            for (int i = 0; i < m_objRecords.Count; i++)
            {
                Destroy(m_objRecords[i].m_pobjGameObject);
            }
            m_objRecords.Clear();
            m_Grid.gameObject.transform.DetachChildren();
        }

        // The response also carries the remaining tokens, which overwrite the shared count.
        Singleton<PlayGroundData>.Instance.m_n32Tokens = int.Parse(res.Data["leftToken"].ToString());
        m_JsData = res.Data["records"];

        if (res.Data["records"].Count <= 0)
        {
            UISystem.Instance.OnLoadOK(gameObject);
            UISystem.Instance.CreateMessageBox("GUI/CommonWindows/Alpha_MsgBox",
                delegate(UIMessageBox layer)
                {
                    Alpha_MsgBox info = layer.GetComponent<Alpha_MsgBox>();
                    info.Init("arcade_g1_no_record", "dialog_sclose");
                });
            UISystem.Instance.Backward(gameObject);
            return;
        }

        // The pool is ten rows. With fewer records the extra rows are still created but hidden.
        for (int i = 0; i < 10; i++)
        {
            // Copies the loop variable so each callback sees its own index.
            int index = i;
            ResourceSystem.LoadAsync("GUI/PlayGround/Roulette/RouletteResult", delegate(Object prefab)
            {
                GameObject newobj = GameObject.Instantiate(prefab) as GameObject;
                newobj.transform.parent = m_Grid.gameObject.transform;
                newobj.name = index.ToString("000");
                newobj.transform.localScale = Vector3.one;
                newobj.transform.localPosition = new Vector3(0, 0, -2);
                if (index < res.Data["records"].Count)
                {
                    newobj.GetComponent<RouletteResult>().Init(this, res.Data["records"][index]);
                }
                else
                {
                    newobj.SetActive(false);
                }

                Item item = new Item();
                item.m_n32Index = index;
                item.m_pobjGameObject = newobj;

                m_objRecords.Add(item);
                // Rows arrive asynchronously, so the grid is laid out again once the tenth row has
                // been added.
                if (m_objRecords.Count == 10)
                {
                    m_Grid.Reposition();
                }
            });
        }
        m_Grid.Reposition();
        // Records the starting panel Y as the zero point for scroll tracking.
        m_fOrignalY = m_objPanel.transform.localPosition.y;
        m_fLastY = m_objPanel.transform.localPosition.y;
        UISystem.Instance.OnLoadOK(gameObject);
    }

    void Update()
    {
        m_labelTokens.text = Singleton<PlayGroundData>.Instance.m_n32Tokens.ToString();
        m_labelCash.text = UserData.Instance.Info.Cash.ToString();

        // There is nothing to recycle until at least two rows have loaded.
        if (m_objRecords.Count < 2)
        {
            return;
        }

        int n = 0;

        // The panel moved up, so the list scrolls toward later records. n is the number of whole
        // cells scrolled minus a two-row margin, which is the lowest index to keep. With
        // cellHeight 100 and a move of 550, n is 5 - 2 = 3, so rows 0, 1 and 2 move after the last
        // row as 10, 11 and 12.
        if (m_fLastY < m_objPanel.transform.localPosition.y)
        {
            float fDis = m_objPanel.transform.localPosition.y - m_fOrignalY;
            n = (int)(fDis / m_Grid.cellHeight);
            m_fLastY = m_objPanel.transform.localPosition.y;

            n = n - 2;

            while (m_objRecords[0].m_n32Index < n)
            {
                Item item = m_objRecords[0];
                m_objRecords.RemoveAt(0);
                item.m_n32Index = m_objRecords[m_objRecords.Count - 1].m_n32Index + 1;
                m_objRecords.Add(item);

                // Places the row by its index below the grid origin, for example index 10 at -1000
                // when cellHeight is 100.
                item.m_pobjGameObject.transform.localPosition = new Vector3(0, -item.m_n32Index * m_Grid.cellHeight, 0);
                // An index past the last record or below zero gets a hidden row.
                if (item.m_n32Index >= m_JsData.Count || item.m_n32Index < 0)
                {
                    item.m_pobjGameObject.SetActive(false);
                }
                else
                {
                    item.m_pobjGameObject.SetActive(true);
                    item.m_pobjGameObject.GetComponent<RouletteResult>().Init(this, m_JsData[item.m_n32Index]);
                }
            }
        }
        else if (m_fLastY > m_objPanel.transform.localPosition.y)
        {
            // The panel moved down, so n becomes the highest index to keep: the top index plus ten
            // rows. With a move of 550 and cellHeight 100 it is 3 + 10 = 13, and any row above 13
            // moves before the first row with an index one lower.
            float fDis = m_objPanel.transform.localPosition.y - m_fOrignalY;
            n = (int)(fDis / m_Grid.cellHeight);
            m_fLastY = m_objPanel.transform.localPosition.y;

            n = n - 2;
            n = n + 10;

            while (m_objRecords[m_objRecords.Count - 1].m_n32Index > n)
            {
                Item item = m_objRecords[m_objRecords.Count - 1];
                m_objRecords.RemoveAt(m_objRecords.Count - 1);
                item.m_n32Index = m_objRecords[0].m_n32Index - 1;
                m_objRecords.Insert(0, item);

                item.m_pobjGameObject.transform.localPosition = new Vector3(0, -item.m_n32Index * m_Grid.cellHeight, 0);
                if (item.m_n32Index >= m_JsData.Count || item.m_n32Index < 0)
                {
                    item.m_pobjGameObject.SetActive(false);
                }
                else
                {
                    item.m_pobjGameObject.SetActive(true);
                    item.m_pobjGameObject.GetComponent<RouletteResult>().Init(this, m_JsData[item.m_n32Index]);
                }
            }
        }
        // Stored on every frame, including frames with no movement, so the next frame compares
        // against the current position.
        m_fLastY = m_objPanel.transform.localPosition.y;
    }

    void OnClickBack()
    {
        UISystem.Instance.Backward(this.gameObject);
    }

    void OnClickMyRank()
    {
    }

    void OnClickTop()
    {
        // A running SpringPanel would keep moving the panel, so it is disabled before the position
        // is reset.
        if (m_objPanel.gameObject.GetComponent<SpringPanel>())
        {
            m_objPanel.gameObject.GetComponent<SpringPanel>().enabled = false;
        }
        // Needs all ten rows loaded. They get indices 0 to 9 in list order and are redrawn from
        // the first records.
        for (int i = 0; i < 10; i++)
        {
            m_objRecords[i].m_n32Index = i;
            m_objRecords[i].m_pobjGameObject.name = i.ToString("000");
            if (i < m_JsData.Count)
            {
                m_objRecords[i].m_pobjGameObject.SetActive(true);
                m_objRecords[i].m_pobjGameObject.GetComponent<RouletteResult>().Init(this, m_JsData[i]);
            }
            else
            {
                m_objRecords[i].m_pobjGameObject.SetActive(false);
            }
        }
        m_Grid.Reposition();
        m_objPanel.transform.localPosition = new Vector3(m_objPanel.transform.localPosition.x,
            m_fOrignalY,
            m_objPanel.transform.localPosition.z);
        // Resets the clip offset to 0,0 and keeps the clip size, to match the panel's return to
        // its starting Y.
        m_objPanel.clipRange = new Vector4(0,
            0,
            m_objPanel.clipRange.z,
            m_objPanel.clipRange.w);

        m_fOrignalY = m_objPanel.transform.localPosition.y;
        m_fLastY = m_objPanel.transform.localPosition.y;
    }

   /// <summary>
   /// Opens the add token window as a child of this layer, at unit scale and local z -50.
   /// </summary>
   private void OnAddToken()
    {      
        ResourceSystem.LoadAsync("GUI/PlayGround/AddTokenInterface", delegate(UnityEngine.Object prefab)
        {
            GameObject backObj = GameObject.Instantiate(prefab) as GameObject;
            backObj.transform.parent = gameObject.transform;
            backObj.transform.localScale = Vector3.one;
            backObj.transform.localPosition = new Vector3(0, 0, -50);
        });
    }
}
