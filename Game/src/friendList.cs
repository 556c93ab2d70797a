/*
 * Shows the player's friend list in a battle mode or an energy mode, and supports sending or
 * collecting friend energy in bulk. Loading the layer requests user info and the friend list. The
 * two replies arrive separately, and isOK closes the loading indicator only after both are in,
 * then resets the flags for the next pair. The friend reply feeds a ListCycle whose row callback
 * fills each friendPanelControl_blue from the stored JSON and the current mode. Other windows can
 * call setRefresh so the next OnRefresh requests both lists again; bulk energy actions send one
 * request at a time and reload both lists when done.
 */
using System;
using System.Collections.Generic;
using LitJson;
using UnityEngine;

public class friendList : UILayer {

    public GameObject m_objLabelFriendCnt; 

    public GameObject m_objNoticeButton;
    public GameObject m_objLabel_newPrefab;
    public GameObject m_objNoticeButtonBackground;
    public GameObject m_btnEnergy;
    public GameObject m_btnInvite;

    private ListCycle m_listCycle;
    private GameObject m_objNewFriendNoticeLabel;

    /// <summary>
    /// Set when the user-info reply has arrived in the current loading round; cleared by isOK once
    /// both replies are in.
    /// </summary>
    private bool m_bReceiveUserInfoFirst = false;
    private bool m_bReceiveFriendsFirst = false;
    /// <summary>
    /// Set by setRefresh and consumed by OnRefresh, so each call triggers one reload.
    /// </summary>
    private bool m_bRefresh = false;

    /// <summary>
    /// Friends array from the last list reply; the ListCycle row callback reads it by index.
    /// </summary>
    private JsonData m_JsData;

    /// <summary>
    /// True for battle mode and false for energy mode; the rows and the back button read it.
    /// </summary>
    private bool m_bBattle;

    public void setRefresh(bool flag) {
        m_bRefresh = flag;
    }

