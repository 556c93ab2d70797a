/*
 * An avatar picker box. Init requests the user's owned avatar card IDs. GetAllAvatars builds a
 * list whose first entry is the default avatar, followed by every card in the race range, marked
 * active if owned. It then pages that list through ListCycle. Choosing a cell sends EditAvatar. On
 * success, the arrow moves to that cell, the user's avatar is updated and the change callback
 * runs. m_curHeaderObj tracks the cell currently showing the arrow.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

public class HeadersInterface : UIMessageBox
{
    private ListCycle m_listCycle;
    private HeaderPrefab m_curHeaderObj;
    private Action m_funcOnHeaderChanged;

    public struct HeaderItem
    {
        public HeaderItem(CardData card, bool isActive)
        {
            this.card = card;
            this.isActive = isActive;
        }

        public CardData card;
        public bool isActive;
    }

    private List<HeaderItem> m_headerData = new List<HeaderItem>();
    public void Init(Action OnHeaderChanged)
    {
        m_funcOnHeaderChanged = OnHeaderChanged;
        m_listCycle = GetComponent<ListCycle>();
        // 请求当前用户拥有的头像
        UISystem.Instance.StartLoading(null);
        GameServer.Instance.Request("card.php?do=GetAvatarCardids",null,GetAllAvatars);
    }

    /// <summary>
    /// Overridden with an empty body, so nothing runs at this point for this box.
    /// </summary>
    protected override void ShowMsgOnAtop()
    {
    }

    private void GetAllAvatars(GameServer.Response res)
    {
        UISystem.Instance.OnLoadOK(null);
        // A failed request cancels the box before anything is shown.
        if (!res.Success) { Cancel(); return; }
        m_headerData.Clear();
        // 是否使用系统默认头像
        m_headerData.Add(new HeaderItem(null,true));
        // 拥有的头像信息
        var dt = new List<string>(res.Data["CardIds"].Count);
        for (int i = 0, count = res.Data["CardIds"].Count; i < count; ++i) { dt.Add(res.Data["CardIds"][i].ToString()); }
        var headers = Singleton<CardDataBase>.Instance.GetCards(CardMask.Race_All | CardMask.Star_All);
        for (int i = 0, count = headers.Length; i < count; ++i)
        {
            // Cards whose numeric race lies outside Human..Mozu get no cell.
            if (int.Parse(headers[i].Race) < (int) CardRace.Human ||
                int.Parse(headers[i].Race) > (int) CardRace.Mozu)
                continue;
            m_headerData.Add(new HeaderItem(headers[i], dt.Contains(headers[i].CardId)));
        }
        // A page holds one item per child of the prefab; for example, 23 entries with 6 children
        // give ceil(23/6) = 4 pages.
        var itemCountPerPage = m_listCycle.m_objPrefab.transform.childCount;
        m_listCycle.Init(Mathf.CeilToInt((float) m_headerData.Count/itemCountPerPage), delegate(int index, GameObject obj)
        {
            var tf = obj.transform;
            int i = 0, tfCnt = tf.childCount;
            // The first data index of a page is page × children; for example, page 3 of 6 covers
            // entries 18–23, and with 23 entries the last child is hidden.
            int baseIdx = index*tfCnt, dataCnt = m_headerData.Count;
            for (; i < tfCnt; ++i)
            {
                var idx = baseIdx + i;
                tf.GetChild(i).gameObject.SetActive(idx < dataCnt);
                if (idx >= dataCnt) continue;
                var card = m_headerData[idx].card;
                var header = tf.GetChild(i).GetComponent<HeaderPrefab>();
                header.Init(card, m_headerData[idx].isActive, OnSelectHeader);
                // Remembers the cell for the current avatar so its arrow can be cleared on the
                // next selection.
                if (header.ID == UserData.Instance.Info.Avatar)
                    m_curHeaderObj = header;
            }
        });
        Show();
    }

    private void OnSelectHeader(HeaderPrefab item)
    {
        UISystem.Instance.StartLoading(null);
        var form = new WWWForm();
        form.AddField("Avatar",item.ID);
        GameServer.Instance.Request("user.php?do=EditAvatar",form,delegate(GameServer.Response res) {
            UISystem.Instance.OnLoadOK(null);
            if (!res.Success) return;
            // The previous cell may have been destroyed by paging, so Unity's null check guards
            // it.
            if (m_curHeaderObj)
            {
                m_curHeaderObj.setArrowIconVisible(false);
            }
            m_curHeaderObj = item;
            m_curHeaderObj.setArrowIconVisible(true);
            UserData.Instance.Info.Avatar = m_curHeaderObj.ID;
            if (m_funcOnHeaderChanged != null)
            {
                m_funcOnHeaderChanged();
            }
        });
    }

    void OnClickClose()
    {
        // Closing uses Confirm rather than Cancel.
        Confirm();
    }
}
