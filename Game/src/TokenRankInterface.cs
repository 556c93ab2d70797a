/*
 * Shows the token ranking list as a scroll view that reuses ten row objects. OnLoad fills the
 * token and cash labels and requests the rank list. OnAckRank stores the ranks, updates the token
 * count and loads ten rows asynchronously, each bound to its own index. Update then recycles rows
 * as the panel scrolls, moving a row that left one end to the other end and rebinding it to its
 * new rank. OnClickTop resets rows, indexes and panel position to the top. m_fOrignalY holds the
 * panel's starting height and m_fLastY its height in the previous frame.
 */
using System.Collections.Generic;
using UnityEngine;

public class TokenRankInterface : UILayer
{
    /// <summary>
    /// Pairs a pooled row with the rank index it currently shows; m_objRecords keeps these ordered
    /// by index.
    /// </summary>
    private class Item
    {
        public int m_n32Index;

        public GameObject m_pobjGameObject;
    }

    public UIGrid m_Grid;

    public UILabel m_labelTokens;

    public UILabel m_labelCash;

    private GameObject[] m_objs;

    private LitJson.JsonData m_JsData;

    private UIDraggablePanel m_objDraggablePanel;

    private List<TokenRankInterface.Item> m_objRecords = new List<TokenRankInterface.Item>();

    private UIPanel m_objPanel;

    private float m_fOrignalY;

    private float m_fLastY;

    protected override void OnLoad(UISystem.Navigation op)
    {
        this.m_objDraggablePanel = this.m_Grid.gameObject.transform.parent.GetComponent<UIDraggablePanel>();
        this.m_objPanel = this.m_objDraggablePanel.gameObject.GetComponent<UIPanel>();
        this.m_labelTokens.text = Singleton<PlayGroundData>.Instance.m_n32Tokens.ToString();
        this.m_labelCash.text = UserData.Instance.Info.Cash.ToString();
        // Marks the layer as still loading until OnAckRank calls OnLoadOK, on success or failure.
        op.startLoading = true;
        WWWForm form = new WWWForm();
        form.AddField("type", "0");
        form.AddField("suid", Singleton<PlayGroundData>.Instance.m_strSuid);
        PlayGroundServer.Instance.Request2("roulette.php?do=getRankList", form, this.OnAckRank);
    }

    private void OnAckRank(PlayGroundServer.Response res)
    {
        if (!res.Success)
        {
            // On failure, the load is marked finished and the layer is closed right away.
            UISystem.Instance.OnLoadOK(base.gameObject);
            UISystem.Instance.Backward(base.gameObject);
        }
        else
        {
            // A repeated response destroys the old rows first, so the pool starts over with fresh
            // rows.
            if (this.m_objRecords.Count != 0)
            {
                for (int i = 0; i < this.m_objRecords.Count; i++)
                {
                    UnityEngine.Object.Destroy(this.m_objRecords[i].m_pobjGameObject);
                }
                this.m_objRecords.Clear();
                this.m_Grid.gameObject.transform.DetachChildren();
            }
            Singleton<PlayGroundData>.Instance.m_n32Tokens = int.Parse(res.Data["leftToken"].ToString());
            this.m_JsData = res.Data["ranks"];
            for (int k = 0; k < 10; k++)
            {
                // j copies k so each load callback keeps its own index rather than the loop's
                // final value.
                int j = k;
                ResourceSystem.LoadAsync("GUI/PlayGround/TokenRankTargetPrefab", delegate(UnityEngine.Object prefab)
                {
                    GameObject row = UnityEngine.Object.Instantiate(prefab) as GameObject;
                    row.transform.parent = this.m_Grid.gameObject.transform;
                    // Zero-padded names such as 007 sort alphabetically in index order.
                    row.name = j.ToString("000");
                    row.transform.localScale = Vector3.one;
                    row.transform.localPosition = new Vector3(0f, 0f, -2f);
                    // Rows beyond the number of returned ranks are created but hidden, so the pool
                    // still gets ten rows.
                    if (j < res.Data["ranks"].Count)
                    {
                        row.GetComponent<TokenRankTargetPrefab>().Init(this, res.Data["ranks"][j]);
                    }
                    else
                    {
                        row.SetActive(false);
                    }
                    this.m_objRecords.Add(new TokenRankInterface.Item
                    {
                        m_n32Index = j,
                        m_pobjGameObject = row
                    });
                    // Only the last row to load triggers the final layout; the Reposition after
                    // the loop can run before any row exists.
                    if (this.m_objRecords.Count == 10)
                    {
                        this.m_Grid.Reposition();
                    }
                });
            }
            this.m_Grid.Reposition();
            this.m_fOrignalY = this.m_objPanel.transform.localPosition.y;
            this.m_fLastY = this.m_objPanel.transform.localPosition.y;
            UISystem.Instance.OnLoadOK(base.gameObject);
        }
    }

