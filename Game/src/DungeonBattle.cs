/*
 * Shows the dungeon floor list, the current floor, the held buff and the resurrection count, and
 * starts floor battles. OnUserDungeon fills all of these from the GetUserDungeon response. It runs
 * again through Result after each battle, and through OnRefresh after the anger window. Floor
 * items report the chosen floor through SetLayer, and that number is what OnClickBattle and
 * OnClickHistory send. Battle results update the local coins, cash, tickets and experience, queue
 * awards in BonusShow, and reload the dungeon once the bonuses are dismissed.
 */
using UnityEngine;
using LitJson;

public class DungeonBattle : UILayer
{
    public UILabel m_labelCurFloor;
    public ListCycle m_Cycle;
    /// <summary>
    /// Floor condition entries, each with a Layer number; UpdateCallback looks up the entry for
    /// each list item here.
    /// </summary>
    JsonData m_JsData;
    /// <summary>
    /// UserDungeon object; CurrentLayer and Anger are read from it after loading.
    /// </summary>
    JsonData m_JsUser;
    /// <summary>
    /// Price shown in the resurrection confirmation box; replaced by NextCash after each purchase.
    /// </summary>
    string m_strCash;
    /// <summary>
    /// Finished-boss floor numbers, kept as strings after splitting on commas.
    /// </summary>
    string[] m_strboss;
    /// <summary>
    /// Floor chosen for battle, set through SetLayer; Result resets it to 0 before each reload.
    /// </summary>
    int m_n32layer=0;
    public UITexture m_TexBuff;
    public StringIDLabel m_strlabelCount;
    private int m_n32Resurrect=0;
    /// <summary>
    /// Set when the anger window is opened, so that returning from it reloads the dungeon once.
    /// </summary>
    private bool m_bOpenAnger = false;
    private string m_strBuffTip=string.Empty;
    protected override void OnLoad(UISystem.Navigation op)
    {
        op.startLoading = true;
        GameServer.Instance.Request("dungeon.php?do=GetUserDungeon", null, OnUserDungeon);
    }
    /// <summary>
    /// The reload shows anger and buffs bought in the anger window; the flag is cleared so other
    /// refreshes do not reload.
    /// </summary>
    protected override void OnRefresh(UISystem.Navigation op)
    {
        if(m_bOpenAnger)
        {
            Result(true);
            m_bOpenAnger = false;
        }
    }
    void OnUserDungeon(GameServer.Response res)
    {
        UISystem.Instance.OnLoadOK(gameObject);
        if (res.NetError == true || res.Success == false)
        {
            UISystem.Instance.Backward(gameObject);
            return;
        }
        m_JsData = res.Data["DungeonConditions"];
        m_strCash = res.Data["RCash"].ToString();
        int cur = int.Parse(res.Data["UserDungeon"]["CurrentLayer"].ToString());
        m_JsUser = res.Data["UserDungeon"];
        m_strboss = res.Data["UserDungeon"]["FinishedBoss"].ToString().Split(',');
        // When CurrentLayer is 110, the floor label is hidden and the list gets 110 items. Any
        // other value is shown plus one; for example, 4 shows 5 and the list gets 5 items.
        if (cur == 110)
        {
            m_labelCurFloor.transform.parent.gameObject.SetActive(false);
        }
        else if (cur == 109)
        {
            cur++;
            m_labelCurFloor.text = cur.ToString();
        }
        else
        {
            cur++;
            m_labelCurFloor.text = cur.ToString();
        }
        // A BuffId of "0" hides the held-buff panel; otherwise the buff's Content becomes its tip.
        if (res.Data["BuffId"].ToString() == "0")
        {
            m_TexBuff.gameObject.transform.parent.gameObject.SetActive(false);
        }
        else
        {
            SetBuffShow(int.Parse(res.Data["BuffId"].ToString()), res.Data["Content"].ToString());
        }
        string[] para = new string[1];
         m_n32Resurrect = int.Parse(res.Data["UserDungeon"]["Resurrection"].ToString());
         // A negative count picks the no-times string, but the number is still passed to Format.
         if (m_n32Resurrect < 0)
         {
             m_strlabelCount.stringID = "dungeonReviceNoTimes";
         }
         else
         {
             m_strlabelCount.stringID = "dungeonReviceTimes$0";
         }
         para[0] = m_n32Resurrect.ToString() ;
 
           
        m_strlabelCount.Format(para);
        // SetLayer(cur) makes the last listed floor the battle target until a floor item reports
        // another.
        m_Cycle.Init(cur, UpdateCallback);
        m_Cycle.ScrolBottom();
        SetLayer(cur);
    }
    /// <summary>
    /// The index is 0-based and the floor number is index + 1. For example, index 4 is floor 5, and
    /// it is flagged as finished when m_strboss contains "5".
    /// </summary>
    void UpdateCallback(int index, GameObject obj)
    {
        bool flg = false;
        for (int a = 0; a < m_strboss.Length; a++)
        {
            if (m_strboss[a] == (index+1).ToString())
            {
                flg = true;
            }
        }
        for (int i = 0; i < m_JsData.Count; i++)
        {
            // A linear scan finds the condition entry for this floor; the first match sets up the
            // item and returns.
            if (int.Parse(m_JsData[i]["Layer"].ToString()) == index + 1)
            {
                obj.GetComponent<Floors>().Init(m_JsData[i], index + 1, flg, SetLayer, int.Parse(m_JsUser["CurrentLayer"].ToString()));
                // The item for the currently chosen floor also gets Setlayer, so the choice
                // carries over when items are rebuilt.
                if (index + 1 == m_n32layer)
                {
                    obj.GetComponent<Floors>().Setlayer();
                }
                return;
            }
        }
        // Floors with no condition entry get true in the boss-flag position, whatever m_strboss
        // holds.
        obj.GetComponent<Floors>().Init(index + 1, true, SetLayer, int.Parse(m_JsUser["CurrentLayer"].ToString()));
        if (index + 1 == m_n32layer)
        {
            obj.GetComponent<Floors>().Setlayer();
        }
    }
    void SetLayer(int layer)
    {
        m_n32layer = layer;
    }

