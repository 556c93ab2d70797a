/*
 * Fills a message box with the result of a deal. It shows a header and one row per entry in
 * `Rewards`, then the same for `Sells`, then a coin-gain header, then filler rows that pad the
 * grid. Each row's `ShowItem` points back at this box, so a click on any row reaches `OnClick`
 * here and closes the box.
 */
using UnityEngine;
using LitJson;

public class ShowHandleRusult : UIMessageBox
{
    public GameObject m_objItemPrefab;
    public UIGrid m_objGrid;
    MuseMainInterface m_objScript;
    /// <summary>
    /// Coins are compared against `UserData`, so this must run before `UserData` is updated with
    /// the new total. Row names carry a section prefix and a position: 0 for rewards, 1 for sells,
    /// 3 for coins and 4 for filler.
    /// </summary>
    public void Init(JsonData data, MuseMainInterface script)
    {
        m_objScript = script;
        if (data["Rewards"].Count > 0)
        {
            GameObject header = Instantiate(m_objItemPrefab) as GameObject;
            StringIDLabel headerLabel = header.GetComponentInChildren<StringIDLabel>();
            header.name = "0_0";
            header.transform.parent = m_objGrid.transform;
            header.transform.localScale = Vector3.one;
            header.transform.localPosition = new Vector3(0f, 0f, -2f);

            // A header is built in steps: setting `stringID` gives the localized text through
            // `text`, which is wrapped in an NGUI colour tag. `stringID` is then cleared and the
            // composed string written.
            headerLabel.FontSize = new Vector2(22f, 22f);
            headerLabel.stringID = "恭喜你,获得:";
            string title = "[FFEB82]" + headerLabel.text+"[-]";
            headerLabel.stringID = string.Empty;
            headerLabel.text = title;
            // Headers are initialized with the background hidden.
            header.GetComponent<ShowItem>().Init(gameObject,false);
        }
        for (int i = 0; i < data["Rewards"].Count; i++)
        {
            GameObject obj = Instantiate(m_objItemPrefab) as GameObject;
            obj.name = "0_" + (i + 1).ToString();
            obj.transform.parent = m_objGrid.transform;
            obj.transform.localScale = Vector3.one;
            obj.transform.localPosition = new Vector3(0f, 0f, -2f);

            StringIDLabel l = obj.GetComponentInChildren<StringIDLabel>();
            obj.GetComponent<ShowItem>().Init(gameObject);
            // A `Type` "1" reward with `Value` 3, 4 or 5 picks its string ID and colour. Other
            // values leave the label as the prefab had it.
            if (data["Rewards"][i]["Type"].ToString() == "1")
            {
                //suipian
                if (data["Rewards"][i]["Value"].ToString() == "3")
                {
                    l.stringID = "蓝色碎片";
                    string fragmentName = "[0000ff]" + l.text+"[-]";
                    l.stringID = string.Empty;
                    l.text = fragmentName + "\t[ffffff]* " + data["Rewards"][i]["Num"]+"[-]";
                }
                else if (data["Rewards"][i]["Value"].ToString() == "4")
                {
                    l.stringID = "紫色碎片";
                    string fragmentName = "[ff00ff]" + l.text+"[-]";
                    l.stringID = string.Empty;
                    l.text = fragmentName + "\t[ffffff]* " + data["Rewards"][i]["Num"]+"[-]";
                }
                else if (data["Rewards"][i]["Value"].ToString() == "5")
                {
                    l.stringID = "金色碎片";
                    string fragmentName = "[ffff11]" + l.text+"[-]";
                    l.stringID = string.Empty;
                    l.text = fragmentName + "\t[ffffff]* " + data["Rewards"][i]["Num"] + "[-]";
                }
            }
            else if (data["Rewards"][i]["Type"].ToString() == "2")
            {
                string star = "[ffffff]";
                if (Singleton<RuneDataBase>.Instance.GetRuneForID(data["Rewards"][i]["Value"].ToString()).Star == 1)
                {
                    star = "[ffffff]";
                }
                else if (Singleton<RuneDataBase>.Instance.GetRuneForID(data["Rewards"][i]["Value"].ToString()).Star == 2)
                {
                    star = "[00ff00]";
                }
                else if (Singleton<RuneDataBase>.Instance.GetRuneForID(data["Rewards"][i]["Value"].ToString()).Star == 3)
                {
                    star = "[0000ff]";
                }
                else if (Singleton<RuneDataBase>.Instance.GetRuneForID(data["Rewards"][i]["Value"].ToString()).Star == 4)
                {
                    star = "[ff00ff]";
                }
                else if (Singleton<RuneDataBase>.Instance.GetRuneForID(data["Rewards"][i]["Value"].ToString()).Star == 5)
                {
                    star = "[ffff00]";
                }
                l.text = star + Singleton<RuneDataBase>.Instance.GetRuneForID(data["Rewards"][i]["Value"].ToString()).RuneName + "[-]" + "\t[ffffff]* " + data["Rewards"][i]["Num"]+"[-]";
            }
        }
        if (data["Sells"].Count > 0)
        {
            GameObject header = Instantiate(m_objItemPrefab) as GameObject;
            StringIDLabel headerLabel = header.GetComponentInChildren<StringIDLabel>();
            header.name = "1_0";
            header.transform.parent = m_objGrid.transform;
            header.transform.localScale = Vector3.one;
            header.transform.localPosition = new Vector3(0f, 0f, -2f);

            headerLabel.FontSize = new Vector2(22f, 22f);
            headerLabel.stringID = "你出售了以下物品：";
            string title = "[FFEB82]" + headerLabel.text + "[-]";
            headerLabel.stringID = string.Empty;
            headerLabel.text = title;
            header.GetComponent<ShowItem>().Init(gameObject,false);
        }
        for (int i = 0; i < data["Sells"].Count; i++)
        {
            GameObject obj = Instantiate(m_objItemPrefab) as GameObject;
            obj.name = "1_" + (i + 1).ToString();
            obj.transform.parent = m_objGrid.transform;
            obj.transform.localScale = Vector3.one;
            obj.transform.localPosition = new Vector3(0f, 0f, -2f);

            StringIDLabel l = obj.GetComponentInChildren<StringIDLabel>();
            obj.GetComponent<ShowItem>().Init(gameObject);
            // A sell `Value` of 1 to 5 picks the string ID; other values keep the prefab's ID.
            // Every sell row is then wrapped in white with its `Num` appended.
            if (data["Sells"][i]["Value"].ToString() == "1")
            {
                l.stringID = "破碎的符文";
            }
            else if (data["Sells"][i]["Value"].ToString() == "2")
            {
                l.stringID = "遗失的符文";
            }
            else if (data["Sells"][i]["Value"].ToString() == "3")
            {
                l.stringID = "奇怪的符文";
            }
            else if (data["Sells"][i]["Value"].ToString() == "4")
            {
                l.stringID = "断裂的符文";
            }
            else if (data["Sells"][i]["Value"].ToString() == "5")
            {
                l.stringID = "孩子的涂鸦";
            }
            string str = "[ffffff]" + l.text + "[-]";
            l.stringID = string.Empty;
            l.text = str + "\t[ffffff]* " + data["Sells"][i]["Num"]+"[-]";
        }
        // The gain is the new total minus the stored total, e.g. 1700 - 500 = 1200. Its header
        // appears only when the gain is positive.
        long coins = System.Int64.Parse(data["Coins"].ToString()) - UserData.Instance.Info.Coins;
        if (coins > 0)
        {
            GameObject header = Instantiate(m_objItemPrefab) as GameObject;
            StringIDLabel headerLabel = header.GetComponentInChildren<StringIDLabel>();
            header.name = "3_0";
            header.transform.parent = m_objGrid.transform;
            header.transform.localScale = Vector3.one;
            header.transform.localPosition = new Vector3(0f, 0f, -2f);

            headerLabel.FontSize = new Vector2(22f, 22f);
            headerLabel.stringID = "共获得金币：";
            string title = "[FFEB82]" + headerLabel.text;
            headerLabel.stringID = string.Empty;
            headerLabel.text = title + "  " + coins.ToString()+"[-]";
            header.GetComponent<ShowItem>().Init(gameObject,false);
        }
        // Padding starts at `Rewards` + `Sells` + 2 and runs to 8. For example, 2 rewards and 1
        // sell add filler rows 5 to 8, four in all; 7 or more entries add none.
        for (int i = data["Rewards"].Count + data["Sells"].Count+2; i <= 8; ++i)
        {
            GameObject obj = Instantiate(m_objItemPrefab) as GameObject;
            StringIDLabel l = obj.GetComponentInChildren<StringIDLabel>();
            obj.name = "4_" + i;
            obj.transform.parent = m_objGrid.transform;
            obj.transform.localScale = Vector3.one;
            obj.transform.localPosition = new Vector3(0f, 0f, -2f);
            obj.GetComponent<ShowItem>().Init(gameObject);
        }
        m_objGrid.Reposition();
    }
    /// <summary>
    /// Row clicks are forwarded here too. The guide is told before `Confirm` closes the box.
    /// </summary>
    void OnClick()
    {
        Singleton<GuideSystem>.Instance.OnEvent(GuideEvent.ClickMuseHandleResult,m_objScript.m_objWrapper);
        Confirm();
    }
}
