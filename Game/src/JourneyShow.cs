/*
 * Screen for one journey boss: it loads the boss's info by id, or takes it ready-made, and renders
 * name, level, flee state, HP bar, avatar, cooldown and a pageable ranking of players. Both Init
 * paths funnel into SetContent, and RefreshJourneyInfo reloads through the same OnAckGetInfo path
 * after a lost fight. OnFight opens the battle window with OnBattleResult as callback, which
 * credits rewards to UserData, queues them in BonusShow and then calls Result. The avatar is
 * downloaded asynchronously and cached in UserData by file name, and m_bClose keeps a late
 * download from touching the screen after it was left.
 */
using System;
using UnityEngine;

using LitJson;

public class JourneyShow : UILayer
{
	public enum ThieveType
	{
		eMysticThief = 0,
		eEliteThief = 1
	}
	public  UILabel m_labelBossName;
    public  StringIDLabel m_strIDThieveType;
    public StringIDLabel m_strIDRunaway_1;
    public StringIDLabel m_strIDRunaway_2;
    public StringIDLabel m_strIDRunaway_3;
    public  UILabel m_labelLevel;
    public  UILabel m_labelAttack;	
	public  TimeCountdown m_labelRunawayTime;
	public  TimeCountdown m_labelCDTime;
    public  Transform m_haemalTrans;
    public  UITexture m_objUITexture;

    public StringIDLabel   m_strlabelPlayerPos;
    public UILabel         m_labelPlayerName;
    public UILabel         m_labelAtk;
    public UILabel         m_labelATKCount;
    public GameObject      m_objPlayerInfo;

    public GameObject m_objLeft;
    public GameObject m_objRight;

    /// <summary>
    /// HpRankList entries (NickName, HP, Round) paged by SetPlayer; m_n32CurPlayer is the shown
    /// index, -1 when none.
    /// </summary>
    private JsonData m_JsPlayers;
    private int      m_n32CurPlayer = -1;


    private int     m_n32MaxCDT;
    /// <summary>
    /// Holds the "time" and "cash" values OnBuyTime uses to price clearing the cooldown.
    /// </summary>
    private JsonData m_JsClearCDT;
    private bool    m_bBattle;
    /// <summary>
    /// Journey id string sent with info requests and to the battle.
    /// </summary>
    private string  m_n32ID;
    /// <summary>
    /// Full HP bar width, taken from the bar's scale in OnLoad; setHp scales against it, so OnLoad
    /// must run before any HP is drawn.
    /// </summary>
    private float   m_fHaemalLength;
    /// <summary>
    /// Kept so UpdateThief can redraw the bar at zero without new data.
    /// </summary>
    private int m_n32HPMax;
    /// <summary>
    /// Set when the screen is left; OnAckGetPic checks it before applying a downloaded avatar.
    /// </summary>
    private bool m_bClose;

    protected override void OnLoad(UISystem.Navigation op)
    {
        m_fHaemalLength    = m_haemalTrans.localScale.x;
        // Both Init overloads end with UISystem.OnLoadOK on this object, directly or through
        // OnAckGetInfo.
        op.startLoading = true;
    }

    /// <summary>
    /// Init
    /// </summary>
    public void Init(string id)
    {
        m_bClose = false;
        m_n32ID = id;
        WWWForm form = new WWWForm();
        form.AddField("userJourneyId", id);
        GameServer.Instance.Request("Journey.php?do=GetUserJourneyInfo", form, OnAckGetInfo);
    }

    /// <summary>
    /// Expects the same shape as the userJourneyInfo object from GetUserJourneyInfo, plus a
    /// UserJourneyId key that later refreshes reuse.
    /// </summary>
    public void Init(JsonData data)
    {
        m_n32ID = data["UserJourneyId"].ToString();
        SetContent(data);
        UISystem.Instance.OnLoadOK(gameObject);
    }

