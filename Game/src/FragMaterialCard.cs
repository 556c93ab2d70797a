/*
 * Represents one composable fragment entry. Init reads chip counts from JSON, SetCard builds the
 * head icon and name from the card database, and UpdateNum redraws the counters and the
 * can-compose marker. Composing spends the entry's own chips plus a shared pool count (m_nAllNum):
 * userAllFarg decides the split and subNum spends it. Clicks reach ancestors through
 * SendMessageUpwards, while the OnUseAllFarg and OnUpdateAllFarg messages change the pool settings
 * and redraw.
 */
using UnityEngine;
using LitJson;

public class FragMaterialCard : MonoBehaviour{
    public StringIDLabel m_labelName = null;
    public UILabel m_ChipNum = null;
    public UILabel m_AllFargNum = null;
    public GameObject m_objNormalFrame = null;
    public Transform m_tranChipParent = null;

    // select
    public GameObject m_objCanCompose = null;
    public GameObject m_objSelectCompose = null;

    string m_strID = default(string);
    int m_nNum = default(int);      // own chip num
    int m_nAllNum = default(int);    // can use chip num
    int m_nMaxNum = default(int);   // need chip num
    string m_nNeedCoins = default(string);  
    int m_nSelfFragNeed = default(int);     // need self chip num
    bool m_bUseAllFarg = default(bool); //use all farg

    /// <summary>
    /// Star key that OnUpdateAllFarg compares with the prefix of its message.
    /// </summary>
    string m_star = string.Empty;

    CardObject m_chipObj = null;

    public bool CanCompose()
    {
        // Own chips must reach SelfFragNeed and own plus pool must reach ChipAmount;
        // e.g. own 5, pool 5, amount 10 is composable.
        return m_nNum >= m_nSelfFragNeed && m_nNum + m_nAllNum >= m_nMaxNum;
    }
    public string GetID()
    {
        return m_strID;
    }
    public string GetNeedCoins()
    {
        return m_nNeedCoins;
    }

    public string GetStar()
    {
        return m_star;
    }

    public void Init(JsonData data, int allFargNum, bool isUse, string star)
    {
        m_bUseAllFarg = isUse;
        m_star = star;
        m_strID = data["CardId"].ToString();
        m_nNum = int.Parse(data["ChipNum"].ToString());
        m_nMaxNum = int.Parse(data["ChipAmount"].ToString());
        m_nNeedCoins = data["Coins"].ToString();

        // For these four IDs the pool column shows "-", the pool is zeroed and allFargNum becomes
        // the entry's own chip count instead.
        if (m_strID == "6001" || m_strID == "6002" || m_strID == "6003" || m_strID == "6004")
        {
            m_AllFargNum.text = "-";
            m_nAllNum = 0;
            m_nNum = allFargNum;
        }
        else
        {
            m_AllFargNum.text = allFargNum.ToString();
            m_nAllNum = allFargNum;
        }
            
        SetCard(m_strID);
        UpdateNum(m_nNum, m_nAllNum); 
    }

    public void SetCard(string id)
    {
        m_strID = id;
        CardData cardData = Singleton<CardDataBase>.Instance.GetCardForID(id);
        // The head icon is created once and reused by later SetCard calls; the plain frame is
        // hidden only on that first creation.
        if (!m_chipObj)
        {
            m_chipObj = CardObject.Create(CardObject.Type.Head, m_tranChipParent);
            m_chipObj.independentPanel = false; // don't set panel depth
            
            m_objNormalFrame.SetActive(false);
            
        }
        m_chipObj.Init(cardData);
        m_chipObj.isFragment = true;
        
        // update frag and name
        if (cardData != null)
        {
            m_nSelfFragNeed = cardData.SelfFragNeed;
            m_labelName.text = cardData.CardName;
        
        }
        else
        {
            // Without card data SelfFragNeed is 0, so UpdateNum uses the plain counter and
            // CanCompose only checks the total.
            m_nSelfFragNeed = 0;
            m_labelName.text = string.Empty;
        }
        // cur compose game object
        m_objSelectCompose.SetActive(false);
    }

