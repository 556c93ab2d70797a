/*
 * Lets the player find people to add as friends, either from a suggested list or by nickname, and
 * send them a friend application. Loading requests the suggested list. Both that reply and a
 * search reply build friendPanelControl_black rows in the grid, recorded in one array so refresh
 * and search can destroy them. Rows call SetSelectFriend, which keeps one selected uid and row for
 * the apply button. After a successful application the opener passed to init is told to refresh,
 * so init must have been given an object carrying a friendList.
 */
using UnityEngine;
using System;

public class friendSearchInterface : UILayer
{
    public GameObject m_objFriendPanel;
    public GameObject m_objGrids;
    public GameObject m_objLabelFriendCnt;

    public GameObject m_objFriendApplyNoticeButton;
    public GameObject m_objLabel_newPrefab;

    public GameObject m_bojSearchLabel; 


    private GameObject m_objNewFriendNoticeLabel;
    /// <summary>
    /// Opener set by init; its friendList is flagged for refresh after an application succeeds.
    /// </summary>
    private GameObject m_objLastInterface;

    private string m_strSelectFriend;
    private GameObject m_objSelectGameObject;
    /// <summary>
    /// Rows built from the last reply; refresh and search destroy them as a group.
    /// </summary>
    private GameObject[] m_objFriends;
    private UIGrid m_ObjUIGrid;

    public void init(GameObject obj)
    {
        m_objLastInterface = obj;
    }

    protected override void OnLoad(UISystem.Navigation op)
    {
        // The loading indicator stays up until the suggested-list reply arrives.
        op.startLoading = true;
        m_ObjUIGrid = m_objGrids.GetComponent<UIGrid>();
        GameServer.Instance.Request("friend.php?do=GetAddFriends", null, OnAckAddFriends);

    }

    void OnAckAddFriends(GameServer.Response res)
    {

        UISystem.Instance.OnLoadOK(gameObject);
        if (res.NetError || !res.Success)
        {
            UISystem.Instance.Backward(gameObject);
            return;
        }
        // Goes back if user info or the friend list is not loaded, because the count label below
        // reads both.
        if (UserData.Instance.Info == null || UserData.Instance.Friends == null)
        {
            UISystem.Instance.Backward(this.gameObject);
            return;
        }

        // Marks the apply-notice button when there are unread friend applications.
        if (UserData.Instance.Info.FriendApplyNum > 0)
        {
            m_objNewFriendNoticeLabel = Instantiate(m_objLabel_newPrefab) as GameObject;
            m_objNewFriendNoticeLabel.transform.parent = m_objFriendApplyNoticeButton.transform;
            m_objNewFriendNoticeLabel.transform.localScale = Vector3.one;
            m_objNewFriendNoticeLabel.transform.localPosition = new Vector3(0,0,-1);

        }

        //刷新人数标签
        UILabel labelFriendCnt = m_objLabelFriendCnt.GetComponent<UILabel>();
        labelFriendCnt.text = UserData.Instance.Friends.FriendCnt.ToString() + "/" + UserData.Instance.Info.FriendCountMax.ToString();

        // One row per suggested entry; the position index names each row, and the source string
        // routes its clicks back here.
        m_objFriends = new GameObject[res.Data["AddFriends"].Count];
        for (int i = 0; i < m_objFriends.Length; i++)
        {
            GameObject objFriendPanel = Instantiate(m_objFriendPanel) as GameObject;
            objFriendPanel.transform.parent = m_objGrids.transform;
            objFriendPanel.transform.localScale = Vector3.one;
            objFriendPanel.transform.localPosition = Vector3.zero;
            friendPanelControl_black fPanel = objFriendPanel.GetComponent<friendPanelControl_black>();
            m_objFriends[i] = fPanel.Init_(i, res.Data["AddFriends"][i],"friendSearchInterface",this.gameObject);
        }
        m_ObjUIGrid.Reposition();

        UISystem.Instance.OnLoadOK(this.gameObject);

        // The scroll position is reset on the next tick, after the rows have been repositioned.
        GameClient.Instance.NextTick(ListReset);
    }
    void ListReset()
    {
        // Expects the grid's parent to carry a UIDraggablePanel.
        m_ObjUIGrid.transform.parent.GetComponent<UIDraggablePanel>().ResetPosition();
    }

    //-----------------------------------------------------------------------------
    //UI回调
    //-----------------------------------------------------------------------------
    public void SetSelectFriend(string Uid, GameObject obj)
    {
        // Clearing the highlight on the previous row keeps at most one row lit.
        if (m_objSelectGameObject && m_objSelectGameObject != obj)
        {
            friendPanelControl_black friendPanel = m_objSelectGameObject.GetComponent<friendPanelControl_black>();
            friendPanel.PrimaryColor();
        }
        m_strSelectFriend = Uid;
        m_objSelectGameObject = obj;
    }

