/*
 * Shows the betting panel for one battle. Init fills team names, odds, stake totals, currency
 * icons and button states from an odds object and a team-info object, then restarts a countdown.
 * When the countdown ends, Over requests the odds again for the stored type and id, and OnGetOdds
 * passes the reply back into Init with the same team info, so the panel keeps refreshing. The side
 * buttons open a BetWindows child that is given this panel and later calls Init on it too.
 */
using UnityEngine;
using LitJson;

public class BetInterface : UILayer
{
    
    private JsonData m_JsData;
    /// <summary>
    /// The team info is kept so that each odds refresh can call Init again without fetching the
    /// teams.
    /// </summary>
    private JsonData m_JsInfo;

    public UILabel blueName;
    public UILabel blueServer;
    public UILabel redName;
    public UILabel redServer;
    public UILabel bluepeilv;
    public UILabel redPeilv;
    public UIButton m_BtnBlue;
    public UIButton m_BtnRed;
    public StringIDLabel m_strlabelBlue;
    public StringIDLabel m_strlabelRed;

    public GameObject m_objBetWindowsPrefab;

    public UILabel m_labelGem;
    public UILabel m_labelCoin;
    public UISprite m_texL;
    public UISprite m_texR;
    public UILabel m_labelNumL;
    public UILabel m_labelNumR;
    /// <summary>
    /// The battle type and id are stored so they can be sent with the GetOdds request and handed to
    /// each BetWindows popup.
    /// </summary>
    private string battleType;
    private string battleId;

    public TimeCountdown timer;

    protected override void OnLoad(UISystem.Navigation op)
    {
        
    }

    public void Init(string type,string id, JsonData js,JsonData info)
    {
        battleType = type;
        battleId = id;
        m_JsInfo = info;
        m_labelGem.text = UserData.Instance.Info.Cash.ToString();
        m_labelCoin.text = UserData.Instance.Info.Coins.ToString();
        m_JsData = js;
        blueName .text= info["BlueTeam"]["ServerName"].ToString();
        redName .text= info["RedTeam"]["ServerName"].ToString();
        blueServer .text= info["BlueTeam"]["Server"].ToString();
        redServer.text = info["RedTeam"]["Server"].ToString();

        // The odds arrive as "blue:red" and must contain a colon, or ss[1] throws. A side whose
        // odds are "0" shows "-.-". For example, "3:0" shows blue as "1:3" and red as "-.-".
        string[] ss = js["odds"].ToString().Split(':');
        if (ss[0]=="0")
            bluepeilv.text = "-.-";
        else
            bluepeilv.text = "1:" + ss[0];

        if (ss[1] == "0")
            redPeilv.text = "-.-";
        else
            redPeilv.text = "1:" + ss[1];

        // An isBet value of "1" disables both side buttons and switches their labels to the
        // "yijingcai" string ID. Any other value enables both buttons and uses "jingcai".
        if (js["isBet"].ToString() == "1")
        {
            m_BtnBlue.isEnabled = false;
            m_BtnRed.isEnabled = false;

            m_strlabelBlue.stringID = "yijingcai" ;
            m_strlabelRed.stringID = "yijingcai";
        }
        else
        {
            m_BtnBlue.isEnabled = true;
            m_BtnRed.isEnabled = true;

            m_strlabelBlue.stringID = "jingcai";
            m_strlabelRed.stringID = "jingcai";
        }

        // The icon follows the CrossServer gold mode, which is the same test BetWindows uses to
        // pick the currency and its limits.
        if (UserData.Instance.CrossServer.isGold())
        {
            m_texL.spriteName = "icon_coin_1";
            m_texR.spriteName = "icon_coin_1";
        }
        else
        {
            m_texL.spriteName = "icon_dimond_2";
            m_texR.spriteName = "icon_dimond_2";
        }

        // betMoney is split the same way as odds, so "left:right" gives the left and right stake
        // labels in that order.
        string[] moneys = js["betMoney"].ToString().Split(':');

        m_labelNumL.text = moneys[0];
        m_labelNumR.text = moneys[1] ;

        // Each Init resets the countdown and registers Over again, and each GetOdds reply calls
        // Init, so the refresh cycle repeats for as long as replies succeed.
        timer.setTime(int.Parse(js["refreshTime"].ToString()));
        timer.SetCallback(Over);
    }

    public void Over()
    {
        WWWForm form = new WWWForm();
        form.AddField("Type", battleType);
        form.AddField("BattleId", battleId);
        GameServer.Instance.Request("bet.php?do=GetOdds", form, OnGetOdds);
    }

    void OnGetOdds(GameServer.Response res)
    {
        UISystem.Instance.OnLoadOK(gameObject);
        if (!res.Success || res.NetError)
        {
            UISystem.Instance.Backward(gameObject);
            return;
        }
        // Only the odds part is replaced. The team info from the first Init is reused.
        Init(battleType, battleId, res.Data, m_JsInfo);
    }

    void OnClickBack()
    {
        UISystem.Instance.Backward(gameObject);
    }

    void OnClickBlueBet()
    {
        // BetSide "1" is sent for blue and "2" for red.
        CreateBetWindows("1");
    }

    void OnClickRedBet()
    {
        CreateBetWindows("2");
    }

    void CreateBetWindows(string side)
    {
        GameObject obj = GameObject.Instantiate(m_objBetWindowsPrefab) as GameObject;
        // The popup is parented to this layer, with its scale reset and its position moved to the
        // layer's origin.
        obj.transform.parent = gameObject.transform;
        obj.transform.localScale = Vector3.one;
        obj.transform.localPosition = new Vector3(0, 0, -15);
        BetWindows windows =obj.GetComponent<BetWindows>();
        windows.Init(battleType, battleId, side, this);
    }

    void OnClickMy()
    {
        UISystem.Instance.CreateWindow("GUI/CrossServerBattle/BetContentInterface");
    }
}
