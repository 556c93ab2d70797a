/*
 * Shows the player's legion members using a small set of recycled rows. Init shows the transfer
 * and expel buttons according to the player's duty, then requests the member list. Each reply
 * replaces the old rows with ten rows loaded asynchronously, each bound to one member entry or
 * hidden. Update follows the scrolling panel and moves rows from one end to the other, rebinding
 * each to the member at its new index, so ten objects cover a list of any length. Rows report
 * clicks through SetSelect, and the selected uid drives the add-friend, transfer and expel
 * requests.
 */
using UnityEngine;

public class LegionMemberInterface : MonoBehaviour {

    /// <summary>
    /// Pairs a row object with the member index it currently shows. The index also sets the row's y
    /// position as -index * cellHeight.
    /// </summary>
    class Item
    {
        public int m_n32Index;
        public GameObject m_pobjGameObject;
    }

    public UIGrid m_objGrids;

    /// <summary>
    /// Kept sorted by m_n32Index, ascending. Update relies on the first entry being the top row and
    /// the last being the bottom row.
    /// </summary>
    private System.Collections.Generic.List<Item> m_objRecords = new System.Collections.Generic.List<Item>();

    /// <summary>
    /// Member array from the last successful GetMember reply, indexed by row index.
    /// </summary>
    private LitJson.JsonData m_JsData;

    public GameObject m_objChangeCapitalButton;
    public GameObject m_objRejectButton;  

    /// <summary>
    /// Uid of the selected member, or null when none is selected. Rebound rows compare against it
    /// to decide whether to show the highlight.
    /// </summary>
    private System.String m_strSelectUdid;
    private System.String m_strSelectNickName;
    /// <summary>
    /// Panel y right after the list was rebuilt. Scroll distance is measured from this value.
    /// </summary>
    private float m_fOrignalY;
    /// <summary>
    /// Panel y at the previous Update, used to tell which way the list moved.
    /// </summary>
    private float m_fLastY;
    private UIPanel m_objPanel;
    private UIDraggablePanel m_objDraggablePanel;
    private GameObject m_objTabControl;
    /// <summary>
    /// Once a transfer succeeds this stays true, so every later list reply marks the tab control
    /// dirty.
    /// </summary>
    private bool m_bChangeCapital = false;

    public void Init(GameObject tabControl)
    {
        m_strSelectUdid = null;
        m_strSelectNickName = null;

        // Only the Capital sees the transfer button. The Capital and the ViceCapital see the expel
        // button. Duty values not listed leave both buttons as they are.
        switch (UserData.Instance.Legion.Duty)
        {
            case (int)LegionDuty.Capital:
                {
                    m_objChangeCapitalButton.SetActive(true);
                    m_objRejectButton.SetActive(true);
                    m_objChangeCapitalButton.SetActive(true);
                }
                break;
            case (int)LegionDuty.ViceCapital:
                {
                    m_objChangeCapitalButton.SetActive(false);
                    m_objRejectButton.SetActive(true);
                }
                break;
            case (int)LegionDuty.Consul:
            case (int)LegionDuty.Elder:
            case (int)LegionDuty.Member:
                {
                    m_objChangeCapitalButton.SetActive(false);
                    m_objRejectButton.SetActive(false);
                }
                break;
        }

        m_objTabControl = tabControl;

        GameServer.Instance.Request("legion.php?do=GetMember", null, OnAckLegionMember);

        // The loading state started here is ended in OnAckLegionMember, whether the reply succeeds
        // or fails.
        UISystem.Instance.StartLoading(m_objTabControl);

        // The grid's parent must carry both the draggable panel and the clipping UIPanel used by
        // Update.
        m_objDraggablePanel = m_objGrids.gameObject.transform.parent.GetComponent<UIDraggablePanel>();
        m_objPanel = m_objDraggablePanel.gameObject.GetComponent<UIPanel>();
    }

