/*
 * A sliding chat window built once from a prefab under the UI camera. Open slides it in and, on
 * first use, shows the channel tabs that suit the mode. Update polls ChatServer for chats past the
 * last seen counter and adds a row for each chat in the current channel. OnSwitchChannel restyles
 * the tabs and drops the shown rows so the new channel is rebuilt. OnSubmit filters and escapes
 * the text, turns card and rune names into links, then routes it by channel. The channel, the
 * whisper target and the cached names are static, so they outlive Shutdown destroying the window;
 * Clear resets them.
 */
using System.Collections.Generic;
using UnityEngine;

public class ChatUI : MonoBehaviour
{
    /// <summary>
    /// Local y given to the content child while the input field is focused, lifting the messages
    /// above it.
    /// </summary>
    public float m_fInputHeight = 500.0f;

    public GameObject m_objAnimRoot;
    public Collider m_colClose;
    public Transform m_pobjGrid;

    public UIGrid objChannelGrid;

    public UIDraggablePanel m_pobjPanel;
    public UISprite m_pobjBackground;

    public UISprite[] m_pobjButtons;

    public Transform m_pobjBottonLine;

    public UIInput m_pobjInput;
    public UILabel m_pobjPrefix;

    public Color m_colorCommon;
    public Color m_colorSystem;
    public Color m_colorLegion;
    public Color m_colorWisper;
    public Color m_colorFaction_1;
    public Color m_colorFaction_2;

    /// <summary>
    /// Open sets this each time. The Is properties below test its prefix, and Open(z) sets it to
    /// empty, which matches none of them.
    /// </summary>
    public string mode { get; protected set; }
    public bool isFaction { get { return mode.StartsWith("Faction"); } }
    public bool isCrossServerBattle { get { return mode.StartsWith("CrossServer"); } }
    public bool isCoopMaze { get { return mode.StartsWith("CoopMaze"); } }

    private Transform m_pobjContent;
    private List<ChatMessage> m_listMessages;
    /// <summary>
    /// Counter of the last chat Update has walked past, including filtered ones. A channel switch
    /// sets it back to 0.
    /// </summary>
    private int m_n32LastChatCounter;

    /// <summary>
    /// Static so the chosen tab survives the instance being destroyed. Open restores it if that tab
    /// is still shown.
    /// </summary>
    static private string m_strChannel;
    /// <summary>
    /// Maps uid to display name. WisperToTarget fills it, and the whisper prefix and GetUserName
    /// read it.
    /// </summary>
    static private Dictionary<string, string> m_dictTempUserNames = new Dictionary<string, string>();
    static private string m_strWisperTargetUID;
    /// <summary>
    /// Makes the first Update after the component starts return at once, so polling begins on the
    /// second frame.
    /// </summary>
    private bool m_bFirstBlood = true;

    private bool m_bInited;

    static private ChatUI _instance;

    public static ChatUI Instance
    {
        get
        {
            // The window is created on first access rather than placed in a scene. Shutdown nulls
            // the field so the next access builds a fresh copy.
            if (_instance == null)
            {
                Object perf = ResourceSystem.Load<GameObject>("GUI/MainInterface/ChatUI");
                GameObject obj = Instantiate(perf) as GameObject;
                obj.transform.parent = UISystem.Instance.uiCamera.transform;
                obj.transform.localPosition = Vector3.zero;
                obj.transform.localScale = Vector3.one;
                _instance = obj.GetComponent<ChatUI>();

                _instance.m_pobjInput.defaultText = LanguageSystem.Instance.IDTable.GetUIString("ui_chat_defaultText");
                _instance.m_pobjInput.useLabelTextAtStart = false;
            }
            return _instance;
        }
    }

    public void Open(float z)
    {
        Open(z, string.Empty);
    }

