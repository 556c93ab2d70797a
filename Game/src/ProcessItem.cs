/*
 * Fills one match row with both teams' server number and name, and sets its bet button by
 * BetStatus. Clicking bet asks the server for this battle's odds and opens the betting window with
 * the odds and this row's data.
 */
using UnityEngine;
using LitJson;

public class ProcessItem : MonoBehaviour
{
    public UISprite m_btnBK;
    public UILabel m_Left;
    public UILabel m_Right;
    JsonData m_JsData;
    public StringIDLabel m_btnName;
    public void Init(JsonData d)
    {
        // The left label shows the BlueTeam and the right label shows the RedTeam.
        m_Left.text = d["BlueTeam"]["Server"].ToString() + d["BlueTeam"]["ServerName"].ToString();
        m_Right.text = d["RedTeam"]["Server"].ToString() + d["RedTeam"]["ServerName"].ToString();
        // "0" disables the button and "1" enables it. "2" switches the text to the already-bet
        // string and leaves the button's enabled state as it was.
        if (d["BetStatus"].ToString() == "0")
        {
            m_btnBK.spriteName = "black";
            // The UIButton sits on the sprite's parent object.
            m_btnBK.gameObject.transform.parent.GetComponent<UIButton>().isEnabled=false;
            m_btnName.stringID = "jingcai";
        }
        else if (d["BetStatus"].ToString() == "1")
        {
            m_btnBK.spriteName = "redBtn";
            m_btnBK.gameObject.transform.parent.GetComponent<UIButton>().isEnabled=true;
            m_btnName.stringID = "jingcai";
        }
        else if (d["BetStatus"].ToString() == "2")
        {
            m_btnBK.spriteName = "black";
            m_btnName.stringID = "yijingcai";
        }
        m_JsData = d;
    }
    void OnClickBet()
    {
        WWWForm form = new WWWForm();
        // Without a battle type, no request is sent.
        if (UserData.Instance.CrossServer.GetBattleType() == null)
        {
            return;
        }
        form.AddField("Type", UserData.Instance.CrossServer.GetBattleType());
        form.AddField("BattleId", m_JsData["BattleId"].ToString());
        UISystem.Instance.StartLoading(null);
        GameServer.Instance.Request("bet.php?do=GetOdds", form, OnGetOdds);
    }
    void OnGetOdds(GameServer.Response res)
    {
        // On failure, Backward is called with this row's gameObject.
        UISystem.Instance.OnLoadOK(gameObject);
        if (!res.Success || res.NetError)
        {
            UISystem.Instance.Backward(gameObject);
            return;
        }

        UISystem.Instance.CreateWindow("GUI/CrossServerBattle/BetInterface", delegate(UILayer layer)
        {
            // m_JsData holds the row passed to the last Init.
            layer.GetComponent<BetInterface>().Init(UserData.Instance.CrossServer.GetBattleType(), m_JsData["BattleId"].ToString(), res.Data, m_JsData);
        });
    }
}