    /// <summary>
    /// Ack Get Slive Info
    /// </summary>
    private void OnAckGetInfo(GameServer.Response res)
    {
        UISystem.Instance.OnLoadOK(gameObject);
        if (res.NetError || !res.Success)
        {
            // Marking closed before going back keeps a pending avatar download from writing to
            // this screen.
            m_bClose = true;
            UISystem.Instance.Backward(gameObject);
            return; 
        }
        SetContent(res.Data["userJourneyInfo"]);
    }


    private void SetContent(JsonData data)
    {
        if (data["JourneyName"].ToString() == null)
        {
            m_labelBossName.text = string.Empty;
            m_strIDThieveType.text = string.Empty;
        }
        else
        {
            // Grade 1 to 5 picks an NGUI colour tag for the name; other grades keep the previous
            // text, which is then copied to the boss name label as well.
            switch (int.Parse(data["Grade"].ToString()))
            {
                case 1:
                    m_strIDThieveType.text = "[ffffd0]" + data["JourneyName"].ToString();
                    break;
                case 2:
                    m_strIDThieveType.text = "[00ff00]" + data["JourneyName"].ToString();
                    break;
                case 3:
                    m_strIDThieveType.text = "[0000ff]" + data["JourneyName"].ToString();
                    break;
                case 4:
                    m_strIDThieveType.text = "[ff00ff]" + data["JourneyName"].ToString();
                    break;
                case 5:
                    m_strIDThieveType.text = "[fff000]" + data["JourneyName"].ToString();
                    break;
            }
            m_labelBossName.text = m_strIDThieveType.text;
        }

        m_labelLevel.text = data["Level"].ToString();
        // Flee state has three outcomes: Status "2" shows only the second message, a FleeTime of
        // zero or less shows only the third, and otherwise the countdown starts from FleeTime
        // alongside the first message.
        if (data["Status"].ToString() == "2")
        {
            m_labelRunawayTime.gameObject.SetActive(false);
            m_strIDRunaway_1.gameObject.SetActive(false);
            m_strIDRunaway_2.gameObject.SetActive(true);
            m_strIDRunaway_3.gameObject.SetActive(false);
        }
        else if (int.Parse(data["FleeTime"].ToString()) <= 0)
        {
            m_labelRunawayTime.gameObject.SetActive(false);
            m_strIDRunaway_1.gameObject.SetActive(false);
            m_strIDRunaway_2.gameObject.SetActive(false);
            m_strIDRunaway_3.gameObject.SetActive(true);
        }
        else
        {
            m_labelRunawayTime.gameObject.SetActive(true);
            m_strIDRunaway_1.gameObject.SetActive(true);
            m_labelRunawayTime.setTime(int.Parse(data["FleeTime"].ToString()));
            m_strIDRunaway_2.gameObject.SetActive(false);
            m_strIDRunaway_3.gameObject.SetActive(false);
        }
        m_labelAttack.text = data["HPCurrent"].ToString() + "/" + data["HPCount"].ToString();
        // setHp rewrites the HP label with ratio colouring and resizes the bar.
        m_n32HPMax = int.Parse(data["HPCount"].ToString());
        setHp(int.Parse(data["HPCurrent"].ToString()), m_n32HPMax);
        // The cache key is the last segment after '/' or '\', e.g. "img/boss/b1.png" gives
        // "b1.png"; OnAckGetPic derives its key from the download URL the same way.
        string[] sprite = data["JourneyBigAvatar"].ToString().Split(new char[] { '/', '\\' });
        string strFileName = sprite[sprite.Length - 1];
        if (UserData.Instance.m_objTextureData.ContainsKey(strFileName))
        {
            m_objUITexture.mainTexture = UserData.Instance.m_objTextureData[strFileName];
            m_objUITexture.MakePixelPerfect();
            m_objUITexture.gameObject.transform.localPosition = new Vector3(0, 0, -1);
            m_objUITexture.gameObject.SetActive(true);
        }
        else
        {
            // On a cache miss the texture is requested and shown later by OnAckGetPic.
            WebRequest.GetUrl(data["JourneyBigAvatar"].ToString(), OnAckGetPic);
        }

        m_bBattle = data["CDTimeStatus"].ToString() == "1" ? true : false;
        m_JsClearCDT = data["clear_cd_time"];
        m_n32MaxCDT = int.Parse(data["max_cd_time"].ToString());
        m_labelCDTime.setTime(int.Parse(data["CDTime"].ToString()));

        // Without a non-empty HpRankList the player panel and both arrows stay hidden.
        if (data.Contains("HpRankList") && data["HpRankList"].Count != 0)
        {
            m_objPlayerInfo.SetActive(true);
            m_JsPlayers = data["HpRankList"];
            SetPlayer(0);
        }
        else
        {
            m_objPlayerInfo.SetActive(false);
            m_objLeft.SetActive(false);
            m_objRight.SetActive(false);
        }
    }