    /// <summary>
    /// Every call sets the mode, places the window at depth z and replays the 0.5 second slide-in
    /// from one background width to the left. Everything after the guard runs only on the first
    /// call, so a later Open with another mode keeps the tabs it already has.
    /// </summary>
    public void Open(float z,string mode)
    {
        this.mode = mode;

        transform.localPosition = new Vector3(0, 0, z);
        m_objAnimRoot.transform.localPosition = new Vector3(-m_pobjBackground.transform.localScale.x, 0, 0);
        TweenPosition.Begin(m_objAnimRoot, 0.5f, Vector3.zero).method = UITweener.Method.EaseInOut;

        if (m_bInited)
        {
            return;
        }

        m_bInited = true;

        m_listMessages = new List<ChatMessage>();

        // The content child is the one Update raises while the input is focused.
        m_pobjContent = transform.GetChild(0);

        // Hide indices 4 to 6, then show back only what the mode needs. Faction and cross-server
        // modes get the faction and FactionAll tabs (4, 5); coop maze gets coopParty (6).
        // Reposition closes the gaps left by hidden tabs.
        EnableChannel(4, false);
        EnableChannel(5, false);
        EnableChannel(6, false);
        if (isFaction || isCrossServerBattle)
        {
            EnableChannel(4, true);
            EnableChannel(5, true);
        }
        else if (isCoopMaze)
        {
            EnableChannel(6, true);
        }
        objChannelGrid.Reposition();

        // If no channel is saved, or its tab is hidden in this mode, fall back to "all".
        if (string.IsNullOrEmpty(m_strChannel) || !isChannelEnable(m_strChannel))
        {
            OnSwitchChannel("all");
        }
        else
        {
            // The saved name is blanked first because OnSwitchChannel returns at once when the
            // name equals the current one. Without that, the restored tab would stay unstyled and
            // the message list would never be set up.
            string tmp = m_strChannel;
            m_strChannel = string.Empty;
            OnSwitchChannel(tmp);
        }
    }

    /// <summary>
    /// Indices outside the button array are ignored. The parent of each button sprite is the object
    /// toggled as the tab.
    /// </summary>
    private void EnableChannel(int index, bool enable)
    {
        if(index < 0 || index >= m_pobjButtons.Length)
        {
            return;
        }

        m_pobjButtons[index].transform.parent.gameObject.SetActive(enable);
    }

    private bool isChannelEnable(string channel)
    {
        // An unknown name maps to index 0, so it reports whether the "all" tab is shown.
        return m_pobjButtons[ChannelNameToIndex(channel)].transform.parent.gameObject.activeSelf;
    }

    private int ChannelNameToIndex(string channel)
    {
        // The order here must match the order of m_pobjButtons; any other name falls back to 0.
        switch (channel)
        {
            case "all":
                return 0;
            case "world":
                return 1;
            case "legion":
                return 2;
            case "wisper":
                return 3;
            case "faction":
                return 4;
            case "FactionAll":
                return 5;
            case "coopParty":
                return 6;
            default:
                return 0;
        }
    }


    /// <summary>
    /// Returns an empty string for a uid that WisperToTarget has never seen.
    /// </summary>
    public string GetUserName(string uid)
    {
        string name;
        if (m_dictTempUserNames.TryGetValue(uid, out name))
        {
            return name;
        }
        return string.Empty;
    }

    void Update()
    {
        if (m_bFirstBlood)
        {
            m_bFirstBlood = false;
            return;
        }

        // i is used as the index into ChatServer.Instance.Chats where chats after the last seen
        // counter begin; when it equals Count, nothing is new.
        int i = ChatServer.Instance.GetNewChatIndex(m_n32LastChatCounter);

        if (ChatServer.Instance.Dirty || (i < ChatServer.Instance.Chats.Count))
        {
            bool bDeal = true;

            // Destroy shown rows older than the oldest chat ChatServer still holds, keeping the
            // view in step with the server's trimmed list.
            while (m_listMessages.Count > 0 && m_listMessages[0].Counter < ChatServer.Instance.Chats[0].counter)
            {
                Destroy(m_listMessages[0].gameObject);
                m_listMessages.RemoveAt(0);
            }

            // Find the bottom edge of the last row in this window's space. If it already lies
            // below the bottom line marker, the list overflows, and the scroll position is left
            // where it is instead of being reset.
            if (m_listMessages.Count > 0)
            {
                ChatMessage node = m_listMessages[m_listMessages.Count - 1];
                Vector3 world = node.transform.TransformPoint(new Vector3(0, -node.CheckHeight, 0));
                if (transform.InverseTransformPoint(world).y < m_pobjBottonLine.transform.localPosition.y)
                {
                    bDeal = false;
                }
            }

            for (; i < ChatServer.Instance.Chats.Count; i++)
            {
                // The counter moves past every chat, filtered or not, so skipped chats are not
                // looked at again. "all" shows every channel.
                m_n32LastChatCounter = ChatServer.Instance.Chats[i].counter;
                if (m_strChannel != "all" && m_strChannel != ChatServer.Instance.Chats[i].channelName)
                {
                    continue;
                }
                CreateMessage(ChatServer.Instance.Chats[i]);
            }

            // Clearing the flag also stops the blink driven by ChatHintsAnimation.
            ChatServer.Instance.Dirty = false;

            if(bDeal)
            {
                // The panel reset is put off to the next tick through NextTick rather than done in
                // this frame.
                GameClient.Instance.NextTick(()=>
                    {
                        m_pobjPanel.ResetPosition();
                    });
            }
            m_pobjPanel.RestrictWithinBounds(true);
        }

        // Done every frame: the content sits at m_fInputHeight while the input is selected and at
        // 0 otherwise.
        Vector3 p = m_pobjContent.localPosition;

        if (m_pobjInput.selected)
        {
            p.y = m_fInputHeight;
        }
        else
        {
            p.y = 0f;
        }

        m_pobjContent.localPosition = p;

    }

