/*
 * Shows a scrollable ranking of either players or guilds, where m_type is 0 for players and 1 for
 * guilds, fetched from the game server with a request for 150 entries. OnLoad and the tab, top and
 * my-rank handlers each send a request whose reply goes to OnAckGetRank. That method rebuilds a
 * pool of ten row objects and fills them from the reply's rankList. Update then recycles those ten
 * rows as the panel scrolls, moving rows from one end of the pool to the other and re-initializing
 * them with the entry at their new index. SelectRecord keeps a single selected uid and reverts the
 * previously selected row's background.
 */
using System;
using System.Collections.Generic;

using UnityEngine;
using LitJson;

public class JourneyRankInterface : UILayer
{
    public UIGrid m_objGrids;
    public GameObject m_objJourneyRankItem;
    public GameObject m_texMyLegionBtnP;
    public GameObject m_texAwardBtnP;
    public GameObject m_texMyLegionBtnL;
    public GameObject m_texAwardBtnL;

    /// <summary>
    /// Pairs one pooled row object with the rankList index it currently shows; indices in
    /// m_objRecords stay contiguous and ascend from front to back, and may fall below zero or past
    /// the data, in which case the row is hidden.
    /// </summary>
    class Item
    {
        public int m_n32Index;
        public GameObject m_pobjGameObject;
    };

    /// <summary>
    /// The pool of ten rows in display order; Update rotates entries between its two ends instead
    /// of creating new rows.
    /// </summary>
    List<Item> m_objRecords = new List<Item>();
    private JourneyRankItem m_objSelectRecord;

    /// <summary>
    /// 0 for the player ranking, 1 for the guild ranking; passed to every row's Init, and it
    /// chooses which server action and award window the buttons use.
    /// </summary>
    private int m_type = 0;

    /// <summary>
    /// Uid of the highlighted row, or null when nothing is selected; reset whenever a new list
    /// arrives.
    /// </summary>
    private string m_strSelectUdid;
    public UISprite m_SprL;
    public UISprite m_SprR;

    private UIDraggablePanel m_objDraggablePanel;
    private UIPanel          m_objPanel;

    private JsonData m_JsData;
    /// <summary>
    /// Panel y right after a list is built, the zero point for turning scroll distance into a row
    /// index.
    /// </summary>
    private float m_fOrignalY;
    /// <summary>
    /// Panel y seen in the previous Update, used only to tell which way the list scrolled.
    /// </summary>
    private float m_fLastY;
	// Use this for initialization
    protected override void OnLoad(UISystem.Navigation op)
	{
		// The grid's parent must carry a UIDraggablePanel, and that object a UIPanel; both are
		// used to reset the scroll and to track it in Update.
		m_objDraggablePanel	= m_objGrids.gameObject.transform.parent.GetComponent<UIDraggablePanel>();
		m_objPanel			= m_objDraggablePanel.gameObject.GetComponent<UIPanel>();

        // Keeps the loading state up until OnAckGetRank calls OnLoadOK.
        op.startLoading	= true;

		WWWForm form = new WWWForm();
        form.AddField("Amount", 150);
        form.AddField("StartRank",1);
		GameServer.Instance.Request("Journey.php?do=GetRandList", form, OnAckGetRank);

        m_SprL.spriteName = "button_recthalf_blue_light";
        m_SprR.spriteName = "button_recthalf_blue_dark";
	}
	
	void OnAckGetRank(GameServer.Response res)
    {	
        // On failure the loading state is ended and the window is closed, so a half-built list is
        // never shown.
        if (res.NetError || !res.Success)
        {
            UISystem.Instance.OnLoadOK(this.gameObject);
            UISystem.Instance.Backward(this.gameObject);

            return;
        }

        // Old rows are destroyed and detached before new ones are added, so Reposition lays out
        // only the fresh ten.
        if (m_objRecords.Count != 0)
        {
            for (int i = 0; i != m_objRecords.Count; ++i)
            {
                UnityEngine.Object.Destroy(m_objRecords[i].m_pobjGameObject);
            }

            m_objRecords.Clear();
            m_objGrids.gameObject.transform.DetachChildren();
        }

		m_strSelectUdid	= null;

        m_JsData = res.Data["rankList"];

        // Always ten rows, however long the list is; rows with no entry start inactive so Update
        // can reuse them later, and zero-padded names keep them in creation order.
        for (int i = 0; i < 10; ++i)
        {
            GameObject item				= (GameObject)UnityEngine.GameObject.Instantiate(m_objJourneyRankItem);
            item.transform.parent	    = m_objGrids.transform;
            item.transform.localPosition= new Vector3(0.0f, 0.0f, 0.0f);
            item.transform.localScale	= Vector3.one;
            item.name                   = i.ToString("000");

            if (i < (res.Data["rankList"]).Count)
            {
                item.GetComponent<JourneyRankItem>().Init(res.Data["rankList"][i],this.gameObject, m_type);
                if (i == 0)
                {
                    item.GetComponent<JourneyRankItem>().OnClickRecord();
                }
            }
            else
            {
                item.SetActive(false);
            }

            Item objItem				= new Item();

            objItem.m_n32Index			= i;
            objItem.m_pobjGameObject	= item;

            m_objRecords.Add(objItem);
        }

		// Lays the rows out, then resets the scroll position and the clip offset to the top, so
		// the first row shows index 0 and m_fOrignalY matches that state.
		m_objGrids.Reposition();
        m_objDraggablePanel.transform.localPosition = Vector3.zero;
		m_objPanel.clipRange		= new Vector4(0.0f , 0.0f , m_objPanel.clipRange.z , m_objPanel.clipRange.w);
        m_fOrignalY = m_objPanel.transform.localPosition.y;
        m_fLastY = m_objPanel.transform.localPosition.y;

        UISystem.Instance.OnLoadOK(this.gameObject);
	}