    private void Update()
    {
        this.m_labelTokens.text = Singleton<PlayGroundData>.Instance.m_n32Tokens.ToString();
        this.m_labelCash.text = UserData.Instance.Info.Cash.ToString();
        // Recycling starts once at least two rows have loaded.
        if (this.m_objRecords.Count < 2)
        {
            return;
        }
        // The panel moved up, so rows scrolled off the top move to the bottom. The limit is the
        // first visible index (offset divided by cellHeight) minus two rows of margin. With
        // cellHeight 100 and offset 550, the limit is 3, so rows 0, 1 and 2 become 10, 11 and 12.
        if (this.m_fLastY < this.m_objPanel.transform.localPosition.y)
        {
            float offset = this.m_objPanel.transform.localPosition.y - this.m_fOrignalY;
            int index = (int)(offset / this.m_Grid.cellHeight);
            this.m_fLastY = this.m_objPanel.transform.localPosition.y;
            index -= 2;
            while (this.m_objRecords[0].m_n32Index < index)
            {
                TokenRankInterface.Item item = this.m_objRecords[0];
                this.m_objRecords.RemoveAt(0);
                item.m_n32Index = this.m_objRecords[this.m_objRecords.Count - 1].m_n32Index + 1;
                this.m_objRecords.Add(item);
                // Recycled rows are placed by hand at minus index times cellHeight instead of
                // through the grid.
                item.m_pobjGameObject.transform.localPosition = new Vector3(0f, -(float)item.m_n32Index * this.m_Grid.cellHeight, 0f);
                // Indexes past the end of the list or below zero keep their row but hide it.
                if (item.m_n32Index >= this.m_JsData.Count || item.m_n32Index < 0)
                {
                    item.m_pobjGameObject.SetActive(false);
                }
                else
                {
                    item.m_pobjGameObject.SetActive(true);
                    item.m_pobjGameObject.GetComponent<TokenRankTargetPrefab>().Init(this, this.m_JsData[item.m_n32Index]);
                }
            }
        }
        else if (this.m_fLastY > this.m_objPanel.transform.localPosition.y)
        {
            float offset = this.m_objPanel.transform.localPosition.y - this.m_fOrignalY;
            int index = (int)(offset / this.m_Grid.cellHeight);
            this.m_fLastY = this.m_objPanel.transform.localPosition.y;
            index -= 2;
            index += 10;
            while (this.m_objRecords[this.m_objRecords.Count - 1].m_n32Index > index)
            {
                TokenRankInterface.Item item = this.m_objRecords[this.m_objRecords.Count - 1];
                this.m_objRecords.RemoveAt(this.m_objRecords.Count - 1);
                item.m_n32Index = this.m_objRecords[0].m_n32Index - 1;
                this.m_objRecords.Insert(0, item);
                item.m_pobjGameObject.transform.localPosition = new Vector3(0f, -(float)item.m_n32Index * this.m_Grid.cellHeight, 0f);
                if (item.m_n32Index >= this.m_JsData.Count || item.m_n32Index < 0)
                {
                    item.m_pobjGameObject.SetActive(false);
                }
                else
                {
                    item.m_pobjGameObject.SetActive(true);
                    item.m_pobjGameObject.GetComponent<TokenRankTargetPrefab>().Init(this, this.m_JsData[item.m_n32Index]);
                }
            }
        }
        this.m_fLastY = this.m_objPanel.transform.localPosition.y;
    }

    private void OnClickBack()
    {
        UISystem.Instance.Backward(base.gameObject);
    }

    private void OnClickMyRank()
    {
    }

    private void OnClickTop()
    {
        // Stops any spring animation so it doesn't keep moving the panel after the reset.
        if (this.m_objPanel.gameObject.GetComponent<SpringPanel>())
        {
            this.m_objPanel.gameObject.GetComponent<SpringPanel>().enabled = false;
        }
        // Requires all ten rows to have loaded, and rebinds them to ranks 0 to 9.
        for (int i = 0; i < 10; i++)
        {
            this.m_objRecords[i].m_n32Index = i;
            this.m_objRecords[i].m_pobjGameObject.name = i.ToString("000");
            if (i < this.m_JsData.Count)
            {
                this.m_objRecords[i].m_pobjGameObject.SetActive(true);
                this.m_objRecords[i].m_pobjGameObject.GetComponent<TokenRankTargetPrefab>().Init(this, this.m_JsData[i]);
            }
            else
            {
                this.m_objRecords[i].m_pobjGameObject.SetActive(false);
            }
        }
        this.m_Grid.Reposition();
        this.m_objPanel.transform.localPosition = new Vector3(this.m_objPanel.transform.localPosition.x, this.m_fOrignalY, this.m_objPanel.transform.localPosition.z);
        // Zeroing the clip offset, together with restoring the panel height, shows the list from
        // its first row again. Both baselines are then reset so Update sees no scroll.
        this.m_objPanel.clipRange = new Vector4(0f, 0f, this.m_objPanel.clipRange.z, this.m_objPanel.clipRange.w);
        this.m_fOrignalY = this.m_objPanel.transform.localPosition.y;
        this.m_fLastY = this.m_objPanel.transform.localPosition.y;
    }

    private void OnAddToken()
    {
        // Each call instantiates a new add-token window under this layer.
        ResourceSystem.LoadAsync("GUI/PlayGround/AddTokenInterface", delegate(UnityEngine.Object prefab)
        {
            GameObject window = UnityEngine.Object.Instantiate(prefab) as GameObject;
            window.transform.parent = base.gameObject.transform;
            window.transform.localScale = Vector3.one;
            window.transform.localPosition = new Vector3(0f, 0f, -50f);
        });
    }
}
