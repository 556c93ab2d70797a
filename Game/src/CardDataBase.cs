using LitJson;
using System;
using System.Collections.Generic;

/// <summary>
/// Read-only view over one card's record of the server's card table; the getters read the record
/// on every call and throw if the key is absent or not numeric.
/// </summary>
public class CardData
{
    /// <summary>Highest level before evolution; the level tables run to MaxLevelAfterEvolution.</summary>
    public static int MaxLevel = 10;
    public static int MaxLevelAfterEvolution = 15;
    /// <summary>Levels at which LockSkill1, LockSkill2 and the evolution skill unlock.</summary>
    public static int m_cn32SkillLevel1 = 5;
    public static int m_cn32SkillLevel2 = 10;
    public static int m_cn32SkillLevel3 = 15;
    /// <summary>Experience factor of a material card by star (index Star - 1): 0.5 + 0.1 * Star.</summary>
    public static readonly float[] m_zn32CardBaseExp = new float[] { 0.6f, 0.7f, 0.8f, 0.9f, 1.0f };
    /// <summary>Strengthen price factor (tenths) by star of the target card (index Star - 1).</summary>
    public static readonly int[] m_zn32CardBaseChg = new int[] { 1, 2, 3, 4, 5 };

    private JsonData m_pobjData;
    private int[] m_zn32ExpArray;
    private int[] m_zn32HpArray;
    private int[] m_zn32AttackArray;

    public CardData(JsonData data)
    {
        m_pobjData = data;
        m_zn32ExpArray = ReadArray("ExpArray");
        m_zn32HpArray = ReadArray("HpArray");
        m_zn32AttackArray = ReadArray("AttackArray");
    }

    private int[] ReadArray(string key)
    {
        if (!m_pobjData.Contains(key))
        {
            return new int[0];
        }
        int[] ret = new int[m_pobjData[key].Count];
        for (int i = 0; i < ret.Length; ++i)
        {
            ret[i] = int.Parse(m_pobjData[key][i].ToString());
        }
        return ret;
    }

    private int GetInt(string key)
    {
        return int.Parse(m_pobjData[key].ToString());
    }

    private string GetString(string key)
    {
        return m_pobjData.Contains(key) && m_pobjData[key] != null ? m_pobjData[key].ToString() : string.Empty;
    }

    public string CardId { get { return m_pobjData["CardId"].ToString(); } }
    public string CardName { get { return m_pobjData["CardName"].ToString(); } }
    /// <summary>Race code "1".."5": kingdom, forest, savage, hell, demon.</summary>
    public string Race { get { return m_pobjData["Race"].ToString(); } }
    public int Star { get { return GetInt("Color"); } }
    public int Cost { get { return GetInt("Cost"); } }
    public int EvoCost { get { return GetInt("EvoCost"); } }
    public string Wait { get { return m_pobjData["Wait"].ToString(); } }
    public string Skill { get { return GetString("Skill"); } }
    public string LockSkill1 { get { return GetString("LockSkill1"); } }
    public string LockSkill2 { get { return GetString("LockSkill2"); } }
    public int Price { get { return GetInt("Price"); } }
    public int BaseExp { get { return GetInt("BaseExp"); } }
    public int Glory { get { return GetInt("Glory"); } }
    /// <summary>How many copies a deck may hold; 1 or 2 marks an equipment-like card.</summary>
    public int MaxInDeck { get { return GetInt("MaxInDeck"); } }
    public int SelfFragNeed { get { return m_pobjData.Contains("SelfFragNeed") ? GetInt("SelfFragNeed") : 0; } }
    public bool CanDecompose { get { return m_pobjData.Contains("CanDecompose") && GetString("CanDecompose") == "1"; } }
    /// <summary>Attack at level 0.</summary>
    public int Attack { get { return m_zn32AttackArray[0]; } }

    public int[] ExpArray { get { return m_zn32ExpArray; } }
    public int[] HpArray { get { return m_zn32HpArray; } }
    public int[] AttackArray { get { return m_zn32AttackArray; } }

    /// <summary>Orders by Star, then Race, then CardId (numeric).</summary>
    public class ComparerByStar : IComparer<CardData>
    {
        public int Compare(CardData x, CardData y)
        {
            int value = x.Star - y.Star;
            if (value == 0)
            {
                value = int.Parse(x.Race) - int.Parse(y.Race);
                if (value == 0)
                {
                    value = int.Parse(x.CardId) - int.Parse(y.CardId);
                }
            }
            return value;
        }
    }
}

