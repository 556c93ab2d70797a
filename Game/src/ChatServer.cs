/*
 * Keeps a socket connection to a chat server, sends binary protocol messages and turns the
 * server's replies into Chat records in a bounded history shared by every ChatServer component.
 * There are two lazily created singleton components: Instance for the local chat and CrossServer
 * for cross-server chat. They differ only in the isCrossChat flag, which picks the login identity,
 * the channel names and the filtering rules. Init registers the handlers, and StartWork opens the
 * connection, after which OnConnect sends the login. A successful login ack joins the legion and
 * faction channels and may post a welcome line. Incoming messages are sorted by type and channel
 * name and either broadcast to the UI or stored through AddChat, whose counters and Dirty flag let
 * readers find new entries.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Runtime.InteropServices;
using static Common;
using UnityEngine;
using LitJson;

public class ChatServer : ActiveClient
{
    #region Chat
    /// <summary>
    /// One displayable chat line, built by the receive handlers, by OnBan, OnReturnCode, OnLoginAck
    /// and OnWorldBossAward, and stored by AddChat.
    /// </summary>
    public class Chat
    {
        /// <summary>
        /// Seconds to wait before the chat is added to the history; OnServerToChannel schedules any
        /// value above zero through NextTick instead of adding it at once.
        /// </summary>
        public float delay = 0;
        /// <summary>
        /// The number is taken when the Chat is constructed; a delayed chat takes a new one when
        /// it is added.
        /// </summary>
        public int counter = ++s_counter;
        public ChatMessageType type;
        public string channelName;
        public bool bIsSystem;
        public bool bIsCrossServer;
        public bool bIsMe;
        /// <summary>
        /// Set to false by the target handler, the private-send failure line and the welcome line;
        /// channel messages keep the default true.
        /// </summary>
        public bool bBroadCast = true;
        public bool bNeedChannelName = true;

        /// <summary>
        /// Shared sequence for counter across both ChatServer components, so counters stay
        /// comparable in the single shared history.
        /// </summary>
        public static int s_counter = 0;
        private string m_strSrcUID;
        public string srcUID
        {
            get { return m_strSrcUID; }
            set
            {
                m_strSrcUID = value;
            }
        }

        public string srcName;
        public string dstName;
        public string title { get; protected set; }
        private string m_strContent;
        /// <summary>
        /// Assigning runs the text through the sensitive-word filter and stores the filtered
        /// result, so reading it back can return text that differs from what was assigned; every +=
        /// on this property filters the whole string again.
        /// </summary>
        public string content
        {
            get { return m_strContent; }
            set
            {
                m_strContent = value;

                // 敏感词解析
                m_strContent = LanguageSystem.Instance.Sensitive.Filter(m_strContent, true);

                int beginIndex = 0;
                string formatString = "<a href=\"event:user_";
                // The scan moves past each user link by jumping to the next closing tag; the loop
                // stops once IndexOf returns -1 for either search.
                while (beginIndex >= 0 && beginIndex < m_strContent.Length)
                {
                    // find id
                    beginIndex = m_strContent.IndexOf(formatString, beginIndex);
                    if (beginIndex < 0 || beginIndex > m_strContent.Length) break;
                    int s = beginIndex + formatString.Length;
                    int e = s;
                    while (e < m_strContent.Length && char.IsNumber(m_strContent[e])) ++e;
                    string id = m_strContent.Substring(s, e - s);

                    UserRanks.User user = UserData.Instance.Ranks.GetRankUser(id);

                    beginIndex = m_strContent.IndexOf("</a>", beginIndex);
                }
            }
        }
        public DateTime time;
    }

    /// <summary>
    /// Handler for channel messages; returning true tells OnServerToChannel that the message was
    /// consumed, and no Chat is created for it.
    /// </summary>
    public delegate bool Process(ChatProtocol.ServerToChannel msg);

    private static ChatServer _crossserver = null;

    public ChatServer()
    {
    }

    protected static ChatServer instance { get; set; }

    private bool isCrossChat = false;
    /// <summary>
    /// The first access creates a GameObject, adds this component, runs Init and marks it to
    /// survive scene loads; later accesses return the same object.
    /// </summary>
    public static ChatServer Instance
    {
        get
        {
            if (instance == null)
            {
                GameObject obj = new GameObject();
                instance = obj.AddComponent<ChatServer>();
                instance.Init();
                instance.gameObject.name = typeof(ChatServer).ToString();

                DontDestroyOnLoad(instance.gameObject);
            }
            return instance;
        }
    }

    /// <summary>
    /// Built the same way as Instance, but as a separate component with isCrossChat set, so both
    /// can be connected at the same time while sharing one chat history.
    /// </summary>
    public static ChatServer CrossServer
    {
        get
        {
            if (_crossserver == null)
            {
                GameObject obj = new GameObject();
                ChatServer._crossserver = obj.AddComponent<ChatServer>();
                _crossserver.Init();
                _crossserver.isCrossChat = true;
                _crossserver.gameObject.name = "CrossServerChatCenter";
                DontDestroyOnLoad(_crossserver.gameObject);
            }
            return _crossserver;
        }
    }
    public bool isBanned { get; protected set; }
    public string BannedTime { get; protected set; }
    /// <summary>
    /// Static, so Instance and CrossServer append to and read from the same list, and clearing it
    /// through one clears it for both.
    /// </summary>
    private static List<Chat> m_listChats = new List<Chat>();
    public List<ChatServer.Chat> Chats { get { return m_listChats; } }

    /// <summary>
    /// Read only for login notifications on the cross-server connection; when false, those
    /// notifications are dropped.
    /// </summary>
    public bool isCrossStandalone = true;
    /// <summary>
    /// Drops system chats with null or empty content and any chat whose sender is on the blacklist.
    /// Otherwise it appends the chat, sets Dirty and trims from the front so that at most 100 of
    /// the newest entries remain. For a delayed chat the blacklist is checked when the timer fires,
    /// not when the message arrives.
    /// </summary>
    public void AddChat(Chat chat)
    {
        if (chat.bIsSystem && string.IsNullOrEmpty(chat.content))
            return;
        if (Singleton<BlackList>.Instance.Contains(chat.srcUID))
            return;

        m_listChats.Add(chat);
        m_bNoticeNewChat = true;

        while (m_listChats.Count > 100)
            m_listChats.RemoveAt(0);
    }

    public void ClearChat()
    {
        m_listChats.Clear();
        Dirty = false;
    }

    /// <summary>
    /// Returns the list index just after the last entry whose counter is at or below the given one,
    /// scanning backwards; this relies on counters rising along the list. With counters [3,5,8]: an
    /// input of 5 stops at index 1 and returns 2, an input of 10 returns 3 (the count, meaning
    /// nothing new), and an input of 0 runs the loop out to -1 and returns 0.
    /// </summary>
    public int GetNewChatIndex(int counter)
    {
        int index = m_listChats.Count - 1;
        for (; index >= 0; --index)
        {
            if (m_listChats[index].counter <= counter)
                break;
        }
        return index + 1;
    }

    private bool m_bNoticeNewChat = false;
    /// <summary>
    /// Set by AddChat and cleared by ClearChat; other code may reset it after reading new entries.
    /// </summary>
    public bool Dirty
    {
        get { return m_bNoticeNewChat; }
        set { m_bNoticeNewChat = value; }
    }

    public event Process onServerToChannel;
    public event Action<bool> onLoginAck;

    #endregion

    public override void Init()
    {
        // The timeout is three heartbeat intervals, so two missed heartbeat acks in a row are
        // tolerated before the timeout is reached.
        heartbeatInterval = 5.0f;
        timeout = 15.0f;

        // Each handler is keyed by a chat message id; a server message with an unregistered id has
        // no handler here.
        Client.RegisterMsg((int)eChatNetMsg.Eping, OnReturnCode);
        Client.RegisterMsg((int)eChatNetMsg.ELoginAck, OnLoginAck);
        Client.RegisterMsg((int)eChatNetMsg.EHeartAck, OnHeartAck);
        Client.RegisterMsg((int)eChatNetMsg.EEnterChannelSucess, OnEnterChannelSucess);
        Client.RegisterMsg((int)eChatNetMsg.EEnterChannelFailure, OnEnterChannelFailure);
        Client.RegisterMsg((int)eChatNetMsg.EServerToChannel, OnServerToChannel);
        Client.RegisterMsg((int)eChatNetMsg.EServerToTarget, OnServerToTarget);
        Client.RegisterMsg((int)eChatNetMsg.EBan, OnBan);

        RealtimeBattleMessageParser.Init();
        CoopMazeMessageParser.Init();
    }

    /// <summary>
    /// Declared with new, so it hides the base Update rather than overriding it; Unity finds Update
    /// by name on the component's own type, so this method runs and must call base.Update itself.
    /// </summary>
    protected new void Update()
    {
        base.Update();

        // Update明雷 Player Position
        RealtimeBattleMessageParser.Update();
    }

    protected override void SendHeartbeat()
    {
        ChatProtocol.Heart head = new ChatProtocol.Heart(0);
        // The size field counts the bytes that follow it. For example, a 12-byte Heart whose size
        // field is a 4-byte int gets head.size 8, while the whole 12 bytes are sent.
        head.head.size = Marshal.SizeOf(typeof(ChatProtocol.Heart)) - Marshal.SizeOf(head.head.size.GetType());
        byte[] message = ProtocolBase.StructToBytes(head);
        Client.Send(message, Marshal.SizeOf(typeof(ChatProtocol.Heart)));
    }

    public void StartWork()
    {
        // Both the port and the IP must be present; Int32.Parse throws if the port text is not a
        // number.
        if (string.IsNullOrEmpty(UserPassportData.ChatPort) || string.IsNullOrEmpty(UserPassportData.ChatIP))
        {
            DebugLog.LogError("Connect Chat Server Error: No Passport");
            return;
        }
        StartWork(UserPassportData.ChatIP, Int32.Parse(UserPassportData.ChatPort));
    }

    public void StartWorkCrossChat(string ip, int port)
    {
        ip = ip.Replace("http://", string.Empty);
        ip = ip.Replace("/", string.Empty);
        StartWork(ip, port);
    }
    /// <summary>
    /// On a failed connect nothing is sent. On success, the login message carries the header, a
    /// fixed key string, then the user id and nickname, using the cross-server identity when this
    /// is the cross connection.
    /// </summary>
    protected override void OnConnect(bool success)
    {
        if (!success)
            return;

        ChatProtocol.LoginReq head = new ChatProtocol.LoginReq(0);
        ProtocolBase.Message message = new ProtocolBase.Message();
        message.AddObject(head);
        message.AddString("serverkey");
        if (!isCrossChat)
        {
            message.AddString(UserData.Instance.Info.UID);
            message.AddString(UserData.Instance.Info.NickName);
        }
        else
        {
            message.AddString(UserData.Instance.CrossServer.myCrossUID);
            message.AddString(UserData.Instance.CrossServer.myCrossName);
        }
        Client.Send(message.Result(), message.Length());
        message.Close();
    }

    public static void CloseCrossServer()
    {
        if (_crossserver != null)
        {
            _crossserver.StopWork();
        }
    }

    /// <summary>
    /// A legion id of 0 is treated as having no legion, so no channel is joined; the "Legion_" name
    /// built here is the same one SendToLegion sends to and OnServerToChannel parses.
    /// </summary>
    private void EnterLegionChannel()
    {
        if (UserData.Instance.Legion.LegionID == 0)
            return;

        ChatProtocol.EnterChannel head = new ChatProtocol.EnterChannel(0);
        string channel = "Legion_" + UserData.Instance.Legion.LegionID;
        ProtocolBase.Message message = new ProtocolBase.Message();
        message.AddObject(head);
        message.AddString(channel);
        Client.Send(message.Result(), message.Length());
        message.Close();
    }

    /// <summary>
    /// Joins two channels with two separate messages: the player's own faction channel and the
    /// shared "FactionAll" channel that SendToAllFaction posts to.
    /// </summary>
    public void EnterFactionChannel()
    {
        if (string.IsNullOrEmpty(UserData.Instance.MyFaction))
            return;

        ChatProtocol.EnterChannel head = new ChatProtocol.EnterChannel(0);
        string channel = "Faction_" + UserData.Instance.MyFaction;
        ProtocolBase.Message message = new ProtocolBase.Message();
        message.AddObject(head);
        message.AddString(channel);
        Client.Send(message.Result(), message.Length());
        message.Close();

        ChatProtocol.EnterChannel head2 = new ChatProtocol.EnterChannel(0);
        ProtocolBase.Message message2 = new ProtocolBase.Message();
        message2.AddObject(head2);
        message2.AddString("FactionAll");
        Client.Send(message2.Result(), message2.Length());
        message2.Close();
    }

    /// <summary>
    /// Cross-server counterpart of EnterFactionChannel; the "TeamServerBattle_" names match the
    /// ones SendToFaction and SendToAllFaction pick when isCrossChat is set.
    /// </summary>
    public void EnterCrossFactionChannel()
    {
        if (string.IsNullOrEmpty(UserData.Instance.MyCrossServerFaction))
            return;

        ChatProtocol.EnterChannel head = new ChatProtocol.EnterChannel(0);
        string channel = "TeamServerBattle_" + UserData.Instance.MyCrossServerFaction;
        ProtocolBase.Message message = new ProtocolBase.Message();
        message.AddObject(head);
        message.AddString(channel);
        Client.Send(message.Result(), message.Length());
        message.Close();

        ChatProtocol.EnterChannel head2 = new ChatProtocol.EnterChannel(0);
        ProtocolBase.Message message2 = new ProtocolBase.Message();
        message2.AddObject(head2);
        message2.AddString("TeamServerBattle_bothSide");
        Client.Send(message2.Result(), message2.Length());
        message2.Close();
    }

    /// <summary>
    /// While isBanned is true, the call returns without sending anything.
    /// </summary>
    public void SendToTarget(string targetid, string content)
    {
        if (isBanned)
            return;

        ChatProtocol.SendToTarget head = new ChatProtocol.SendToTarget(0);
        head.m_n32MessageType = (int)ChatMessageType.ChatMessageType_Channel;
        ProtocolBase.Message message = new ProtocolBase.Message();
        message.AddObject(head);
        message.AddString(targetid);
        message.AddString(content);
        Client.Send(message.Result(), message.Length());
        message.Close();
    }

    public void SendToWorldChannel(string content)
    {
        if (isBanned)
            return;

        ChatProtocol.SendToChannel head = new ChatProtocol.SendToChannel(0);
        head.m_n32MessageType = (int)ChatMessageType.ChatMessageType_Channel;

        ProtocolBase.Message message = new ProtocolBase.Message();
        message.AddObject(head);
        message.AddString("chat_world");
        message.AddString(content);
        Client.Send(message.Result(), message.Length());
        message.Close();
    }

    /// <summary>
    /// Sends nothing while banned or when the legion id is 0.
    /// </summary>
    public void SendToLegion(string content)
    {
        if (isBanned || UserData.Instance.Legion.LegionID == 0)
            return;

        ChatProtocol.SendToChannel head = new ChatProtocol.SendToChannel(0);
        head.m_n32MessageType = (int)ChatMessageType.ChatMessageType_Channel;
        ProtocolBase.Message message = new ProtocolBase.Message();
        message.AddObject(head);
        message.AddString("Legion_" + UserData.Instance.Legion.LegionID);
        message.AddString(content);
        Client.Send(message.Result(), message.Length());
        message.Close();
    }

    /// <summary>
    /// The channel prefix depends on which connection this is, so the same call reaches the local
    /// faction channel or the cross-server team channel.
    /// </summary>
    public void SendToFaction(string faction, string content)
    {
        ChatProtocol.SendToChannel head = new ChatProtocol.SendToChannel(0);
        head.m_n32MessageType = (int)ChatMessageType.ChatMessageType_Channel;
        ProtocolBase.Message message = new ProtocolBase.Message();
        message.AddObject(head);
        if (!isCrossChat)
            message.AddString("Faction_" + faction);
        else
            message.AddString("TeamServerBattle_" + faction);
        message.AddString(content);
        Client.Send(message.Result(), message.Length());
        message.Close();
    }

    public void SendToAllFaction(string content)
    {
        ChatProtocol.SendToChannel head = new ChatProtocol.SendToChannel(0);
        head.m_n32MessageType = (int)ChatMessageType.ChatMessageType_Channel;
        ProtocolBase.Message message = new ProtocolBase.Message();
        message.AddObject(head);
        if (!isCrossChat)
            message.AddString("FactionAll");
        else
            message.AddString("TeamServerBattle_bothSide");
        message.AddString(content);
        Client.Send(message.Result(), message.Length());
        message.Close();
    }

    /// <summary>
    /// Handles messages addressed to this player. Login notifications go to OnServerNotification,
    /// three types only forward their content to the UI as broadcasts, and whisper, legion and
    /// notification messages become Chat entries. Other types are only logged. It always returns
    /// true.
    /// </summary>
    private bool OnServerToTarget(byte[] buffer)
    {
        ChatProtocol.ServerToTarget ack = ChatProtocol.ServerToTarget.Parse(buffer);

        Chat chat = null;

        switch (ack.m_n32MessageType)
        {
            case (int)ChatMessageType.ChatMessageType_LoginNotification:
                {
                    OnServerNotification(ack);
                    DebugLog.Log(ack.src_name + "(" + ack.src_id + ") to " + ack.dst_name + " : " + ack.content);
                }
                break;

            case (int)ChatMessageType.ChatMessageType_Wisper:
                {
                    chat = new Chat();
                    chat.channelName = "wisper";
                    chat.bIsSystem = false;
                }
                break;
            case (int)ChatMessageType.ChatMessageType_Legion:
                {
                    chat = new Chat();
                    chat.channelName = "legion";
                    chat.bIsSystem = true;
                }
                break;
            case (int)ChatMessageType.ChatMessageType_Notification:
                {
                    chat = new Chat();
                    chat.channelName = "sys";
                    chat.bIsSystem = true;
                }
                break;
            case (int)ChatMessageType.ChatMessageType_LegionBattlePersonChange:
                {
                    UISystem.Instance.BroadcastMessage("OnLegionBattlePersonChange", ack.content);
                }
                break;
            case (int)ChatMessageType.ChatMessageType_FactionBattleAttacked:
                {
                    UISystem.Instance.BroadcastMessage("OnFactionUnderAttack", ack.content);
                }
                break;

            case (int)ChatMessageType.ChatMessageType_CrossServerBattleAttacked:
                {
                    UISystem.Instance.BroadcastMessage("OnCrossServerBattleUnderAttack", ack.content);
                }
                break;

            default:
                Debug.Log("-------(): " + ack.m_n32MessageType);
                break;
        }

        if (chat != null)
        {
            // Targeted chats are marked non-broadcast, and bIsMe is set by comparing the sender
            // with the local or cross-server uid, depending on the connection.
            chat.bBroadCast = false;
            chat.type = (ChatMessageType)ack.m_n32MessageType;
            chat.srcUID = ack.src_id;
            chat.srcName = ack.src_name;
            chat.dstName = ack.dst_name;
            chat.content = ack.content;
            chat.time = DateTime.Now;

            var myuid = UserData.Instance.Info.UID;
            if (isCrossChat)
            {
                chat.bIsCrossServer = true;
                myuid = UserData.Instance.CrossServer.myCrossUID;
            }

            if (chat.srcUID == myuid)
            {
                chat.bIsMe = true;
            }

            AddChat(chat);
        }

        return true;
    }

    /// <summary>
    /// Handles channel-wide messages. It builds a Chat for the kinds that are shown, updates state
    /// or broadcasts to the UI for the others, and drops messages that do not belong to this player
    /// or connection. It always returns true.
    /// </summary>
    private bool OnServerToChannel(byte[] buffer)
    {
        ChatProtocol.ServerToChannel ack = ChatProtocol.ServerToChannel.Parse(buffer);

        Chat chat = null;

        switch (ack.m_n32MessageType)
        {
            case (int)ChatMessageType.ChatMessageType_LoginNotification:
                {
                    // On the cross connection, login notifications are shown only when
                    // isCrossStandalone is set.
                    if (isCrossChat && !isCrossStandalone)
                        return true;
                    chat = new Chat();
                    chat.channelName = "sys";
                    chat.bIsSystem = true;
                }
                break;

            case (int)ChatMessageType.ChatMessageType_Channel:
                {
                    // Subscribers see the message first; with several subscribers, C# returns only
                    // the last one's result, and true stops the default handling.
                    if (onServerToChannel != null)
                    {
                        if (onServerToChannel(ack))
                            return true;
                    }
                    chat = new Chat();
                    if (ack.dst_name.StartsWith("Legion_"))
                    {
                        string legionIDStr = ack.dst_name.Replace("Legion_", string.Empty);
                        // Legion chats for a legion other than the player's current one are
                        // discarded; a non-numeric suffix makes Int32.Parse throw.
                        if (UserData.Instance.Legion.LegionID != Int32.Parse(legionIDStr))
                        {
                            chat = null;
                            break;
                        }
                        chat.channelName = "legion";
                    }
                    else if (ack.dst_name.StartsWith("Faction_") || (ack.dst_name.StartsWith("TeamServerBattle_") && ack.dst_name != "TeamServerBattle_bothSide"))
                    {
                        string faction = ack.dst_name.Replace("Faction_", string.Empty).Replace("TeamServerBattle_", string.Empty);
                        chat.channelName = "faction";
                        Debug.Log(string.Format("Server to channel {0} message: {1}", ack.dst_name, ack.content));
                    }
                    else if (ack.dst_name == "FactionAll" || ack.dst_name == "TeamServerBattle_bothSide")
                    {
                        chat.channelName = "FactionAll";
                    }
                    else if (ack.dst_name == "_coopParty_")
                    {
                        chat = null;
                        break;
                    }
                    else
                    {
                        // Any channel not matched above counts as world chat on the local
                        // connection, but is ignored on the cross connection.
                        if (isCrossChat)
                            return true;
                        chat.channelName = "world";
                    }
                    chat.bIsSystem = false;
                }
                break;

            case (int)ChatMessageType.ChatMessageType_BossBirth:
                {
                    // Only sets the boss flag; no chat line is shown.
                    UserData.Instance.Info.Boss = true;
                }
                break;

            case (int)ChatMessageType.ChatMessageType_BossAttack:
                {
                    chat = new Chat();
                    chat.channelName = "sys";
                    chat.bIsSystem = true;
                }
                break;
            case (int)ChatMessageType.ChatMessageType_BossHpChange:
                {
                    UISystem.Instance.BroadcastMessage("OnBossHPChange", ack.content);
                }
                break;
            case (int)ChatMessageType.ChatMessageType_BossAward:
                {
                    OnWorldBossAward(ack);
                }
                break;
            case (int)ChatMessageType.ChatMessageType_LegionNotice:
                {
                    chat = new Chat();
                    chat.channelName = "legion";
                    chat.bIsSystem = false;
                }
                break;
            case (int)ChatMessageType.ChatMessageType_LegionBattleEnd:
                {
                    chat = new Chat();
                    chat.channelName = "sys";
                    chat.bIsSystem = true;
                    chat.delay = 600f;      // 延时10分钟后弹出
                    DebugLog.Log("OnServerToChannel-LegionBattleEnd:  " + ack.src_name + "(" + ack.src_id + ") to " + ack.dst_name + " : " + ack.content);
                }
                break;
            case (int)ChatMessageType.ChatMessageType_LegionBattleStart:
                {
                    chat = new Chat();
                    chat.channelName = "sys";
                    chat.bIsSystem = true;
                    DebugLog.Log("OnServerToChannel:  " + ack.src_name + "(" + ack.src_id + ") to " + ack.dst_name + " : " + ack.content);
                }
                break;
            case (int)ChatMessageType.ChatMessageType_FactionApplicationChange:
                {
                    UISystem.Instance.BroadcastMessage("OnFactionMapChanged", ack.content);
                }
                break;
            case (int)ChatMessageType.ChatMessageType_FactionNotice:
                {
                    chat = new Chat();
                    chat.channelName = "faction";
                    chat.bIsSystem = true;
                    UISystem.Instance.BroadcastMessage("OnFactionNotice", ack.content);
                }
                break;
            default:
                DebugLog.Log("OnServerToChannel(default):  " + ack.src_name + "(" + ack.src_id + ") to " + ack.dst_name + " : " + ack.content);
                break;
        }

        if (chat != null)
        {
            chat.type = (ChatMessageType)ack.m_n32MessageType;
            chat.srcUID = ack.src_id;
            chat.srcName = ack.src_name;
            // Messages whose sender id starts with "php" and whose name equals that id are shown
            // without a sender name.
            if (ack.src_id.StartsWith("php") && ack.src_name == ack.src_id)
                chat.srcName = string.Empty;
            chat.dstName = ack.dst_name;
            chat.content = ack.content;
            chat.time = DateTime.Now;

            var myuid = UserData.Instance.Info.UID;
            if (isCrossChat)
            {
                chat.bIsCrossServer = true;
                myuid = UserData.Instance.CrossServer.myCrossUID;
            }

            if (chat.srcUID == myuid)
            {
                chat.bIsMe = true;
            }

            // Delayed chats are added later through NextTick. The lambda captures this chat
            // object and gives it a fresh counter when it is added, so it sorts after earlier chats.
            if (chat.delay > 0)
            {
                GameClient.Instance.NextTick(() => { chat.counter = ++Chat.s_counter; AddChat(chat); }, chat.delay);
            }
            else
            {
                AddChat(chat);
            }

            // Runs on the filtered content, after the chat was added or scheduled; either of the
            // two phrases triggers a refresh of the rankings.
            if (chat.content.Contains("排名战中获得第一名") || chat.content.Contains("Ranked #1 in the Arena today!"))
            {
                UserData.Instance.RequestUserRanks();
            }
        }

        return true;
    }

    /// <summary>
    /// After the fixed Ban struct, the payload is an int byte count followed by that many UTF-8
    /// bytes. Text such as "level_20" is a level requirement, turned into a system line with 20
    /// filled into the template; any other text is stored as BannedTime.
    /// </summary>
    private bool OnBan(byte[] buffer)
    {
        int offset = Marshal.SizeOf(typeof(ChatProtocol.Ban));
        int count = (int)ProtocolBase.BytesToStruct(buffer, offset, typeof(int));
        offset += Marshal.SizeOf(typeof(int));
        string str = Encoding.UTF8.GetString(buffer, offset, count);
        if (str.StartsWith("level_"))
        {
            int lv = int.Parse(str.Replace("level_", string.Empty));
            string txt = LanguageSystem.Instance.IDTable.GetUIString("chat_level_not_permitted");
            txt = Common.FillString(txt, new[] { lv.ToString() });
            Chat chat = new Chat();
            chat.channelName = "sys";
            chat.bIsSystem = true;
            chat.content = txt;
            chat.time = DateTime.Now;
            AddChat(chat);
            return true;
        }
        BannedTime = str;
        DebugLog.Log(" ban time " + BannedTime + " server time " + UserData.Instance.Now);
        return true;
    }

    /// <summary>
    /// For ping messages, an int code follows the NullMsg header. Code 1 stops this connection and
    /// logs out once the message box is closed, code 2 is only logged, and code 3 adds a
    /// private-message failure line. Other codes and message types are ignored.
    /// </summary>
    private bool OnReturnCode(byte[] buffer)
    {
        ProtocolBase.NullMsg ack = (ProtocolBase.NullMsg)ProtocolBase.BytesToStruct(buffer, typeof(ProtocolBase.NullMsg));

        int sizeOffset = Marshal.SizeOf(typeof(ProtocolBase.NullMsg));
        if (ack.head.type == (int)eChatNetMsg.Eping)
        {
            int code = (int)ProtocolBase.BytesToStruct(buffer, sizeOffset, typeof(int));
            switch (code)
            {
                case 1:
                    {
                        DebugLog.Log("*****error*****error*****player will live game*****error*****error*****");

                        StopWork();
                        GameClient.Instance.PopGeneralMessageBox("chat_dup_login", string.Empty, (ret) =>
                        {
                            GameClient.Instance.Logout();
                        });
                        break;
                    }
                case 2:
                    {
                        DebugLog.Log("player doesn't login, will reconnect Chat Server");
                        break;
                    }
                case 3:
                    {
                        var chat = new ChatServer.Chat();
                        chat.channelName = "wisper";
                        chat.bIsSystem = false;
                        chat.bBroadCast = false;
                        chat.bNeedChannelName = false;
                        chat.type = ChatMessageType.ChatMessageType_Channel;
                        chat.content = LanguageSystem.Instance.IDTable.GetUIString("Chat_pri_fail");
                        chat.time = DateTime.Now;
                        AddChat(chat);
                    }
                    break;
            }
        }

        return true;
    }

    /// <summary>
    /// An int result follows the NullMsg header; on failure, listeners receive false and the
    /// handler returns false without joining any channel.
    /// </summary>
    private bool OnLoginAck(byte[] buffer)
    {
        int sizeOffset = Marshal.SizeOf(typeof(ProtocolBase.NullMsg));

        int ret = (int)ProtocolBase.BytesToStruct(buffer, sizeOffset, typeof(int));
        if (ret != (int)eChatResult.ECR_SUCCESS)
        {
            if (onLoginAck != null)
            {
                onLoginAck(false);
            }
            return false;
        }

        Debug.Log(string.Format("登录本地聊天服务器 {0}:{1} 成功", Client.ip, Client.port));
        // The local connection joins the legion and faction channels, and the cross connection
        // joins only the team-battle channels.
        if (!isCrossChat)
        {
            EnterLegionChannel();
            EnterFactionChannel();
        }
        else
        {
            EnterCrossFactionChannel();
        }
        // Welcome Msg
        if (Chats.Count == 0)
        {
            var chat = new ChatServer.Chat();
            chat.bIsSystem = true;
            chat.channelName = "sys";
            chat.bBroadCast = false;
            chat.content = LanguageSystem.Instance.IDTable.GetUIString("chat_welcome");
            AddChat(chat);
        }
        if (onLoginAck != null)
        {
            onLoginAck(true);
        }
        // Listeners receive true before user info is requested.
        UserData.Instance.RequestUserInfo();

        return true;
    }

    private bool OnHeartAck(byte[] buffer)
    {
        // Resets the timeout that the base class counts against the 15-second limit set in Init.
        OnHeartbeatAck(); // reset timeout
        return true;
    }

    private bool OnGetLiveFriendList(byte[] buffer)
    {
        ChatProtocol.FriendsListLive ack = (ChatProtocol.FriendsListLive)ProtocolBase.BytesToStruct(buffer, typeof(ChatProtocol.FriendsListLive));
        DebugLog.Log("Live Friends " + ack.head.size + " " + ack.m_n32FriendsCnt);

        return true;
    }

    /// <summary>
    /// The channel name sits after the struct and a 4-byte int. Its length is the total message
    /// size (head.size plus the size field) minus both. For example, head.size 20 with a 4-byte
    /// size field gives 24 bytes; with a 12-byte struct, 8 name bytes are read from offset 16.
    /// </summary>
    private bool OnEnterChannelSucess(byte[] buffer)
    {
        ChatProtocol.EnterChannelSucess ack = (ChatProtocol.EnterChannelSucess)ProtocolBase.BytesToStruct(buffer, typeof(ChatProtocol.EnterChannelSucess));

        int rheadSize = Marshal.SizeOf(typeof(ChatProtocol.EnterChannelSucess));

        int realContentSize = ack.head.size + Marshal.SizeOf(ack.head.size.GetType()) - rheadSize - Marshal.SizeOf(typeof(Int32));
        string channelName = Encoding.UTF8.GetString(buffer, rheadSize + Marshal.SizeOf(typeof(Int32)), realContentSize);

        DebugLog.Log("Enter Channel " + channelName + " Sucess");
        return true;
    }

    /// <summary>
    /// Uses the same layout and length calculation as OnEnterChannelSucess; a failure is only
    /// logged.
    /// </summary>
    private bool OnEnterChannelFailure(byte[] buffer)
    {
        ChatProtocol.EnterChannelFailure ack = (ChatProtocol.EnterChannelFailure)ProtocolBase.BytesToStruct(buffer, typeof(ChatProtocol.EnterChannelFailure));

        int rheadSize = Marshal.SizeOf(typeof(ChatProtocol.EnterChannelFailure));

        int realContentSize = ack.head.size + Marshal.SizeOf(ack.head.size.GetType()) - rheadSize - Marshal.SizeOf(typeof(Int32));
        string channelName = Encoding.UTF8.GetString(buffer, rheadSize + Marshal.SizeOf(typeof(Int32)), realContentSize);

        DebugLog.Log("Enter Channel " + channelName + " Failure");
        return true;
    }

    /// <summary>
    /// Acts on a fixed keyword in the content; unknown keywords, and "exitlegion", do nothing.
    /// </summary>
    private void OnServerNotification(ChatProtocol.ServerToTarget ack)
    {
        switch (ack.content)
        {
            case "boss":
                UISystem.Instance.BroadcastMessage("OnFightEnd");
                break;
            case "joinlegion":
                // Joining and being removed from a legion both reload the player's legion from the
                // game server, and OnAckUserLegion decides which message to show from the result.
                GameServer.Instance.Request("legion.php?do=GetUserLegion", null, OnAckUserLegion);
                break;
            case "exitlegion":
                break;
            case "outlegion":
                GameServer.Instance.Request("legion.php?do=GetUserLegion", null, OnAckUserLegion);
                break;
            case "box":
                UserData.Instance.Info.SalaryCount = UserData.Instance.Info.SalaryCount + 1;
                break;
            case "thieve":
                if (UISystem.Instance.RootWindow.GetComponent<UserInfoNotice>() != null)
                    UISystem.Instance.RootWindow.GetComponent<UserInfoNotice>().ThieveButtonActive = true;
                break;
            case "friend":
                UserData.Instance.Info.FriendApplyNum = UserData.Instance.Info.FriendApplyNum + 1;
                break;
            case "pay":
                UserData.Instance.RequestUserInfo();
                break;
        }
    }

    private void PopLegionHint()
    {
    }

    /// <summary>
    /// Returns without changes on a network error or a failed response. Otherwise it replaces the
    /// stored legion, then uses a legion id of 0 to choose between the leave and join UI broadcast
    /// and message box, passing the legion name as the fill word.
    /// </summary>
    private void OnAckUserLegion(GameServer.Response res)
    {
        if (res.NetError || !res.Success)
            return;

        UserData.Instance.Legion = new UserLegion(res.Data);

        string[] words = new string[1];
        if (UserData.Instance.Legion.LegionID == 0)
        {
            words[0] = UserData.Instance.Legion.LegionName;
            UISystem.Instance.BroadcastMessage("Chat_RejectLegion");
        }
        else
        {
            words[0] = UserData.Instance.Legion.LegionName;
            UISystem.Instance.BroadcastMessage("Chat_EnterLegion");
        }

        string format = string.Empty;
        if (UserData.Instance.Legion.LegionID == 0)
            format = "chat_exitlegion";
        else
            format = "chat_joinlegion";

        GameClient.Instance.PopGeneralMessageBox(format, words, null);
    }

    /// <summary>
    /// Starts the content from the opening template and appends the rank and last-hit sections
    /// parsed from the JSON payload. A parse or lookup failure is logged, and the chat is still
    /// added with whatever was appended before the failure.
    /// </summary>
    private void OnWorldBossAward(ChatProtocol.ServerToChannel ack)
    {
        Chat chat = new Chat();
        chat.bNeedChannelName = false;
        chat.channelName = "sys";
        chat.bIsSystem = true;

        chat.type = (ChatMessageType)ack.m_n32MessageType;
        chat.srcUID = ack.src_id;
        chat.srcName = ack.src_name;
        if (ack.src_id.StartsWith("php") && ack.src_name == ack.src_id)
            chat.srcName = string.Empty;
        chat.dstName = ack.dst_name;
        chat.content = LanguageSystem.Instance.IDTable.GetUIString("bossAwardBegin");
        try
        {
            JsonData jsdata = JsonMapper.ToObject(ack.content);
            if (jsdata.Contains("RankAwards"))
            {
                // The += runs only after ParseBossAward returns, so if it throws partway, none of
                // that section's lines are kept.
                chat.content += ParseBossAward(jsdata["RankAwards"], "bossAwardLine");
            }
            if (jsdata.Contains("LastAwards"))
            {
                chat.content += ParseBossAward(jsdata["LastAwards"], "bossAwardEnd");
            }
        }
        catch (Exception ex)
        {
            Debug.LogException(ex);
        }
        chat.time = DateTime.Now;


        AddChat(chat);
    }

    /// <summary>
    /// Builds one line per entry, each starting with a newline. The format template is filled with
    /// a user link, the award text and the Honor value. For example, an entry with a coin award of
    /// 500 gives the localized award name followed by " x500". A missing key, a non-numeric
    /// AwardType or a card or rune id that is not found makes this throw to the caller.
    /// </summary>
    private string ParseBossAward(JsonData data, string format)
    {
        string content = string.Empty;
        for (int i = 0; i < data.Count; i++)
        {
            content += "\n";
            EBossAwardType type = (EBossAwardType)int.Parse(data[i]["AwardType"].ToString());
            string award = LanguageSystem.Instance.IDTable.GetUIString("Award_" + (int)type);
            switch (type)
            {
                case EBossAwardType.EBAT_Energy:
                case EBossAwardType.EBAT_Coin:
                case EBossAwardType.EBAT_Gem:
                    award += " x" + data[i]["AwardValue"].ToString();
                    break;
                case EBossAwardType.EBAT_Card:
                    string cardId = data[i]["AwardValue"].ToString();
                    CardData card = Singleton<CardDataBase>.Instance.GetCardForID(cardId);
                    award += "<a href=\"event:card_" + card.CardId + "\"><u>[" + card.CardName + "]</u></a>";
                    break;
                case EBossAwardType.EBAT_Rune:
                    string runeId = data[i]["AwardValue"].ToString();
                    RuneData rune = Singleton<RuneDataBase>.Instance.GetRuneForID(runeId);
                    award += "<a href=\"event:card_" + rune.RuneId + "\"><u>[" + rune.RuneName + "]</u></a>";
                    break;
                case EBossAwardType.EBAT_Fragment:
                    cardId = data[i]["AwardValue"].ToString();
                    card = Singleton<CardDataBase>.Instance.GetCardForID(cardId);
                    award +=  card.CardName + " x" + data[i]["AwardAmount"].ToString();
                    break;
                default:
                    break;
            }
            string[] words = new string[3];
            string nick= data[i]["NickName"].ToString();
            string uid =  data[i]["Uid"].ToString();
            // The link uses the same "event:user_" prefix that the content setter scans for,
            // followed by the uid and an underlined nickname.
            words[0] = "<a href=\"event:user_" + uid + "\"><u>" + nick + "</u></a>";
            words[1] = award;
            words[2] = data[i]["Honor"].ToString();
            string line = LanguageSystem.Instance.IDTable.GetUIString(format);
            content += Common.FillString(line, words);

        }

        return content;
    }
}
