/*
 * Builds and shows a sweep reward panel from the Sweep reply. Init creates grid rows from one
 * prefab: a header, coins, trial stones when present and positive, exp, anger, then one row per
 * card and per chip found in the card database. Each row forwards its click back here through
 * ShowItem1. OnClick closes the panel and copies the level and exp figures from the reply into
 * UserData.
 */
using UnityEngine;
using System;
using LitJson;

public class ShowSweepResult : MonoBehaviour
{
    /// <summary>
    /// The row prefab must contain a StringIDLabel child and a ShowItem1 component, since every row
    /// uses both.
    /// </summary>
    public GameObject m_objItemPrefab;
    public UIGrid m_objGrid;
    JsonData m_Jsdata;
    public void Init(JsonData data)
    {
        m_Jsdata = data;
        // Every row is parented to the grid at scale 1 and z -2, and each gets its own name.
        GameObject go = (GameObject)UnityEngine.Object.Instantiate(m_objItemPrefab);
        StringIDLabel ziti = go.GetComponentInChildren<StringIDLabel>();
        go.name = "0_0";
        go.transform.parent = m_objGrid.transform;
        go.transform.localScale = Vector3.one;
        go.transform.localPosition = new Vector3(0, 0, -2);
        // After the string ID is set, the label's text is read as the resolved string. The ID is
        // then cleared and the composed red text is written in its place.
        ziti.stringID = "恭喜你,获得:";
        string show = "[ff0000]" + ziti.text + "[-]";
        ziti.stringID = string.Empty;
        ziti.text = show;
        go.GetComponent<ShowItem1>().Init(gameObject);

        GameObject go1 = (GameObject)UnityEngine.Object.Instantiate(m_objItemPrefab);
        StringIDLabel ziti1 = go1.GetComponentInChildren<StringIDLabel>();
        go1.name = "1_0";
        go1.transform.parent = m_objGrid.transform;
        go1.transform.localScale = Vector3.one;
        go1.transform.localPosition = new Vector3(0, 0, -2);
        ziti1.stringID = "dungeonAward1";
        string show1 = "[ff0000]" + ziti1.text;
        ziti1.stringID = string.Empty;
        // Coins comes from Award.Coins, shown as "<label> * <coins>".
        ziti1.text = show1 + " * " + data["Award"]["Coins"].ToString() + "[-]";
        go1.GetComponent<ShowItem1>().Init(gameObject);

        // The trial stone row appears only when Award has TrialStone and it parses to more than 0.
        if (data["Award"].Contains("TrialStone") && int.Parse(data["Award"]["TrialStone"].ToString()) > 0)
        {
            GameObject go5 = (GameObject)UnityEngine.Object.Instantiate(m_objItemPrefab);
            StringIDLabel ziti5 = go5.GetComponentInChildren<StringIDLabel>();
            go5.name = "new_1_0";
            go5.transform.parent = m_objGrid.transform;
            go5.transform.localScale = Vector3.one;
            go5.transform.localPosition = new Vector3(0, 0, -2);
            ziti5.stringID = "ui_devilTrials_trialsStone";
            string show5 = "[ff0000]" + ziti5.text;
            ziti5.stringID = string.Empty;
            ziti5.text = show5 + " * " + data["Award"]["TrialStone"].ToString() + "[-]";
            go5.GetComponent<ShowItem1>().Init(gameObject);
        }

        GameObject go2 = (GameObject)UnityEngine.Object.Instantiate(m_objItemPrefab);
        StringIDLabel ziti2 = go2.GetComponentInChildren<StringIDLabel>();
        go2.name = "2_0";
        go2.transform.parent = m_objGrid.transform;
        go2.transform.localScale = Vector3.one;
        go2.transform.localPosition = new Vector3(0, 0, -2);
        // The exp row uses the literal "Exp" and no string ID.
        string show2 = "[ff0000]Exp";
        ziti2.stringID = string.Empty;
        ziti2.text = show2 + " * " + data["Award"]["Exp"].ToString() + "[-]";
        go2.GetComponent<ShowItem1>().Init(gameObject);

        GameObject go3 = (GameObject)UnityEngine.Object.Instantiate(m_objItemPrefab);
        StringIDLabel ziti3 = go3.GetComponentInChildren<StringIDLabel>();
        go3.name = "3_0";
        go3.transform.parent = m_objGrid.transform;
        go3.transform.localScale = Vector3.one;
        go3.transform.localPosition = new Vector3(0, 0, -2);
        ziti3.stringID = "dungeonAnger";
        string show3 = "[ff0000]" + ziti3.text;
        ziti3.stringID = string.Empty;
        ziti3.text = show3 + " * " + data["Award"]["Anger"].ToString() + "[-]";
        go3.GetComponent<ShowItem1>().Init(gameObject);

        // Each card row is colored by star rank: 3, 4 and 5 have their own colors, and every other
        // value gets the last color.
        for (int i = 0; i < data["Award"]["Cards"].Count; ++i)
        {
            GameObject go4 = (GameObject)UnityEngine.Object.Instantiate(m_objItemPrefab);
            StringIDLabel ziti4 = go4.GetComponentInChildren<StringIDLabel>();
            go4.name = "4_" + i.ToString();
            go4.transform.parent = m_objGrid.transform;
            go4.transform.localScale = Vector3.one;
            go4.transform.localPosition = new Vector3(0, 0, -2);
            CardData card = Singleton<CardDataBase>.Instance.GetCardForID(data["Award"]["Cards"][i]["CardId"].ToString());
            // An ID missing from the card database destroys the row just made and skips that
            // entry.
            if (card == null)
            {
                UnityEngine.Object.Destroy(go4);
                continue;
            }
            string show4 = "";
            if (card.Star == 3)
            {
                show4 = "[00ffff]" + card.CardName;
            }
            else if (card.Star == 4)
            {
                show4 = "[ff00ff]" + card.CardName;
            }
            else if (card.Star == 5)
            {
                show4 = "[ffaa00]" + card.CardName;
            }
            else
            {
                show4 = "[0000ff]" + card.CardName;
            }
            ziti4.stringID = string.Empty;
            ziti4.text = show4 + " " + LanguageSystem.Instance.IDTable.GetUIString("Award_4") + " X " + data["Award"]["Cards"][i]["Num"].ToString();
            go4.GetComponent<ShowItem1>().Init(gameObject);
        }

        // Chips follow the same pattern as cards, using ChipId, the "chip" UI string and names
        // starting with 7_.
        for (int i = 0; i < data["Award"]["Chips"].Count; ++i)
        {
            GameObject go4 = (GameObject)UnityEngine.Object.Instantiate(m_objItemPrefab);
            StringIDLabel ziti4 = go4.GetComponentInChildren<StringIDLabel>();
            go4.name = "7_" + i.ToString();
            go4.transform.parent = m_objGrid.transform;
            go4.transform.localScale = Vector3.one;
            go4.transform.localPosition = new Vector3(0, 0, -2);
            CardData card = Singleton<CardDataBase>.Instance.GetCardForID(data["Award"]["Chips"][i]["ChipId"].ToString());
            if (card == null)
            {
                UnityEngine.Object.Destroy(go4);
                continue;
            }
            string show4 = "";
            if (card.Star == 3)
            {
                show4 = "[00ffff]" + card.CardName;
            }
            else if (card.Star == 4)
            {
                show4 = "[ff00ff]" + card.CardName;
            }
            else if (card.Star == 5)
            {
                show4 = "[ffaa00]" + card.CardName;
            }
            else
            {
                show4 = "[0000ff]" + card.CardName;
            }
            ziti4.stringID = string.Empty;
            ziti4.text = show4 + " " + LanguageSystem.Instance.IDTable.GetUIString("chip") + " X " + data["Award"]["Chips"][i]["Num"].ToString();
            go4.GetComponent<ShowItem1>().Init(gameObject);
        }

        // Repositions once, after every row, including any destroyed ones, has been handled.
        m_objGrid.Reposition();
    }
    void OnClick()
    {
        // Destroy takes effect at the end of the frame, so the updates below still run.
        Destroy(gameObject);
        // A full user info request is made only when the new level is above the local one; exp
        // values are copied in either case.
        if (int.Parse(m_Jsdata["UserLevelInfo"]["Level"].ToString()) > UserData.Instance.Info.Level)
        {
            UserData.Instance.RequestUserInfo();
        }
        UserData.Instance.Info.Exp = int.Parse(m_Jsdata["UserLevelInfo"]["Exp"].ToString());
        UserData.Instance.Info.PrevExp = int.Parse(m_Jsdata["UserLevelInfo"]["PrevExp"].ToString());
        int nextExp = 0;
        // NextExp uses TryParse, so a non-numeric value leaves nextExp at 0.
        int.TryParse(m_Jsdata["UserLevelInfo"]["NextExp"].ToString(), out nextExp);
        UserData.Instance.Info.NextExp = nextExp;
    }
}