    /// <summary>
    /// Linear search over the pool only; once a row has been recycled with another entry it no
    /// longer matches, so a selection scrolled far away returns null.
    /// </summary>
    GameObject findSelectGameObject(string uid)
    {
        if (string.IsNullOrEmpty(uid))
        {
            return null;
        }

        for (int i = 0; i != m_objRecords.Count; ++i)
        {
            if (m_objRecords[i] == null)
            {
                continue;
            }

            if (uid == m_objRecords[i].m_pobjGameObject.GetComponent<JourneyRankItem>().GetUid())
            {
                return m_objRecords[i].m_pobjGameObject;
            }
        }

        return null;
    }

    public void SelectRecord(JourneyRankItem obj)
    {
        if (obj == null)
        {
            return;
        }

        JourneyRankItem objRecord = obj.GetComponent<JourneyRankItem>();

        // Selecting the entry that is already selected does nothing.
        if (objRecord.GetUid() == m_strSelectUdid)
        {
            return;
        }

        // Reverts the previous row's background if that row is still in the pool.
        if (m_strSelectUdid != objRecord.GetUid() && m_strSelectUdid != null)
        {
            GameObject	objPrev		= findSelectGameObject(m_strSelectUdid);

            if (objPrev)
            {
                JourneyRankItem objRankItem = objPrev.GetComponent<JourneyRankItem>();
                objRankItem.Cancel();
            }
        }

        m_strSelectUdid		= objRecord.GetUid();
    }

	void Update()
	{
		// The recycling loops read both ends of the list after removing one row, so they need at
		// least two rows; the pool is also empty until the first reply arrives.
		if (m_objRecords.Count < 2)
		{
			return;
		}
        int n32Index = 0;
        // Scrolling up: the index at the top edge, minus two rows of margin, is the lowest index
        // to keep. For example, with cellHeight 100, a scroll of 450 gives 4, minus 2 is 2, so
        // rows 0 and 1 move to the end as 10 and 11.
        if (m_fLastY < m_objPanel.transform.localPosition.y)
        {
            float cellOrigin	= m_objPanel.transform.localPosition.y - m_fOrignalY;
            n32Index			= (int)(cellOrigin / m_objGrids.cellHeight);
            m_fLastY = m_objPanel.transform.localPosition.y;

               n32Index -= 2;
               while (m_objRecords[0].m_n32Index < n32Index)
               {
                 Item temp = m_objRecords[0];
                 m_objRecords.RemoveAt(0);
                 temp.m_n32Index = m_objRecords[m_objRecords.Count - 1].m_n32Index + 1;
                 m_objRecords.Add(temp);


                 // Rows are placed by index at minus index times cellHeight rather than through
                 // Reposition; indices outside rankList are hidden, and the others get that
                 // entry's data.
                 temp.m_pobjGameObject.transform.localPosition = new Vector3(0, -temp.m_n32Index * m_objGrids.cellHeight, 0);
                 if (temp.m_n32Index >= m_JsData.Count || temp.m_n32Index < 0)
                 {
                     temp.m_pobjGameObject.SetActive(false);
                 }
                 else
                 {
                     temp.m_pobjGameObject.SetActive(true);
                     temp.m_pobjGameObject.GetComponent<JourneyRankItem>().Init(m_JsData[temp.m_n32Index], this.gameObject, m_type);
                 }
               }

        }
        else if (m_fLastY > m_objPanel.transform.localPosition.y)
        {
            // Scrolling down: the highest index to keep is the top index minus two plus the pool
            // size of ten. Continuing the example, scrolling back to 150 gives 1 - 2 + 10 = 9, so
            // rows 11 and 10 move to the front as 1 and 0.
            float cellOrigin	= m_objPanel.transform.localPosition.y - m_fOrignalY;
            n32Index			= (int)(cellOrigin / m_objGrids.cellHeight);
            m_fLastY = m_objPanel.transform.localPosition.y;
            
            n32Index -= 2;
            n32Index += 10;
            while (m_objRecords[m_objRecords.Count - 1].m_n32Index > n32Index)
            {
                Item temp = m_objRecords[m_objRecords.Count-1];
                m_objRecords.RemoveAt(m_objRecords.Count - 1);
                temp.m_n32Index = m_objRecords[0].m_n32Index - 1;
                m_objRecords.Insert(0,temp);

                temp.m_pobjGameObject.transform.localPosition = new Vector3(0, -temp.m_n32Index * m_objGrids.cellHeight, 0);
                if (temp.m_n32Index >= m_JsData.Count || temp.m_n32Index < 0)
                {
                    temp.m_pobjGameObject.SetActive(false);
                }
                else
                {
                    temp.m_pobjGameObject.SetActive(true);

                    temp.m_pobjGameObject.GetComponent<JourneyRankItem>().Init(m_JsData[temp.m_n32Index], this.gameObject, m_type);
                }
            }
        }
        // Stored every frame, so the next frame's direction check compares against the current
        // position.
        m_fLastY = m_objPanel.transform.localPosition.y;
    }