/// <summary>
/// Holds card definitions; on construction it loads the copy cached on the device, and Refresh
/// replaces it with the server copy (card.php?do=GetAllCard, data.Cards).
/// </summary>
public class CardDataBase : Singleton<CardDataBase>
{
    /// <summary>Card ids of the pure experience-material cards (records with "DogFood" 1).</summary>
    public static readonly List<string> DogFoodIDs = new List<string>();

    private bool m_bLoaded = false;
    private JsonData m_szCardDatas;
    private const string m_cstrCardDatasKey = "AllCards";
    private Dictionary<string, CardData> m_dictCardInfos = new Dictionary<string, CardData>();
    private Action<GameServer.Response> m_pfunOnUpdated;

    public CardDataBase()
    {
        if (DataBaseStorage.HasKey(m_cstrCardDatasKey))
        {
            m_szCardDatas = JsonMapper.ToObject(DataBaseStorage.GetString(m_cstrCardDatasKey));
            if (m_szCardDatas.IsArray && m_szCardDatas.Count > 0)
            {
                m_bLoaded = true;
                InitCardDatas();
            }
        }
    }

    public bool IsLoaded
    {
        get { return m_bLoaded; }
    }

    public CardData GetCardForID(string cardID)
    {
        CardData data;
        if (cardID != null && m_dictCardInfos.TryGetValue(cardID, out data))
        {
            return data;
        }
        return null;
    }

    public CardData GetCardForName(string cardName)
    {
        foreach (CardData data in m_dictCardInfos.Values)
        {
            if (data.CardName.Equals(cardName))
                return data;
        }
        return null;
    }

    public void Refresh(Action<GameServer.Response> callback)
    {
        // Callbacks added before the reply arrives all get the same response.
        m_pfunOnUpdated += callback;
        m_bLoaded = false;
        GameServer.Instance.Request("card.php?do=GetAllCard", null, OnGetAllCards);
    }

    private void OnGetAllCards(GameServer.Response ret)
    {
        if (ret.Success)
        {
            m_szCardDatas = ret.Data["Cards"];
            m_bLoaded = true;
            InitCardDatas();
            if (m_szCardDatas.IsArray && m_szCardDatas.Count > 0)
            {
                DataBaseStorage.SetString(m_cstrCardDatasKey, m_szCardDatas.ToJson());
            }
        }
        if (m_pfunOnUpdated != null)
        {
            m_pfunOnUpdated(ret);
            m_pfunOnUpdated = null;
        }
    }

    private void InitCardDatas()
    {
        m_dictCardInfos.Clear();
        DogFoodIDs.Clear();
        for (int i = 0; i < m_szCardDatas.Count; ++i)
        {
            CardData card = new CardData(m_szCardDatas[i]);
            m_dictCardInfos[card.CardId] = card;
            if (m_szCardDatas[i].Contains("DogFood") && m_szCardDatas[i]["DogFood"].ToString() == "1")
            {
                DogFoodIDs.Add(card.CardId);
            }
        }
    }

    /// <summary>
    /// Cards whose race and star bits are all in the mask, ordered by star, race and id.
    /// </summary>
    public CardData[] GetCards(CardMask mask)
    {
        var list = new SortList<CardData>(new CardData.ComparerByStar());
        foreach (CardData data in m_dictCardInfos.Values)
        {
            CardMask cardMask = (CardMask)0;
            switch (data.Race)
            {
                case "1": cardMask |= CardMask.Race_1; break;
                case "2": cardMask |= CardMask.Race_2; break;
                case "3": cardMask |= CardMask.Race_3; break;
                case "4": cardMask |= CardMask.Race_4; break;
                case "5": cardMask |= CardMask.Race_5; break;
            }
            switch (data.Star)
            {
                case 1: cardMask |= CardMask.Star_1; break;
                case 2: cardMask |= CardMask.Star_2; break;
                case 3: cardMask |= CardMask.Star_3; break;
                case 4: cardMask |= CardMask.Star_4; break;
                case 5: cardMask |= CardMask.Star_5; break;
            }
            if ((mask & cardMask) == cardMask)
            {
                list.Add(data);
            }
        }
        CardData[] v = new CardData[list.Count];
        list.CopyTo(v, 0);
        return v;
    }

    /// <summary>String id of a race code "1".."5"; any other code gives an empty string.</summary>
    public static string GetCardRaceStringId(string race)
    {
        switch (race)
        {
            case "1": return "kindom";
            case "2": return "senlin";
            case "3": return "manghuan";
            case "4": return "hell";
            case "5": return "mozu";
            default: return string.Empty;
        }
    }
}