    private void OnAckLegionMember(GameServer.Response res)
    {
        UISystem.Instance.OnLoadOK(m_objTabControl);

        // On failure the tab control switches tab and this screen is hidden, not destroyed.
        if (res.NetError || !res.Success)
        {
            LegionTabControl control = m_objTabControl.GetComponent<LegionTabControl>();
            control.ChangeTab();
            gameObject.SetActive(false);
            return;
        }

        // Selection is cleared on every reload, including the reloads after a transfer or an
        // expel.
        m_strSelectUdid = null;
        m_strSelectNickName = null;

        if (m_objRecords.Count != 0)
        {
            for (int i = 0; i < m_objRecords.Count; ++i)
                GameObject.Destroy(m_objRecords[i].m_pobjGameObject);

            m_objRecords.Clear();
            // Destroy takes effect later, so the old rows are detached now to keep them out of the
            // Reposition below.
            m_objGrids.gameObject.transform.DetachChildren();
        }

        m_JsData = res.Data["Members"];

        System.String strPath = "GUI/Society/legion/Member/LegionMemberPanel_chs";
        // Ten rows are made whatever the member count. With 4 members, rows 0-3 are bound and rows
        // 4-9 are hidden. With 30 members, Update rebinds the ten rows as the list scrolls.
        for (int i = 0; i < 10; ++i)
        {
            // Each row loads asynchronously, so the rows reach m_objRecords when their loads
            // finish and are inserted at their index order. Each iteration copies i, so every
            // callback sees its own value.
            int index = i;
            ResourceSystem.LoadAsync(strPath, (asset) =>
            {
                if (asset == null)
                {
                    DebugLog.LogWarning(strPath + " could not found!");
                    return;
                }
                GameObject obj = GameObject.Instantiate(asset) as GameObject;
                obj.transform.parent = m_objGrids.transform;
                // The y position is -index * cellHeight, so index 3 with a cellHeight of 80 sits
                // at -240. Rows start at z -1; Update puts recycled rows at z 0.
                obj.transform.localPosition = new Vector3(0, -index * m_objGrids.cellHeight, -1);
                obj.transform.localScale = Vector3.one;
                obj.name = index.ToString("00000");

                // Rows past the last member stay in the list but hidden, so scrolling can still
                // move them.
                if (index < res.Data["Members"].Count)
                {
                    LegionMemberPanel panel = obj.GetComponent<LegionMemberPanel>();
                    panel.Init(m_JsData[index], gameObject);
                }
                else
                {
                    obj.SetActive(false);
                }

                Item item = new Item();
                item.m_n32Index = index;
                item.m_pobjGameObject = obj;
                // This search keeps the list sorted whatever order the loads finish in. If rows 0
                // and 2 are present and row 1 arrives, it goes between them.
                int at = 0;
                while (at < m_objRecords.Count && m_objRecords[at].m_n32Index < index)
                    ++at;
                m_objRecords.Insert(at, item);
            });
        }

        // Rows whose loads finish after this point are placed only by the localPosition set in
        // their callback.
        m_objGrids.Reposition();
        if (m_bChangeCapital == true)
        {
            m_objTabControl.GetComponent<LegionTabControl>().SetDirty();
        }

        // Resets the scroll view to the top: the panel goes back to zero and the clip offset is
        // cleared while its size is kept. Both y baselines are then taken from that reset
        // position.
        m_objDraggablePanel.transform.localPosition = Vector3.zero;
        m_objPanel.clipRange = new Vector4(0, 0, m_objPanel.clipRange.z, m_objPanel.clipRange.w);
        m_fOrignalY = m_objPanel.transform.localPosition.y;
        m_fLastY = m_objPanel.transform.localPosition.y;
    }