    /// <summary>
    /// Also reached from OnUserDungeon. The loaded texture's name is what OnClickAnger later passes
    /// to AngerMain as the buff id.
    /// </summary>
    public void SetBuffShow(int buffid,string tip)
    { 
        m_TexBuff.gameObject.transform.parent.gameObject.SetActive(true);
        m_strBuffTip = tip;
        ResourceSystem.LoadAsync("Imgs/anger/" + buffid.ToString(), (Object texture) =>
        {
            m_TexBuff.mainTexture = texture as Texture;

            if (m_TexBuff.mainTexture == null)
            {
                DebugLog.Log("header pic " + buffid.ToString() + " is Null");
            }
        });
    }
    void OnClickBack()
    {
        UISystem.Instance.Backward(gameObject);
    }
    void OnClickAnger()
    {
        // Passes the current anger and the held buff into the new window; if the icon failed to
        // load, the buff id passed is null.
        UISystem.Instance.CreateWindow("GUI/Arena/Dungeon/AngerMain", (UILayer layer) => {
            layer.GetComponent<AngerMain>().m_labelAnger.text = m_JsUser["Anger"].ToString();
            if(m_TexBuff.gameObject.transform.parent.gameObject.activeSelf)
            {
                if (m_TexBuff.mainTexture == null)
                {
                    layer.GetComponent<AngerMain>().SetBuffShow(null,m_strBuffTip);
                }
                else
                {
                    layer.GetComponent<AngerMain>().SetBuffShow(m_TexBuff.mainTexture.name, m_strBuffTip);
                }
            }
            m_bOpenAnger = true;
        });
    }
    void OnClickBuff()
    {
        UISystem.Instance.CreateMessageBox("GUI/CommonWindows/Alpha_MsgBox", (UIMessageBox layer) =>
        {
            Alpha_MsgBox msg_box = layer.GetComponent<Alpha_MsgBox>();

            msg_box.setInfoText(m_strBuffTip);
            msg_box.setHintsID("dialog_sclose");
        });
    }
    void OnClickAdd()
    {
        UISystem.Instance.CreateMessageBox("GUI/CommonWindows/Agree_Cancel_Buy_MsgBox", (UIMessageBox layer) =>
        {
            Agree_Cancel_Buy_MsgBox win = layer.GetComponent<Agree_Cancel_Buy_MsgBox>();
            string[] para = new string[2];
            // Shows the resurrection price from the last load or purchase.
            para[0] = m_strCash;
            win.Init("addResurrectionDesc$0", para);
            win.SetCallback(OnBuy);
        });
    }
    void OnBuy(int ret)
    {

        if (ret == 1)
        {
            GameServer.Instance.Request("dungeon.php?do=BuyResurrection", null, OnAckBuy);
            UISystem.Instance.StartLoading(gameObject);
        }
    }
    void OnAckBuy(GameServer.Response res)
    {
        UISystem.Instance.OnLoadOK(gameObject);
        if (res.NetError == true || res.Success == false)
        {
            return;
        }
        // Cash spent is subtracted locally, and the count is increased by one without reading it
        // back from the server.
        UserData.Instance.Info.Cash -= int.Parse(res.Data["Cash"].ToString());
        string[] para = new string[1];
        m_n32Resurrect+=1;
        if (m_n32Resurrect < 0)
        {
            m_strlabelCount.stringID = "dungeonReviceNoTimes";
        }
        else
        {
            m_strlabelCount.stringID = "dungeonReviceTimes$0";
        }
        para[0] = m_n32Resurrect.ToString();
        m_strlabelCount.Format(para);

        // The next purchase's price comes from NextCash.
        m_strCash = res.Data["NextCash"].ToString();
    }