    protected override void OnLoad(UISystem.Navigation op)
    {
        m_bBattle = true;
        // Keeps the loading indicator up until isOK calls OnLoadOK after both replies.
        op.startLoading = true;
        m_listCycle = GetComponent<ListCycle>();
        UserData.Instance.RequestUserInfo();
        UserData.Instance.RequestFriendList();
        // m_bBattle was just set, so this branch always runs on load: energy button shown, invite
        // button hidden.
        if (m_bBattle) {
            m_btnEnergy.SetActive(true);
            m_btnInvite.SetActive(false);
        }
    }
    protected override void OnRefresh(UISystem.Navigation op) {
        if (m_bRefresh) {
            DebugLog.Log("Refresh friends");
            UserData.Instance.RequestFriendList();
            UserData.Instance.RequestUserInfo();
            m_bRefresh = false;
            // The reload shows the indicator again, and isOK closes it when both fresh replies are
            // in.
            op.startLoading = true;
        }
    }
    private void OnGetUserInfo(GameServer.Response res)
    {
        if (!res.Success)
        {
            // On failure the indicator is closed and the layer goes back, both on the next tick.
            GameClient.Instance.NextTick(() =>
            {
                UISystem.Instance.OnLoadOK(this.gameObject);
                UISystem.Instance.Backward(this.gameObject);
            });
            return;
        }
        if (UserData.Instance.Info == null)
        {
            UISystem.Instance.Backward(gameObject);
            return;
        }
        // When there are unread friend applications, a notice label is added to the notice button
        // at a fixed local offset.
        if (UserData.Instance.Info.FriendApplyNum > 0)
        {
            m_objNewFriendNoticeLabel = Instantiate(m_objLabel_newPrefab) as GameObject;
            m_objNewFriendNoticeLabel.transform.parent = m_objNoticeButton.transform;
            m_objNewFriendNoticeLabel.transform.localScale = Vector3.one;
            m_objNewFriendNoticeLabel.transform.localPosition = new Vector3(22, 15, -5);

        }

        // Only the first reply of a round signals isOK; the flag stays set until isOK has seen
        // both replies.
        if (!m_bReceiveUserInfoFirst)
        {
            m_bReceiveUserInfoFirst = true;
            isOK();
        }
    }
    private void OnGetUserFriends(GameServer.Response res)
    {
        if (!res.Success)
        {
            GameClient.Instance.NextTick(() =>
            {
                UISystem.Instance.OnLoadOK(this.gameObject);
                UISystem.Instance.Backward(this.gameObject);
            });
            return;
        }

        m_JsData = res.Data["Friends"];

        // ListCycle receives the friend count and a callback; for a data index and a row object,
        // the callback initialises the row from that friend's Uid and applies the current mode.
        m_listCycle.Init(
            m_JsData.Count,
            (index, obj) =>
            {
                friendPanelControl_blue panel = obj.GetComponent<friendPanelControl_blue>();
				panel.Init(m_JsData[index]["Uid"].ToString(), gameObject);
				panel.Status(m_bBattle);
            }
        );

        // The else branch runs only when a second friends reply arrives before the matching
        // user-info reply; in that case it just updates the count label, which isOK would
        // otherwise set.
        if (!m_bReceiveFriendsFirst)
        {
            m_bReceiveFriendsFirst = true;
            isOK();
        }
        else
        {
            //刷新人数标签
            UILabel labelFriendCnt = m_objLabelFriendCnt.GetComponent<UILabel>();
            // Shows the current friend count over the maximum, for example 12/50.
            labelFriendCnt.text = UserData.Instance.Friends.FriendCnt.ToString() + "/" + UserData.Instance.Info.FriendCountMax.ToString();
        }

    }
    void isOK()
    {
        // Both flags must be set: the first reply to arrive finds the other flag false and does
        // nothing.
        if (m_bReceiveUserInfoFirst && m_bReceiveFriendsFirst)
        {
            //刷新人数标签
            UILabel labelFriendCnt = m_objLabelFriendCnt.GetComponent<UILabel>();
            labelFriendCnt.text = UserData.Instance.Friends.FriendCnt.ToString() + "/" + UserData.Instance.Info.FriendCountMax.ToString();

            UISystem.Instance.OnLoadOK(this.gameObject);
            // Resetting the flags lets a later refresh go through the same two-reply handshake.
            m_bReceiveUserInfoFirst = false;
            m_bReceiveFriendsFirst = false;
        }
    }

    //-----------------------------------------------------------------------------
    //UI回调（邀请按钮）
    //-----------------------------------------------------------------------------
    void OnClickInviteButton()
    {
        UISystem.Instance.CreateWindow("GUI/Society/friend/InviteFriendInterface");
    }

    void OnClickSearchButton()
    {
        UISystem.Instance.CreateWindow("GUI/Society/friend/SearchFriendInterface", (layer) => {
            friendSearchInterface interfaceSearch = layer.GetComponent<friendSearchInterface>();
            interfaceSearch.init(this.gameObject);
        });
    }

    void OnClickNoticeButton()
    {
        // Removes the unread marker and zeroes the local count before opening the apply window,
        // which receives this layer through init.
        if (m_objNewFriendNoticeLabel)
        {
            Destroy(m_objNewFriendNoticeLabel);
        }
        if (UserData.Instance.Info != null)
        {
            UserData.Instance.Info.FriendApplyNum = 0; //表示已查看
        }


        UISystem.Instance.CreateWindow("GUI/Society/friend/FriendApplyInterface", (layer) => {
            FriendApplyInterface interfaceApply = layer.GetComponent<FriendApplyInterface>();
            interfaceApply.init(this.gameObject);
        });
    }

    void OnClickBack()
    {
        // In energy mode, back first returns to battle mode instead of leaving the layer.
        if (m_bBattle) {
            UISystem.Instance.Backward(this.gameObject);
        } else {
            OnClickEnergy();
        }
    }

