/*
 * Fills a message-box grid with one cloned row per game server from a JSON list, tracks the
 * selected server id, and passes the chosen GameServerItem to the caller's callback when OK is
 * pressed. InitMaster and Init both clear the grid and the id-to-item dictionary before building
 * rows through AddServerUI, and differ only in how a JSON entry becomes an item. SetSelect must
 * run before either Init for the matching row to be built highlighted.
 */
using System.Collections.Generic;
using UnityEngine;

using LitJson;

public class AccountLogin_ServerList : UIMessageBox
{
    public GameObject m_objServerElement;
    public UIGrid m_objGrids;



    public delegate void OnSelectServer(GameServerItem server);

    public void ClearServer()
    {
    }

    public void SetSelect(string id)
    {
        m_strSelectID = id;
    }

    /// <summary>
    /// Reads the upper-case GS_* keys of each entry and rebuilds them with the six-argument
    /// GameServerItem constructor; a repeated GS_ID makes Dictionary.Add throw partway through the
    /// list.
    /// </summary>
    public void InitMaster(JsonData lists,  OnSelectServer callback)
    {
        for (int i = 0; i < m_objGrids.transform.GetChildCount(); ++i)
        {
            Destroy(m_objGrids.transform.GetChild(i).gameObject);
        }
        // Destroy takes effect only at frame end, so detaching now empties the grid before the new
        // rows are added and repositioned.
        m_objGrids.transform.DetachChildren();
        m_GameServers.Clear();
        for (int i = 0; i < lists.Count; ++i)
        {
            GameServerItem node = new GameServerItem(lists[i]["GS_ID"].ToString(), lists[i]["GS_NAME"].ToString(), lists[i]["GS_IP"].ToString(), lists[i]["GS_CHAT_IP"].ToString(), lists[i]["GS_CHAT_PORT"].ToString(), lists[i]["GS_STATUS"].ToString());
            m_GameServers.Add(node.gsId, node);
            AddServerUI(i, node.gsId, node.gsName);
        }
        m_objGrids.repositionNow = true;
        this.m_CallBack = callback;
    }
    public void Init(JsonData lists, OnSelectServer callback)
    {
        for (int i = 0; i < m_objGrids.transform.GetChildCount(); ++i)
        {
            Destroy(m_objGrids.transform.GetChild(i).gameObject);
        }
        m_objGrids.transform.DetachChildren();
        m_GameServers.Clear();

        for (int i = 0; i < lists.Count; ++i)
        {
            // The entry is wrapped as-is, so it must already use the gsId/gsName key names.
            GameServerItem node = new GameServerItem(lists[i]);
            m_GameServers.Add(node.gsId, node);

            AddServerUI(i, node.gsId, node.gsName);
        }

        m_objGrids.repositionNow = true;
        this.m_CallBack = callback;
    }

    public void AddServerUI(int index, string id, string name)
    {
        GameObject obj = GameObject.Instantiate(m_objServerElement) as GameObject;
        obj.transform.parent = m_objGrids.transform;
        obj.transform.localPosition = Vector3.zero;
        obj.transform.localScale = Vector3.one;
        obj.name = "ServerElement_" + index;
        var serverElement = obj.GetComponent<LoginServerElement>();
        serverElement.setServer(index, id, name, id.Equals(m_strSelectID));
    }

    /// <summary>
    /// 点击选择服务器
    /// </summary>
    void OnClickServerElement(string id)
    {
        m_strSelectID = id;
        // BroadcastMessage reaches this object and all its children, so each row can react to the
        // new id; no error is raised if none handles it.
        BroadcastMessage("OnSelectServer", m_strSelectID, SendMessageOptions.DontRequireReceiver);
    }

    void OnClickOk()
    {
       UISystem.Instance.DestroyMessageBox(this.gameObject);

       // With nothing selected, or an id not in the loaded list, the box still closes but the
       // callback is skipped.
       if (m_CallBack != null && m_GameServers.ContainsKey(m_strSelectID))
       {
           m_CallBack(m_GameServers[m_strSelectID]);
       }
    }

    void OnReturn()
    {
        UISystem.Instance.DestroyMessageBox(this.gameObject);
    }

    private OnSelectServer m_CallBack;


    protected override void OnLoad(UISystem.Navigation op)
    {
        op.resetSprite = true;
    }

    private string                          m_strSelectID       = string.Empty;
    private Dictionary<string, GameServerItem> m_GameServers = new Dictionary<string, GameServerItem>();
}
