/*
 * Shows the arena reward table. On load it asks the server for rewards, and NetRWarZoneReward
 * instantiates one row per reward directly under the grid instead of through DynamisObj: first the
 * rank-range rewards, then each zone's rewards from the highest zone down. Rows are named with a
 * running counter, and the grid is repositioned once all are added. A failed request closes the
 * window.
 */
using System;
using System.Security.Cryptography;
using UnityEngine;
using LitJson;
using System.Security.Cryptography.X509Certificates;

public class ArenakingRankAwards : UILayer
{
    public DynamisObj m_DynamisObj;
    public GameObject m_objAwardElement;
    public UIGrid m_Rankparent;

    protected override void OnLoad(UISystem.Navigation op)
    {
        op.startLoading = true;
        m_DynamisObj.m_CreateObjCallback = AddObjCallBack;

        NetSGetRankAwards();
    }

    void NetSGetRankAwards()
    {
        UISystem.Instance.StartLoading(gameObject);

        WWWForm form = new WWWForm();
        form.AddField("Amount", 10);
        GameServer.Instance.Request("arenaking.php?do=WarZoneReward", form, NetRWarZoneReward);
    }

    void NetRGetRankAwards(GameServer.Response ret)
    {
        UISystem.Instance.OnLoadOK(gameObject);
        if (ret.Success)
        {
        }
    }

    void NetRWarZoneReward(GameServer.Response ret)
    {
        if (ret.Success)
        {
            UISystem.Instance.OnLoadOK(gameObject);
            m_Rankparent.transform.DetachChildren();
            m_Rankparent.gameObject.transform.DetachChildren();
            int itemId = 0;
            if (ret.Data.Contains("RankReward") && ret.Data["RankReward"].IsArray)
            {
                for (int i = 0; i < ret.Data["RankReward"].Count; i++)
                {
                    GameObject obj = (GameObject)GameObject.Instantiate(m_objAwardElement);
                    // Names are zero-padded to three digits so that text order matches creation
                    // order, e.g. "009" before "010".
                    obj.name = itemId.ToString("000");
                    itemId++;
                    obj.transform.parent = m_Rankparent.transform;
                    obj.transform.localScale = Vector3.one;
                    obj.transform.localPosition = new Vector3(0, 0, 0);
                    ArenakingRankAwardsItem awardItem = obj.GetComponent<ArenakingRankAwardsItem>();
                    // Rank rows get zone 6 and a range text such as "1~10" built from min and max;
                    // the non-empty text keeps the zone art hidden.
                    string awardNumText = ret.Data["RankReward"][i]["min"].ToString() + "~" + ret.Data["RankReward"][i]["max"].ToString();
                awardItem.Init(6, awardNumText, ret.Data["RankReward"][i]["award"]);
                }
            }
            
            if (ret.Data.Contains("WarZoneReward"))
            {
                // WarZoneReward is keyed by the strings "1" to N, N being its count, and is read
                // from N down; e.g. a count of 3 reads "3", "2", "1".
                for (int i = ret.Data["WarZoneReward"].Count; i > 0; i--)
                {
                    for (int j = 0; j < ret.Data["WarZoneReward"][i.ToString()].Count; j++)
                    {
                        GameObject obj = (GameObject)GameObject.Instantiate(m_objAwardElement);
                        obj.name = itemId.ToString("000");
                        itemId++;
                        obj.transform.parent = m_Rankparent.transform;
                        obj.transform.localScale = Vector3.one;
                        obj.transform.localPosition = new Vector3(0, 0, 0);
                        ArenakingRankAwardsItem awardItem = obj.GetComponent<ArenakingRankAwardsItem>();
                        // The counter has already been advanced here, so when it reaches 17 it
                        // jumps to 18 and the next row is named "018" rather than "017".
                        if (itemId == 17)
                        {
                            itemId = 18;
                        }
                        // Zone rows pass an empty text, which makes the item show that zone's art.
                        awardItem.Init(i, "", ret.Data["WarZoneReward"][i.ToString()][j]);
                    }
                }
            }
            

            m_Rankparent.Reposition();
        }
        else
        {
            UISystem.Instance.OnWindowLoadFailedAndBackward(this);
        }
    }


    void AddObjCallBack(GameObject obj, JsonData data)
    {
        ArenakingRankAwardsItem awardItem = obj.GetComponent<ArenakingRankAwardsItem>();
    }

    void OnReturn()
    {
        UISystem.Instance.Backward(gameObject);
    }
}