    void ShutdownSelf()
    {
        Shutdown();
    }

    /// <summary>
    /// Static and does nothing when no window exists. The close collider is disabled so it cannot
    /// be clicked again during the 0.5 second slide-out. When the tween ends, the window is
    /// destroyed and the instance cleared; the static channel state is kept.
    /// </summary>
    static public void Shutdown()
    {
        if (!_instance)
        {
            return;
        }
        _instance.m_colClose.enabled = false;

        Vector3 p = new Vector3(-_instance.m_pobjBackground.transform.localScale.x, 0, 0);
        TweenPosition t = TweenPosition.Begin(_instance.m_objAnimRoot, 0.5f, p);
        t.method = UITweener.Method.EaseInOut;
        t.onFinished = delegate(UITweener ta)
        {
            Destroy(_instance.gameObject);
            _instance = null;
        };
    }

    /// <summary>
    /// Resets the static state, so the next Open falls back to "all" and no whisper target is
    /// remembered.
    /// </summary>
    static public void Clear()
    {
        m_strChannel = string.Empty;
        m_strWisperTargetUID = string.Empty;
        m_dictTempUserNames.Clear();
    }

    /// <summary>
    /// Choosing the current channel does nothing. Otherwise every shown tab is dimmed, the chosen
    /// one is highlighted and raised in depth, and the input colour is set for that channel.
    /// </summary>
    void OnSwitchChannel(string channelName)
    {
        if(m_strChannel == channelName)
        {
            return;
        }
        m_strChannel = channelName;

        var colorShadow = new Color(0.68235296f,0.7529412f,0.7921569f,1f);
        var colorLight = new Color(0.88235295f,0.9098039f,0.9254902f,1f);

        foreach (UISprite sprite in m_pobjButtons)
        {
            // Hidden tabs are left as they are.
            if(!sprite.gameObject.activeInHierarchy)
            {
                continue;
            }
            sprite.spriteName = "button_huodong2";
            sprite.transform.parent.GetComponentInChildren<UILabel>().color = colorShadow;
            sprite.depth = 1;
        }

        switch (m_strChannel)
        {
            case "all":
                m_pobjButtons[0].spriteName = "button_huodong1";
                m_pobjButtons[0].depth = 3;
                m_pobjButtons[0].transform.parent.GetComponentInChildren<UILabel>().color = colorLight;
                m_pobjInput.activeColor = m_colorCommon;
                break;
            case "world":
                m_pobjButtons[1].spriteName = "button_huodong1";
                m_pobjButtons[1].depth = 3;
                m_pobjButtons[1].transform.parent.GetComponentInChildren<UILabel>().color = colorLight;
                m_pobjInput.activeColor = m_colorCommon;
                break;
            case "legion":
                m_pobjButtons[2].spriteName = "button_huodong1";
                m_pobjButtons[2].depth = 3;
                m_pobjButtons[2].transform.parent.GetComponentInChildren<UILabel>().color = colorLight;
                m_pobjInput.activeColor = m_colorLegion;
                break;
            case "wisper":
                m_pobjButtons[3].spriteName = "button_huodong1";
                m_pobjButtons[3].depth = 3;
                m_pobjButtons[3].transform.parent.GetComponentInChildren<UILabel>().color = colorLight;
                m_pobjInput.activeColor = m_colorWisper;
                break;
            case "faction":
                m_pobjButtons[4].spriteName = "button_huodong1";
                m_pobjButtons[4].depth = 3;
                m_pobjButtons[4].transform.parent.GetComponentInChildren<UILabel>().color = colorLight;

                // The faction colour depends on which faction id applies: the cross-server one in
                // cross-server mode, the normal one otherwise. Id "1" picks colour 1; any other id
                // picks colour 2.
                var factionName = UserData.Instance.MyFaction;
                if(isCrossServerBattle)
                {
                    factionName = UserData.Instance.MyCrossServerFaction;
                }
                if(factionName == "1")
                {
                    m_pobjInput.activeColor = m_colorFaction_1;
                }
                else
                {
                    m_pobjInput.activeColor = m_colorFaction_2;
                }

                break;
            case "FactionAll":
                m_pobjButtons[5].spriteName = "button_huodong1";
                m_pobjButtons[5].depth = 3;
                m_pobjButtons[5].transform.parent.GetComponentInChildren<UILabel>().color = colorLight;

                factionName = UserData.Instance.MyFaction;
                if(isCrossServerBattle)
                {
                    factionName = UserData.Instance.MyCrossServerFaction;
                }

                if(factionName == "1")
                {
                    m_pobjInput.activeColor = m_colorFaction_1;
                }
                else
                {
                    m_pobjInput.activeColor = m_colorFaction_2;
                }

                break;
            case "coopParty":
                m_pobjButtons[6].spriteName = "button_huodong1";
                m_pobjButtons[6].depth = 3;
                m_pobjButtons[6].transform.parent.GetComponentInChildren<UILabel>().color = colorLight;
                // The coop party tab shares the legion colour.
                m_pobjInput.activeColor = m_colorLegion;
                break;
            default:
                break;
        }

        // Rows are dropped and the counter set to 0 so the next Update rebuilds the list from the
        // chats ChatServer still holds, filtered by the new channel.
        m_n32LastChatCounter = 0;
        foreach (ChatMessage node in m_listMessages)
        {
            Destroy(node.gameObject);
        }
        m_listMessages.Clear();

        m_pobjInput.text = string.Empty;
        m_pobjPrefix.color = m_pobjInput.activeColor;

        if (m_strChannel == "wisper" && !string.IsNullOrEmpty(m_strWisperTargetUID))
        {
            // Re-applies the whisper prefix for the saved target. The name is there because only
            // WisperToTarget sets a target and it caches the name first. Its own call to switch to
            // "wisper" returns early, since the channel is already set.
            WisperToTarget(m_strWisperTargetUID, m_dictTempUserNames[m_strWisperTargetUID]);
        }
        else
        {
            // Without a whisper target the prefix is cleared and set back to scale 1.
            m_pobjPrefix.text = string.Empty;
            m_pobjPrefix.transform.localScale = Vector3.one;
        }

    }


