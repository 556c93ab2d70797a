/*
 * Detail layer for one thief. OnLoad records the full health-bar width, so it must run before
 * SetThief, which fills the labels and bar and starts the flee and cooldown timers. OnFight opens
 * a battle with the stored ID. On a win, OnBattleResult marks the thief caught and shows the
 * rewards, then requests the list and steps back. On a loss it fetches the thief's info again and
 * redraws through NetRGetThievesInfo.
 */
using UnityEngine;
using LitJson;

public class ThieveWar : UILayer {

    public enum ThieveType
    {
        eMysticThief =0,
        eEliteThief,
    }

    public StringIDLabel m_strIDThieveType;
    public StringIDLabel m_strIDRunaway;
    public UILabel m_labelLevel;
    public UILabel m_labelAttack;

    public TimeCountdown m_labelRunawayTime;

    public TimeCountdown m_labelCDTime;
    public UnityEngine.Transform m_haemalTrans;

    private string m_n32ID;
    /// <summary>
    /// Full bar width read in OnLoad, and setHp scales against it.
    /// </summary>
    private float m_fHaemalLength;

    /// <summary>
    /// Kept for UpdateThief, and cleared after a win, so a later UpdateThief returns at once.
    /// </summary>
    private Thief m_thief;

    protected override void OnLoad(UISystem.Navigation op)
    {
        m_fHaemalLength = m_haemalTrans.localScale.x;
    }
    public void SetThief(Thief thief,int countdown)
    {
        m_thief = thief;
        m_n32ID = thief.ID;
        if (thief.Type == 1)
        {
            m_strIDThieveType.text = LanguageSystem.Instance.IDTable.GetUIString("mysticThief");
        }
        else
        {
            m_strIDThieveType.text = "[8D4BBB]" + LanguageSystem.Instance.IDTable.GetUIString("eliteThief");
        }
        // Shows the TypeID after a fixed "LEVEL." prefix.
        m_labelLevel.text = "LEVEL." + thief.TypeID;
        m_labelRunawayTime.setTime(thief.FleeTime);
        setHp(thief.HP, thief.HPMax);
        m_labelCDTime.setTime(countdown);
    }
    public void UpdateThief()
    {
        if (m_thief == null)
            return;
        // Zero HP hides the bar, the flee timer drops to 0, and the runaway label switches to the
        // "catched" string ID.
        setHp(0, m_thief.HPMax);
        m_labelRunawayTime.setTime(0);
        m_strIDRunaway.stringID = "catched";
    }
    private void setHp(int curHp, int maxHp)
    {
        // Uses the same 0.5 and 0.2 color thresholds as the list rows.
        if (maxHp > 0 && (float)curHp / (float)maxHp < 0.5f && (float)curHp / (float)maxHp > 0.2f)
        {
            m_labelAttack.text = "[ffff00]" + curHp + "[-]/" + maxHp;
        }
        else if (maxHp > 0 && (float)curHp / (float)maxHp <= 0.2f)
        {
            m_labelAttack.text = "[ff0000]" + curHp + "[-]/" + maxHp;
        }
        else
        {
            m_labelAttack.text = curHp + "/" + maxHp;
        }

        Vector3 currentScale = m_haemalTrans.localScale;
        // Bar width is proportional to HP. For example, a full length of 200 with 30/100 HP gives
        // 60, and HP above max is clamped to the full length.
        currentScale.x = m_fHaemalLength * curHp / maxHp;
        if (currentScale.x > m_fHaemalLength)
            currentScale.x = m_fHaemalLength;

        // A width of zero or less hides the bar instead of applying that scale.
        if (currentScale.x <= 0)
        {
            m_haemalTrans.gameObject.SetActive(false);
        }
        else
        {
            m_haemalTrans.localScale = currentScale;
            m_haemalTrans.gameObject.SetActive(true);
        }
    }

    private void NetSThievesFight()
    {
        UISystem.Instance.CreateWindow(
         "GUI/Battle/BattleGround",
         (UILayer layer) =>
         {
             BattleGroundBase script = layer.GetComponent<BattleGroundBase>();
             script.StartThiefBattle(m_n32ID, OnBattleResult);
         }
            );
        

    }

