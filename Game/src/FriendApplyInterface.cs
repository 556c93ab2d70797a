/*
 * Handles incoming friend requests. OnLoad requests the pending requests and shows the current
 * friend count against the maximum. The reply creates one row per request under the grid, and rows
 * report a click through SetSelectFriend. OnAgree and OnDelete send the selected uid with the type
 * "agree" or "reject". On success they destroy all rows, clear the selection and request the list
 * again through the same handler, which rebuilds the grid. init must be given the previous screen,
 * because its friendList is told to refresh after a request is agreed.
 */
using UnityEngine;

public class FriendApplyInterface : UILayer
{
    //interface and object
    public GameObject m_objLabelFriendCnt;
    public GameObject m_objFriendPanel;
    public GameObject m_objGrids;
    //friend variable
    string m_strSelectFriend;
    GameObject m_objSelectGameObject;
    GameObject[] m_objFriends;
    //ui component
    UIGrid m_ObjUIGrid;
    //last interface
    GameObject m_objLastInterface;
    /// <summary>
    /// This count starts from UserData when the screen loads and goes up by one on each successful
    /// agree. It drives both the count label and the limit check in OnAgree.
    /// </summary>
    int m_n32CurFriendCnt;
    public void init(GameObject obj)
    {
        m_objLastInterface = obj;
    }
    //implement
    protected override void OnLoad(UISystem.Navigation op)
    {
        op.startLoading = true;
        m_ObjUIGrid = m_objGrids.GetComponent<UIGrid>();
        GameServer.Instance.Request("friend.php?do=GetFriendApplys", null, this.OnAckGetFriendsApply);
        UISystem.Instance.StartLoading(base.gameObject);

        UILabel label_fCount = m_objLabelFriendCnt.GetComponent<UILabel>();
        m_n32CurFriendCnt = UserData.Instance.Friends.FriendCnt;

        label_fCount.text = m_n32CurFriendCnt.ToString() + "/" + UserData.Instance.Info.FriendCountMax.ToString();
    }

    void OnAckGetFriendsApply(GameServer.Response res)
    {
        // Loading ends before the result is checked, so every reply closes the indicator. This
        // includes the indicator left open by OnAgree and OnDelete when they request the list
        // again.
        UISystem.Instance.OnLoadOK(base.gameObject);
        if (!res.Success || res.NetError)
        {
            UISystem.Instance.Backward(base.gameObject);
            return;
        }

        // The screen backs out only when both Info and Friends are null.
        if (UserData.Instance.Info == null && UserData.Instance.Friends == null)
        {
            UISystem.Instance.Backward(base.gameObject);
            return;
        }

        // With no requests, a message box is shown, and closing it leaves the screen through
        // OnPopWindow_NoFriendApply.
        if (res.Data["FriendApplys"].Count == 0)
        {
            UISystem.Instance.CreateMessageBox("GUI/CommonWindows/Alpha_MsgBox", delegate(UIMessageBox layer)
            {
                Alpha_MsgBox msg = layer.GetComponent <Alpha_MsgBox>();
                msg.Init("当前无人向您发送好友申请", "dialog_sclose");
                msg.SetCallback(OnPopWindow_NoFriendApply);

            }
            );
            return;
        }

        // The array keeps whatever Init_ returns for each row, so that a later agree or reject can
        // destroy them all.
        m_objFriends = new GameObject[res.Data["FriendApplys"].Count];
        for (int i = 0; i < m_objFriends.Length; ++i)
        {

            GameObject newFriendPanel = Object.Instantiate(m_objFriendPanel) as GameObject;
            newFriendPanel.transform.parent = m_objGrids.transform;
            newFriendPanel.transform.localScale = Vector3.one;
            newFriendPanel.transform.localPosition = new Vector3(0.0f, 0.0f, -1.0f);

            friendPanelControl_black f = newFriendPanel.GetComponent<friendPanelControl_black>();
            m_objFriends[i] = f.Init_(i, res.Data["FriendApplys"][i], "FriendApplyInterface", base.gameObject);
        }
        m_ObjUIGrid.Reposition();
        // The drag panel reset and the second Reposition are put off to the next tick, after the
        // new rows have been placed.
        GameClient.Instance.NextTick(RefreshFriendList);
    }
    
