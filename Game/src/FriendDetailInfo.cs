/*
 * Shows the details of one friend and offers actions on that friend. Init looks up the friend in
 * UserData by id and fills the labels and the avatar. The buttons open a whisper chat, start a
 * free battle, or confirm and delete the friend. Deleting runs from the confirm box to
 * OnAgreeToDeleteFriend, then to the server request, then to OnAckDeleteFriend. That last step
 * refreshes the friendList on the screen passed to Init and leaves this screen. Each action looks
 * up the friend again by the stored id and does nothing if the friend is gone.
 */
using UnityEngine;
using System;
using LitJson;
using Protocol;

public class FriendDetailInfo : UILayer
{
    public GameObject m_objNameLabel;
    public GameObject m_objWinRageLabel;
    public GameObject m_objLevelLabel;
    public GameObject m_objRankLabel;
    public GameObject m_objHeaderPic;
    public GameObject m_objLastLoginLabel;
    public GameObject m_objLegionName;
    public GameObject m_objCoins;
    public GameObject m_objFriends;

    private GameObject m_objFriendListInterface;
    string m_strFriendId;
    protected override void OnLoad(UISystem.Navigation op)
    {
    }
    public void Init(GameObject obj,string friendid )
    {
        m_strFriendId = friendid;
        m_objFriendListInterface = obj;
        Friend friend = UserData.Instance.Friends.GetFriend(friendid);
        UILabel label = m_objNameLabel.GetComponent<UILabel>();
        label.text = friend.Name;
        label = m_objWinRageLabel.GetComponent<UILabel>();
        // The win rate is cast to int before the test, so any rate below 1, such as 0.5, also
        // shows "-".
        if((int)friend.WinRate == 0)
        {
            label.text = "-";
        }
        else
        {
            label.text = friend.WinRate + "%";
        }
        
        label = m_objLevelLabel.GetComponent<UILabel>();
        label.text = friend.Level.ToString();

        label = m_objRankLabel.GetComponent<UILabel>();
        label.text = friend.Rank.ToString();

        UITexture objTexture = m_objHeaderPic.GetComponent<UITexture>();
        String path = Common.GetCardHeadPath(friend.Avatar, friend.Sex);
        ResourceSystem.LoadAsync(path, delegate(UnityEngine.Object asset)
        {
            objTexture.mainTexture = asset as Texture;
        });
   
        // A one-element array serves as the holder for each text value below.
        String[] text = new String[1];
        label = m_objFriends.GetComponent<UILabel>();
        text[0] = friend.FriendNum.ToString()+ "/"  +friend.FriendNumMax;
        label.text = text[0];

        label = m_objLegionName.GetComponent<UILabel>();
        // An empty legion name is replaced by the localized "noneLegion" string.
        text[0] = (friend.LegionName != String.Empty)?friend.LegionName : LanguageSystem.Instance.IDTable.GetUIString("noneLegion");
        label.text = text[0];
        
        label = m_objCoins.GetComponent<UILabel>();
        text[0] = friend.Coins;
        label.text = text[0];
        
        label = m_objLastLoginLabel.GetComponent<UILabel>();
        text[0] = friend.LastLogin;
        label.text = text[0];
    }
    void OnBackButton()
    {
        UISystem.Instance.Backward(base.gameObject);
    }
    void OnSecretButton()
    {
        Friend friend = UserData.Instance.Friends.GetFriend(m_strFriendId);
        if (friend == null)
        {
            return;
        }
        // The chat is opened before the whisper target is set.
        ChatUI.Instance.Open(-200);
        ChatUI.Instance.OnWisperToFriend(friend.UID);
    }
    void OnDeleteFriend()
    {
        UISystem.Instance.CreateMessageBox("GUI/CommonWindows/Agree_Cancel_MsgBox", delegate(UIMessageBox layer)
        {
            Agree_Cancel_MsgBox msg = layer.GetComponent<Agree_Cancel_MsgBox>();
            msg.Init("删除好友确认");
            msg.SetCallback(OnAgreeToDeleteFriend);
        }
        );
    }
    void OnAckDeleteFriend(GameServer.Response res)
    {
        UISystem.Instance.OnLoadOK(base.gameObject);
        // Loading is closed first, and then only Success is checked.
        if (!res.Success)
        {
            DebugLog.Log("delete freind failure");
            return;
        }
        friendList l = m_objFriendListInterface.GetComponent<friendList>();
        l.setRefresh(true);
        UISystem.Instance.Backward(base.gameObject);
    }
    void OnAgreeToDeleteFriend(int ret )
    {
        // A ret of 0 stops here; any other value goes on to the delete request.
        if (ret == 0)
        {
            return;
        }
        Friend friend = UserData.Instance.Friends.GetFriend(m_strFriendId);
        if (friend == null)
        {
            return;
        }
        UISystem.Instance.StartLoading(base.gameObject);
        WWWForm form = new WWWForm();
        form.AddField("FUid", friend.UID);
        GameServer.Instance.Request("friend.php?do=DelFriend", form, OnAckDeleteFriend);
    }
    void OnPVPButton()
    {
        Friend friend = UserData.Instance.Friends.GetFriend(m_strFriendId);
        if (friend == null)
        {
            return;
        }
        //start a pvp battle
        UISystem.Instance.CreateWindow("GUI/Battle/BattleGround", delegate(UILayer layer)
        {
            BattleGroundBase bg = layer.GetComponent<BattleGroundBase>();
            // The friend found above is captured by the closure, and its UID is used once the
            // window has been created.
            bg.StartFreeBattle(OnBattleResult, friend.UID,false);
        },default(Color));
    }
    void OnBattleResult(bool bWin, JsonData result)
    {
        if (result == null)
        {
            return;
        }
    }
   
}