    void OnClickApplyButton()
    {
        // The self check runs first: selecting one's own row shows a message box and sends
        // nothing.
        if (m_strSelectFriend == UserData.Instance.Info.UID)
        {
            //不能添加自己为好友
            UISystem.Instance.CreateMessageBox("GUI/CommonWindows/Alpha_MsgBox", (layer) => {
                Alpha_MsgBox msg = layer.GetComponent<Alpha_MsgBox>();
                msg.Init("CannotAddSelf", "dialog_sclose");
            });
            return;
        }
        if (m_strSelectFriend != null)
        {
            // Clears the row highlight before sending the application for the selected uid.
            friendPanelControl_black friendPanel = m_objSelectGameObject.GetComponent<friendPanelControl_black>();
            friendPanel.PrimaryColor();
            WWWForm form = new WWWForm();
            form.AddField("FUid", m_strSelectFriend);
            GameServer.Instance.Request("friend.php?do=Apply", form, OnAckApplyFriend);
            UISystem.Instance.StartLoading(gameObject);
        }
        else
        {//没有选择希望添加的好友
            // With no selection, only a message box is shown.
            UISystem.Instance.CreateMessageBox("GUI/CommonWindows/Alpha_MsgBox", (layer) =>
            {
                Alpha_MsgBox msg = layer.GetComponent<Alpha_MsgBox>();
                msg.Init("Record_Friend", "dialog_sclose");
            });
        }
    }
    void OnClickFreshButton()
    {
        if (m_objFriends != null)
        {
            for (int i = 0; i < m_objFriends.Length; ++i)
            {
                Destroy(m_objFriends[i]);
            }
        }
        // Clearing the array and the selection before the new request leaves no destroyed row
        // referenced while the list reloads.
        m_objFriends = null;
        m_strSelectFriend = null;
        m_objSelectGameObject = null;
        GameServer.Instance.Request("friend.php?do=GetAddFriends", null, OnAckAddFriends);
        UISystem.Instance.StartLoading(this.gameObject);
    }
    void OnClickBackButton()
    {
        UISystem.Instance.Backward(this.gameObject);
    }

    void OnAckApplyFriend(GameServer.Response res)
    {
        UISystem.Instance.OnLoadOK(gameObject);
        if (!res.Success || res.NetError)
        {
            DebugLog.Log("Apply Friend is error");

            return;
        }

        friendList interfaceApply = m_objLastInterface.GetComponent<friendList>();
        // The opener's next OnRefresh will request its lists again.
        interfaceApply.setRefresh(true);


        // The selection is cleared but the rows stay, so another person can be picked without
        // reloading.
        m_strSelectFriend = null;
        m_objSelectGameObject = null;
        UISystem.Instance.CreateMessageBox("GUI/CommonWindows/Alpha_MsgBox", (layer) =>
   {
       Alpha_MsgBox msg = layer.GetComponent<Alpha_MsgBox>();
       msg.Init("已发送好友申请", "dialog_sclose");
   });
    }

    void OnSearchButton()
    {
        UILabel searchLabel = m_bojSearchLabel.GetComponent<UILabel>();

        // An empty search label does nothing and keeps the current rows.
        if (searchLabel.text == string.Empty || searchLabel.text == null)
        {
            return;
        }

        // Old rows and the selection are removed before searching, so an empty result leaves the
        // grid empty.
        if (m_objFriends != null)
        {
            for (int i = 0; i < m_objFriends.Length; ++i)
            {
                Destroy(m_objFriends[i]);
            }
        }
        m_objFriends = null;
        m_strSelectFriend = null;
        m_objSelectGameObject = null;
        WWWForm form = new WWWForm();
        form.AddField("NickName", searchLabel.text);
        GameServer.Instance.Request("friend.php?do=Search", form, OnAckSearch);
        UISystem.Instance.StartLoading(this.gameObject);
    }

    void OnAckSearch(GameServer.Response res)
    {
        UISystem.Instance.OnLoadOK(gameObject);
        if (!res.Success || res.NetError)
        {
            DebugLog.Log("Apply Friend is error");

            return;
        }
        // With no results the reply ends here and m_objFriends stays null.
        if (res.Data["Friends"] == null || res.Data["Friends"].Count == 0)
        {
            return;
        }
        DebugLog.Log("search count " +res.Data["Friends"].Count);
        DebugLog.Log(res.Data.ToString());
        m_objFriends = new GameObject[res.Data["Friends"].Count];
        for (int i = 0; i < res.Data["Friends"].Count; ++i)
        {
            GameObject objFriendPanel = Instantiate(m_objFriendPanel) as GameObject;
            objFriendPanel.transform.parent = m_objGrids.transform;
            objFriendPanel.transform.localScale = Vector3.one;
            friendPanelControl_black fPanel = objFriendPanel.GetComponent<friendPanelControl_black>();
            // Search rows use the same source string as suggested rows, so their clicks reach
            // SetSelectFriend the same way.
            m_objFriends[i] = fPanel.Init_(i, res.Data["Friends"][i], "friendSearchInterface",this.gameObject);
        }
        m_ObjUIGrid.Reposition();

    }
}