    private void OnBattleResult(bool bWin, JsonData result)
    {
        //reward coins
        if (result == null)
            return;

        if (result.Contains("Award"))
        {
            if (result["Award"].Contains("Coins"))
                UserData.Instance.Info.Coins += int.Parse(result["Award"]["Coins"].ToString());
        }

        if (result.Contains("User"))
        {
            UserData.Instance.Info.Exp = int.Parse(result["User"]["Exp"].ToString());
            UserData.Instance.Info.PrevExp = int.Parse(result["User"]["PrevExp"].ToString());
            int NextExp = 0;
            int.TryParse(result["User"]["NextExp"].ToString(), out NextExp);
            UserData.Instance.Info.NextExp = NextExp;
            if (UserData.Instance.Info.Level != int.Parse(result["User"]["Level"].ToString()))
            {
                UserData.Instance.RequestUserInfo();
            }
        }

        if (bWin)
        {
            DebugLog.Log("----: " + result.ToJson());

            // The thief is shown as caught before any reward dialog appears.
            UpdateThief();

            do
            {
                // Chips are read only when AwardCards is present in the result.
                if (result.Contains("AwardCards"))
                {

                    bool hascard = false;

                    bool hasshard = false;
                    string[] strShard = new string[3];
                    strShard[0] = string.Empty;
                    strShard[1] = string.Empty;
                    strShard[2] = string.Empty;

                    for (int i = 0; i < result["AwardCards"].Count; ++i)
                    {
                        CardData data = Singleton<CardDataBase>.Instance.GetCardForID(result["AwardCards"][i].ToString());

                        if (data != null)
                        {
                            // For cards at or above Common.Elite_Star_For_Share, records the star,
                            // name and invite code, and the last qualifying card wins.
                            if (data.Star >= Common.Elite_Star_For_Share)
                            {
                                hasshard = true;

                                strShard[0] = data.Star.ToString();
                                strShard[1] = data.CardName;
                                strShard[2] = UserData.Instance.Info.InviteCode;
                            }

                            hascard = true;

                            string bonus = "Card_" + result["AwardCards"][i].ToString();

                            BonusShow.AddBonus(bonus);
                        }
                    }

                    if (result.Contains("AwardChips"))
                    {
                        for (int i = 0; i < result["AwardChips"].Count; ++i)
                        {
                            CardData data = Singleton<CardDataBase>.Instance.GetCardForID(result["AwardChips"][i]["ChipId"].ToString());

                            if (data != null)
                            {
                                hascard = true;

                                string bonus = "CardChip_" + result["AwardChips"][i]["ChipId"].ToString() + "_" + result["AwardChips"][i]["Num"].ToString();

                                BonusShow.AddBonus(bonus);
                            }
                        }
                    }

                    if (hascard)
                    {
                        // The list request and the step back happen only after the bonus dialog
                        // closes. Without a card the layer stays open.
                        BonusShow.Show((int res) =>
                            {
                                UserData.Instance.RequestThieves();
                                UISystem.Instance.Backward(gameObject);
                            });
                    }
                }

            } while (false);
            // Clearing the thief turns any later UpdateThief into a no-op.
            m_thief = null;
        }
        else
        {
            // After a loss, loading starts and the thief's info is fetched again.
            // NetRGetThievesInfo then ends loading and redraws.
            UISystem.Instance.StartLoading(gameObject);
            NetSGetThievesInfo();
        }
    }

    private void NetSGetThievesInfo()
    {
        WWWForm form = new WWWForm();
        form.AddField("UserThievesId", m_n32ID);

        // Sends the thief ID as the UserThievesId form field.
        GameServer.Instance.Request("arena.php?do=GetThievesInfo", form, NetRGetThievesInfo);
    }

    private void NetRGetThievesInfo(GameServer.Response ret)
    {
        UISystem.Instance.OnLoadOK(gameObject);
        if (ret.Success)
        {
            // Rebuilds the view from ThievesInfo and Countdown, and a failed response leaves the
            // current display as it is.
            Thief thief = new Thief(ret.Data["ThievesInfo"]);
            SetThief(thief, int.Parse(ret.Data["Countdown"].ToString()));
        }
    }

    private void NetSAwardThieves()
    {
        UISystem.Instance.StartLoading(gameObject);
        WWWForm form = new WWWForm();
        form.AddField("UserThievesId", m_n32ID);

        // The response is handled by NetRGetThievesInfo, which ends loading and redraws from
        // ThievesInfo.
        GameServer.Instance.Request("arena.php?do=AwardThieves", form, NetRGetThievesInfo);
    }
    private void NetRAwardThieves(GameServer.Response ret)
    {
        UISystem.Instance.OnLoadOK(gameObject);
        if (ret.Success)
        {
            Debug.Log("====: " + ret.Data.ToJson());
        }
    }
    private void OnFight()
    {
        NetSThievesFight();
    }

    void OnAddFriend()
    {
        UISystem.Instance.CreateWindow("GUI/Society/friend/FriendListInterface");
    }
    void OnBuyTime()
    {
        UserData.Instance.RequestBuyTime(UserData.ECoolTimeType.ThievesTime, m_labelCDTime.NowTime);
    }

    void OnBuyThievesTime(GameServer.Response ret)
    {
        if (ret.Success)
        {
            m_labelCDTime.setTime(0);
        }
    }

    void OnReturn()
    {
        // Requests the thief list data before stepping back.
        UserData.Instance.RequestThieves();
        UISystem.Instance.Backward(gameObject);
    }

    void OnClickCardGroup()
    {
        UISystem.Instance.CreateWindow("GUI/CardGroup/CardGroup");
    }
}