    void OnChannelAll()
    {
        OnSwitchChannel("all");
    }
    void OnChannelWorld()
    {
        OnSwitchChannel("world");
    }
    void OnChannelLegion()
    {
        OnSwitchChannel("legion");
    }
    void OnChannelWisper()
    {
        OnSwitchChannel("wisper");
    }
    void OnChannelFaction()
    {
        OnSwitchChannel("faction");

    }
    void OnChannelAllFaction()
    {
        OnSwitchChannel("FactionAll");
    }
    void OnChannelCoopParty()
    {
        OnSwitchChannel("coopParty");
    }

    /// <summary>
    /// The same slide-out as Shutdown, except the blacklist window is created before this one is
    /// destroyed. It acts through the static instance rather than this object.
    /// </summary>
    void OnClickscreenShield()
    {
        if (!_instance)
        {
            return;
        }
        _instance.m_colClose.enabled = false;

        Vector3 p = new Vector3(-_instance.m_pobjBackground.transform.localScale.x, 0, 0);
        TweenPosition t = TweenPosition.Begin(_instance.m_objAnimRoot, 0.5f, p);
        t.method = UITweener.Method.EaseInOut;
        t.onFinished = delegate(UITweener ta)
        {
            UISystem.Instance.CreateWindow("GUI/Society/black/BalckListInterface");
            Destroy(_instance.gameObject);
            _instance = null;
        };
    }