    void Update()
    {
        // Recycling needs at least two rows. With fewer, Update waits, for example while the loads
        // are still arriving.
        if (m_objRecords.Count < 2)
        {
            return;
        }

        int pos;
        // A larger y than last frame moves rows from the top to the bottom. A smaller y does the
        // reverse in the branch below.
        if (m_fLastY < m_objPanel.transform.localPosition.y)
        {
            // pos is the first row in view less two rows of margin. For example, 250 scrolled with
            // a cellHeight of 80 gives 3, then 1.
            float now = m_objPanel.transform.localPosition.y - m_fOrignalY;
            pos = (int)(now / m_objGrids.cellHeight);
            m_fLastY = m_objPanel.transform.localPosition.y;
            pos -= 2;

            // Each top row with an index below pos moves to one past the current bottom row. With
            // rows 0-9 and pos 1, row 0 becomes row 10 at y -10 * cellHeight.
            while (m_objRecords[0].m_n32Index < pos)
            {
                Item item = m_objRecords[0];
                m_objRecords.RemoveAt(0);
                item.m_n32Index = m_objRecords[m_objRecords.Count - 1].m_n32Index + 1;
                m_objRecords.Add(item);
                item.m_pobjGameObject.transform.localPosition = new Vector3(0, -item.m_n32Index * m_objGrids.cellHeight, 0);

                // An index outside the member array hides the row. This covers scrolling past the
                // last member as well as negative indices.
                if (item.m_n32Index >= m_JsData.Count || item.m_n32Index < 0)
                {
                    item.m_pobjGameObject.SetActive(false);
                }
                else
                {
                    item.m_pobjGameObject.SetActive(true);
                    item.m_pobjGameObject.GetComponent<LegionMemberPanel>().Init(m_JsData[item.m_n32Index], gameObject);

                    LegionMemberPanel panel = item.m_pobjGameObject.GetComponent<LegionMemberPanel>();
                    // The same object may have been highlighted for another member, so the
                    // highlight is reset to match the member it now shows.
                    if (panel.GetUid() != m_strSelectUdid)
                    {
                        panel.Cancel();
                    }
                    else
                    {
                        panel.Active();
                    }
                }
            }
        }
        else if (m_fLastY > m_objPanel.transform.localPosition.y)
        {
            float now = m_objPanel.transform.localPosition.y - m_fOrignalY;
            pos = (int)(now / m_objGrids.cellHeight);
            m_fLastY = m_objPanel.transform.localPosition.y;
            pos -= 2;
            // The bottom bound is the first row in view minus two plus ten. For example, 250
            // scrolled with a cellHeight of 80 gives 3 - 2 + 10 = 11, so rows with index 12 and up
            // move above the top row.
            pos += 10;

            // Each bottom row past the bound moves to one index before the current top row and is
            // rebound the same way as in the downward case.
            while (m_objRecords[m_objRecords.Count - 1].m_n32Index > pos)
            {
                Item item = m_objRecords[m_objRecords.Count - 1];
                m_objRecords.RemoveAt(m_objRecords.Count - 1);
                item.m_n32Index = m_objRecords[0].m_n32Index - 1;
                m_objRecords.Insert(0, item);
                item.m_pobjGameObject.transform.localPosition = new Vector3(0, -item.m_n32Index * m_objGrids.cellHeight, 0);

                if (item.m_n32Index >= m_JsData.Count || item.m_n32Index < 0)
                {
                    item.m_pobjGameObject.SetActive(false);
                }
                else
                {
                    item.m_pobjGameObject.SetActive(true);
                    item.m_pobjGameObject.GetComponent<LegionMemberPanel>().Init(m_JsData[item.m_n32Index], gameObject);

                    LegionMemberPanel panel = item.m_pobjGameObject.GetComponent<LegionMemberPanel>();
                    if (panel.GetUid() != m_strSelectUdid)
                    {
                        panel.Cancel();
                    }
                    else
                    {
                        panel.Active();
                    }
                }
            }
        }

        // Recorded every frame, so even a move smaller than one row updates the baseline for the
        // next direction test.
        m_fLastY = m_objPanel.transform.localPosition.y;
    }

    /// <summary>
    /// Finds the row showing uid. Returns null for an empty uid, or when no current row is bound to
    /// that member, for example after it has scrolled out of the ten rows.
    /// </summary>
    private GameObject findSelectGameObject(string uid)
    {
        if (string.IsNullOrEmpty(uid))
        {
            return null;
        }
        for (int i = 0; i < m_objRecords.Count; ++i)
        {
            if (m_objRecords[i] == null)
            {
                continue;
            }
            // Compares against the uid stored in each panel, which after recycling is the member
            // that row was last bound to.
            if (uid == m_objRecords[i].m_pobjGameObject.GetComponent<LegionMemberPanel>().GetUid())
            {
                return m_objRecords[i].m_pobjGameObject;
            }
        }

        return null;
    }

    /// <summary>
    /// Called by a panel after it has highlighted itself. Clicking the member already selected does
    /// nothing. Otherwise the old row loses its highlight if it is still on screen, and the new uid
    /// and nickname are stored.
    /// </summary>
    public void SetSelect(string Uid, string nickname)
    {
        if (Uid == m_strSelectUdid)
        {
            return;
        }

        if (Uid != m_strSelectUdid && m_strSelectUdid != null)
        {
            GameObject old = findSelectGameObject(m_strSelectUdid);

            if (old)
            {
                LegionMemberPanel panel = old.GetComponent<LegionMemberPanel>();
                panel.Cancel();
            }
        }

        m_strSelectUdid = Uid;
        m_strSelectNickName = nickname;
    }

    private void OnClickAddFriend()
    {
        // With no selection a prompt asks the player to pick a member. Choosing oneself is refused
        // before any request is sent.
        if (string.IsNullOrEmpty(m_strSelectUdid))
        {
            UISystem.Instance.CreateMessageBox(
                "GUI/CommonWindows/Alpha_MsgBox",
                (layer) => 
                { 
                    Alpha_MsgBox messageBox = layer.GetComponent<Alpha_MsgBox>(); 
                    messageBox.Init("Record_Friend", "dialog_sclose"); 
                });
            return;
        }

        if (m_strSelectUdid == UserData.Instance.Info.UID)
        {
            UISystem.Instance.CreateMessageBox(
                "GUI/CommonWindows/Alpha_MsgBox",
                (layer) =>
                {
                    Alpha_MsgBox messageBox = layer.GetComponent<Alpha_MsgBox>();
                    messageBox.Init("CannotAddSelf", "dialog_sclose");
                });
            return;
        }

        WWWForm form = new WWWForm();
        form.AddField("FUid", m_strSelectUdid);
        GameServer.Instance.Request("friend.php?do=Apply", form, OnAckAddFriend);
        UISystem.Instance.StartLoading(m_objTabControl);
    }