    void OnClickEnergy()
    {
        // Flips the mode, then updates only the active rows; recycled rows get the current mode
        // from the row callback when they are reused.
        if (m_bBattle) {
            m_bBattle = false;
        }
        else {
            m_bBattle = true;
        }
        var list = m_listCycle.m_objRecords;
        foreach(var item in list) {
            if (item.m_pobjGameObject.activeSelf) {
                friendPanelControl_blue panel = item.m_pobjGameObject.GetComponent<friendPanelControl_blue>();
                if (m_bBattle) {
                    panel.Status(m_bBattle);
                }
                else {
                    panel.Status(m_bBattle);
                }
            }
        }
        // Only the return to battle mode changes the buttons; entering energy mode leaves them as
        // they are.
        if (m_bBattle) {
            m_btnEnergy.SetActive(true);
            m_btnInvite.SetActive(false);
        }
    }

    void OnClickBatch()
    {
        UISystem.Instance.CreateMessageBox("GUI/Society/friend/Batch_Operate_MsgBox", (layer) =>
        {
            UIMessageBox dlg = layer.GetComponent<UIMessageBox>();
            dlg.SetCallback((ret) =>
            {
                // A result of 0 cancels. A result of 2 collects friends whose EnergySend flag is
                // set and uses the send request. Any other nonzero value collects friends with
                // EnergySurplus and uses the get request.
                if (ret == 0)
                    return;
                Friend[] friends = UserData.Instance.Friends.Friends;
                List<string> pendings = new List<string>();
                for (int i = 0; i < friends.Length; ++i)
                {
                    if (ret == 2)
                    {
                        if (friends[i].EnergySend)
                        {
                            pendings.Add(friends[i].UID);
                        }
                    }
                    else
                    {
                        if (friends[i].EnergySurplus)
                        {
                            pendings.Add(friends[i].UID);
                        }
                    }
                }
                // With nothing to do, no progress window is opened.
                if (pendings.Count == 0)
                    return;

                UISystem.Instance.StartLoading("GUI/CommonWindows/Loading_progress_1",
                    (loading) =>
                    {
                        var loadingBox = loading.GetComponent<LoadingProgress>();
                        // The progress total is the number of pending friends, e.g. 5.
                        loadingBox.Init(string.Empty, pendings.Count);
                        OperateFriendEnergy(ret == 2, pendings, loadingBox);
                    }
                );
            });
        });
    }

    void OperateFriendEnergy(bool isSend, List<string> pendings, LoadingProgress loadingBox)
    {
        if (pendings == null || pendings.Count == 0)
            return;

        // Unity's integer Range excludes its upper bound and returns 0 when both bounds are 0, so
        // with one id left the index is 0. The picked id is removed, so each id is requested once.
        int index = UnityEngine.Random.Range(0, pendings.Count - 1);
        WWWForm form1 = new WWWForm();
        form1.AddField("Fid", pendings[index]);
        pendings.RemoveAt(index);
        string url = isSend ? "fenergy.php?do=SendFEnergy" : "fenergy.php?do=GetFEnergy";
        GameServer.Instance.Request(url, form1,
            (ret) =>
            {
                // Progress counts completed requests: with a total of 5 and 3 still pending, this
                // shows 2.
                loadingBox.Value = loadingBox.Total - pendings.Count;

                // The chain is sequential: the next request starts only from this callback, and
                // the chain stops at the first failure or when the list is empty.
                if (ret.Success == false || pendings.Count == 0)
                {
                    // Closes the progress window, then shows this layer's indicator until isOK has
                    // seen both reloaded replies.
                    UISystem.Instance.OnLoadOK();
                    UISystem.Instance.StartLoading(this.gameObject);
                    UserData.Instance.RequestFriendList();
                    UserData.Instance.RequestUserInfo();
                    return;
                }
                OperateFriendEnergy(isSend, pendings, loadingBox);
            });

    }
}
