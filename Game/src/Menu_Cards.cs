/*
 * Shows the card album with a race filter and a star filter. The first Show(true) builds five race
 * buckets, each holding five star lists, and asks the server for the user's card ids. The reply
 * sorts every database card into its bucket, flagged as owned or not. UpdateCards then flattens
 * the selected race/star combination into m_strCards, which feeds a recycled row list (m_Cycle)
 * whose Callback fills each row with a slice of m_nCountInLine cards. A change of filter through a
 * SelectGroup box sets the selection field first and then clears and rebuilds the list.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;

public class Menu_Cards : MonoBehaviour {
    /// <summary>
    /// One database card with its owned flag; show is true only when its CardId appears in the
    /// server's list.
    /// </summary>
    public struct CardItem
    {
        public CardData info;
        public bool show;
    }
    /// <summary>
    /// Cards of one race; starsList[s - 1] holds the cards of star s.
    /// </summary>
    public struct CardShow
    {
        public List<CardItem>[] starsList;
    }
    /// <summary>
    /// Flattened entry handed to a row's CardElementSet: the card id and its owned flag.
    /// </summary>
    public struct CardShowSimple
    {
        public string id;
        public bool show;
    }
    public AlbumInterface m_albumInterface;
	
	public GameObject m_objElementPrefab;
	public UIGrid m_objGrids;
    public UISprite m_uiSpriteBackground1;
    public UISprite m_uiSpriteBackground2;
    public UISprite m_uiSpriteBackground3;
    public UISprite m_uiSpriteBackground4;

    public StringIDLabel m_racelabel;
    public StringIDLabel m_starlabel;

    public UILabel m_labelCount;
    
    CardShow m_objForest = new CardShow();
    CardShow m_objHell = new CardShow();
    CardShow m_objSavage = new CardShow();
    CardShow m_objKingdom = new CardShow();
    CardShow m_objMozu = new CardShow();
    /// <summary>
    /// Index race - 1, filled in the order the buckets are added in LoadCardsData. CardShow is a
    /// struct, so each entry is a copy that shares the starsList array with its field.
    /// </summary>
    List<CardShow> m_objCards = new List<CardShow>();
    /// <summary>
    /// Label ids for the selection boxes; the array index is the id stored in m_SelectRaceID /
    /// m_SelectStarID, where 0 means no filter.
    /// </summary>
    string[] m_strRecordRaceClass = new string[6];
    string[] m_strRecordStarClass = new string[6];
    List<CardShowSimple> m_strCards = new List<CardShowSimple>();
    JsonData m_JsData;
    public ListCycle m_Cycle;
    /// <summary>
    /// Cards per row, taken from the row prefab's element count.
    /// </summary>
    int m_nCountInLine = 0;

    int m_SelectRaceID = 0;
    int m_SelectStarID = 0; 

    /// <summary>
    /// Set only after a successful reply, so a failed load runs again on the next Show(true).
    /// </summary>
    bool m_bInited = false;
    public void Show(bool show)
    {
        gameObject.SetActive(show);
        m_labelCount.gameObject.SetActive(show);
        if(show && !m_bInited)
            LoadCardsData();
    }
    private void LoadCardsData()
    {
        // Row width comes from the element slots on the prefab that m_Cycle clones.
        m_nCountInLine = m_Cycle.m_objPrefab.GetComponent<CardElementSet>().m_objs.Length;
        m_SelectRaceID = 0;
        m_SelectStarID = 0;
        m_strRecordRaceClass[0]="all_races";
        m_strRecordRaceClass[1]="kindom";
        m_strRecordRaceClass[2]="senlin";
        m_strRecordRaceClass[3]="manghuan";
        m_strRecordRaceClass[4]="hell";
        m_strRecordRaceClass[5]="mozu";
        
        m_strRecordStarClass[0] = "allStartLv";
        m_strRecordStarClass[1] = "startLv_1";
        m_strRecordStarClass[2] = "startLv_2";
        m_strRecordStarClass[3] = "startLv_3";
        m_strRecordStarClass[4] = "startLv_4";
        m_strRecordStarClass[5] = "startLv_5";
        // Five star lists per race, so card stars are expected to lie in 1..5.
        m_objKingdom.starsList = new List<CardItem>[5];
        m_objForest.starsList = new List<CardItem>[5];
        m_objSavage.starsList = new List<CardItem>[5];
        m_objHell.starsList = new List<CardItem>[5];
        m_objMozu.starsList = new List<CardItem>[5];
        
        for (int i = 0; i < 5; i++)
        {
            m_objKingdom.starsList[i] = new List<CardItem>();
            m_objForest.starsList[i] = new List<CardItem>();
            m_objSavage.starsList[i] = new List<CardItem>();
            m_objHell.starsList[i] = new List<CardItem>();
            m_objMozu.starsList[i] = new List<CardItem>();
        }

        // Added after starsList is assigned: the struct copies stored here hold the same array
        // references, and copies made before the assignment would hold null.
        m_objCards.Add(m_objKingdom);
        m_objCards.Add(m_objForest);
        m_objCards.Add(m_objSavage);
        m_objCards.Add(m_objHell);
        m_objCards.Add(m_objMozu);
		
        // The album window stays in the loading state until OnAckGetUserCardIds reports success or
        // failure.
        UISystem.Instance.StartLoading(m_albumInterface.gameObject);
        GameServer.Instance.Request("card.php?do=GetUserCardIds", null, OnAckGetUserCardIds);
	}
    void OnAckGetUserCardIds(GameServer.Response res)
    {
        // On failure the album window is reported as failed and navigated back, and m_bInited
        // stays false.
        if (!res.Success)
        {
            UISystem.Instance.OnWindowLoadFailedAndBackward(m_albumInterface);
            return;
        }
        UISystem.Instance.OnLoadOK(m_albumInterface.gameObject);
        m_bInited = true;

        m_JsData = res.Data["CardIds"];
        CardData[] cards = Singleton<CardDataBase>.Instance.GetCards(CardMask.Race_All | CardMask.Star_All);
        // Walks the cards in reverse, so each star list holds its cards in reverse database order.
        for (int i = cards.Length - 1; i >= 0; i--)
        {

            // Only races 1..5 have a bucket; any other race is skipped.
            if (int.Parse(cards[i].Race )< 1 || int.Parse(cards[i].Race) > 5)
                continue;

            CardItem item;
            item.info = cards[i];
            item.show = false;
            // Linear scan of the owned ids for every card, comparing string forms and skipping
            // null entries.
            for (int j = 0; j < m_JsData.Count; j++)
            {
                if (m_JsData[j] == null)
                    continue;
                if (cards[i].CardId == m_JsData[j].ToString())
                {
                    item.show = true;
                    break;
                }
            }
            // Race "3" with Star 2, for example, lands in m_objCards[2].starsList[1].
            m_objCards[int.Parse(cards[i].Race) - 1].starsList[cards[i].Star - 1].Add(item);
        }
        UpdateCards();
        // Row count rounds up: 23 cards at 5 per row gives 5 rows, the last holding 3.
        m_Cycle.Init(Mathf.CeilToInt((float)m_strCards.Count / m_nCountInLine), Callback);
	}
    void Callback(int index, GameObject obj)
    {
        // Number of cards in row index, clamped to 0..m_nCountInLine. With 23 cards and 5 per row,
        // index 4 gives 23 - 20 = 3, and index 5 gives -2, clamped to 0, so the row is left
        // untouched.
        int count = Mathf.Clamp(m_strCards.Count - index * m_nCountInLine, 0, m_nCountInLine);
        if (count < 1)
            return;
        CardShowSimple[] cards = new CardShowSimple[count];
        for (int i = 0; i < count; i++)
        {
            cards[i] = m_strCards[index * m_nCountInLine + i];
        }
        obj.GetComponent<CardElementSet>().Init(cards);
    }

    /// <summary>
    /// Appends every card of one 1-based race/star pair to m_strCards without clearing it, and
    /// returns how many of them are owned.
    /// </summary>
    int abstractCards(int race, int star)
    {
        int showCount = 0;
        for (int i = 0; i < m_objCards[race-1].starsList[star-1].Count; i++)
        {
            CardShowSimple item;
            item.id = m_objCards[race-1].starsList[star-1][i].info.CardId;
            item.show = m_objCards[race-1].starsList[star-1][i].show;
            if(item.show)
                showCount++;
            m_strCards.Add(item);
        }
        return showCount;
    }

    /// <summary>
    /// Rebuilds m_strCards from the two filters: both set gives one list; race only gives its five
    /// star lists; star only gives that star across all five races; neither gives all 25 lists,
    /// race-major. The label then reads owned/total, e.g. "12/40".
    /// </summary>
    void UpdateCards()
    {
        m_strCards.Clear();
        int showCount = 0;

        if (m_SelectRaceID != 0)
        {
            if (m_SelectStarID != 0)
            {
                showCount += abstractCards(m_SelectRaceID, m_SelectStarID);
            }
            else
            {
                for (int i = 0; i < 5; i++)
                {
                    showCount += abstractCards(m_SelectRaceID, i + 1);
                }
            }
        }
        else
        {
            if (m_SelectStarID != 0)
            {
                for (int i = 0; i < 5; i++)
                {
                    showCount += abstractCards(i + 1, m_SelectStarID);
                }
            }
            else
            {
                for (int i = 0; i < 5; i++)
                {
                    for (int j = 0; j < 5; j++)
                    {
                        showCount += abstractCards(i + 1, j + 1);
                    }
                }
            }			
        }
        m_labelCount.text = showCount.ToString() + "/" + m_strCards.Count.ToString();

    }


    #region 按钮逻辑

    private void OnBackButton()
    {
		UISystem.Instance.Backward(gameObject);
	}

    /// <summary>
    /// Leaves the filters unchanged and rebuilds the list with the current selection; m_Cycle is
    /// cleared before it is re-initialized with the new row count. The three handlers below do the
    /// same.
    /// </summary>
    private void OnClickHell()
    {
        m_Cycle.Clear();
        m_strCards.Clear();
        UpdateCards();
        m_Cycle.Init(Mathf.CeilToInt((float)m_strCards.Count / m_nCountInLine), Callback);
    }

    private void OnClickKingdomOnClickRaceClass()
    {
        m_Cycle.Clear();
        m_strCards.Clear();
        UpdateCards();
        m_Cycle.Init(Mathf.CeilToInt((float)m_strCards.Count / m_nCountInLine), Callback);
    }

    private void OnClickSavage()
    {
        m_Cycle.Clear();
        m_strCards.Clear();
        UpdateCards();
        m_Cycle.Init(Mathf.CeilToInt((float)m_strCards.Count / m_nCountInLine), Callback);
    }

    private void OnClickForest()
    {
        m_Cycle.Clear();
        m_strCards.Clear();
        UpdateCards();
        m_Cycle.Init(Mathf.CeilToInt((float)m_strCards.Count / m_nCountInLine), Callback);
    }
    

    /// <summary>
    /// Fills the selection box with the six race labels, using the array index as the id,
    /// preselects the current race, and routes the choice to OnClickRecordRaceClass.
    /// </summary>
    private void OnClickRaceClass()
    {
        UISystem.Instance.CreateMessageBox("GUI/CommonWindows/SelectGroup", delegate(UIMessageBox layer)
        {
            SelectGroup group = layer.GetComponent<SelectGroup>();
            for (int i = 0; i < m_strRecordRaceClass.Length; i++)
            {
                group.AddElement(m_strRecordRaceClass[i], i);
            }
            group.setSelectElement(m_SelectRaceID);
            group.ShowGroup(OnClickRecordRaceClass);
        });
    }

    private void OnClickStarClass()
    {
        UISystem.Instance.CreateMessageBox("GUI/CommonWindows/SelectGroup", delegate(UIMessageBox layer)
        {
            SelectGroup group = layer.GetComponent<SelectGroup>();
            for (int i = 0; i < m_strRecordStarClass.Length; i++)
            {
                group.AddElement(m_strRecordStarClass[i], i);
            }
            group.setSelectElement(m_SelectStarID);
            group.ShowGroup(OnClickRecordStarClass);
        });
    }
    /// <summary>
    /// Forces a collection through GameClient, then rebuilds for ids 0..5. The rebuild reads
    /// m_SelectRaceID and m_SelectStarID rather than id, so callers must set those fields first.
    /// </summary>
    private void selectRace(int id){
        GameClient.Instance.GC(true);
        switch (id)
        {
            case 0:
            case 1:
            case 2:
            case 3:
            case 4:
            case 5:
                m_Cycle.Clear();
                m_strCards.Clear();
                UpdateCards();
                m_Cycle.Init(Mathf.CeilToInt((float)m_strCards.Count / m_nCountInLine), Callback); 
                break;
            default:
                break;
        }
    }
    void OnClickRecordRaceClass(int id)
    {
        // Choosing the current race again does nothing; the field is set before selectRace because
        // UpdateCards reads it.
        if (id == m_SelectRaceID) { return; }
        m_SelectRaceID = id;
        selectRace(id);
        switch (id)
        {
            case 0: m_racelabel.stringID = "all_races"; break;
            case 1: m_racelabel.stringID = "kindom";break;
            case 2: m_racelabel.stringID = "senlin"; break;
            case 3: m_racelabel.stringID = "manghuan"; break;
            case 4: m_racelabel.stringID = "hell"; break;
            case 5: m_racelabel.stringID = "mozu"; break;
            default:m_racelabel.stringID = "all_races"; break;
        }
    }

    /// <summary>
    /// Same guard as the race handler; each valid star id rebuilds through selectRace with the
    /// current race, then updates the star label.
    /// </summary>
    void OnClickRecordStarClass(int id)
    {
        if (id == m_SelectStarID) { return; }
        m_SelectStarID = id;
        switch (id)
        {
            case 0: selectRace(m_SelectRaceID); m_starlabel.stringID = "allStartLv"; break;
            case 1: selectRace(m_SelectRaceID); m_starlabel.stringID = "startLv_1"; break;
            case 2: selectRace(m_SelectRaceID); m_starlabel.stringID = "startLv_2"; break;
            case 3: selectRace(m_SelectRaceID); m_starlabel.stringID = "startLv_3"; break;
            case 4: selectRace(m_SelectRaceID); m_starlabel.stringID = "startLv_4"; break;
            case 5: selectRace(m_SelectRaceID); m_starlabel.stringID = "startLv_5"; break;
            default:
                break;
        }
    }
    

    #endregion  

}