    /// <summary>
    /// Shows rank entry pos and sets arrow visibility; an out-of-range pos returns with nothing
    /// changed, which keeps paging from going past either end. With 3 entries, pos 0 hides left,
    /// pos 1 shows both, pos 2 hides right; a single entry hides both.
    /// </summary>
    private void SetPlayer(int pos)
    {

        if (m_JsPlayers.Count == 0)
        {
            m_n32CurPlayer = -1;
            return;
        }

        if (pos < 0 )
        {
            return;
        }

        if (pos >= m_JsPlayers.Count)
        {
            return;
        }
        
        m_objLeft.SetActive(true);
        m_objRight.SetActive(true);

        if (pos == 0)
        {
            m_objLeft.SetActive(false);
            m_objRight.SetActive(true);
        }

        if ( pos == m_JsPlayers.Count - 1 )
        {
            m_objLeft.SetActive(true);
            m_objRight.SetActive(false);
        }

        if (m_JsPlayers.Count == 1)
        {
            m_objLeft.SetActive(false);
            m_objRight.SetActive(false);
        }

        m_n32CurPlayer    = pos;
        m_labelPlayerName.text  = m_JsPlayers[m_n32CurPlayer]["NickName"].ToString();
        m_labelAtk.text         = m_JsPlayers[m_n32CurPlayer]["HP"].ToString();
        m_labelATKCount.text    = m_JsPlayers[m_n32CurPlayer]["Round"].ToString();
        // The first entry is labelled as the current MVP, others by rank pos + 1, e.g. pos 2 shows
        // the rank text followed by "3: ".
        if ( pos == 0 || m_JsPlayers.Count == 1 )
        {
            m_strlabelPlayerPos.text = LanguageSystem.Instance.IDTable.GetUIString("firewar_curmvp");
        }
        else
        {
            m_strlabelPlayerPos.text = LanguageSystem.Instance.IDTable.GetUIString("firewar_currank") + (pos + 1).ToString() + ": ";
        }
    }

    /// <summary>
    /// Ack Get Pic
    /// </summary>
    private void OnAckGetPic(WWW www)
    {
        // A failed download is only logged and the avatar is left as it was.
        if (!string.IsNullOrEmpty(www.error))
        {
            DebugLog.Log(www.error);

            return;
        }

        if (www.texture != null)
        {
            string[] sprite = www.url.Split(new char[] { '/', '\\' });
            string strFileName = sprite[sprite.Length - 1];

            // Cached even after the screen has closed, so the next SetContent finds it without
            // downloading.
            UserData.Instance.AddTexture(strFileName, www.texture);

            if (!m_bClose)
            {
                m_objUITexture.mainTexture = www.texture;
                m_objUITexture.MakePixelPerfect();
                m_objUITexture.gameObject.transform.localPosition = new Vector3(0, 0, -1);
                m_objUITexture.gameObject.SetActive(true);
            }
        }
    }