    void OnPopWindow_NoFriendApply(int ret)
    {
        UISystem.Instance.Backward(base.gameObject);
    }
    void RefreshFriendList()
    {


        UIDraggablePanel dragPanel = m_objGrids.transform.parent.GetComponent<UIDraggablePanel>();
        dragPanel.ResetPosition();
        m_ObjUIGrid.Reposition();
    }
    public void SetSelectFriend(string Uid, GameObject obj)
    {
        // The previous row gets its normal color back only when a different row is chosen;
        // clicking the same row again leaves it as it is.
        if (m_objSelectGameObject && m_objSelectGameObject != obj)
        {
            friendPanelControl_black previousRow = m_objSelectGameObject.GetComponent<friendPanelControl_black>();
            previousRow.PrimaryColor();
        }
        m_strSelectFriend = Uid;
        m_objSelectGameObject = obj;
    }
    void OnClickBackButton()
    {
        UISystem.Instance.Backward(base.gameObject);
    }
    void OnAgree()
    {
        if (UserData.Instance.Info == null || UserData.Instance.Friends == null)
        {
            return;
        }

        // Two limit checks run. This one needs exact equality with UserData's count, and the next
        // one compares the local counter with >=. For example, with a maximum of 50, UserData
        // showing 49 and the local counter at 50 after an agree, the second check blocks the
        // request.
        if (UserData.Instance.Info.FriendCountMax == UserData.Instance.Friends.FriendCnt)
        {
            DebugLog.Log("FriendCountMax == CurFriendCnt");
            return;
        }

        if (m_n32CurFriendCnt >= UserData.Instance.Info.FriendCountMax)
        {
            return;
        }

        // With nothing selected, no request is sent.
        if (m_strSelectFriend == null || m_strSelectFriend == string.Empty)
        {
            return;
        }
        WWWForm form = new WWWForm();

        form.AddField("ApplyUid", m_strSelectFriend);
        form.AddField("type", "agree");
        GameServer.Instance.Request("friend.php?do=DisposeFriendApply", form, OnAckAgree);
       
        UISystem.Instance.StartLoading(base.gameObject);
    }

    void OnAckAgree(GameServer.Response res)
    {
        // A failure closes the loading indicator here. On success it stays open until the reply to
        // the new list request.
        if (res.NetError || !res.Success)
        {
            UISystem.Instance.OnLoadOK(base.gameObject);
            DebugLog.Log("agree friend apply failure");
            return;
        }
        if (m_objFriends != null)
        {

            for (int i = 0; i < m_objFriends.Length; i++)
            {
                Object.Destroy(m_objFriends[i]);
            }
        }
        // m_objLastInterface is set only by init, so init must have been called before an agree
        // succeeds.
        friendList l = m_objLastInterface.GetComponent<friendList>();
        l.setRefresh(true);

        //update friend count label
        UILabel label_fCount = m_objLabelFriendCnt.GetComponent<UILabel>();
        m_n32CurFriendCnt++;
        label_fCount.text = m_n32CurFriendCnt.ToString() + "/" + UserData.Instance.Info.FriendCountMax.ToString();

        // The selection is cleared together with the destroyed rows, so a uid from the old rows
        // cannot be sent again.
        m_objFriends = null;
        m_strSelectFriend = null;
        m_objSelectGameObject = null;
        GameServer.Instance.Request("friend.php?do=GetFriendApplys", null, OnAckGetFriendsApply);

        
    }

    /// <summary>
    /// A rejection sends type "reject" and leaves the friend counter unchanged.
    /// </summary>
    void OnDelete()
    {
        if ( m_strSelectFriend == null || m_strSelectFriend == string.Empty )
        {
            return ;
        }
        WWWForm form = new WWWForm();

        form.AddField("ApplyUid", m_strSelectFriend);
        form.AddField("type", "reject");
        GameServer.Instance.Request("friend.php?do=DisposeFriendApply", form, OnAckDelete);
        
        UISystem.Instance.StartLoading(base.gameObject);
    }
    void OnAckDelete(GameServer.Response res)
    {
        if (res.NetError || !res.Success)
        {
            UISystem.Instance.OnLoadOK(base.gameObject);
            DebugLog.Log("delete friend apply failure");
            return;
        }

        if (m_objFriends != null)
        {

            for (int i = 0; i < m_objFriends.Length; i++)
            {
                Object.Destroy(m_objFriends[i]);
            }
        }
        m_objFriends = null;
        m_strSelectFriend = null;
        m_objSelectGameObject = null;

        // As after an agree, the list request leaves the loading indicator open until
        // OnAckGetFriendsApply closes it.
        GameServer.Instance.Request("friend.php?do=GetFriendApplys", null, OnAckGetFriendsApply);

    }
  
}
