/*
 * Shows a player's profile, either the local user's or another player's, with stats, display-card
 * slots and actions that depend on which. Init stores UID, decides IsMe, fills what is known
 * locally and shows the matching button set, then requests GetUserInfo; OnNetGetPlayerInfo fills
 * the stats and slots from the reply. For other players the friend and blacklist buttons follow
 * local state, and friend changes go to the server. Editing cards opens DisplayCardsSet with
 * RequestPlayerInfo as its change callback, so a saved selection reloads this view.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class PlayerInfo : UILayer
{
    public Transform m_tsfContent;
    public UILabel m_labPlayerName;
    public UITexture m_texAvatar;
    public UILabel m_labServerName;
    public StringIDLabel m_strlabDungeonLv;
    public UILabel m_labMapStars;
    public StringIDLabel m_strlabFriendsNum;
    public StringIDLabel m_labLastLoginDate;
    public UILabel m_labArenaRank;
    public UILabel m_labArenaWinRate;
    public UILabel m_labCollectionRank;
    public UILabel m_labCollectedCount;
    public UILabel m_labCollectedRate;
    public UILabel m_labLevelRank;
    public UILabel m_labLevel;
    public StringIDLabel m_strlabLevelBeated;
    public GameObject m_objBtnsIsMe;
    public GameObject m_objBtnsIsOthers;
    public GameObject m_objBtnAddFriend;
    public GameObject m_objBtnDelFriend;
    public GameObject m_objBtnFight;
    public GameObject m_objBtnAddToBlackList;
    public GameObject m_objBtnRemoveFromBlackList;
    public DisplayCardItem[] m_cards;

    /// <summary>
    /// The player whose info is requested and acted on; set by Init.
    /// </summary>
    public string UID { get; protected set; }
    public string NickName { get; protected set; }
    public bool IsMe { get; protected set; }
    /// <summary>
    /// The Boxs array from the last GetUserInfo reply, null until one arrives; it is handed to
    /// DisplayCardsSet for editing.
    /// </summary>
    LitJson.JsonData m_jsCardsData;

    /// <summary>
    /// The window stays in its loading state until OnNetGetPlayerInfo ends it.
    /// </summary>
    protected override void OnLoad(UISystem.Navigation op)
    {
        op.startLoading = true;
        m_labServerName.text = UserPassportData.ServerName;
    }
    /// <summary>
    /// canFight only affects another player's fight button; for the local user the whole group of
    /// buttons for others is hidden.
    /// </summary>
    public void Init(string uid, bool canFight)
    {
        UID = uid;
        // Assigns IsMe and tests it in one step. The local user's name, level and avatar come from
        // UserData here, while another player's come from the server reply.
        if (IsMe = (uid == UserData.Instance.Info.UID))
        {
            NickName = UserData.Instance.Info.NickName;
            m_labPlayerName.text = "Lv." + UserData.Instance.Info.Level + ' ' + NickName;
            ResourceSystem.LoadAsync(Common.GetCardHeadPath(UserData.Instance.Info.Avatar, UserData.Instance.Info.Sex.ToString()), (asset) =>
            {
                // Checks the texture in case it was destroyed when the window closed before the
                // load finished.
                if (m_texAvatar && asset)
                    m_texAvatar.mainTexture = asset as Texture;
            });
            m_labLevel.text = UserData.Instance.Info.Level.ToString();
        }
        else
        {
            //显示战斗按钮（好友战斗&录像战斗使用此UI时，不应显示此按钮）
            m_objBtnFight.SetActive(canFight);
            //填充好友关系
            if (UserData.Instance.Friends != null)
            {
                SetFriendRelation();
            }
            else
            {
                // When the friend list is not loaded yet it is requested, and OnGetUserFriends
                // sets the buttons once it arrives.
                UserData.Instance.RequestFriendList();
            }
            //填充黑名单关系
            SetBlackListState();
        }
        m_objBtnsIsMe.SetActive(this.IsMe);       //个人信息显示使用按钮
        m_objBtnsIsOthers.SetActive(!this.IsMe);  //他人信息显示使用按钮
        // Both branches end with the same server request.
        RequestPlayerInfo();
    }
    void RequestPlayerInfo()
    {
        // Each request starts loading; OnNetGetPlayerInfo ends it on success or takes the window
        // back on failure.
        UISystem.Instance.StartLoading(gameObject);
        var form = new WWWForm();
        form.AddField("tuid", UID);
        GameServer.Instance.Request("peruser.php?do=GetUserInfo", form, OnNetGetPlayerInfo);
    }
    /// <summary>
    /// Skips the update when this layer was destroyed before the reply, which Unity's bool check on
    /// the object detects, or when the request failed.
    /// </summary>
    void OnGetUserFriends(GameServer.Response res)
    {
        if (!this || !res.Success)
            return;
        SetFriendRelation();
    }
    void SetFriendRelation()
    {
        bool hasFriend = UserData.Instance.Friends.GetFriend(UID) != null;
        m_objBtnAddFriend.SetActive(!hasFriend);
        m_objBtnDelFriend.SetActive(hasFriend);
    }
    void SetBlackListState()
    {
        if (Singleton<BlackList>.Instance.Contains(UID))
        {
            m_objBtnAddToBlackList.SetActive(false);
            m_objBtnRemoveFromBlackList.SetActive(true);
        }
        else
        {
            m_objBtnAddToBlackList.SetActive(true);
            m_objBtnRemoveFromBlackList.SetActive(false);
        }
    }
    /// <summary>
    /// Reads the reply's Data fields by name; a missing field, or a non-numeric value in a field
    /// that is parsed, is not caught here.
    /// </summary>
    void OnNetGetPlayerInfo(GameServer.Response res)
    {
        if (!res.Success)
        {   //[warning]重要UI需要在加载出错时执行“返回”操作
            UISystem.Instance.OnWindowLoadFailedAndBackward(this);
            return;
        }
        UISystem.Instance.OnLoadOK(gameObject);
        if (!IsMe)
        {
            NickName = res.Data["NickName"].ToString();
            m_labPlayerName.text = "Lv." + res.Data["UserLevel"].ToString() + ' ' + NickName;
            ResourceSystem.LoadAsync(Common.GetCardHeadPath(res.Data["Avatar"].ToString(), res.Data["Sex"].ToString()), (asset) =>
            {
                if (m_texAvatar && asset)
                    m_texAvatar.mainTexture = asset as Texture;
            });

            m_labLevel.text = res.Data["UserLevel"].ToString();
        }
        // DungeonLayer is shown plus one, so 0 reads as "1". Map stars are the normal and hard
        // counts added together: 12 and 3 show 15.
        m_strlabDungeonLv.Format((int.Parse(res.Data["DungeonLayer"].ToString()) + 1).ToString());
        m_labMapStars.text = (int.Parse(res.Data["mapStar"].ToString()) + int.Parse(res.Data["mapHardStar"].ToString())).ToString();
        m_strlabFriendsNum.Format(res.Data["FriendNum"].ToString());
        CalculationLastLoginTime(res.Data["LastLoginDate"].ToString(), res.ServerTime);
        m_labArenaRank.text = res.Data["ArenaRank"].ToString();
        m_labArenaWinRate.text = res.Data["ArenaRate"].ToString();
        m_labCollectionRank.text = res.Data["IllusRank"].ToString();
        m_labCollectedCount.text = res.Data["IllusNum"].ToString();
        m_labCollectedRate.text = res.Data["IllusRate"].ToString();
        m_labLevelRank.text = res.Data["UserRank"].ToString();
        m_strlabLevelBeated.Format(res.Data["UserBeat"].ToString());

        m_jsCardsData = res.Data["Boxs"];
        // Follows the same slot rules as DisplayCardsSet.Init: slots past the reply's entries
        // become empty locked slots, Status "0" locks a box, and only the first card of an
        // unlocked box is shown.
        for (int i = 0, size = m_cards.Length, count = m_jsCardsData.Count; i < size; ++i)
        {
            if (i >= count)
            {
                m_cards[i].Init(null, true);
                continue;
            }

            bool isLock = m_jsCardsData[i]["Status"].ToString() == "0";
            m_cards[i].Init(m_jsCardsData[i]["Id"].ToString(), isLock);
            m_cards[i].SetNeedAchievementName(m_jsCardsData[i]["AchievementName"].ToString());
            if (!isLock && m_jsCardsData[i].Contains("Cards") && m_jsCardsData[i]["Cards"].Count > 0)
            {
                // The local user's card is looked up by its user card id. Another player's card is
                // rebuilt from the reply's fields, with AddAtk and AddHp taken as 0 when absent.
                if (IsMe)
                {
                    m_cards[i].SetCard(m_jsCardsData[i]["Cards"][0]["UserCardId"].ToString());
                }
                else
                {
                    CardData cardData = Singleton<CardDataBase>.Instance.GetCardForID(m_jsCardsData[i]["Cards"][0]["CardId"].ToString());
                    int cardLevel = int.Parse(m_jsCardsData[i]["Cards"][0]["Level"].ToString());
                    bool isEvolution = m_jsCardsData[i]["Cards"][0]["Evolution"].ToString() != "0";
                    string currSkill = m_jsCardsData[i]["Cards"][0]["SkillNew"].ToString();
                    int washTimes = int.Parse(m_jsCardsData[i]["Cards"][0]["WashTime"].ToString());
                    int superWashTimes = int.Parse(m_jsCardsData[i]["Cards"][0]["SuperWashTime"].ToString());
                    int tempBuffAtk = 0;
                    int tempBuffHp = 0;
                    if (m_jsCardsData[i]["Cards"][0].Contains("AddAtk"))
                        tempBuffAtk = int.Parse(m_jsCardsData[i]["Cards"][0]["AddAtk"].ToString());
                    if (m_jsCardsData[i]["Cards"][0].Contains("AddHp"))
                        tempBuffHp = int.Parse(m_jsCardsData[i]["Cards"][0]["AddHp"].ToString());
                    m_cards[i].SetCard(cardData, cardLevel, isEvolution, currSkill, washTimes, superWashTimes, tempBuffAtk, tempBuffHp);
                }
            }
        }
    }
    /// <summary>
    /// Picks the coarsest unit. If the server year minus the login year, or the server month minus
    /// the login month, is positive, the more-than-a-month text is used, even for Jan 31 to Feb 1.
    /// Otherwise the gap is checked in whole days, then hours, then minutes: 2 h 30 min shows 2
    /// hours. Any exception, such as an unparsable date, leaves the label as it was.
    /// </summary>
    void CalculationLastLoginTime(string lastLoginTime, DateTime serverTime)
    {
        try
        {
            DateTime loginTime = DateTime.Parse(lastLoginTime);
            TimeSpan tsLoginTime = new TimeSpan(loginTime.Ticks);
            TimeSpan tsServerTime = new TimeSpan(serverTime.Ticks);
            // Duration makes the gap positive whichever time is later.
            TimeSpan distance = tsLoginTime.Subtract(tsServerTime).Duration();

            if (serverTime.Year - loginTime.Year > 0 || serverTime.Month - loginTime.Month > 0)
            {
                m_labLastLoginDate.stringID = "ui_LastloginDate_MoreThan1Month";
            }
            else if (distance.Days > 0)
            {
                m_labLastLoginDate.stringID = "ui_LastloginDate_Date";
                m_labLastLoginDate.Format(distance.Days.ToString());
            }
            else if (distance.Hours > 0)
            {
                m_labLastLoginDate.stringID = "ui_LastloginDate_Hour";
                m_labLastLoginDate.Format(distance.Hours.ToString());
            }
            else if (distance.Minutes > 0)
            {
                m_labLastLoginDate.stringID = "ui_LastloginDate_Minute";
                m_labLastLoginDate.Format(distance.Minutes.ToString());
            }
            else
            {
                m_labLastLoginDate.stringID = "ui_LastloginDate_Less1Minute";
            }
        }
        catch { }
    }


    /// <summary>
    /// Starts at 0, so the first Update always computes a scale.
    /// </summary>
    int m_nWidthRecord;
    /// <summary>
    /// Rescales the content only when the width changes; a height/width ratio above 0.59375, such
    /// as 0.75 for 4:3, shrinks it to 0.9.
    /// </summary>
    void Update()
    {
        base.Update();
        if (Screen.width == m_nWidthRecord)
            return;

        m_nWidthRecord = Screen.width;
        float ratio = (float)Screen.height / (float)Screen.width;
        ratio = ratio > 0.59375f ? 0.9f : 1f;
        m_tsfContent.localScale = new Vector3(ratio, ratio, 1f);
    }

    //加好友
    void OnClickAddFriend()
    {
        // Friend requests apply only to other players; the reply is handled in OnAckApplyFriend.
        if (IsMe) return;
        UISystem.Instance.StartLoading(gameObject);
        var form = new WWWForm();
        form.AddField("FUid", UID);
        GameServer.Instance.Request("friend.php?do=Apply", form, OnAckApplyFriend);
    }
    //加好友完成
    void OnAckApplyFriend(GameServer.Response res)
    {
        UISystem.Instance.OnLoadOK(gameObject);
        if (!res.Success)
            return;
        GameClient.Instance.PopGeneralMessageBox("已发送好友申请");
    }

    //删除好友
    void OnClickDelFriend()
    {
        if (IsMe) return;
        // The deletion is sent only after the confirmation box reports 1 to OnAgreeToDeleteFriend.
        UISystem.Instance.CreateMessageBox("GUI/CommonWindows/Agree_Cancel_MsgBox", (UIMessageBox box) =>
        {
           var subWin = box as Agree_Cancel_MsgBox;
           subWin.Init("删除好友确认");
           subWin.SetCallback(OnAgreeToDeleteFriend);
        });
    }

    void OnClickAddToBlackList()
    {
        if (IsMe) return;
        // Blacklist changes stay in the BlackList singleton with no server request, and the
        // buttons are refreshed right after.
        Singleton<BlackList>.Instance.Add(UID, NickName);
        SetBlackListState();
    }

    void OnClickRemoveFromBlackList()
    {
        Singleton<BlackList>.Instance.Remove(UID);
        SetBlackListState();
    }

    //删除好友确认
    void OnAgreeToDeleteFriend(int ret)
    {
        // Any result other than 1 cancels without a request.
        if (ret != 1)
            return;

        UISystem.Instance.StartLoading(gameObject);
        var form = new WWWForm();
        form.AddField("FUid", UID);
        GameServer.Instance.Request("friend.php?do=DelFriend", form, OnAckDelFriend);
    }
    //删除好友完成
    void OnAckDelFriend(GameServer.Response res)
    {
        UISystem.Instance.OnLoadOK(gameObject);
        if (!res.Success)
            return;
        // Switches the buttons locally after success instead of re-reading the friend list.
        m_objBtnAddFriend.SetActive(true);
        m_objBtnDelFriend.SetActive(false);
    }
    //私聊
    void OnClickChat()
    {
        if (IsMe) return;
        // Opens chat and starts a private message to this player by UID and name.
        ChatUI.Instance.Open(-200f);
        ChatUI.Instance.WisperToTarget(UID, NickName);
    }

    //点击[战斗]
    void OnClickFight()
    {
        // Starts a free battle against this player in a new BattleGround window.
        if (IsMe) return;
        //开始战斗
        UISystem.Instance.CreateWindow("GUI/Battle/BattleGround", delegate(UILayer layer)
        {
            var parent = layer.GetComponent<BattleGroundBase>();
            parent.StartFreeBattle(null, UID, false);
        });
    }

    /// <summary>
    /// Reloads the avatar from UserData after the header picker changes it; does nothing when
    /// viewing someone else.
    /// </summary>
    public void OnHeaderChanged()
    {
        if (!IsMe)
            return;
        ResourceSystem.LoadAsync(Common.GetCardHeadPath(UserData.Instance.Info.Avatar, UserData.Instance.Info.Sex.ToString()), (asset) =>
        {
            if (m_texAvatar)
                m_texAvatar.mainTexture = asset as Texture;
        });
    }

    void OnClickEditAvatar()
    {
        if (!IsMe) return;
        UISystem.Instance.CreateMessageBox("GUI/Menu_Set/Headers", delegate(UIMessageBox box)
        {
            (box as HeadersInterface).Init(OnHeaderChanged);
        });
    }

    /// <summary>
    /// Passes the last Boxs data and RequestPlayerInfo, so a saved change fetches the profile
    /// again.
    /// </summary>
    void OnClickEditCards()
    {
        if (!IsMe) return;
        //打开当前系统中选中的卡片
        UISystem.Instance.CreateWindow("GUI/PlayerInfo/DisplayCardsSet", delegate(UILayer layer)
        {
            (layer as DisplayCardsSet).Init(m_jsCardsData, RequestPlayerInfo);
        });
    }

    void OnClickClose()
    {
        UISystem.Instance.Backward(gameObject);
    }

    /// <summary>
    /// Does nothing for an empty UID or the local user's own UID; the local profile opens through
    /// ShowMyself.
    /// </summary>
    public static void ShowOther(string UID, bool canFight)
    {
        if (string.IsNullOrEmpty(UID) || UID == UserData.Instance.Info.UID)
            return;
        UISystem.Instance.CreateWindow("GUI/PlayerInfo/PlayerInfo", delegate (UILayer layer)
        {
            (layer as PlayerInfo).Init(UID, canFight);
        });
    }

    static Action<UILayer> bcb;

    /// <summary>
    /// Opens the local user's profile with fighting disabled.
    /// </summary>
    public static void ShowMyself()
    {
        UISystem.Instance.CreateWindow("GUI/PlayerInfo/PlayerInfo", delegate (UILayer layer)
        {
            (layer as PlayerInfo).Init(UserData.Instance.Info.UID, canFight: false);
        });
    }
}