    // Update Thief
    public void UpdateThief()
    {
        // Puts the screen in the caught state locally: empty HP bar, flee countdown stopped and
        // hidden, and only the second message shown with its string id switched to "catched".
        setHp(0, m_n32HPMax);
        m_labelRunawayTime.setTime(0);
        m_labelRunawayTime.gameObject.SetActive(false);
        m_strIDRunaway_1.gameObject.SetActive(false);
        m_strIDRunaway_2.gameObject.SetActive(true);
        m_strIDRunaway_3.gameObject.SetActive(false);
        m_strIDRunaway_2.stringID = "catched";
    }

    /// <summary>
    /// Colours the current HP by its ratio to maxHp: above 0.2 and below 0.5 gets the [ffff00] tag,
    /// 0.2 or less the [ff0000] tag, anything else plain text; the maxHp &gt; 0 checks keep the
    /// ratio from dividing by zero. E.g. 30/100 gives 0.3 and "[ffff00]30[-]/100".
    /// </summary>
    private void setHp(int curHp, int maxHp)
    {
        if (maxHp > 0 && ((float)curHp / (float)maxHp) < 0.5f && ((float)curHp / (float)maxHp) > 0.2f)
        {
            m_labelAttack.text = "[ffff00]" + curHp + "[-]/" + maxHp;            
        }
        else if (maxHp > 0 && ((float)curHp / (float)maxHp) <= 0.2f)
        {
            m_labelAttack.text = "[ff0000]" + curHp + "[-]/" + maxHp; 
        }
        else
        {
            m_labelAttack.text = curHp + "/" + maxHp;
        }

        Vector3 scale = m_haemalTrans.localScale;
        // Bar width is proportional to HP: with a full width of 200 and 30/100 HP it becomes 60;
        // values above full width are clamped.
        scale.x = m_fHaemalLength * curHp / maxHp; 
        if (scale.x > m_fHaemalLength)
        {
            scale.x = m_fHaemalLength;
        }

        // At zero or below the bar is hidden and its scale left untouched.
        if (scale.x <= 0.0f)
        {
            m_haemalTrans.gameObject.SetActive(false);
        }
        else
        {
            m_haemalTrans.localScale = scale;
            m_haemalTrans.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Applies battle rewards and queues them for BonusShow: Coins are added without a display
    /// entry, while Cash and Ticket are added and shown only when present, non-empty and non-zero.
    /// A null result returns before Result, leaving the screen as it is.
    /// </summary>
    private void OnBattleResult(bool bWin,JsonData result)
    {
        if (result == null)
        {
            return;
        }
            if (result.Contains("Award") && result["Award"].Contains("Coins"))
            {
                UserData.Instance.Info.Coins += int.Parse(result["Award"]["Coins"].ToString());
            }
            if (result.Contains("Award") && result["Award"].Contains("Cash") && !string.IsNullOrEmpty(result["Award"]["Cash"].ToString()) && int.Parse(result["Award"]["Cash"].ToString()) != 0)
            {
                UserData.Instance.Info.Cash += int.Parse(result["Award"]["Cash"].ToString());
                BonusShow.AddBonus("Cash_" + result["Award"]["Cash"].ToString());
            }
            if (result.Contains("Award") && result["Award"].Contains("Ticket") && !string.IsNullOrEmpty(result["Award"]["Ticket"].ToString()) && int.Parse(result["Award"]["Ticket"].ToString()) != 0)
            {
                UserData.Instance.Info.Ticket += int.Parse(result["Award"]["Ticket"].ToString());
                BonusShow.AddBonus("Ticket_" + result["Award"]["Ticket"].ToString());
            }
            // Reached targets are joined with '_' and split again, so [3, 5] queues
            // JourneyPointLevel_3 and JourneyPointLevel_5; an empty array queues nothing.
            if (result.Contains("Award") && result["Award"].Contains("achievedPointsTarget"))
            {
                    string strAchievePointsTarget = string.Empty;
                    for (int i = 0; i < result["Award"]["achievedPointsTarget"].Count - 1; ++i)
                    {
                        strAchievePointsTarget = strAchievePointsTarget + result["Award"]["achievedPointsTarget"][i].ToString() + "_";
                    }
                    if (result["Award"]["achievedPointsTarget"].Count != 0)
                    {
                        strAchievePointsTarget += result["Award"]["achievedPointsTarget"][result["Award"]["achievedPointsTarget"].Count - 1].ToString();
                    }
                    if (!string.IsNullOrEmpty(strAchievePointsTarget))
                    {
                        string[] strTagetLevel = strAchievePointsTarget.Split('_');
                        for (int i = 0; i < strTagetLevel.Length; ++i )
                        {
                            BonusShow.AddBonus("JourneyPointLevel_" + strTagetLevel[i]);
                        }
                    }
            }
            if (result.Contains("AwardChips"))
            {
                for (int i = 0; i < result["AwardChips"].Count; ++i)
                {
                    // Chips and cards are shown only for ids the card database knows; unknown ids
                    // are dropped silently.
                    CardData card = Singleton<CardDataBase>.Instance.GetCardForID(result["AwardChips"][i]["ChipId"].ToString());
                    if (card != null)
                    {
                        // Chip entries carry both id and count, as CardChip_<id>_<num>.
                        string chips = "CardChip_" + result["AwardChips"][i]["ChipId"].ToString() + "_" + result["AwardChips"][i]["Num"].ToString();
                        BonusShow.AddBonus(chips);
                    }
                }
            }

            bool hasElite = false;
            string[] share = new string[3];
            share[0] = string.Empty;
            share[1] = string.Empty;
            share[2] = string.Empty;

            if (result.Contains("AwardCards"))
            {
                bool bSkip = false;
                for (int i = 0; i < result["AwardCards"].Count; ++i)
                {
                    CardData card = Singleton<CardDataBase>.Instance.GetCardForID(result["AwardCards"][i].ToString());
                    if (card != null)
                    {
                        // share keeps the star, name and invite code of the last card at or above
                        // the share star threshold.
                        if (card.Star >= Common.Elite_Star_For_Share)
                        {
                            hasElite = true;
                            share[0] = card.Star.ToString();
                            share[1] = card.CardName;
                            share[2] = UserData.Instance.Info.InviteCode;
                        }

                        bSkip = true;
                        string Cards = "Card_" + result["AwardCards"][i].ToString();
                        BonusShow.AddBonus(Cards);
                    }
                }
            }

            // With nothing queued Result runs at once; otherwise it waits for BonusShow's
            // callback, so the screen changes only after the rewards were shown.
            if (BonusShow.GetCount() == 0)
            {
                Result(bWin);
            }
            else
            {
                BonusShow.Show(ret =>
                {
                    Result(bWin);
                });
            }
    }

    /// <summary>
    /// A win marks the boss caught and leaves the screen; a loss redraws the screen from fresh
    /// server data.
    /// </summary>
    private void Result(bool flag)
    {
        if (flag)
        {
            UpdateThief();
            UISystem.Instance.Backward(gameObject);
        }
        else
        {
            RefreshJourneyInfo();
        }
    }

    /// <summary>
    /// Reloads by the stored id; a failure in OnAckGetInfo leaves the screen.
    /// </summary>
    public void RefreshJourneyInfo()
    {
        UISystem.Instance.StartLoading(gameObject);
        WWWForm form = new WWWForm();
        form.AddField("userJourneyId", m_n32ID);
        GameServer.Instance.Request("Journey.php?do=GetUserJourneyInfo", form, OnAckGetInfo);
        UISystem.Instance.StartLoading(gameObject);
    }

    // OnClick Left
    private void OnClickLeft()
    {
        // Paging relies on SetPlayer ignoring indexes outside the list.
        SetPlayer(m_n32CurPlayer - 1);
    }
    // Cllck Right
    private void OnClickRight()
    {
        SetPlayer(m_n32CurPlayer + 1);
    }

    /// <summary>
    /// OnClick Fight
    /// </summary>
    private void OnFight()
    {
        UISystem.Instance.CreateWindow("GUI/Battle/BattleGround", (layer) => 
        {
            BattleGroundBase node = layer.GetComponent<BattleGroundBase>();
            // OnBattleResult runs when the battle reports back, with the win flag and the result
            // JSON.
            node.StartJourneyBattle(m_n32ID, OnBattleResult);
        }, default(Color));
	}

    /// <summary>
    /// OnClick Add Friend
    /// </summary>
    private void OnAddFriend()
    {
        UISystem.Instance.CreateWindow("GUI/Society/friend/FriendListInterface", default(Color));
    }

    /// <summary>
    /// OnBUy Thieves Time
    /// </summary>
    private void OnBuyThievesTime(GameServer.Response ret)
    {
		if (ret.Success)
		{
			m_labelCDTime.setTime(0);
		}
    }

    private void OnBuyTime()
    {
        UISystem.Instance.CreateMessageBox("GUI/CommonWindows/Agree_Cancel_Buy_MsgBox", (layer) =>
        {
            Agree_Cancel_Buy_MsgBox ret = layer.GetComponent<Agree_Cancel_Buy_MsgBox>();
            string[] str = new string[1];
            // The cost is the number of started "time" periods left on the cooldown times the
            // "cash" price, a ceiling division: 125 units left with time 60 and cash 10 gives 2
            // full periods plus 1 for the remainder, so 30.
            str[0] = (m_labelCDTime.NowTime / int.Parse(m_JsClearCDT["time"].ToString()) +
                            ((m_labelCDTime.NowTime % int.Parse(m_JsClearCDT["time"].ToString())) == 0 ? 0 : 1)) * int.Parse(m_JsClearCDT["cash"].ToString()) + string.Empty;
            ret.Init("clearCoolTime", str);
            ret.SetCallback(MessageBoxCallback);
        });
    }

    private void MessageBoxCallback(int ret)
    {
        // Only a return value of 1 sends the clear request; any other value does nothing here.
        if (ret == 1)
        {
            UISystem.Instance.StartLoading(gameObject);
            GameServer.Instance.Request("Journey.php?do=ClearCDTime", null, OnAckBuyRankTimes);
        }
    }

    private void OnAckBuyRankTimes(GameServer.Response res)
    {
        UISystem.Instance.OnLoadOK(gameObject);
        if (res.NetError || !res.Success)
        {
            return;
        }

        // 更新数据
        UserData.Instance.Info.RankTimes++;
        UserData.Instance.Info.Cash -= int.Parse(res.Data["Cash"].ToString());
        m_labelCDTime.setTime(0);
    }

    /// <summary>
    /// OnReturn
    /// </summary>
    private void OnReturn()
    {
        // Marked closed so a pending avatar download is cached but not applied.
        m_bClose = true;
        UISystem.Instance.Backward(gameObject);
    }

    private void OnClickRules()
    {
        // The rules panel is instantiated under this screen at z -150 and initialised once its
        // prefab has loaded.
        ResourceSystem.LoadAsync("GUI/Journey/JourneyRule", prefab =>
            {
                GameObject obj = UnityEngine.Object.Instantiate(prefab) as GameObject;
                obj.transform.parent = gameObject.transform;
                obj.transform.localScale = Vector3.one;
                obj.transform.localPosition = new Vector3(0, 0, -150);

                obj.GetComponent<JourneyRule>().Init();
            }
        );
    }

    private void OnClickCardGroup()
    {
        UISystem.Instance.CreateWindow("GUI/CardGroup/CardGroup", default(Color));
    }
}
