/*
 * Shows the list of players the user has blocked. The ids come from the BlackList singleton's keys
 * and are sent to the server in one request. Each successful reply rebuilds m_listblacks and hands
 * its count to ListCycle, whose callback initializes each row with its UID. Rows call SetRefresh
 * to start a new fetch after they change the singleton.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;
public class BlackListInterface : UILayer
{
    public GameObject m_objLabelBlackCnt;
    public List<Friend> m_listblacks = new List<Friend>();
    private ListCycle m_listCycle;
    private bool m_bBattle;
    /// <summary>
    /// This flag is set just before ShowNumberOfPlayers and cleared inside it, so the count label
    /// and the load-finished signal run once per successful reply.
    /// </summary>
    bool m_bReceiveBlackFirst = false;
    bool m_bRefresh = false;

    protected override void OnLoad(UISystem.Navigation op)
    {
        m_bBattle = true;
        m_listCycle = GetComponent<ListCycle>();
        OnGetUserBlacks();
    }
    void OnGetUserBlacks()
    {
        StringBuilder builder = new StringBuilder();
        foreach (KeyValuePair<string, string> pair in Singleton<BlackList>.Instance.black_list)
        {
            // Each id is followed by an underscore: ids "a" and "b" become "a_b_". An empty
            // blacklist sends an empty string.
            string id = pair.Key + "_";
            builder.Append(id);
        }
        RequestPlayerInfo(builder.ToString());
    }
    void ShowNumberOfPlayers()
    {
        if (m_bReceiveBlackFirst == true)
        {
            UILabel label_Blackcnt = m_objLabelBlackCnt.GetComponent<UILabel>();
            // The label counts the local singleton entries, not the friends returned by the
            // server, so it can differ from the number of rows.
            label_Blackcnt.text = Singleton<BlackList>.Instance.black_list.Count.ToString();

            UISystem.Instance.OnLoadOK(base.gameObject);
            m_bReceiveBlackFirst = false;
        }

    }

    private void RequestPlayerInfo(string uID)
    {
        UISystem.Instance.StartLoading(base.gameObject);
        WWWForm form = new WWWForm();
        form.AddField("Uids", uID);
        GameServer.Instance.Request("friend.php?do=Shield", form, OnNetGetPlayerInfo);
    }
    /// <summary>
    /// The list is rebuilt from scratch on every successful reply, so rows never hold entries from
    /// an earlier fetch; a failed reply only ends the loading.
    /// </summary>
    private void OnNetGetPlayerInfo(GameServer.Response res)
    {
        if (res.NetError || !res.Success)
        {
            UISystem.Instance.OnLoadOK(gameObject);
            return;
        }
        m_listblacks.Clear();

        for (int i = 0; i < res.Data["Friends"].Count; i++)
        {
            m_listblacks.Add(new Friend(res.Data["Friends"][i]));
        }

        // ListCycle calls the delegate with a row index and a row object; the row reads its data
        // back from m_listblacks by its UID.
        m_listCycle.Init(m_listblacks.Count, delegate(int index, GameObject obj)
        {
            BalckPanelControl_blue blackInfoInstance = obj.GetComponent<BalckPanelControl_blue>();
            blackInfoInstance.Init(m_listblacks[index].UID.ToString(), base.gameObject);
        }
                ); 
     
        if (m_bReceiveBlackFirst == false)
        {

            m_bReceiveBlackFirst = true;
            ShowNumberOfPlayers();
        }

    }
    public void SetRefresh(bool flag)
    {
        m_bRefresh = flag;
        // The flag only acts as a trigger: the fetch starts at once and the flag is cleared right
        // after.
        if (m_bRefresh)
        {
            OnGetUserBlacks();
            m_bRefresh = false;
        }
    }

  
     void OnClickClear()
    {
        // After Clear, the refresh sends an empty id string.
        Singleton<BlackList>.Instance.Clear();
        SetRefresh(true);
    }

    void OnClickReturn()
    {
        // Only OnLoad sets m_bBattle, and it sets it to true.
        if (m_bBattle == true)
        {
            UISystem.Instance.Backward(this.gameObject);
        }
      
    }
}
