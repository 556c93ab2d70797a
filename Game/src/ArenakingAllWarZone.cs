/*
 * Builds the arena war-zone screen: loading it shows a loading state, hides the rule text and asks
 * the server for the open zones. The reply stores the highest open zone id and broadcasts
 * "openZone" with each id from 1 upward to this object and its children, or closes the layer on
 * failure. The centered child's WarZoneIcon supplies the selected zone for the label and the rank
 * button. Rank replies pass their "Ranks" list to DynamisObj, which calls AddObjCallBack so each
 * created element can initialize its GetOpponentItem. Choosing a zone goes back to the previous
 * layer and initializes it as an ArenakingRank.
 */
using UnityEngine;
using LitJson;

public class ArenakingAllWarZone : UILayer {

    public GameObject m_objElement;
    public UIGrid m_gridParent;
    public DynamisObj m_DynamisObj;

    public StringIDLabel m_warZone;
    public UISprite m_sprWarZone;

    public GameObject m_objRuleTxt;

    public UICenterOnChild m_centerObj;
    public StringIDLabel m_objSelectWarZone;
    

    /// <summary>
    /// Stays 0 until the open-zone reply arrives, so until then ToZoneRank ignores every zone.
    /// </summary>
    private int m_maxZone = 0;
    private int m_warzone = 1;

    protected override void OnLoad (UISystem.Navigation op)
    {
        op.startLoading = true;
        m_objRuleTxt.SetActive(false);
        // Hooked before any request is sent, so every element DynamisObj creates later is passed
        // through AddObjCallBack.
        m_DynamisObj.m_CreateObjCallback = new DynamisObj.CreateObjCallback(this.AddObjCallBack);
        NetSOpenZoneInfo();

        m_centerObj.onFinished = new SpringPanel.OnFinished(OnCenterFinished);
    }

    public void Init(int warzone)
    {
        m_warzone = warzone;

        // Example: warzone 3 gives the string ID "warzone_3" and the sprite "jjc3".
        m_warZone.stringID = "warzone_" + m_warzone.ToString();
        m_sprWarZone.spriteName = "jjc" + m_warzone.ToString();
    }

    // 请求开放战区
    public void NetSOpenZoneInfo()
    {
        UISystem.Instance.StartLoading (gameObject);
        WWWForm form = new WWWForm ();
        form.AddField("Amount", 10);
        GameServer.Instance.Request("arenaking.php?do=OpenZoneInfo", form, NetROpenZoneInfo);
    }
    private void NetROpenZoneInfo(GameServer.Response ret)
    {
        UISystem.Instance.OnLoadOK (gameObject);
        if (ret.Success)
        {
            // Example: maxWarZoneId "4" broadcasts openZone with 1, 2, 3 and 4 to this object and
            // every descendant with a matching method; a value of 0 broadcasts nothing.
            m_maxZone = int.Parse(ret.Data["maxWarZoneId"].ToString());
            for (int i = 1; i <= m_maxZone; ++i)
            {
                BroadcastMessage("openZone", i);
            }
        }
        else
        {
            UISystem.Instance.Backward(gameObject);
        }
    }

    // 请求战区排名
    public void NetSMyWarZoneRank()
    {
        UISystem.Instance.StartLoading (gameObject);
        WWWForm form = new WWWForm ();
        form.AddField("Amount", 10);
        GameServer.Instance.Request("arenaking.php?do=MyWarZoneRank", form, NetRGetRanks);
    }
    public void NetSWarZoneRank(int warzone)
    {
        UISystem.Instance.StartLoading (gameObject);
        WWWForm form = new WWWForm ();
        form.AddField("Amount", 10);
        form.AddField("ZoneId", warzone);
        form.AddField("StartRank", 1);
        GameServer.Instance.Request("arenaking.php?do=MyWarZoneRank", form, NetRGetRanks);
    }

    private void NetSGetRanks()
    {
        UISystem.Instance.StartLoading (gameObject);
        NetSWarZoneRank(m_warzone);
    }

    private void NetRGetRanks(GameServer.Response ret)
    {
        UISystem.Instance.OnLoadOK (gameObject);
        if (ret.Success)
        {
            addElement(ret.Data);
        }
    }

    // 请求战区排名
    private void NetSGetMyRanks()
    {
        UISystem.Instance.StartLoading (gameObject);
        WWWForm form = new WWWForm ();
        form.AddField("Amount", 10);
        GameServer.Instance.Request("arenaking.php?do=GetMyRank", form, NetRGetMyRanks);
    }
    private void NetRGetMyRanks(GameServer.Response ret)
    {
        UISystem.Instance.OnLoadOK (gameObject);
        if (ret.Success)
        {
            addElement(ret.Data);
        }
    }

    private void addElement(JsonData data)
    {
        // Only the "Ranks" member of the reply is handed on; DynamisObj builds one element per
        // entry through AddObjCallBack.
        m_DynamisObj.Init(data["Ranks"]);
    }

    private void AddObjCallBack(GameObject obj, JsonData data)
    {
        GetOpponentItem item = obj.GetComponent<GetOpponentItem>();
        item.Init(data);
    }

    public void CreateRank(int warZone)
    {
        Init(warZone);
        // The layer Backward returns is used as an ArenakingRank; the second Init argument is true
        // here and false in ToZoneRank.
        UILayer layer = UISystem.Instance.Backward(gameObject);
        ArenakingRank rank = layer as ArenakingRank;
        rank.Init(warZone, true);
    }

    void OnRankAwards()
    {
        UISystem.Instance.CreateWindow("GUI/Arenaking/ArenakingRankAwards");
    }

    void OnWarZoneRank()
    {
        // Falls back to zone 1 when the centered child has no WarZoneIcon.
        WarZoneIcon zone = m_centerObj.centeredObject.GetComponent<WarZoneIcon>();
        if (zone != null)
            ToZoneRank(zone.m_warZoneID);
        else
            ToZoneRank(1);
    }

    void OnCenterFinished()
    {
        WarZoneIcon zone = m_centerObj.centeredObject.GetComponent<WarZoneIcon>();
        if (zone != null)
            m_objSelectWarZone.stringID = "warzone_" + zone.m_warZoneID.ToString();
        else
            m_objSelectWarZone.stringID = "warzone_" + 1;

    }

    void ToZoneRank(int warZone)
    {
        // Zones above the highest open id are ignored, which includes every zone before the
        // open-zone reply has set m_maxZone.
        if (warZone > this.m_maxZone)
            return;
        UILayer layer = UISystem.Instance.Backward(gameObject);
        ArenakingRank rank = layer as ArenakingRank;
        rank.Init(warZone, false);
    }

    void OnWarLog()
    {
        UISystem.Instance.CreateWindow("GUI/Arenaking/ArenakingFightRecord");
    }

    void OnWarZoneTxt()
    {
        m_objRuleTxt.SetActive(true);
    }

    void OnReturn()
    {
        UISystem.Instance.Backward(gameObject);
    }
}