    void OnClickShop()
    {
        UISystem.Instance.CreateWindow("GUI/Store/UIStore");
    }
    void OnClickCardGroup()
    {
        UISystem.Instance.CreateWindow("GUI/CardGroup/CardGroup");
    }
    void OnClickBattle()
    {
        UISystem.Instance.CreateWindow("GUI/Battle/BattleGround", (UILayer layer) =>
        {
            BattleGroundBase bg = layer.GetComponent<BattleGroundBase>();
            // Sends the chosen floor; 0 when no item has reported one since the last reload.
            bg.StartDungeonBattle(m_n32layer.ToString(), OnBattleResult);
        });
    }
    void OnBattleResult(bool bWin, JsonData result)
    {
        // A null result returns without reloading the dungeon.
        if (result == null)
            return;

        if (result.Contains("Award") && result["Award"].Contains("Coins"))
        {
            UserData.Instance.Info.Coins += int.Parse(result["Award"]["Coins"].ToString());
        }
        // Cash and tickets are added and shown as bonuses only when they are non-empty and
        // non-zero; coins are added without a bonus entry.
        if (result.Contains("Award") && result["Award"].Contains("Cash") && (!string.IsNullOrEmpty(result["Award"]["Cash"].ToString()) && int.Parse(result["Award"]["Cash"].ToString()) != 0))
        {
            UserData.Instance.Info.Cash += int.Parse(result["Award"]["Cash"].ToString());
            BonusShow.AddBonus("Cash_" + result["Award"]["Cash"].ToString());
        }
        if (result.Contains("Award") && result["Award"].Contains("Ticket") && (!string.IsNullOrEmpty(result["Award"]["Ticket"].ToString()) && int.Parse(result["Award"]["Ticket"].ToString()) != 0))
        {
            UserData.Instance.Info.Ticket += int.Parse(result["Award"]["Ticket"].ToString());
            BonusShow.AddBonus("Ticket_" + result["Award"]["Ticket"].ToString());
        }
        // A level above the local one triggers a full user-info request; Exp and PrevExp are
        // copied directly.
        if (int.Parse(result["User"]["Level"].ToString()) > UserData.Instance.Info.Level)
        {
            UserData.Instance.RequestUserInfo();
        }
        UserData.Instance.Info.Exp = int.Parse(result["User"]["Exp"].ToString());
        UserData.Instance.Info.PrevExp = int.Parse(result["User"]["PrevExp"].ToString());
        int exp = 0;
        // A NextExp that is not a number becomes 0.
        int.TryParse(result["User"]["NextExp"].ToString(), out exp);
        UserData.Instance.Info.NextExp = exp;
        bool bEliteCard = false;
        string[] para = { string.Empty, string.Empty, string.Empty };
        if (result.Contains("AwardCards"))
        {
            bool bHasAward = false;
            for (int i = 0; i < result["AwardCards"].Count; ++i)
            {
                CardData card = Singleton<CardDataBase>.Instance.GetCardForID(result["AwardCards"][i].ToString());
                if (card != null)
                {
                    if (card.Star >= Common.Elite_Star_For_Share)
                    {
                        bEliteCard = true;
                        para[0] = card.Star.ToString();
                        para[1] = card.CardName;
                        para[2] = UserData.Instance.Info.InviteCode;
                    }
                    bHasAward = true;
                    string data = "Card_" + result["AwardCards"][i].ToString();
                    BonusShow.AddBonus(data);
                }
            }
        }
        if (result.Contains("AwardChips"))
        {
            for (int i = 0; i < result["AwardChips"].Count; ++i)
            {
                // Chip bonuses are queued as CardChip_<id>_<num>, and only for ids found in the
                // card database.
                CardData card = Singleton<CardDataBase>.Instance.GetCardForID(result["AwardChips"][i]["ChipId"].ToString());
                if (card != null)
                {
                    string data = "CardChip_" + result["AwardChips"][i]["ChipId"].ToString() + "_" + result["AwardChips"][i]["Num"].ToString();
                    BonusShow.AddBonus(data);
                }
            }
        }
        // The dungeon reloads at once when no bonuses are queued, otherwise after BonusShow
        // closes; wins and losses reload the same way.
        if (BonusShow.GetCount() == 0)
        {
            Result(bWin);
        }
        else
        {
            BonusShow.Show((int res) =>
            {
                Result(bWin);
            });
        }
    }
    void Result(bool flag)
    {
        // Clears the floor choice before reloading, so the next battle target comes from the fresh
        // load.
        m_n32layer=0;
        GameServer.Instance.Request("dungeon.php?do=GetUserDungeon", null, OnUserDungeon);
        UISystem.Instance.StartLoading(gameObject);
    }

    void OnClickHistory()
    {
        UISystem.Instance.CreateWindow("GUI/Arena/Dungeon/Records", (UILayer layer) =>
        {
            // Opens the records window for the chosen floor.
            layer.GetComponent<Records>().Init(m_n32layer.ToString());
        });
        DebugLog.Log("layer= " + m_n32layer.ToString());
    }

}
