/*
 * Layer listing the current thieves with a shared cooldown timer. Load and refresh both request
 * thieves through UserData, and OnGetThieves rebuilds the rows from UserData.Instance.Thieves. The
 * selected thief ID lives in m_strSelectThief: rows update it through OnClickThieve, and OnFight
 * uses it to start a battle. OnBattleResult applies coins and experience and queues any card or
 * chip rewards. Buying time asks UserData and zeroes the timer on success.
 */
using UnityEngine;
using LitJson;

public class ThieveList : UILayer {

    public GameObject m_objThieveElement;
    public UIGrid m_Thieveparent;
    public TimeCountdown m_labelCDTime;
    private string m_strSelectThief;
    

    protected override void OnLoad(UISystem.Navigation op)
    {
        // On first load the navigation flag starts the loading state, while a refresh starts it
        // directly. In both cases OnGetThieves ends it.
        op.startLoading = true;
        NetSGetThieves();
    }
    protected override void OnRefresh(UISystem.Navigation op)
    {
        UISystem.Instance.StartLoading(gameObject);
        NetSGetThieves();
    }
    private void NetSGetThieves()
    {
        UserData.Instance.RequestThieves();
    }
    void OnGetThieves(GameServer.Response ret)
    {
        
        // A network or server failure ends loading and steps back out of the layer.
        if (ret.NetError || !ret.Success)
        {
            UISystem.Instance.OnLoadOK(gameObject);
            UISystem.Instance.Backward(gameObject);
            return;
        }
        // Destroy takes effect only at the end of the frame, so DetachChildren clears the grid at
        // once. Without it, repositioning would still see the old rows.
        for (int i = 0; i < m_Thieveparent.transform.transform.childCount; i++)
        {
            Destroy(m_Thieveparent.transform.transform.GetChild(i).gameObject);
        }
        m_Thieveparent.transform.DetachChildren();
        // Drops the selection when that thief is no longer in the list.
        if (!string.IsNullOrEmpty(m_strSelectThief) && UserData.Instance.Thieves.GetByID(m_strSelectThief) == null)
            m_strSelectThief = null;
        for (int i = 0; i < UserData.Instance.Thieves.Count; i++)
        {
            Thief thief = UserData.Instance.Thieves.Get(i);
            GameObject obj = (GameObject)Instantiate(m_objThieveElement);
            obj.transform.parent = m_Thieveparent.transform;
            obj.transform.localPosition=new Vector3(0,0,-1f);
            obj.transform.localScale = new Vector3(1, 1, 1);
            obj.name = "Thieve_" + i;
            ThieveElement element = obj.GetComponent<ThieveElement>();

            // The first thief becomes selected only when nothing was selected or the earlier choice
            // is gone, so a refresh keeps a still listed choice.
            if (i == 0 && string.IsNullOrEmpty(m_strSelectThief))
            {
                m_strSelectThief = thief.ID;
            }
            
            // Each row is marked selected only if its ID equals the kept selection.
            element.setThief(thief, thief.ID.Equals(m_strSelectThief));
           
        }
        // The grid lays the new rows out on its next update.
        m_Thieveparent.repositionNow = true;
        // Countdown must be present and a whole number, or int.Parse throws before loading ends.
        int countdown = int.Parse(ret.Data["Countdown"].ToString());
        m_labelCDTime.setTime(countdown);
        UISystem.Instance.OnLoadOK(gameObject);
    }
    void OnBuyTime()
    {
        // Passes the seconds left on the timer along with the cooldown type.
        UserData.Instance.RequestBuyTime(UserData.ECoolTimeType.ThievesTime, m_labelCDTime.NowTime);
    }

    void OnBuyThievesTime(GameServer.Response ret)
    {
        if (ret.Success)
        {
            m_labelCDTime.setTime(0);
        }
    }
    void OnFight()
    {
        // With no thief selected, pressing fight does nothing.
        if (!string.IsNullOrEmpty(m_strSelectThief))
        {
            NetSThievesFight();
        }
    }

    private void NetSThievesFight()
    {
        UISystem.Instance.CreateWindow(
         "GUI/Battle/BattleGround",
         (UILayer layer) =>
         {
             BattleGroundBase script = layer.GetComponent<BattleGroundBase>();
             // The battle gets the ID selected at the moment the window finishes opening.
             script.StartThiefBattle(m_strSelectThief, OnBattleResult);
         }
            );
    }

    /// <summary>
    /// A null result leaves all user data untouched.
    /// </summary>
    private void OnBattleResult(bool bWin, JsonData result)
    {
        //reward coins
        if (result == null)
            return;

        // Coins are added to the current total, while Exp and PrevExp are overwritten with the
        // server's values.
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
            // An unparsable NextExp becomes 0 through TryParse, while the other fields use Parse
            // and throw instead.
            int.TryParse(result["User"]["NextExp"].ToString(), out NextExp);
            UserData.Instance.Info.NextExp = NextExp;

            // A level change triggers a full user-info request rather than a local update.
            if (UserData.Instance.Info.Level != int.Parse(result["User"]["Level"].ToString()))
            {
                UserData.Instance.RequestUserInfo();
            }
        }

        if (bWin)
        {
            DebugLog.Log("----: " + result.ToJson());

            // The loop body runs exactly once. Each known card adds "Card_<id>", and each known
            // chip adds "CardChip_<id>_<num>", so chip 12 with a count of 3 gives "CardChip_12_3".
            // IDs missing from CardDataBase are skipped, and the bonus is shown only if something
            // was added.
            do
            {
                bool hascard = false;
                if (result.Contains("AwardCards"))
                {
                    for (int i = 0; i < result["AwardCards"].Count; ++i)
                    {
                        CardData data = Singleton<CardDataBase>.Instance.GetCardForID(result["AwardCards"][i].ToString());

                        if (data != null)
                        {
                            hascard = true;

                            string bonus = "Card_" + result["AwardCards"][i].ToString();

                            BonusShow.AddBonus(bonus);
                        }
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
                    BonusShow.Show(null);
                }

            } while (false);
        }
    }
    void OnReturn()
    {
        UISystem.Instance.Backward(gameObject);
    }

    void OnClickThieve(string id)
    {
        // Clicking the selected thief again is ignored. Otherwise the old ID is broadcast to every
        // child row before the new ID is stored.
        if (id.Equals(m_strSelectThief))
        {
            return;
        }

        if (!string.IsNullOrEmpty(m_strSelectThief))
        {
            transform.BroadcastMessage("OnCancelSelect", m_strSelectThief);
        }

       
        m_strSelectThief = id;
    }
}
