/*
 * Drives the rune exchange screen: it asks the server for the player's fragment counts, lists
 * exchangeable runes in a scrolling list, and sends the selected rune id to the exchange endpoint.
 * `OnLoad` builds `m_objRunes` as the full data list and a pool of only 10 row objects. `Update`
 * recycles those rows as the panel scrolls, keeping each `Item`'s logical index in step with its
 * position. The selection lives only as `m_strSelect` (a rune id), so recycled rows re-derive
 * their highlight from it. `OnAckGetPieceList` serves both the first load and the refresh after a
 * successful exchange.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;

public class ExChangeInterface : UILayer
{
    /// <summary>
    /// Grid whose parent object carries the `UIDraggablePanel` and `UIPanel` that `OnLoad` looks
    /// up; its `cellHeight` drives all recycling arithmetic.
    /// </summary>
    public UIGrid m_objGrids;
    public GameObject m_objRuneInfoPanelPrefab;
    public UILabel m_labChip1;
    public UILabel m_labChip2;
    public UILabel m_labChip3;
    public UILabel m_labCoin;
    public GameObject m_objSuccessTip;
    /// <summary>
    /// Full list of displayable entries; a row's logical index addresses this array, and indices
    /// outside it mean a hidden row.
    /// </summary>
    RuneData[] m_objRunes;
    /// <summary>
    /// Rune id of the current selection, or null/empty when nothing is selected.
    /// </summary>
    string m_strSelect;
    /// <summary>
    /// Panel y at load time; scroll distance is measured from here.
    /// </summary>
    float m_fOrignalY;
    /// <summary>
    /// Panel y seen last frame; comparing against it tells `Update` which way the list moved.
    /// </summary>
    float m_fLastY;
    UIPanel m_objPanel;
    UIDraggablePanel m_objDraggablePanel;

    /// <summary>
    /// One pooled row: the logical list index it currently shows and the row object itself.
    /// </summary>
    class Item
    {
        public int m_n32Index;
        public GameObject m_pobjGameObject;
    }
    /// <summary>
    /// Pooled rows kept in ascending index order; `Update` rotates rows between the front and back
    /// of this list.
    /// </summary>
    List<Item> m_objRecords = new List<Item>();
    
    protected override void OnLoad(UISystem.Navigation op)
    {
        // The loading indicator stays up until `OnAckGetPieceList` calls `OnLoadOK`.
        op.startLoading = true;
        GameServer.Instance.Request("meditation.php?do=ExchangeList", null, OnAckGetPieceList);

        // The draggable panel is taken from the grid's parent, and the clipping `UIPanel` from
        // that same object.
        m_objDraggablePanel = m_objGrids.gameObject.transform.parent.GetComponent<UIDraggablePanel>();
        m_objPanel = m_objDraggablePanel.gameObject.GetComponent<UIPanel>();

        string strUrl = "GUI/Muse/runeInfoPanel";
        if (GameClient.Instance.m_strLanguage == "ru")
        {
            strUrl = "GUI/Muse/runeInfoPanel_ru";
        }

        ResourceSystem.LoadAsync(strUrl, (prefab) =>
        {
            m_objRuneInfoPanelPrefab = prefab as GameObject;
        });
        // The rows below need the prefab now: load it directly if the asynchronous load has not
        // finished yet.
        if (m_objRuneInfoPanelPrefab == null)
            m_objRuneInfoPanelPrefab = ResourceSystem.Load(strUrl) as GameObject;
        
        // When the screen is loaded again, rows from the previous load are destroyed first.
        // `DetachChildren` removes them from the grid at once, because Unity's `Destroy` only
        // takes effect at the end of the frame and `Reposition` would otherwise still lay them
        // out.
        if (m_objRecords.Count != 0)
        {
            for (int i = 0; i < m_objRecords.Count; i++)
            {
                Destroy(m_objRecords[i].m_pobjGameObject);
            }
            m_objRecords.Clear();
            m_objGrids.gameObject.transform.DetachChildren();

        }

        // Runes are regrouped by `Property` "1" to "4", in that order. The array gets two extra
        // slots for the entries appended below.
        RuneData[] list = Singleton<RuneDataBase>.Instance.GetRunes(RuneMask.Property_All | RuneMask.Star_3 | RuneMask.Star_4 | RuneMask.Star_5);
        m_objRunes = new RuneData[list.Length + 2];
        int rid = 0;
        for (int i = 1; i <= 4; i++)
        {
            for(int j=0;j<list.Length;j++)
            {
                if (list[j].Property == i.ToString())
                {
                    m_objRunes[rid++] = list[j];
                }
            }
        }
        // Two extra entries with fixed ids 99999 and 99998 are built from JSON, with names taken
        // from the UI string table; they are selected and exchanged like any rune.
        m_objRunes[rid++] = new RuneData(JsonMapper.ToObject("{\"RuneId\":99999,\"RuneName\":\"" + LanguageSystem.Instance.IDTable.GetUIString("jinsesuipian") + "\",\"Condition\":\"\"}"));
        m_objRunes[rid++] = new RuneData(JsonMapper.ToObject("{\"RuneId\":99998,\"RuneName\":\"" + LanguageSystem.Instance.IDTable.GetUIString("zisesuipian") + "\",\"Condition\":\"\"}"));
        // Only 10 row objects exist however long the list is. A row whose index is past the data
        // is created hidden, e.g. with 7 entries rows 7 to 9 start inactive.
        for (int i = 0; i < 10; i++)
        {
            GameObject obj = Instantiate(m_objRuneInfoPanelPrefab) as GameObject;
            // The zero-padded name, "000" to "009", gives each row a distinct name under the grid.
            obj.name = i.ToString("000");
            obj.transform.parent = m_objGrids.gameObject.transform;
            obj.transform.localScale = Vector3.one;
            obj.transform.localPosition = new Vector3(0f, 0f, 0f);
            if (i<m_objRunes.Length)
            {
                obj.GetComponent<runeInfoPanel>().Init(m_objRunes[i], gameObject);
            }
            else
            {
                obj.SetActive(false);
            }
            Item pItem = new Item();
            pItem.m_n32Index = i;
            pItem.m_pobjGameObject = obj;
            m_objRecords.Add(pItem);
        }
        m_objGrids.Reposition();
        // Both scroll references start at the laid-out position, so the first `Update` sees no
        // movement.
        m_fOrignalY = m_objPanel.transform.localPosition.y;
        m_fLastY = m_objPanel.transform.localPosition.y;
    }

    /// <summary>
    /// Shows the coin count from `UserData` even when the request failed. It ends the loading state
    /// that `OnLoad` or `OnClickExchange` started. A failed response closes the screen.
    /// </summary>
    void OnAckGetPieceList(GameServer.Response res)
    {
        m_labCoin.text = UserData.Instance.Info.Coins.ToString();
        UISystem.Instance.OnLoadOK(gameObject);
        if (res.NetError || !res.Success)
        {
            UISystem.Instance.Backward(gameObject);
            return;
        }
        // `Fragment_3`, `Fragment_4` and `Fragment_5` from the response fill the three counters in
        // order.
        m_labChip1.text = res.Data["Fragment_3"].ToString();
        m_labChip2.text = res.Data["Fragment_4"].ToString();
        m_labChip3.text = res.Data["Fragment_5"].ToString();

        Singleton<GuideSystem>.Instance.OnEvent(GuideEvent.EnterExchangePieceUI);
	}

    /// <summary>
    /// Searches only the 10 pooled rows, so a selected rune whose row has been recycled off screen
    /// gives null.
    /// </summary>
    GameObject findSelectGameObject(string str)
    {
        if (string.IsNullOrEmpty(str))
        {
            return null;
        }
        for (int i = 0; i < m_objRecords.Count; i++)
        {
            if (m_objRecords[i] == null)
            {
                continue;
            }
            if (str == m_objRecords[i].m_pobjGameObject.GetComponent<runeInfoPanel>().GetRuneId())
            {
                return m_objRecords[i].m_pobjGameObject;
            }
        }
        return null;
    }
    /// <summary>
    /// Clicking the selected rune again clears the selection; clicking another moves the highlight
    /// to it. The old highlight is cancelled first, and only when its row is still pooled.
    /// </summary>
    public void SelectRune(runeInfoPanel script)
    {
        if (!string.IsNullOrEmpty(m_strSelect))
        {
            GameObject lastRune = findSelectGameObject(m_strSelect);
            if (lastRune)
            {
                lastRune.GetComponent<runeInfoPanel>().Cancel();
            }
        }
        // The comparison is done after cancelling, so a toggle-off leaves no row highlighted.
        if (m_strSelect == script.GetRuneId())
        {
            m_strSelect = null;
            return;
        }
        m_strSelect = script.GetRuneId();
        script.gameObject.GetComponent<runeInfoPanel>().Active();
    }

    void Update()
    {
        // Both branches read the first and the last record, so recycling needs at least two.
        if (m_objRecords.Count < 2)
        {
            return;
        }
        // Panel y rose, so rows have scrolled off the top. `i` is the number of whole cells
        // scrolled minus 2, which keeps two cells of rows above the visible area. For example,
        // with `cellHeight` 100 and y 450 above the original, `i` is 2. Rows 0 and 1 then move to
        // indices 10 and 11, and the pool holds 2 to 11.
        if (m_fLastY < m_objPanel.transform.localPosition.y)
        {
            float tmp = m_objPanel.transform.localPosition.y - m_fOrignalY;
            int i = (int)(tmp / m_objGrids.cellHeight);
            m_fLastY = m_objPanel.transform.localPosition.y;
            i -= 2;
            while (m_objRecords[0].m_n32Index < i)
            {
                Item pItem = m_objRecords[0];
                m_objRecords.RemoveAt(0);
                // The recycled row takes the index after the current last one and is placed at
                // -index × `cellHeight`.
                pItem.m_n32Index = m_objRecords[m_objRecords.Count - 1].m_n32Index + 1;
                m_objRecords.Add(pItem);
                pItem.m_pobjGameObject.transform.localPosition = new Vector3(0f, -pItem.m_n32Index * m_objGrids.cellHeight, 0f);

                // Rows past either end of the data are hidden rather than removed, so the pool
                // always keeps 10 rows.
                if (pItem.m_n32Index >= m_objRunes.Length || pItem.m_n32Index < 0)
                {
                    pItem.m_pobjGameObject.SetActive(false);
                }
                else
                {
                    pItem.m_pobjGameObject.SetActive(true);
                    pItem.m_pobjGameObject.GetComponent<runeInfoPanel>().Init(m_objRunes[pItem.m_n32Index], gameObject);

                    // The row object showed a different rune before, so its highlight is reset to
                    // match `m_strSelect`.
                    runeInfoPanel script = pItem.m_pobjGameObject.GetComponent<runeInfoPanel>();
                    if (script.GetRuneId() != m_strSelect)
                    {
                        script.Cancel();
                    }
                    else
                    {
                        script.Active();
                    }

                }
            }
        }
        else if (m_fLastY > m_objPanel.transform.localPosition.y)
        {
            float tmp = m_objPanel.transform.localPosition.y - m_fOrignalY;
            int i = (int)(tmp / m_objGrids.cellHeight);
            m_fLastY = m_objPanel.transform.localPosition.y;
            i -= 2;
            i += 10;
            while (m_objRecords[m_objRecords.Count-1].m_n32Index > i)
            {
                Item pItem = m_objRecords[m_objRecords.Count-1];
                m_objRecords.RemoveAt(m_objRecords.Count - 1);
                pItem.m_n32Index = m_objRecords[0].m_n32Index - 1;
                m_objRecords.Insert(0,pItem);
                pItem.m_pobjGameObject.transform.localPosition = new Vector3(0f, -pItem.m_n32Index * m_objGrids.cellHeight, 0f);
                if (pItem.m_n32Index >= m_objRunes.Length||pItem.m_n32Index<0)
                {
                    pItem.m_pobjGameObject.SetActive(false);
                }
                else
                {
                    pItem.m_pobjGameObject.SetActive(true);
                    pItem.m_pobjGameObject.GetComponent<runeInfoPanel>().Init(m_objRunes[pItem.m_n32Index], gameObject);

                    runeInfoPanel script = pItem.m_pobjGameObject.GetComponent<runeInfoPanel>();
                    if (script.GetRuneId() != m_strSelect)
                    {
                        script.Cancel();
                    }
                    else
                    {
                        script.Active();
                    }
                }
            }
        }

        // Also stores y when nothing moved, so the next frame compares against the latest
        // position.
        m_fLastY = m_objPanel.transform.localPosition.y;
    }

    void OnClickBack()
    {
        UISystem.Instance.Backward(gameObject);
    }

    /// <summary>
    /// Does nothing until a rune is selected. The loading state started here ends in
    /// `OnAckExChange` on failure, or in `OnAckGetPieceList` after a success.
    /// </summary>
    void OnClickExchange()
    {
        if (string.IsNullOrEmpty(m_strSelect))
        {
            return;
        }
        WWWForm from = new WWWForm();
        from.AddField("RuneId", m_strSelect);
        GameServer.Instance.Request("meditation.php?do=Exchange", from, OnAckExChange);

        UISystem.Instance.StartLoading(gameObject);
    }
    void OnAckExChange(GameServer.Response res)
    {
        if (!res.Success)
        {
            UISystem.Instance.OnLoadOK(gameObject);
            return;
        }
        // On success the list request is repeated to refresh the counters; its handler ends the
        // loading state, and closes the screen if that refresh fails.
        GameServer.Instance.Request("meditation.php?do=ExchangeList", null,OnAckGetPieceList);

        m_objSuccessTip.SetActive(true);
    }
    void OnClickTip()
    {
        m_objSuccessTip.SetActive(false);
    }
}
