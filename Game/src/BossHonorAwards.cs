/*
 * Fills a scrollable grid with reward rows from three server JSON lists: rank awards, win awards
 * and honor-band awards, added in that order. Init stores the lists and shows the player's honor,
 * then AddAwards clears the old rows, resets the running counter and calls the three builders.
 * Each builder reads entries that either hold an "Awards" array of several awards or are a single
 * award with AwardType. Each award goes to InstantiateElement, which clones the row prefab, names
 * it by the counter and sets its icon, text, rank type and rank label. Honor rows then have their
 * label replaced by a computed "start-end" honor range.
 */
using UnityEngine;
using LitJson;

public class BossHonorAwards : UILayer
{
    JsonData m_pobjRankAwards;
    JsonData m_pobjWinAward;
    JsonData m_pobjHonorAwards;

    /// <summary>
    /// The row prefab; each clone must carry a HonorAwardElement component.
    /// </summary>
    public GameObject m_objHonorAwardElement;

    public UIGrid m_Rankparent;
    public UILabel m_labelMyHonor;

    /// <summary>
    /// Counts rows created since the last AddAwards and is used only to name rows in creation
    /// order.
    /// </summary>
    int m_n32Num;

    protected override void OnLoad(UISystem.Navigation op)
    {
    }

    public void Init(int honor, JsonData rankAwards, JsonData winAward, JsonData honorAwards)
    {
        m_pobjRankAwards = rankAwards;
        m_pobjWinAward = winAward;
        m_pobjHonorAwards = honorAwards;
        m_labelMyHonor.text = honor.ToString();
        AddAwards();
    }

    void AddAwards()
    {
        // The grid's parent must carry a UIDraggablePanel; resetting it scrolls the list back to
        // its start before the rows change.
        UIDraggablePanel draggablePanel = (UIDraggablePanel)m_Rankparent.transform.parent.GetComponent<UIDraggablePanel>();
        draggablePanel.ResetPosition();

        for (int i = 0; i < m_Rankparent.transform.childCount; i++)
        {
            // Destroy is deferred to the end of the frame, so DetachChildren removes the old rows
            // from the grid right away and only the new rows built below remain as children.
            Destroy(m_Rankparent.transform.GetChild(i).gameObject);
        }
        m_Rankparent.transform.DetachChildren();

        // Restarting at zero makes the first new row "0000000000".
        m_n32Num = 0;

        AddRandAwards();
        AddRandWinAward();
        AddRandHonorAwards();
    }

    /// <summary>
    /// Each rank entry may wrap several awards in "Awards", all labelled with that entry's
    /// StartRank, or be one award itself; entries with neither key are skipped. StartRank must be
    /// present in both cases, and AwardAmount defaults to an empty string.
    /// </summary>
    void AddRandAwards()
    {
        Debug.Log(m_pobjRankAwards.ToJson());
        for (int i = 0; i < m_pobjRankAwards.Count; i++)
        {
            if (m_pobjRankAwards[i].Contains("Awards"))
            {
                for (int j = 0; j < m_pobjRankAwards[i]["Awards"].Count; j++)
                {
                    int awardType = int.Parse(m_pobjRankAwards[i]["Awards"][j]["AwardType"].ToString());
                    string awardValue = m_pobjRankAwards[i]["Awards"][j]["AwardValue"].ToString();
                    string awardAmount = "";
                    if (m_pobjRankAwards[i]["Awards"][j].Contains("AwardAmount"))
                    {
                        awardAmount = m_pobjRankAwards[i]["Awards"][j]["AwardAmount"].ToString();
                    }
                    string startRank = m_pobjRankAwards[i]["StartRank"].ToString();

                    HonorAwardElement honorAwardElement = InstantiateElement(awardType, awardValue, awardAmount, HonorAwardElement.RankType.RankAwards, startRank);
                }
            }
            else if (m_pobjRankAwards[i].Contains("AwardType"))
            {
                int awardType = int.Parse(m_pobjRankAwards[i]["AwardType"].ToString());
                string awardValue = m_pobjRankAwards[i]["AwardValue"].ToString();
                string awardAmount = "";
                if (m_pobjRankAwards[i].Contains("AwardAmount"))
                {
                    awardAmount = m_pobjRankAwards[i]["AwardAmount"].ToString();
                }
                string startRank = m_pobjRankAwards[i]["StartRank"].ToString();

                HonorAwardElement honorAwardElement = InstantiateElement(awardType, awardValue, awardAmount, HonorAwardElement.RankType.RankAwards, startRank);
            }
        }
    }