    // click item
    void OnClickItem()
    {
        gameObject.SendMessageUpwards("OnSelectCard", this);
    }

    public void UpdateSelect(bool bSel)
    {
        m_objSelectCompose.SetActive(bSel);
    }

    public int subNum()
    {
        // Returns -1 and changes no count when CanCompose fails.
        if (!CanCompose())
        {
            return -1;
        }

        int useAllFargNum = userAllFarg();

        // The pool covers the share userAllFarg picked and own chips cover the rest: need 10, own
        // 5, pool 8, use 5 leaves own 0 and pool 3.
        m_nAllNum -= useAllFargNum;
        m_nNum -= m_nMaxNum - useAllFargNum;

        UpdateNum(m_nNum, m_nAllNum);

        // Three of the IDs report the own count left; every other ID reports the pool left.
        if (m_strID == "6001" || m_strID == "6002" || m_strID == "6003")
        {
            return m_nNum;
        }
        else
        {
            return m_nAllNum;
        }
    }

    public int userAllFarg()
    {
        // Without use-all, own chips beyond SelfFragNeed are counted first; with use-all, own
        // chips count only up to SelfFragNeed and the pool covers the rest. Need 10, SelfFragNeed
        // 3, own 5, pool 8: off gives 5, on gives 7.
        int useAll = m_nMaxNum - (!m_bUseAllFarg && m_nNum > m_nSelfFragNeed ? m_nNum : m_nSelfFragNeed);
        // The result is clamped to 0 at the bottom and to the pool size at the top.
        return useAll < 0 ? 0 : (m_nAllNum < useAll ? m_nAllNum : useAll);
    }

    public void UpdateNum(int num, int allNum)
    {
        m_nNum = num;
        m_nAllNum = allNum;

        // With a SelfFragNeed the text is own/need/total with need coloured red or green, e.g. own
        // 2, need 3, total 10 gives 2/[ff0000]3[-]/10.
        if (m_nSelfFragNeed > 0)
        {
            string color = "[ff0000]";
            if (m_nNum >= m_nSelfFragNeed)
            {
                color = "[00ff00]";
            }
            m_ChipNum.text = m_nNum + "/" + color + m_nSelfFragNeed + "[-]/" + m_nMaxNum;
        }
        else
        {
            if (m_strID == "6004")
            {
                DebugLog.Log("111111");
            }
            m_ChipNum.text = m_nNum.ToString() + "/" + m_nMaxNum.ToString();
        }

        // Redrawing also zeroes the pool for these IDs, whatever allNum was passed.
        if (m_strID == "6001" || m_strID == "6002" || m_strID == "6003" || m_strID == "6004")
        {
            m_AllFargNum.text = "-";
            m_nAllNum = 0;
        }
        else
        {
            m_AllFargNum.text = m_nAllNum.ToString();
        }
            
        if (CanCompose())
        {
            m_objCanCompose.SetActive(true);
        }
        else
        {
            m_objCanCompose.SetActive(false);
        }
    }

    void OnCardHead()
    {
        if (string.IsNullOrEmpty(m_strID))
            return;

        DebugLog.Log("-------- " + m_strID);
        TiptopCardRuneDetails.ShowBaseCard(m_strID, null);
    }

    void OnUseAllFarg(bool isUse) 
    {
        m_bUseAllFarg = isUse;
        UpdateNum(m_nNum, m_nAllNum);
    }

    void OnUpdateAllFarg(string s)
    {
        if (string.IsNullOrEmpty(s))
            return;
        // Expects "star_count": "3_12" sets the pool to 12 on entries whose star is "3"; a
        // non-numeric count makes int.Parse throw.
        string[] all = s.Split('_');
        if (all.Length != 2)
            return;
        if (m_star == all[0])
        {
            m_nAllNum = int.Parse(all[1]);
            UpdateNum(m_nNum, m_nAllNum);
        }
    }
}
