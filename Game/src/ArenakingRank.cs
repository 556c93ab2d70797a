/*
 * Shows a war zone leaderboard. Init stores the zone, sets the zone title and sprite, and requests
 * either the player's own zone ranking or a given zone's top ranks. Both replies go to
 * NetRGetRanks, which gives the Ranks array to DynamisObj; DynamisObj creates a row per entry and
 * AddObjCallBack initialises each one with the stored zone.
 */
using System.Security.Cryptography;
using UnityEngine;
using LitJson;
using System.Security.Cryptography.X509Certificates;

public class ArenakingRank : UILayer
{
    public GameObject m_objElement;
    public UIGrid m_gridParent;
    public DynamisObj m_DynamisObj;
    public StringIDLabel m_warZone;
    public UISprite m_sprWarZone;

    int m_iwarzone = 1;
    int m_serverWarZone = 1;

    protected override void OnLoad(UISystem.Navigation op)
    {
        op.startLoading = true;
        m_DynamisObj.m_CreateObjCallback = AddObjCallBack;
    }

    public void Init(int warzone, bool bMyRank)
    {
        m_iwarzone = warzone;

        if (bMyRank)
        {
            NetSMyWarZoneRank();
        }
        else
        {
            NetSWarZoneRank(m_iwarzone);
        }
        

        // The zone number picks both the title key and the sprite, e.g. zone 3 gives "warzone_3"
        // and "jjc3".
        m_warZone.stringID = "warzone_" + m_iwarzone.ToString();
        m_sprWarZone.spriteName = "jjc" + m_iwarzone.ToString();
    }

    public void NetSMyWarZoneRank()
    {
        UISystem.Instance.StartLoading(gameObject);

        WWWForm form = new WWWForm();
        // Requests up to 150 entries; unlike NetSWarZoneRank, the list is not cleared first.
        form.AddField("Amount", 150);
        GameServer.Instance.Request("arenaking.php?do=MyWarZoneRank", form, NetRGetRanks);
    }

    public void NetSWarZoneRank(int warzone)
    {
        UISystem.Instance.StartLoading(gameObject);
        m_DynamisObj.Clear();

        WWWForm form = new WWWForm();
        form.AddField("Amount", 150);
        form.AddField("ZoneId", warzone);
        // Starts from rank 1 of the given zone, with the same 150-entry amount.
        form.AddField("StartRank", 1);
        GameServer.Instance.Request("arenaking.php?do=WarZoneRank", form, NetRGetRanks);
    }

    void NetSGetRanks()
    {
        UISystem.Instance.StartLoading(gameObject);
        NetSWarZoneRank(m_iwarzone);
    }

    void NetRGetRanks(GameServer.Response ret)
    {
        if (ret.Success)
        {
            UISystem.Instance.OnLoadOK(gameObject);

            addElement(ret.Data);
        }
        else
        {
            // A failed rank request closes the window.
            UISystem.Instance.OnWindowLoadFailedAndBackward(this);
        }
    }

    void NetSGetMyRanks()
    {
        UISystem.Instance.StartLoading(gameObject);
        m_DynamisObj.Clear();

        WWWForm form = new WWWForm();
        form.AddField("Amount", 150);
        GameServer.Instance.Request("arenaking.php?do=GetMyRank", form, NetRGetMyRanks);
    }

    /// <summary>
    /// Unlike NetRGetRanks, a failed reply here only closes the loading overlay and keeps the
    /// window open.
    /// </summary>
    void NetRGetMyRanks(GameServer.Response ret)
    {
        UISystem.Instance.OnLoadOK(gameObject);
        if (ret.Success)
        {
            addElement(ret.Data);
        }
    }

    void addElement(JsonData data)
    {
        m_DynamisObj.Init(data["Ranks"]);
    }

    void AddObjCallBack(GameObject obj, JsonData data)
    {
        ArenakingRankItem rItem = obj.GetComponent<ArenakingRankItem>();
            rItem.Init(m_iwarzone, data);
    }

    void OnRankAwards()
    {
        UISystem.Instance.CreateWindow("GUI/Arenaking/ArenakingRankAwards");
    }

    void OnAllWarZone() {
        UISystem.Instance.CreateWindow("GUI/Arenaking/ArenakingAllWarZone",delegate (UILayer layer) {
        });
    }

    void OnWarLog() {
        UISystem.Instance.CreateWindow("GUI/Arenaking/ArenakingFightRecord");
    }

    void OnReturn()
    {
        UISystem.Instance.Backward(gameObject);
    }
}