    void AddRandWinAward()
    {
        Debug.Log(m_pobjWinAward.ToJson());

        // The win award data may be an array of entries or a single object, so both shapes are
        // read; StartRank is optional here and falls back to an empty string.
        if (m_pobjWinAward.IsArray)
        {
            for (int i = 0; i < m_pobjWinAward.Count; i++)
            {
                if (m_pobjWinAward[i].Contains("Awards"))
                {
                    for (int j = 0; j < m_pobjWinAward[i]["Awards"].Count; j++)
                    {
                        int awardType = int.Parse(m_pobjWinAward[i]["Awards"][j]["AwardType"].ToString());
                        string awardValue = m_pobjWinAward[i]["Awards"][j]["AwardValue"].ToString();
                        string awardAmount = "";
                        if (m_pobjWinAward[i]["Awards"][j].Contains("AwardAmount"))
                        {
                            awardAmount = m_pobjWinAward[i]["Awards"][j]["AwardAmount"].ToString();
                        }
                        string startRank = "";
                        if (m_pobjWinAward[i].Contains("StartRank"))
                        {
                            startRank = m_pobjWinAward[i]["StartRank"].ToString();
                        }

                        HonorAwardElement honorAwardElement = InstantiateElement(awardType, awardValue, awardAmount, HonorAwardElement.RankType.WinAward, startRank);
                    }
                }
                else if (m_pobjWinAward[i].Contains("AwardType"))
                {
                    int awardType = int.Parse(m_pobjWinAward[i]["AwardType"].ToString());
                    string awardValue = m_pobjWinAward[i]["AwardValue"].ToString();
                    string awardAmount = "";
                    if (m_pobjWinAward[i].Contains("AwardAmount"))
                    {
                        awardAmount = m_pobjWinAward[i]["AwardAmount"].ToString();
                    }
                    string startRank = "";
                    if (m_pobjWinAward[i].Contains("StartRank"))
                    {
                        startRank = m_pobjWinAward[i]["StartRank"].ToString();
                    }

                    HonorAwardElement honorAwardElement = InstantiateElement(awardType, awardValue, awardAmount, HonorAwardElement.RankType.RankAwards, startRank);
                }
            }
        }
        else
        {
            // A single-object win award is read the same way as one array entry.
            if (m_pobjWinAward.Contains("Awards"))
            {
                for (int j = 0; j < m_pobjWinAward["Awards"].Count; j++)
                {
                    int awardType = int.Parse(m_pobjWinAward["Awards"][j]["AwardType"].ToString());
                    string awardValue = m_pobjWinAward["Awards"][j]["AwardValue"].ToString();
                    string awardAmount = "";
                    if (m_pobjWinAward["Awards"][j].Contains("AwardAmount"))
                    {
                        awardAmount = m_pobjWinAward["Awards"][j]["AwardAmount"].ToString();
                    }
                    string startRank = "";
                    if (m_pobjWinAward.Contains("StartRank"))
                    {
                        startRank = m_pobjWinAward["StartRank"].ToString();
                    }

                    HonorAwardElement honorAwardElement = InstantiateElement(awardType, awardValue, awardAmount, HonorAwardElement.RankType.WinAward, startRank);
                }
            }
            else if (m_pobjWinAward.Contains("AwardType"))
            {
                int awardType = int.Parse(m_pobjWinAward["AwardType"].ToString());
                string awardValue = m_pobjWinAward["AwardValue"].ToString();
                string awardAmount = "";
                if (m_pobjWinAward.Contains("AwardAmount"))
                {
                    awardAmount = m_pobjWinAward["AwardAmount"].ToString();
                }
                string startRank = "";
                if (m_pobjWinAward.Contains("StartRank"))
                {
                    startRank = m_pobjWinAward["StartRank"].ToString();
                }

                HonorAwardElement honorAwardElement = InstantiateElement(awardType, awardValue, awardAmount, HonorAwardElement.RankType.RankAwards, startRank);
            }
        }
    }