    void CreateMessage(ChatServer.Chat pobjChat)
    {
        // Rows are built in the load callback, so a row is placed and added to the list only when
        // its load finishes.
        ResourceSystem.LoadAsync("GUI/MainInterface/Message", delegate(Object prefab)
        {
            GameObject obj = Instantiate(prefab) as GameObject;
            obj.transform.parent = m_pobjGrid;
            obj.transform.localScale = Vector3.one;

            ChatMessage message = obj.GetComponent<ChatMessage>();
            // The row width is the background's x scale less 70; for example, a scale of 600 gives
            // 530.
            message.SetWidth((int)m_pobjBackground.transform.localScale.x - 70);
            message.Init(this, pobjChat);

            if (m_listMessages.Count == 0)
            {
                message.transform.localPosition = Vector3.zero;
            }
            else
            {
                ChatMessage node = m_listMessages[m_listMessages.Count - 1];
                // Each row goes 10 units below the last row in the list. For example, a last row
                // at y -120 with Height 40 puts the new row at y -170.
                message.transform.localPosition = node.transform.localPosition + new Vector3(0, -node.Height - 10, 0);
            }

            // The collider is added a tick later. It is widened to MaxWidth and made 10 taller,
            // with its centre at half the width so it spans from x 0; a MaxWidth of 530 gives
            // centre x 265.
            GameClient.Instance.NextTick(() =>
                {
                    NGUITools.AddWidgetCollider(obj);
                    var box = obj.GetComponent<Collider>() as BoxCollider;
                    box.size = new Vector3(message.MaxWidth, box.size.y + 10f, 1f);
                    box.center = new Vector3(box.size.x / 2f, box.center.y, 0f);

                });


            m_listMessages.Add(message);
        });
    }

    void OnSubmit()
    {
        if (string.IsNullOrEmpty(m_pobjInput.text))
        {
            return;
        }

        // Russian-language clients below level 15 get their input cleared and a notice shown
        // instead of sending.
        if (GameClient.Instance.m_strLanguage == "ru" && UserData.Instance.Info.Level < 15)
        {
            m_pobjInput.text = string.Empty;

            UISystem.Instance.CreateMessageBox("GUI/CommonWindows/Alpha_MsgBox", layer =>
                {
                    var alpha_layer = layer.GetComponent<Alpha_MsgBox>();
                    alpha_layer.Init("chat_level_5", "dialog_sclose");
                });

            return;
        }

        string text = m_pobjInput.text;
        m_pobjInput.text = string.Empty;

        text = LanguageSystem.Instance.Sensitive.Filter(text, true);

        // Angle brackets are escaped before ProcessLink so typed text cannot carry tags. Links
        // added afterwards keep their real tags.
        text = text.Replace("<", "&lt;");
        text = text.Replace(">", "&gt;");

        text = ProcessLink(text);

        // The "all" and "world" tabs both send to the world channel.
        if (m_strChannel == "all" || m_strChannel == "world")
        {
            ChatServer.Instance.SendToWorldChannel(text);
        }
        else if (m_strChannel == "legion")
        {
            ChatServer.Instance.SendToLegion(text);
        }
        else if (m_strChannel == "wisper")
        {
            // A whisper is sent only when a target is set. WisperToTarget then restores the prefix
            // for that target.
            if (!string.IsNullOrEmpty(m_strWisperTargetUID))
            {
                if(isCrossServerBattle)
                {
                    ChatServer.CrossServer.SendToTarget(m_strWisperTargetUID, text);
                }
                else
                {
                    ChatServer.Instance.SendToTarget(m_strWisperTargetUID, text);
                }
                WisperToTarget(m_strWisperTargetUID, m_dictTempUserNames[m_strWisperTargetUID]);
            }
        }
        else if (m_strChannel == "faction")
        {
            // In the faction channel the mode picks the sender; in any other mode nothing is sent.
            if(isFaction)
            {
                ChatServer.Instance.SendToFaction(UserData.Instance.MyFaction, text);
            }
            else if(isCrossServerBattle)
            {
                ChatServer.CrossServer.SendToFaction(UserData.Instance.MyCrossServerFaction, text);
            }
        }
        else if (m_strChannel == "FactionAll")
        {
            if(isFaction)
            {
                // The FactionAll text carries the sender's faction id after a '|'. For example,
                // "hi" from faction 2 is sent as "hi|2".
                var factionText = "|" + UserData.Instance.MyFaction;
                ChatServer.Instance.SendToAllFaction(text + factionText);
            }
            else if(isCrossServerBattle)
            {
                var factionText = "|" + UserData.Instance.MyCrossServerFaction;
                ChatServer.CrossServer.SendToAllFaction(text + factionText);
            }
        }
        else if (m_strChannel == "coopParty")
        {
            CoopMazeMessageParser.SpeakInRoom(text);
        }

    }

