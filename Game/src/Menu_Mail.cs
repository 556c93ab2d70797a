/*
 * The mailbox. OnAckGetTickets gives the ticket array to ListCycle, which calls back to bind each
 * MailRecord, and counts unread mails. Opening a row switches to a detail view with the body and
 * awards, and marks the mail read on the server. Back returns to the list, or leaves the layer
 * after saving the unread count. Delete-all sends one request at a time, then reloads.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;
using System;

public class Menu_Mail : UILayer
{
    public GameObject m_objMailRecordPrefab;
    public UIGrid m_objListGrids;
    public GameObject m_objMailRecordList;
    public GameObject m_objContentTitleBackground;
    public GameObject m_objDetailObj;
    public UILabel m_objDetailContent;
    public UILabel m_objTitle;
    public GameObject m_objContentBackground;
    public GameObject m_objComplaintPrefab;
    public UIDraggablePanel m_objDraagablePanel;
    /// <summary>
    /// Shown for "chs" and hidden for "en". Other languages keep the scene setting.
    /// </summary>
    public GameObject m_obj;
    public UIButton m_objButtonComplaint;
    public UIButton m_objButtonDeleteAll;
    public UIButton m_objButtonDelete;
    public UICheckbox m_pobjSelectAll;
    public GameObject m_awardGrids;
    public GameObject m_awardPrefab;
    private GameObject[] awardGroup;

    /// <summary>
    /// Row recycler. Its m_objRecords holds the row objects that the delete paths search.
    /// </summary>
    private ListCycle lc;
    /// <summary>
    /// The ticket array from the last GetTicket. Rows bind to its elements, and select-all writes
    /// "checked" into them.
    /// </summary>
    private JsonData mails;
    private MailRecord m_objOpeanMail;    // 当前打开的邮件
    /// <summary>
    /// Reduced when an unread mail is read or deleted. Saved to UserData when the layer closes.
    /// </summary>
    private int m_n32NewMailCnt = 0;            // 未读邮件数量

    protected override void OnLoad(UISystem.Navigation op)
    {
        // 加载邮件
        op.startLoading = true;
        GameServer.Instance.Request("ticket.php?do=GetTicket", null, OnAckGetTickets);
        if (GameClient.Instance.m_strLanguage == "chs")
        {
            m_obj.SetActive(true);
        }
        else if (GameClient.Instance.m_strLanguage == "en")
        {
            m_obj.SetActive(false);
        }
        m_objListGrids.cellHeight = 90;
        m_objButtonDelete.gameObject.SetActive(false);
        m_objButtonComplaint.gameObject.SetActive(true);
        lc = GetComponent<ListCycle>();
    }

    // 加载邮件获取
    private void OnAckGetTickets(GameServer.Response res)
    {
        // Restarts on every load, including the Reload after a batch delete.
        m_n32NewMailCnt = 0;
        UISystem.Instance.OnLoadOK(gameObject);
        if (res.NetError || !res.Success)
        {
            UISystem.Instance.Backward(gameObject);
            return;
        }
        mails = res.Data;
        lc.Init(mails.Count, delegate(int idx, GameObject obj)
        {
            obj.GetComponent<MailRecord>().Init(mails[idx], gameObject);
        });
        // Counts entries with Status "0", so statuses 0, 1, 0 give 2.
        for (int i = 0; i < res.Data.Count; i++)
        {
            if (res.Data[i]["Status"].ToString() == "0")
            {
                m_n32NewMailCnt += 1;
            }
        }
        m_objDraagablePanel.ResetPosition();
    }

    // 刷新列表
    private void RefreshList()
    {
        m_objDraagablePanel.ResetPosition();
        m_objListGrids.Reposition();
    }

    // 显示邮件内容
    public void ShowContent(MailRecord obj, string content, string title)
    {
        m_objOpeanMail = obj;
        m_objMailRecordList.SetActive(false);
        m_objDetailObj.SetActive(true);
        m_objDetailContent.text = content.Replace("\r\n", "\r\n\r\n");
        // After the doubling, "<br>" becomes a break plus two spaces, so "a<br>b" becomes "a\r\n
        // b".
        m_objDetailContent.text = m_objDetailContent.text.Replace("<br>", "\r\n  ");
        m_objButtonDelete.gameObject.SetActive(true);
        m_objButtonComplaint.gameObject.SetActive(false);
        m_objTitle.text = title;       
        Debug.Log("Detail height====" + m_objDetailContent.lineHeight);
        GameClient.Instance.NextTick(ResetContentPos);        
    }

    public void ShowContent(MailRecord obj, JsonData data)
    {
        // Hides the previous mail's slots before this mail's awards are filled.
        Clear();
        m_objOpeanMail = obj;
        m_objMailRecordList.SetActive(false);
        m_objDetailObj.SetActive(true);
        m_objDetailContent.text = data["Content"].ToString();
        m_objDetailContent.text = m_objDetailContent.text.Replace("\r\n", "\r\n\r\n");
        m_objDetailContent.text = m_objDetailContent.text.Replace("<br>", "\r\n  ");
        m_objButtonDelete.gameObject.SetActive(true);
        m_objButtonComplaint.gameObject.SetActive(false);
        m_objTitle.text = data["Title"].ToString();
        // The Award value is re-parsed under an "Award" key and must serialise to a JSON array.
        // Each element fills the slot at the same child index.
        string json = "{\"Award\" :" + data["Award"].ToString() + "}";
        JsonData j2 = JsonMapper.ToObject(json);
        for (int i = 0; i < j2["Award"].Count; i++)
        {
            // Precondition: the grid has at least as many children as there are awards, or
            // GetChild throws.
            m_awardGrids.transform.GetChild(i).gameObject.SetActive(true);
            m_awardGrids.transform.GetChild(i).GetComponent<EmailAward>().InitEamilAward(j2["Award"][i]);
        }
        Debug.Log("Detail height====" + m_objDetailContent.lineHeight);
        GameClient.Instance.NextTick(ResetContentPos);
    }

    public void Clear()
    {
        // Resets only active slots, emptying and deactivating each one.
        for (int i = 0; i < m_awardGrids.transform.childCount; i++)
        {
            if (m_awardGrids.transform.GetChild(i).gameObject.activeInHierarchy)
            {
                EmailAward award = m_awardGrids.transform.GetChild(i).GetComponent<EmailAward>();
                award.m_uitexCardTex.gameObject.SetActive(false);
                award.m_uiHeaderSprite.gameObject.SetActive(false);
                award.m_texChip.gameObject.SetActive(false);
                award.m_StarNumManager.gameObject.SetActive(false);
                award.m_LabelValue.text = string.Empty;
                m_awardGrids.transform.GetChild(i).gameObject.SetActive(false);
            }
        }
    }

    // 更新邮件标题、边框大小
    void Update()
    {
        if (m_objDetailObj.activeSelf)
        {
            // Every frame while the detail view is open: wraps the text to the background width
            // minus the X offset minus 30, so 600 - 20 - 30 gives 550.
            m_objDetailContent.lineWidth = (int)(m_objContentBackground.transform.localScale.x - m_objDetailContent.gameObject.transform.localPosition.x - 30);
            BoxCollider collider = m_objDetailContent.transform.gameObject.GetComponent<BoxCollider>();
            // The collider width is the background width divided by the label's X scale, and its
            // height is the text height times the Y scale. The centre below extends the box right
            // and down from the label's origin.
            collider.size = new Vector3(m_objContentBackground.transform.localScale.x / m_objDetailContent.transform.localScale.x,
                                        m_objDetailContent.relativeSize.y * m_objDetailContent.transform.localScale.y,
                                        collider.size.z);
            collider.center = new Vector3(collider.size.x / 2, -collider.size.y / 2, collider.center.z);
            m_objContentTitleBackground.transform.localScale = new Vector3(m_objContentBackground.transform.localScale.x, m_objContentTitleBackground.transform.localScale.y, m_objContentTitleBackground.transform.localScale.z);
        }        
    }

    // 重置内容位置
    private void ResetContentPos()
    {
        // Resets both the body panel and the list panel, repositioning the list grid in between.
        m_objDetailContent.gameObject.transform.parent.GetComponent<UIDraggablePanel>().ResetPosition();
        m_objListGrids.Reposition();
        m_objListGrids.gameObject.transform.parent.GetComponent<UIDraggablePanel>().ResetPosition();  
    }

    // 设置邮件为已读
    public void SetRead()
    {
        // Only unread mail is sent. The local status and count change before the reply arrives,
        // and OnAckRead only closes the overlay.
        if (m_objOpeanMail.GetStatus() == "0")
        {
            m_n32NewMailCnt -= 1;
            m_objOpeanMail.ChangeStatus("1");
            WWWForm pForm = new WWWForm();
            pForm.AddField("TicketPostId", m_objOpeanMail.GetTicketId());
            GameServer.Instance.Request("ticket.php?do=ReadTicket", pForm, OnAckRead);
            UISystem.Instance.StartLoading(gameObject);
        }
    }

    // 返回按钮响应
    private void OnClickBack()
    { 
        // In the detail view, Back returns to the list and restores its buttons. Only from the
        // list does Back leave the layer.
        if (m_objDetailObj.activeSelf)
        {
            m_objMailRecordList.SetActive(true);
            m_objDetailObj.SetActive(false);
            m_objDetailContent.text = string.Empty;
            m_objTitle.text = string.Empty;
            m_objOpeanMail = null;
            m_objButtonDeleteAll.gameObject.SetActive(true);
            m_objButtonDelete.gameObject.SetActive(false);
            m_objButtonComplaint.gameObject.SetActive(true);
        }
        else
        {
            UserData.Instance.Info.NewEmail = m_n32NewMailCnt;
            UISystem.Instance.Backward(gameObject);
        }
    }

    private void OnAckRead(GameServer.Response res)
    {
        UISystem.Instance.OnLoadOK(gameObject);
    }

    // 申诉邮件/删除按钮响应
    private void OnClickComplaintOrDel()
    {
        // The detail view deletes the open mail. The list view adds a Complaint panel as a child
        // at z -15.
        if (m_objDetailObj.activeSelf)
        {
            WWWForm pForm = new WWWForm();
            pForm.AddField("TicketPostId", m_objOpeanMail.GetTicketId());
            GameServer.Instance.Request("ticket.php?do=DelTicket", pForm, OnAckDel);
            UISystem.Instance.StartLoading(gameObject);
        }
        else
        {
            var pnlComplaint = (GameObject)Instantiate(m_objComplaintPrefab);
            pnlComplaint.transform.parent = gameObject.transform;
            pnlComplaint.transform.localScale = Vector3.one;
            pnlComplaint.transform.localPosition = new Vector3(0f, 0f, -15.0f);
        }   
    }

    private void OnAckDel(GameServer.Response res)
    {
        UISystem.Instance.OnLoadOK(gameObject);
        // On failure, the detail view stays open.
        if (res.NetError || !res.Success)
        {
            return;
		}
        m_objMailRecordList.SetActive(true);
        m_objDetailObj.SetActive(false);
        m_objButtonDelete.gameObject.SetActive(false);
        m_objButtonComplaint.gameObject.SetActive(true);
        m_objButtonDeleteAll.gameObject.SetActive(true);
        m_objDetailContent.text = string.Empty;
        m_objTitle.text = string.Empty;
        // Removes the first ListCycle entry whose object is the open row, adjusting the unread
        // count if that mail was unread.
        for (int i = 0; i < lc.m_objRecords.Count; i++)
        {
            if (lc.m_objRecords[i].m_pobjGameObject == m_objOpeanMail.gameObject)
            {
                if (m_objOpeanMail.GetStatus() == "0")
                {
                    m_n32NewMailCnt -= 1; 
                }
				Destroy(lc.m_objRecords[i].m_pobjGameObject);
                lc.m_objRecords.RemoveAt(i);
                m_objListGrids.Reposition();
                m_objOpeanMail = null;
                break;
            }
        }
        GameClient.Instance.NextTick(ResetContentPos);
    }

    private void OnSelectAll(bool check)
    {
        if (lc == null || lc.m_objRecords.Count == 0)
        {
            return;
        }
        // Flags every mail entry, not just rows that have objects, so rows bound later read the
        // flag in MailRecord.Init.
        for (int index = 0; index < mails.Count; index++)
        {
            mails[index]["checked"] = check;
        }
        for (int i = 0; i < lc.m_objRecords.Count; i++)
        {
            if (lc.m_objRecords[i] == null)
            {
                continue;
            }
            var manager = lc.m_objRecords[i].m_pobjGameObject.GetComponent<MailRecord>();
            manager.updateCheckStatus();
        }
    }

    private void OnDeleteAll()
    {
        if (lc == null || lc.m_objRecords.Count == 0)
        {
            return;
        }
        // Maps each ticket ID to its read state. A duplicate ID is added only once.
        Dictionary<string, bool> pendings = new Dictionary<string, bool>();
        for (int i = 0; i < lc.m_objRecords.Count; i++)
        {
            if (lc.m_objRecords[i] == null)
            {
                continue;
            }
            var manager = lc.m_objRecords[i].m_pobjGameObject.GetComponent<MailRecord>();
            if (manager.ifChecked())
            {
                if (pendings.ContainsKey(manager.GetTicketId()))
                {
                    continue;
                }
                pendings.Add(manager.GetTicketId(), manager.hasRead);
            }
        }

        if (pendings.Count == 0)
        {
            return;
        }

        // Nothing is sent until the box answers 1. The progress total is the number of pending
        // tickets.
        UISystem.Instance.CreateMessageBox("GUI/CommonWindows/Agree_Cancel_MsgBox", delegate(UIMessageBox obj)
        {
            obj.GetComponent<Agree_Cancel_MsgBox>().Init("mail_clearall");
            obj.GetComponent<Agree_Cancel_MsgBox>().SetCallback(delegate(int cb)
                {
                    if (cb == 1)
                    {
                        UISystem.Instance.StartLoading("GUI/CommonWindows/Loading_progress_1", delegate(GameObject loading)
                        {
                            LoadingProgress component = loading.GetComponent<LoadingProgress>();
                            component.Init(string.Empty, pendings.Count);
                            BatchDelete(pendings, component);
                        });
                    }
                }
            );
        });
    }

    /// <summary>
    /// Handles the first pending ticket and continues from its response. An unread ticket first
    /// gets ReadTicket and is marked read, so a later call deletes it. A read ticket is deleted and
    /// removed. Two tickets with one unread therefore take three requests.
    /// </summary>
    private void BatchDelete(Dictionary<string, bool> pendings, LoadingProgress loadingBox)
    {
        if (pendings == null || pendings.Count == 0)
        {
            return;
        }
        var it = pendings.GetEnumerator();
        it.MoveNext();
        var kv = it.Current;
        WWWForm form = new WWWForm();
        form.AddField("TicketPostId", kv.Key);
        string apiStr = "ticket.php?do=DelTicket";
        if (kv.Value == false)
        {
            apiStr = "ticket.php?do=ReadTicket";
        }
        GameServer.Instance.Request(apiStr, form, delegate(GameServer.Response ret)
        {
            // A failed request ends the batch: the overlay closes and the list reloads with the
            // remaining tickets kept.
            if (!ret.Success)
            {
                UISystem.Instance.OnLoadOK(gameObject);
                Reload();
                return;
            }
            // 已阅读，则过
            if (kv.Value == false)
            {
                pendings[kv.Key] = true;
            }
            else
            {
                pendings.Remove(kv.Key);
                // Progress counts removed tickets, so a total of 5 with 2 pending gives 3.
                loadingBox.Value = loadingBox.Total - pendings.Count;
            }
            if (pendings.Count == 0)
            {
                UISystem.Instance.OnLoadOK(gameObject);
                Reload();
            }
            else
            {
                BatchDelete(pendings, loadingBox);
            }
        });
    }

    private void Reload()
    {
        // Empties the recycler and unchecks select-all, then refetches. The overlay stays up until
        // OnAckGetTickets.
        lc.Clear();
        m_pobjSelectAll.isChecked = false;
        UISystem.Instance.StartLoading(gameObject);
        GameServer.Instance.Request("ticket.php?do=GetTicket", null, OnAckGetTickets);
    }
}