	void OnClickBack()
	{
		UISystem.Instance.Backward(this.gameObject);
	}

	/// <summary>
	/// Asks for the ranking around the player's own place or its guild's, without a StartRank; the
	/// reply rebuilds the rows like any other list.
	/// </summary>
	void OnClickMyRank()
    {
        if (m_type == 0)
        {
            WWWForm form = new WWWForm();
            form.AddField("Amount", 150);
            GameServer.Instance.Request("Journey.php?do=GetMyRandList", form, OnAckGetRank);
            UISystem.Instance.StartLoading(this.gameObject);
        }
        else
        {
            WWWForm form = new WWWForm();
            form.AddField("Amount", 150);
            GameServer.Instance.Request("Journey.php?do=GetMyLegionRankList", form, OnAckGetRank);
            UISystem.Instance.StartLoading(this.gameObject);
        }
	}

	/// <summary>
	/// Reloads the current tab from rank 1.
	/// </summary>
	void OnClickTop()
	{
        if (m_type == 0)
        {
            OnClickPersonal();
        }
        else
        {
            OnClickLegion();
        }
	}

	/// <summary>
	/// Each tab opens its own window, but both are set up through JourneyRankAwardInterface with
	/// the current type.
	/// </summary>
	void OnClickAwards()
	{
        if (m_type == 0)
        {
            UISystem.Instance.CreateWindow("GUI/Journey/JourneyRankAwardInterface", (layer) =>
            {
                layer.GetComponent<JourneyRankAwardInterface>().Init(m_type);
            });
        }
        else
        {
            UISystem.Instance.CreateWindow("GUI/Journey/JourneyLegionAwardInterface", (layer) =>
            {
                layer.GetComponent<JourneyRankAwardInterface>().Init(m_type);
            });
        }
	}

    /// <summary>
    /// m_type is set before the request so that OnAckGetRank builds player rows; the button set and
    /// the tab highlight then switch to the personal tab.
    /// </summary>
    void OnClickPersonal()
    {
        m_type = 0;

        UISystem.Instance.StartLoading(this.gameObject);
        WWWForm form = new WWWForm();
        form.AddField("Amount", 150);
        form.AddField("StartRank", 1);
        GameServer.Instance.Request("Journey.php?do=GetRandList", form, OnAckGetRank);

        m_texAwardBtnL.SetActive(false);
        m_texAwardBtnP.SetActive(true);
        m_texMyLegionBtnL.SetActive(false);
        m_texMyLegionBtnP.SetActive(true);
        m_SprL.spriteName = "button_recthalf_blue_light";
        m_SprR.spriteName = "button_recthalf_blue_dark";
    }

    /// <summary>
    /// Mirrors OnClickPersonal for the guild ranking.
    /// </summary>
    void OnClickLegion()
    {
        m_type = 1;
        UISystem.Instance.StartLoading(this.gameObject);
        WWWForm form = new WWWForm();
        form.AddField("Amount", 150);
        form.AddField("StartRank", 1);
        GameServer.Instance.Request("Journey.php?do=GetLegionRankList", form, OnAckGetRank);
        m_texAwardBtnL.SetActive(true);
        m_texAwardBtnP.SetActive(false);
        m_texMyLegionBtnL.SetActive(true);
        m_texMyLegionBtnP.SetActive(false);
        m_SprL.spriteName = "button_recthalf_blue_dark";
        m_SprR.spriteName = "button_recthalf_blue_light";
    }
};
