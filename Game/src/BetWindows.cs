/*
 * Runs the popup where the player enters a stake for one side of a battle. Init records the battle
 * type, battle id, side and parent panel, and picks the currency icon. The stake is kept as text
 * in m_input. The add and max buttons change it using steps and caps that depend on gold mode.
 * OnSureButton checks the amount against the player's balance and the mode cap, then posts the
 * bet. OnAckAdd subtracts the stake locally and closes through OnCancelButton, which first asks
 * for fresh odds and sends them to the parent panel.
 */
using UnityEngine;

public class BetWindows : MonoBehaviour
{
    public UIInput m_input;
    public UISprite m_tex;
    /// <summary>
    /// BetSide value passed in by BetInterface, "1" or "2".
    /// </summary>
    private string m_strBetSide;
    private BetInterface m_parent;
    private string battleType;
    private string battleId;

    public void Init(string type,string id, string side, BetInterface parent)
    {
        battleType = type;
        battleId = id;
        if (UserData.Instance.CrossServer.isGold())
        {
            m_tex.spriteName = "icon_coin_1";
        }
        else
        {
            m_tex.spriteName = "icon_dimond_2";
        }
        m_strBetSide = side;
        m_parent = parent;

    }

    void OnClickAdd()
    {
        // Empty or null text counts as "0" before adding. Text that is not numeric makes int.Parse
        // throw.
        if (m_input.text == string.Empty || m_input.text == null)
        {
            m_input.text = "0";
        }
        if (UserData.Instance.CrossServer.isGold())
        {
            // In gold mode each press adds 1000, so "2500" becomes "3500". In the other mode each
            // press adds 1.
            m_input.text = (int.Parse(m_input.text) + 1000).ToString();
        }
        else
        {
            m_input.text = (int.Parse(m_input.text) + 1).ToString();
        }
            
    }

    void OnClickMax()
    {
        // These are the same caps that OnSureButton enforces: 1000000 in gold mode and 5000
        // otherwise.
        if (UserData.Instance.CrossServer.isGold())
        {
            m_input.text = 1000000.ToString();
        }
        else
        {
            m_input.text = 5000.ToString();
        }
    }

    void OnCancelButton()
    {
        // Cancelling and finishing a successful bet both end here. The popup requests fresh odds
        // for the parent before it destroys itself.
        OnClickBet();
        Destroy(gameObject);
    }

    void OnSureButton()
    {
        // Empty input is ignored without a message.
        if (m_input.text == string.Empty)
        {
            return;
        }
        // The balance checks run before the cap checks. Gold mode compares against Coins and the
        // other mode against Cash. For example, with 5000 coins in gold mode, an input of 6000
        // shows "MoreThanCurrentCoins" and sends nothing.
        if (int.Parse(m_input.text) > UserData.Instance.Info.Coins && UserData.Instance.CrossServer.isGold())
        {
            UISystem.Instance.CreateMessageBox("GUI/CommonWindows/Alpha_MsgBox", (UIMessageBox layer) =>
            {
                Alpha_MsgBox msgbox = layer.GetComponent<Alpha_MsgBox>();
                msgbox.Init("MoreThanCurrentCoins", "dialog_sclose");
            });
            return;
        }
        if (int.Parse(m_input.text) > UserData.Instance.Info.Cash && !UserData.Instance.CrossServer.isGold())
        {
            UISystem.Instance.CreateMessageBox("GUI/CommonWindows/Alpha_MsgBox", (UIMessageBox layer) =>
            {
                Alpha_MsgBox msgbox = layer.GetComponent<Alpha_MsgBox>();
                msgbox.Init("MoreThanCurrentCoins", "dialog_sclose");
            });
            return;
        }
        if (int.Parse(m_input.text) > 1000000 && UserData.Instance.CrossServer.isGold())
        {
            UISystem.Instance.CreateMessageBox("GUI/CommonWindows/Alpha_MsgBox", (UIMessageBox layer) =>
            {
                Alpha_MsgBox msgbox = layer.GetComponent<Alpha_MsgBox>();
                msgbox.Init("InputOverflow", "dialog_sclose");
            });
            return;
        }
        if (int.Parse(m_input.text) > 5000 && !UserData.Instance.CrossServer.isGold())
        {
            UISystem.Instance.CreateMessageBox("GUI/CommonWindows/Alpha_MsgBox", (UIMessageBox layer) =>
            {
                Alpha_MsgBox msgbox = layer.GetComponent<Alpha_MsgBox>();
                msgbox.Init("InputOverflow", "dialog_sclose");
            });
            return;
        }
        WWWForm form = new WWWForm();
        form.AddField("Money", m_input.text);
        form.AddField("BattleId", battleId);
        form.AddField("Type", battleType);
        form.AddField("BetSide", m_strBetSide);
        // The loading screen opened here is closed by OnAckAdd.
        UISystem.Instance.StartLoading(null);
        GameServer.Instance.Request("bet.php?do=Bet", form, OnAckAdd);
    }

    void OnAckAdd(GameServer.Response res)
    {
        UISystem.Instance.OnLoadOK(null);
        if (res.NetError || !res.Success)
        {
            UISystem.Instance.OnLoadOK(null);
            return;
        }
        // The local balance is reduced by the amount still in the input, in the same currency that
        // was checked before sending.
        if (UserData.Instance.CrossServer.isGold())
        {
            UserData.Instance.Info.Coins -= int.Parse(m_input.text);
        }
        else
        {
            UserData.Instance.Info.Cash -= int.Parse(m_input.text);
        }
        OnCancelButton();
    }

    void OnClickBet()
    {
        WWWForm form = new WWWForm();

        // The request goes out only if CrossServer holds a battle type and id, even though the
        // form uses this popup's own stored values.
        if (UserData.Instance.CrossServer.GetBattleType() == null)
            return; 
        
        if (UserData.Instance.CrossServer.GetBattleId() == null)
            return;

        form.AddField("Type", battleType);
        form.AddField("BattleId", battleId);
        UISystem.Instance.StartLoading(null);
        GameServer.Instance.Request("bet.php?do=GetOdds", form, OnGetOdds);
    }

    void OnGetOdds(GameServer.Response res)
    {
        UISystem.Instance.OnLoadOK(null);
        if (!res.Success || res.NetError)
        {
            UISystem.Instance.Backward(gameObject);
            return;
        }
        // The parent is re-initialised with the new odds and with team info taken from
        // CrossServer.
        m_parent.Init(battleType, battleId, res.Data, UserData.Instance.CrossServer.GetTeamInfo());
    }
}
