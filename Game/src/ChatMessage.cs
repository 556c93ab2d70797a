/*
 * Builds one chat line as HTML rich text, renders it through the NGUIHTML component on the same
 * GameObject, and reacts when the player clicks a link inside that text. Init reads a Chat record,
 * picks a channel label and font colour from the parent ChatUI, builds a sender prefix with
 * clickable user links, substitutes templates for special message types, normalises line breaks
 * and then processes the HTML. onLinkClicked decodes the "event:" links written by Init or carried
 * in the content and opens card, rune or player details, or joins a co-op maze room. The NGUIHTML
 * reference is fetched lazily by every member that needs it. The chat record and parent are stored
 * only by Init, so the user_, coopMaze_ and teammaze_ link branches rely on Init having run first.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;

using HTMLEngine;
using static ChatServer;
using LitJson;

public class ChatMessage : MonoBehaviour
{
    static int UnderLineOffset = 4;

    /// <summary>
    /// Copy of the chat record's counter, captured in Init and exposed read-only through Counter.
    /// </summary>
    private int m_n32Counter;

    public float Height
    {
        get
        {
            // Fetched lazily so Height can be read even before Init has run.
            if (m_pobjHtml == null) m_pobjHtml = GetComponent<NGUIHTML>();

            return m_pobjHtml.Height;
        }
    }

    public float MaxWidth
    {
        get
        {
            if (m_pobjHtml == null) m_pobjHtml = GetComponent<NGUIHTML>();

            return m_pobjHtml.maxLineWidth;
        }
    }


    /// <summary>
    /// Rendered height minus one default line of text; for example a Height of 72 with the font
    /// size of 24 that Init sets gives 48.
    /// </summary>
    public float CheckHeight
    {
        get
        {
            return Height - HtEngine.DefaultFontSize;
        }
    }


    public int Counter { get { return m_n32Counter; } }


    protected Chat m_pobjChat;
    protected ChatUI m_pobjParent;

    protected NGUIHTML m_pobjHtml;
    
    /// <summary>
    /// Takes the owning ChatUI for colours, names and flags, and the chat record to render; the
    /// label, colour and HTML are fully rebuilt on each call.
    /// </summary>
    public void Init(ChatUI parent, Chat pobjChat)
    {
        m_pobjParent = parent;
        m_pobjChat = pobjChat;
        m_n32Counter = m_pobjChat.counter;
        
        if (m_pobjHtml == null) m_pobjHtml = GetComponent<NGUIHTML>();

        string channelNameText = string.Empty;
        string moreAboutThisChannelsMessage = string.Empty;
        // Defaults to "1" and is overwritten only in the faction and FactionAll cases.
        string faction = "1";
        string allLanguageEnd = string.Empty;

        // A channel name not listed here leaves the label empty and the font colour unchanged.
        switch (m_pobjChat.channelName)
        {
            case "sys": 
                channelNameText = LanguageSystem.Instance.IDTable.GetUIString("Chat_sys");
                m_pobjHtml.m_FontColor = m_pobjParent.m_colorSystem;
                break;
            case "world":
                channelNameText = LanguageSystem.Instance.IDTable.GetUIString("Chat_world");
                m_pobjHtml.m_FontColor = m_pobjParent.m_colorCommon;	 
                break;
            case "legion":
                channelNameText = LanguageSystem.Instance.IDTable.GetUIString("Chat_gonghui");
                m_pobjHtml.m_FontColor = m_pobjParent.m_colorLegion;
                break;
            case "wisper":
                channelNameText = LanguageSystem.Instance.IDTable.GetUIString("Chat_pri");
                m_pobjHtml.m_FontColor = m_pobjParent.m_colorWisper;
                break;
            case "faction":
                faction = UserData.Instance.MyFaction;
                // During a cross-server battle the player's cross-server faction replaces the
                // normal one.
                if(ChatUI.Instance.isCrossServerBattle)
                {
                    faction = UserData.Instance.MyCrossServerFaction;
                }
                // Any value other than "1" is shown with the second faction's label and colour.
                if (faction == "1")
                {
                    channelNameText = LanguageSystem.Instance.IDTable.GetUIString("Chat_faction_1");
                    m_pobjHtml.m_FontColor = m_pobjParent.m_colorFaction_1;
                }
                else
                {
                    channelNameText = LanguageSystem.Instance.IDTable.GetUIString("Chat_faction_2");
                    m_pobjHtml.m_FontColor = m_pobjParent.m_colorFaction_2;
                }
                break;
            case "FactionAll":
                // FactionAll content carries its faction as the last character, and its last two
                // characters are later cut from the displayed text; content "hello_1" gives
                // faction "1" and allLanguageEnd "_1", so "hello" is shown.
                faction = m_pobjChat.content.Substring(m_pobjChat.content.Length - 1);				
				allLanguageEnd = m_pobjChat.content.Substring(m_pobjChat.content.Length - 2);
                if (faction == "1")
                {
                    channelNameText = LanguageSystem.Instance.IDTable.GetUIString("Chat_faction_1");
                    m_pobjHtml.m_FontColor = m_pobjParent.m_colorFaction_1;							 	
                }
                else
                {
                    channelNameText = LanguageSystem.Instance.IDTable.GetUIString("Chat_faction_2");
                    m_pobjHtml.m_FontColor = m_pobjParent.m_colorFaction_2;
                }
                break;
            case "coopParty":
                channelNameText = LanguageSystem.Instance.IDTable.GetUIString("ui_coopmaze_party");
                m_pobjHtml.m_FontColor = m_pobjParent.m_colorLegion;
                break;
        }

        // A system flag overrides whatever label and colour the channel switch chose.
        if (m_pobjChat.bIsSystem == true)
        {
            channelNameText = LanguageSystem.Instance.IDTable.GetUIString("Chat_sys");
            m_pobjHtml.m_FontColor = m_pobjParent.m_colorSystem;
        }

        if (m_pobjChat.bNeedChannelName == true)
        {
            // Russian uses ASCII square brackets around the channel label; every other language
            // uses the full-width brackets.
            if (GameClient.Instance.m_strLanguage == "ru")
            {
                moreAboutThisChannelsMessage = "[" + channelNameText + "]";
            }
            else
            {
                moreAboutThisChannelsMessage = "【" + channelNameText + "】";
            }
        }
        else moreAboutThisChannelsMessage = string.Empty;
             

        if (m_pobjChat.channelName == "wisper")
        {
            // For the player's own whisper, the Chat_pri_tip template is appended and its
            // placeholder is filled with a link to the receiver, whose display name comes from the
            // parent's GetUserName.
            if (m_pobjChat.bIsMe == true)
            {
                moreAboutThisChannelsMessage += LanguageSystem.Instance.IDTable.GetUIString("Chat_pri_tip");

                string receiver = m_pobjParent.GetUserName(m_pobjChat.dstName);
                var fillingValue = new string[1];
                // Links take the form event:user_<id>##<name>; onLinkClicked splits on "##" and
                // uses only the id.
                fillingValue[0] = "<a href=\"event:user_" + m_pobjChat.dstName + "##" + receiver + "\"><u>" + receiver + "</u></a>";
                moreAboutThisChannelsMessage = Common.FillString(moreAboutThisChannelsMessage, fillingValue);
            }
            else
            {
                // An incoming whisper with no sender id drops the channel label too, leaving only
                // the content.
                if(string.IsNullOrEmpty(m_pobjChat.srcUID))
                {
                    moreAboutThisChannelsMessage = string.Empty;
                }
                else
                {
                    moreAboutThisChannelsMessage += "<a href=\"event:user_" + m_pobjChat.srcUID + "##" + m_pobjChat.srcName + "\"><u>";
                    if (!string.IsNullOrEmpty(pobjChat.title)) moreAboutThisChannelsMessage += pobjChat.title;
                    moreAboutThisChannelsMessage += m_pobjChat.srcName + "</u></a>";

                    moreAboutThisChannelsMessage += LanguageSystem.Instance.IDTable.GetUIString("Chat_pri_tip2");
                }
            }

        }
        else if(m_pobjChat.bIsSystem == false)
        {
            // Outside whispers and system messages, the player's own name is plain text while
            // other senders become clickable user links, with any title placed before the name.
            if (m_pobjChat.bIsMe == true)
            {
                if (!string.IsNullOrEmpty(pobjChat.title)) moreAboutThisChannelsMessage += pobjChat.title;
                moreAboutThisChannelsMessage += m_pobjChat.srcName;
            }
            else
            {
                moreAboutThisChannelsMessage += "<a href=\"event:user_" + m_pobjChat.srcUID + "##" + m_pobjChat.srcName + "\"><u>";
                if (!string.IsNullOrEmpty(pobjChat.title)) moreAboutThisChannelsMessage += pobjChat.title;
                moreAboutThisChannelsMessage += m_pobjChat.srcName + "</u></a>";
            }
        }


        // A broadcast boss notice replaces the whole prefix with the "bossComing" template, so the
        // channel label and sender are dropped. The content is split on '_', element 0 is kept as
        // is, and each later element that is a known card id becomes a card link; unknown ids stay
        // as raw text. For example, "x_101_202" fills the template with "x" followed by links for
        // cards 101 and 202.
        if (m_pobjChat.type == Common.ChatMessageType.ChatMessageType_BossComingNotice && m_pobjChat.bBroadCast)
        {
            string[] messageList = m_pobjChat.content.Split('_');

            for (int n = 1; n < messageList.Length; n++)
            {
                CardData cardData = Singleton<CardDataBase>.Instance.GetCardForID(messageList[n]);

                if (cardData == null)
                {
                    continue;
                }

                messageList[n] = "<a href=\"event:card_" + cardData.CardId + "\"><u>" + cardData.CardName + "</u></a>";
            }

            moreAboutThisChannelsMessage = LanguageSystem.Instance.IDTable.GetUIString("bossComing");
            moreAboutThisChannelsMessage = Common.FillString(moreAboutThisChannelsMessage, messageList);
        }
        else if (m_pobjChat.type == Common.ChatMessageType.ChatMessageType_CheckInLegionBattleEnding)
        {
            // Content is JSON with AtkName, DefName, Id and Date. Id is turned into a map name,
            // and the filled announcement is appended after the prefix rather than replacing it.
            JsonData obj = JsonMapper.ToObject(m_pobjChat.content);
            string announce = LanguageSystem.Instance.IDTable.GetUIString("legionFightBMResult");
            string[] messageList = new string[4];
            messageList[0] = obj["AtkName"].ToString();
            messageList[1] = obj["DefName"].ToString();
            messageList[2] = Singleton<MapDataBase>.Instance.GetMapData(obj["Id"].ToString()).Name;
            messageList[3] = obj["Date"].ToString();

            announce = Common.FillString(announce, messageList);

            moreAboutThisChannelsMessage += announce;
        }
        else if (m_pobjChat.type == Common.ChatMessageType.ChatMessageType_LegionBattleEnd)
        {
            // Same JSON pattern with WinLegionName, LoseLegionName and Id; three values fill the
            // legionFightResult template.
            JsonData obj = JsonMapper.ToObject(m_pobjChat.content);
            string announce = LanguageSystem.Instance.IDTable.GetUIString("legionFightResult");
            string[] messageList = new string[3];
            messageList[0] = obj["WinLegionName"].ToString();
            messageList[1] = obj["LoseLegionName"].ToString();
            messageList[2] = Singleton<MapDataBase>.Instance.GetMapData(obj["Id"].ToString()).Name;

            announce = Common.FillString(announce, messageList);

            moreAboutThisChannelsMessage += announce;
        }
        else
        {
            // The full-width colon separator is added only after a non-empty sender prefix on
            // ordinary channels; whispers already end with their own tip text.
            if (!m_pobjChat.bIsSystem && m_pobjChat.channelName != "wisper" && !string.IsNullOrEmpty(moreAboutThisChannelsMessage))
            {
                //【世界】<a href = "user_userId"><u>玩家1</u> </a>:内容

                moreAboutThisChannelsMessage += "：";
            }

            // A non-empty allLanguageEnd only happens for FactionAll, whose two-character faction
            // suffix is cut off here.
            if (string.IsNullOrEmpty(allLanguageEnd))
            {
                moreAboutThisChannelsMessage += m_pobjChat.content;
            }
            else
            {
                moreAboutThisChannelsMessage += m_pobjChat.content.Substring(0, m_pobjChat.content.Length - allLanguageEnd.Length);
            }
        }

        // Existing <br> tags are removed before newlines are converted, so only real newline
        // characters in the text produce line breaks.
        moreAboutThisChannelsMessage = moreAboutThisChannelsMessage.Replace("<br>", string.Empty);
        moreAboutThisChannelsMessage = moreAboutThisChannelsMessage.Replace("<br/>",string.Empty);
        moreAboutThisChannelsMessage = moreAboutThisChannelsMessage.Replace("\n","<br>");


        // These HtEngine settings are static and shared by every HTML renderer; setting them here
        // before Process means this line uses them, and CheckHeight then subtracts 24.
        HTMLEngine.HtEngine.DefaultFontFace = "Font_common";
        HTMLEngine.HtEngine.DefaultFontSize = 24;
        HTMLEngine.HtEngine.LinkHoverColor = HTMLEngine.HtEngine.DefaultLinkColor;

        m_pobjHtml.html = moreAboutThisChannelsMessage;
        m_pobjHtml.Process();
    }

    /// <summary>
    /// Only stores the line width on the HTML component, fetching the component lazily if Init has
    /// not run yet.
    /// </summary>
    public void SetWidth(int width)
    {
        if (m_pobjHtml == null)
        {
            m_pobjHtml = GetComponent<NGUIHTML>();
        }

        m_pobjHtml.maxLineWidth = width;
    }

    /// <summary>
    /// Does nothing unless the clicked object has both an NGUILinkText and a UILabel, and the link
    /// starts with "event:".
    /// </summary>
    internal void onLinkClicked(GameObject senderGo)
    {
        var link = senderGo.GetComponent<NGUILinkText>();
        var uiText = senderGo.GetComponent<UILabel>();

        if (link != null && uiText != null)
        {
            Debug.Log("OnClick link text " + uiText.text + " " + link.linkText);

            string param = link.linkText;
            if (!param.StartsWith("event:"))
            {
                return;
            }

            param = param.Replace("event:", string.Empty);
            if (param.StartsWith("card_"))
            {
                // Card links have the form card_<id>[_level[_cond[_evolved[_evolutionLevel]]]].
                // One part shows the base card. Two parts build a user card with that level, no
                // evolution and a null cond. More parts fill every field: "card_123_5_0_1_2" gives
                // id 123, level 5, cond "0", evolved true and evolution level 2.
                string[] strs = param.Replace("card_", string.Empty).Split('_');
                if(strs.Length==1)
                    TiptopCardRuneDetails.ShowBaseCard(strs[0]);
                else if(strs.Length == 2)
                {
                    int lv = 0;
                    // An empty level part, as in "card_123_", leaves the level at 0.
                    if(!String.IsNullOrEmpty(strs[1]))
                        lv = int.Parse(strs[1]);
                    UserCardInfo cardData = new UserCardInfo("0", strs[0], lv, false, null, 0);
                    TiptopCardRuneDetails.ShowUserCard(cardData, TiptopCardRuneDetails.ButtonType.None, TiptopCardRuneDetails.ButtonType.None);

                }
                else
                {
                    int lv = 0;
                    if (!String.IsNullOrEmpty(strs[1]))
                        lv = int.Parse(strs[1]);
                    string cond = "0";
                    if (strs.Length >= 3)
                        cond = strs[2];
                    bool isEvolution = false;
                    if (strs.Length >= 4)
                    {
                        if (String.IsNullOrEmpty(strs[3]))
                            isEvolution = false;
                        else
                            isEvolution = strs[3] == "1";
                    }
                    int evolutionLevel = 0;
                    if (strs.Length >= 5)
                    {
                        if (String.IsNullOrEmpty(strs[4]))
                            evolutionLevel = 0;
                        else
                            evolutionLevel = int.Parse(strs[4]);
                    }
                    UserCardInfo cardData = new UserCardInfo("0", strs[0], lv, isEvolution, cond, evolutionLevel);
                    TiptopCardRuneDetails.ShowUserCard(cardData, TiptopCardRuneDetails.ButtonType.None, TiptopCardRuneDetails.ButtonType.None);
                }
            }
            else if (param.StartsWith("rune_"))
            {
                // Rune links are rune_<id> for the base rune or rune_<id>_<level>; any parts after
                // the level are ignored.
                string[] strs = param.Replace("rune_", string.Empty).Split('_');
                if(strs.Length==1)
                    TiptopCardRuneDetails.ShowBaseRune(strs[0]);
                else
                {
                    UserRuneInfo runeData = new UserRuneInfo("0", strs[0], int.Parse(strs[1]));
                    TiptopCardRuneDetails.ShowUserRune(runeData, TiptopCardRuneDetails.ButtonType.None, TiptopCardRuneDetails.ButtonType.None);
                }

            }else if(param.StartsWith("user_"))
            {
                string[] strs = new string[1];
                strs[0] = "##";
                // Splitting on "##" with empty entries removed leaves the id first; "user_42##Bob"
                // yields "42", and the name part is not used.
                string[] tmpStrs = param.Replace("user_",string.Empty).Split(strs, StringSplitOptions.RemoveEmptyEntries);
                string userID = tmpStrs[0];

                // The second argument is the negation of the parent's isCoopMaze flag.
                PlayerInfo.ShowOther(userID, !m_pobjParent.isCoopMaze);
            }
            else if (param.StartsWith("coopMaze_"))
            {
                // Clicking a maze invite in the player's own message is ignored; srcUID comes from
                // the record passed to Init.
                if (m_pobjChat.srcUID == UserData.Instance.Info.UID)
                {
                    return;
                }

                string _params = param.Replace("coopMaze_", string.Empty);
                string[] split = _params.Split('_');
                // The payload must be exactly hallId_roomId; any other part count is ignored.
                if (split.Length != 2)
                {
                    return;
                }

                int hallId = int.Parse(split[0]);
                int roomId = int.Parse(split[1]);

                // Reuses an open maze hall window, or else creates one and joins from the creation
                // callback once the layer exists.
                CoopMazeHall chatUI = UISystem.Instance.FindWindow<CoopMazeHall>();
                if (chatUI != null)
                {
                    chatUI.Join(hallId, roomId, m_pobjChat.srcUID);
                }
                else
                {
                    UISystem.Instance.CreateWindow("GUI/CoopMaze/CoopMazeHall", delegate(UILayer layer)
                    {
                        CoopMazeHall coopMazeHall = (layer as CoopMazeHall);
                        coopMazeHall.Join(hallId, roomId, m_pobjChat.srcUID);
                    });
                }
            }
            else if(param.StartsWith("teammaze_"))
            {
                if (m_pobjChat.srcUID == UserData.Instance.Info.UID)
                {
                    return;
                }
                // The teammaze payload is JSON with '@' written in place of double quotes,
                // restored before parsing. The hall comes from tower.id and the room from team.Id,
                // so "teammaze_{@tower@:{@id@:3},@team@:{@Id@:7}}" joins hall 3, room 7.
                string _params = param.Replace("teammaze_", string.Empty).Replace("@", "\"");
                JsonData _teamInfo = JsonMapper.ToObject(_params);
                int hallId = int.Parse(_teamInfo["tower"]["id"].ToString());
                int roomId = int.Parse(_teamInfo["team"]["Id"].ToString());

                CoopMazeHall chatUI = UISystem.Instance.FindWindow<CoopMazeHall>();
                if (chatUI != null)
                {
                    chatUI.Join(hallId, roomId, m_pobjChat.srcUID);
                }
                else
                {
                    UISystem.Instance.CreateWindow("GUI/CoopMaze/CoopMazeHall", delegate(UILayer layer)
                    {
                        CoopMazeHall coopMazeHall = (layer as CoopMazeHall);
                        coopMazeHall.Join(hallId, roomId, m_pobjChat.srcUID);
                    });
                }
            }
        }
    }

    private static Dictionary<string, int> arh;
}