    private void OnAckAddFriend(GameServer.Response res)
    {
        UISystem.Instance.OnLoadOK(m_objTabControl);
        if (res.NetError || !res.Success)
        {
            return;
        }

        UISystem.Instance.CreateMessageBox(
            "GUI/CommonWindows/Alpha_MsgBox",
            (layer) => 
            {
                Alpha_MsgBox messageBox = layer.GetComponent<Alpha_MsgBox>();
                messageBox.Init("已发送好友申请", "dialog_sclose");
            });
    }

    private void OnClickChangeCapital()
    {
        if (string.IsNullOrEmpty(m_strSelectUdid))
        {
            return;
        }

        // The selected nickname fills the placeholder in the confirmation text.
        string[] arg = new string[1];
        arg[0] = m_strSelectNickName;

        UISystem.Instance.CreateMessageBox(
            "GUI/CommonWindows/Agree_Cancel_MsgBox", 
            (layer) => 
            {
                Agree_Cancel_MsgBox messageBox = layer.GetComponent<Agree_Cancel_MsgBox>();
                messageBox.Init("resellTip");
                messageBox.Format(arg);
                // ChangeCapital receives the dialog's result, and only a result of 1 sends the
                // request.
                messageBox.SetCallback(ChangeCapital);
            });
    }

    /// <summary>
    /// Reads m_strSelectUdid when the player confirms, so the member selected at that moment is the
    /// one sent.
    /// </summary>
    private void ChangeCapital(int ret)
    {
        if (ret == 1)
        {
            WWWForm form = new WWWForm();
            form.AddField("TransferUid", m_strSelectUdid);
            GameServer.Instance.Request("legion.php?do=Transfer", form, OnAckChangeCapital);
            UISystem.Instance.StartLoading(m_objTabControl);
        }
    }

    private void OnAckChangeCapital(GameServer.Response res)
    {
        UISystem.Instance.OnLoadOK(m_objTabControl);

        if (res.NetError || !res.Success)
        {
            return;
        }

        UISystem.Instance.CreateMessageBox(
            "GUI/CommonWindows/Alpha_MsgBox",
            (layer) => 
            {
                Alpha_MsgBox messageBox = layer.GetComponent<Alpha_MsgBox>();
                messageBox.Init("TransferAdmin", "dialog_sclose");
            });

        // Reloads the list so the duties shown reflect the transfer. The flag set below makes
        // later list replies mark the tab control dirty.
        GameServer.Instance.Request("legion.php?do=GetMember", null, OnAckLegionMember);
        UISystem.Instance.StartLoading(m_objTabControl);

        m_bChangeCapital = true;
    }

    private void OnClickReject()
    {
        if (string.IsNullOrEmpty(m_strSelectUdid))
        {
            return;
        }

        string[] arg = new string[1];
        arg[0] = m_strSelectNickName;

        UISystem.Instance.CreateMessageBox(
            "GUI/CommonWindows/Agree_Cancel_MsgBox",
            (layer) =>
            {
                Agree_Cancel_MsgBox messageBox = layer.GetComponent<Agree_Cancel_MsgBox>();
                messageBox.Init("blackTip");
                messageBox.Format(arg);
                messageBox.SetCallback(RejectPlayer);
            });
    }

    private void RejectPlayer(int ret)
    {
        if (ret == 1)
        {
            WWWForm form = new WWWForm();
            form.AddField("OutUid", m_strSelectUdid);
            GameServer.Instance.Request("legion.php?do=Out", form, OnAckRejectPlayer);
            UISystem.Instance.StartLoading(m_objTabControl);
        }
    }

    private void OnAckRejectPlayer(GameServer.Response res)
    {
        UISystem.Instance.OnLoadOK(m_objTabControl);

        if (res.NetError || !res.Success)
        {
            return;
        }

        UISystem.Instance.CreateMessageBox(
            "GUI/CommonWindows/Alpha_MsgBox",
            (layer) =>
            {
                Alpha_MsgBox messageBox = layer.GetComponent<Alpha_MsgBox>();
                messageBox.Init("MakeOutTip", "dialog_sclose");
            });

        // Expelling a member also reloads the list, but leaves m_bChangeCapital unchanged.
        GameServer.Instance.Request("legion.php?do=GetMember", null, OnAckLegionMember);
        UISystem.Instance.StartLoading(m_objTabControl);
    }

    private void OnClickBack()
    {
        UISystem.Instance.Backward(m_objTabControl);
    }
}