    /// <summary>
    /// Only an array of honor entries is read; any other shape adds no rows. honorNum holds the
    /// lower bound of the next band, starting at 0 and then set to the previous EndHonor plus 1.
    /// </summary>
    void AddRandHonorAwards()
    {
        Debug.Log(m_pobjHonorAwards.ToJson());

        int honorNum = 0;
        if (m_pobjHonorAwards.IsArray)
        {
            for (int i = 0; i < m_pobjHonorAwards.Count; i++)
            {
                if (m_pobjHonorAwards[i].Contains("Awards"))
                {
                    // startHonor is taken before the inner loop because honorNum changes inside
                    // it, so every award in this entry shows the same range.
                    int startHonor = honorNum;
                    for (int j = 0; j < m_pobjHonorAwards[i]["Awards"].Count; j++)
                    {
                        int awardType = int.Parse(m_pobjHonorAwards[i]["Awards"][j]["AwardType"].ToString());
                        string awardValue = m_pobjHonorAwards[i]["Awards"][j]["AwardValue"].ToString();
                        string awardAmount = "";
                        if (m_pobjHonorAwards[i]["Awards"][j].Contains("AwardAmount"))
                        {
                            awardAmount = m_pobjHonorAwards[i]["Awards"][j]["AwardAmount"].ToString();
                        }
                        string startRank = m_pobjHonorAwards[i]["StartRank"].ToString();

                        HonorAwardElement honorAwardElement = InstantiateElement(awardType, awardValue, awardAmount, HonorAwardElement.RankType.HonorAwards, startRank);

                        // EndHonor must be present in every honor entry, unlike StartRank in the
                        // single-award branch.
                        int endHonor = int.Parse(m_pobjHonorAwards[i]["EndHonor"].ToString());
                        string honorValue = startHonor.ToString() + "-";
                        // EndHonor 0 marks an open band. Example: EndHonor values 100, 300 and 0
                        // give the labels "0-100", "101-300" and "301-" followed by the moreValue
                        // text.
                        if (endHonor != 0)
                        {
                            honorValue += endHonor.ToString();
                        }
                        else
                        {
                            honorValue += LanguageSystem.Instance.IDTable.GetUIString("moreValue");
                        }
                        honorNum = endHonor + 1;
                        // This replaces the StartRank text that InstantiateElement already set as
                        // the rank label.
                        honorAwardElement.SetRankNum(honorValue);
                    }
                }
                else if (m_pobjHonorAwards[i].Contains("AwardType"))
                {
                    int awardType = int.Parse(m_pobjHonorAwards[i]["AwardType"].ToString());
                    string awardValue = m_pobjHonorAwards[i]["AwardValue"].ToString();
                    string awardAmount = "";
                    if (m_pobjHonorAwards[i].Contains("AwardAmount"))
                    {
                        awardAmount = m_pobjHonorAwards[i]["AwardAmount"].ToString();
                    }
                    string startRank = "";
                    if (m_pobjHonorAwards[i].Contains("StartRank"))
                    {
                        startRank = m_pobjHonorAwards[i]["StartRank"].ToString();
                    }

                    HonorAwardElement honorAwardElement = InstantiateElement(awardType, awardValue, awardAmount, HonorAwardElement.RankType.HonorAwards, startRank);

                    int endHonor = int.Parse(m_pobjHonorAwards[i]["EndHonor"].ToString());
                    
                    string honorValue = honorNum.ToString() + "-";
                    if (endHonor != 0)
                    {
                        honorValue += endHonor.ToString();
                    }
                    else
                    {
                        honorValue += LanguageSystem.Instance.IDTable.GetUIString("moreValue");
                    }
                    honorNum = endHonor + 1;
                    honorAwardElement.SetRankNum(honorValue);
                }
            }
        }
    }

    HonorAwardElement InstantiateElement(int awardType, string awardValue, string awardAmount, HonorAwardElement.RankType rankType, string startRank)
    {
        GameObject NewElement = (GameObject)Instantiate(m_objHonorAwardElement);
        // Assigning transform.parent keeps the world transform, so local position and scale are
        // set explicitly afterwards.
        NewElement.transform.parent = m_Rankparent.transform;
        NewElement.transform.localPosition = new Vector3(0, 0, -1);
        NewElement.transform.localScale = new Vector3(1, 1, 1);
        // Ten-digit zero padding keeps string order equal to creation order; for example,
        // "0000000009" sorts before "0000000010".
        NewElement.name = string.Format("{0:0000000000}", m_n32Num);
        m_n32Num++;
        HonorAwardElement honorAwardElement = NewElement.GetComponent<HonorAwardElement>();
        if (awardType == 1)//金币奖励
        {
            honorAwardElement.SetAwardType(HonorAwardElement.AwardType.Coins);
            honorAwardElement.SetAwardNum(awardValue);
        }
        // Type 1 is handled by its own if, while this chain covers 4, 3 and 7; any other type only
        // gets its rank type and label.
        if (awardType == 4)//卡牌奖励
        {
            // For card awards awardValue is a card ID, and the row shows that card's head and its
            // name from CardDataBase.
            string cardid = awardValue;
            CardData card = Singleton<CardDataBase>.Instance.GetCardForID(cardid);
            honorAwardElement.SetTexHead(cardid, "0");
            honorAwardElement.SetAwardType(HonorAwardElement.AwardType.Card);
            honorAwardElement.SetAwardNum(card.CardName);
        }
        else if (awardType == 3)//魔法卡奖励
        {
            honorAwardElement.SetAwardType(HonorAwardElement.AwardType.Magic);
            honorAwardElement.SetAwardNum(awardValue);
        }
        else if (awardType == 7)
        {
            string cardid = awardValue;
            CardData card = Singleton<CardDataBase>.Instance.GetCardForID(cardid);
            honorAwardElement.SetTexHead(cardid, "0");
            honorAwardElement.SetAwardType(HonorAwardElement.AwardType.Chip);
            // Chip rows show the card name, a tab and "x " with the amount; for example,
            // AwardAmount "5" gives "Name\tx 5".
            honorAwardElement.SetAwardNum(card.CardName + "\tx " + awardAmount);
        }
        honorAwardElement.SetRankType(rankType);
        // startRank becomes the label for rank and win rows, and honor rows overwrite it
        // afterwards.
        honorAwardElement.SetRankNum(startRank);

        return honorAwardElement;
    }

    private void OnReturn()
    {
        UISystem.Instance.Backward(this.gameObject);
    }
}