    /// <summary>
    /// Copies the text, turning each bracketed card or rune name into a link while keeping the
    /// brackets. For example, "[Fire]" for a known card becomes "[&lt;a
    /// href="event:card_ID"&gt;&lt;u&gt;Fire&lt;/u&gt;&lt;/a&gt;]". Unknown names, empty "[]" and
    /// text after an unmatched '[' are copied unchanged, and null or empty input comes back as it
    /// is.
    /// </summary>
    public static string ProcessLink(string text)
    {
        if (string.IsNullOrEmpty(text))
        {
            return text;
        }
        string rich = string.Empty;

        int idx1 = 0;
        while (idx1 < text.Length)
        {
            int idx = text.IndexOf('[', idx1);
            // Stop when no '[' is left or it is the last character; the unread rest is appended
            // after the loop.
            if (idx < 0 || (idx + 1) >= text.Length)
            {
                break;
            }

            int idx_end = text.IndexOf(']', idx + 1);
            if (idx_end < 0)
            {
                break;
            }

            rich += text.Substring(idx1, idx - idx1 + 1);
            idx1 = idx_end + 1;

            int io = idx;
            // If more '[' come before the ']', the text up to the last one is copied and only the
            // innermost name is tested. For example, in "a [b [Fire] c" only "Fire" is looked up,
            // and " c" is appended after the loop.
            while (io >= 0 && io < idx_end)
            {
                if (io > idx)
                {
                    rich += text.Substring(idx + 1, io - idx);
                    idx = io;
                }
                io = text.IndexOf('[', idx + 1);
            }

            string tmp = text.Substring(idx + 1, idx_end - idx - 1);
            if (string.IsNullOrEmpty(tmp))
            {
                rich += text.Substring(idx + 1, idx_end - idx);
                continue;
            }

            var cardData = CardDataBase.Instance.GetCardForName(tmp);
            if (cardData != null)
            {
                rich += "<a href=\"event:card_" + cardData.CardId + "\"><u>" + tmp + "</u></a>]";
                continue;
            }

            var runeData = RuneDataBase.Instance.GetRuneForName(tmp);
            if (runeData != null)
            {
                rich += "<a href=\"event:rune_" + runeData.RuneId + "\"><u>" + tmp + "</u></a>]";
                continue;
            }

            rich += text.Substring(idx + 1, idx_end - idx);
        }

        if (idx1 < text.Length)
        {
            rich += text.Substring(idx1, text.Length - idx1);
        }

        return rich;
    }

    public void WisperToTarget(string uid, string name)
    {
        // The first name cached for a uid is kept. Later names for the same uid are ignored.
        if (!m_dictTempUserNames.ContainsKey(uid))
        {
            m_dictTempUserNames[uid] = name;
        }
        m_strWisperTargetUID = uid;
        m_pobjInput.text = string.Empty;

        string tag = LanguageSystem.Instance.IDTable.GetUIString("Chat_pri_input");
        tag = Common.FillString(tag, name);
        m_pobjPrefix.text = tag;
        // The prefix is shown at scale 25 only while whispering; it is reset to 1 otherwise.
        m_pobjPrefix.transform.localScale = new Vector3(25f, 25f, 1f);
        m_pobjInput.label.color = m_colorWisper;
        // When coming from another channel, this clears the list, and its re-entry into
        // WisperToTarget finds the channel already "wisper".
        OnSwitchChannel("wisper");
    }

    public void OnWisperToFriend(string uid)
    {
        var friend = UserData.Instance.Friends.GetFriend(uid);
        WisperToTarget(uid, friend.Name);
    }
}
