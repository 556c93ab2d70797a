/*
 * Lets the player choose one card or rune for a team slot in the peak arena. Init copies the
 * configure layer's per-team id lists, loads the row prefab and calls BeginCreate. BeginCreate
 * splits the player's owned cards or runes into rows of as many entries as the prefab's first
 * child has children, and hands them to a ListCycle. The filter buttons open a SelectGroup box,
 * and the chosen race, property or star value rebuilds the rows. Row items call OnChange to track
 * the picked id and update the copied team list. OnBtnBack reports the final id to the check item
 * that opened the window.
 */
using UnityEngine;
using System.Collections.Generic;

public class PeakArenaEditCardRune : UILayer {
    private const int onePageNum = 12;
    public Transform topButton;

    public int m_group
    {
        get;
        private set;
    }

    /// <summary>
    /// Holds new lists, so adding or removing ids here does not change the lists held by
    /// PeakArenaConfigure.
    /// </summary>
    public List<string>[] m_peakInfo
    {
        get;
        private set;
    }

    /// <summary>
    /// Rows for the ListCycle; each inner array has one entry per slot in a row and is null-padded
    /// at the end.
    /// </summary>
    private UserCardInfo[][] allCards;
    private UserRuneInfo[][] allRunes;

    private GameObject currentItem;
    private ListCycle cycle;
    private bool changed;
    /// <summary>
    /// Id currently chosen for the slot; it starts as the slot's existing id, and OnChange replaces
    /// it.
    /// </summary>
    private string m_userCardRuneId;
    /// <summary>
    /// Id the slot held when the window opened; the row builders skip it so it is not offered
    /// again.
    /// </summary>
    private string startId;

    private GameObject m_checkItem;
    private bool m_isCard = true;

    /// <summary>
    /// "0" means no race or property filter; any other value is the id chosen in the SelectGroup
    /// box, compared as text.
    /// </summary>
    private string m_RaceProperty = "0";
    /// <summary>
    /// Static, so the star filter carries over to the next opening of this window, while
    /// m_RaceProperty is reset in OnLoad; 0 means all stars.
    /// </summary>
    private static int m_CardRuneStar = 0;

    protected override void OnLoad(UISystem.Navigation op)
    {
        op.startLoading = false;
        m_RaceProperty = "0";
        cycle = GetComponent<ListCycle>();
        changed = false;
    }

    public void Init(PeakArenaConfigure script, int group, string userCardRuneId, bool isCard, GameObject objCheck)
    {
        m_group = group;
        m_userCardRuneId = userCardRuneId;
        startId = userCardRuneId;
        m_isCard = isCard;
        m_checkItem = objCheck;

        // The first child of topButton is shown for cards and the second for runes.
        topButton.GetChild(0).gameObject.SetActive(isCard);
        topButton.GetChild(1).gameObject.SetActive(!isCard);

        string path = null;
        if(m_isCard)
        {
            // Copies every team's list, not only the group being edited.
            m_peakInfo = new List<string>[script.peakCards.Length];
            for (int i = 0; i < m_peakInfo.Length; i++)
            {
                m_peakInfo[i] = new List<string>();
                for(int j=0; j<script.peakCards[i].Count; j++)
                {
                    m_peakInfo[i].Add(script.peakCards[i][j]);
                }
            }
            path = "GUI/PeakArena/CardRow";
        }
        else
        {
            m_peakInfo = new List<string>[script.peakRunes.Length];
            for (int i = 0; i < m_peakInfo.Length; i++)
            {
                m_peakInfo[i] = new List<string>();
                for (int j = 0; j < script.peakRunes[i].Count; j++)
                {
                    m_peakInfo[i].Add(script.peakRunes[i][j]);
                }
            }
            path = "GUI/PeakArena/RuneRow";
        }

        // The prefab is only assigned when the async load completes. BeginCreate below reads it
        // straight away, so it is loaded directly if that load has not finished yet.
        ResourceSystem.LoadAsync(path, asset =>
        {
            cycle.m_objPrefab = asset as GameObject;
        });
        if (cycle.m_objPrefab == null)
            cycle.m_objPrefab = ResourceSystem.Load(path) as GameObject;

        BeginCreate();
    }

    private void BeginCreate()
    {
        // Slots per row, taken from the number of children under the prefab's first child.
        int childCount = cycle.m_objPrefab.transform.GetChild(0).childCount;
        int total = 0;
        if(m_isCard)
        {
            InitCardInfo(childCount, ref total);
            cycle.Init(total, 6, (index, obj) => obj.GetComponent<CardRuneLineIniter>().Init(allCards[index], this));
        }
        else
        {
            InitRuneInfo(childCount, ref total);
            cycle.Init(total, 6, (index, obj) => obj.GetComponent<CardRuneLineIniter>().Init(allRunes[index], this));
        }
        cycle.ResetPosition();
    }

    private void InitCardInfo(int childCount, ref int total)
    {
        string[] userIds = UserData.Instance.Cards.GetUserCardIDs();
        // Rounds up: e.g. 25 ids and 4 slots per row give 6 + 1 = 7 rows. The count comes from all
        // ids before filtering, so skipped ids leave nulls at the end of the last rows.
        total = userIds.Length % childCount == 0 ? userIds.Length / childCount : userIds.Length / childCount + 1;
        allCards = new UserCardInfo[total][];
        int idPos = 0;
        int maxNum = userIds.Length;
        for (int i = 0; i < total; i++)
        {
            allCards[i] = new UserCardInfo[childCount];
            for (int j = 0; j < childCount; j++)
            {
                if (idPos < maxNum)
                {
                    // Decrementing j before continue retries the same slot with the next id, so
                    // skipped ids leave no gaps in the middle of a row.
                    if (userIds[idPos] == startId)
                    {
                        idPos++;
                        j--;
                        continue;
                    }

                    UserCardInfo info = null;
                    if (UserData.Instance.Cards != null)
                    {
                        info = UserData.Instance.Cards.GetUserCardInfo(userIds[idPos++]);
                    }
                    else if (UserData.Instance.CardGroup != null)
                    {
                        info = UserData.Instance.CardGroup.GetUserCardInfo(userIds[idPos++]);
                    }

                    // Cards whose race number is above 4 are always skipped; after that the star
                    // and race filters apply when set. Race is parsed as an int for the first
                    // check and compared as text to m_RaceProperty.
                    if (int.Parse(info.BaseCard.Race) > 4 || 
                        (m_CardRuneStar > 0 && info.BaseCard.Star != m_CardRuneStar) || 
                        (m_RaceProperty != "0" && info.BaseCard.Race != m_RaceProperty))
                    {
                        j--;
                        continue;
                    }
                    allCards[i][j] = info;
                }
                else
                {
                    allCards[i][j] = null;
                }
            }
        }
    }

    /// <summary>
    /// Same row layout as InitCardInfo, for runes; the filters are star and Property, with no race
    /// limit.
    /// </summary>
    private void InitRuneInfo(int childCount, ref int total)
    {
        string[] userIds = UserData.Instance.Runes.GetUserRuneIDs();
        total = userIds.Length % childCount == 0 ? userIds.Length / childCount : userIds.Length / childCount + 1;
        allRunes = new UserRuneInfo[total][];
        int idPos = 0;
        int maxNum = userIds.Length;
        for (int i = 0; i < total; i++)
        {
            allRunes[i] = new UserRuneInfo[childCount];
            for (int j = 0; j < childCount; j++)
            {
                if (idPos < maxNum)
                {
                    if (userIds[idPos] == startId)
                    {
                        idPos++;
                        j--;
                        continue;
                    }
                    UserRuneInfo info = null;
                    if (UserData.Instance.Cards != null)
                    {
                        info = UserData.Instance.Runes.GetUserRuneInfo(userIds[idPos++]);
                    }
                    else if (UserData.Instance.CardGroup != null)
                    {
                        info = UserData.Instance.Runes.GetUserRuneInfo(userIds[idPos++]);
                    }

                    if ((m_CardRuneStar > 0 && info.BaseRune.Star != m_CardRuneStar) ||
                        (m_RaceProperty != "0" && info.BaseRune.Property != m_RaceProperty))
                    {
                        j--;
                        continue;
                    }
                    allRunes[i][j] = info;
                }
                else
                {
                    allRunes[i][j] = null;
                }
            }
        }
    }
    /// <summary>
    /// Does nothing if the same id is picked again. Otherwise it takes down the previously picked
    /// item if it still shows the old id, removes the old id from the team list and adds the new
    /// one; e.g. list [a,b] with b picked, then c picked, gives [a,c]. On the first pick
    /// currentItem is null, so nothing is removed and the new id is only added.
    /// </summary>
    public void OnChange(string newId, GameObject item, bool isCard)
    {
        if (m_userCardRuneId != newId)
        {
            if (currentItem)
            {
                if (isCard)
                {
                    CardEditItem card = currentItem.GetComponent<CardEditItem>();
                    if (card.UserCardId == m_userCardRuneId)
                    {
                        card.TakeDown();
                    }
                    // 不管队伍里是啥， 队伍应该保证队伍里是没有重复的
                    if (m_peakInfo[m_group].Contains(m_userCardRuneId))
                    {
                        m_peakInfo[m_group].Remove(m_userCardRuneId);
                    }
                }
                else
                {
                    RuneEditItem rune = currentItem.GetComponent<RuneEditItem>();
                    if (rune.UserRuneId == m_userCardRuneId)
                    {
                        rune.TakeDown();
                    }
                    if (m_peakInfo[m_group].Contains(m_userCardRuneId))
                    {
                        m_peakInfo[m_group].Remove(m_userCardRuneId);
                    }
                }
            }
            currentItem = item;
            m_userCardRuneId = newId;
            m_peakInfo[m_group].Add(m_userCardRuneId);
            changed = true;
        }
    }

    void OnBtnBack()
    {
        // Reports back only if a pick happened; the check item gets the last picked id.
        if(changed)
        {
            if(m_isCard)
            {
                m_checkItem.GetComponent<CardCheckItem>().CardChanged(m_userCardRuneId);
            }
            else
            {
                m_checkItem.GetComponent<RuneCheckItem>().RuneChanged(m_userCardRuneId);
            }
        }
        UISystem.Instance.Backward(gameObject);
    }

    void OnBtnTop()
    {
        UISystem.Instance.CreateMessageBox("GUI/CommonWindows/SelectGroup", layer => {
            SelectGroup script = layer.GetComponent<SelectGroup>();
            if (m_isCard)
            {
                // The number passed to AddElement is what OnClickTopElement stores; kindom,
                // senlin, manghuan and hell are listed in display order, not numeric order.
                script.AddElement("all_races", 0);
                script.AddElement("kindom", 1);
                script.AddElement("senlin", 2);
                script.AddElement("hell", 4);
                script.AddElement("manghuan", 3);
                script.AddElement("mozu", 5);
            }
            else
            {
                script.AddElement("all_qua", 0);
                script.AddElement("g_qua", 1);
                script.AddElement("w_qua", 2);
                script.AddElement("wi_qua", 3);
                script.AddElement("f_qua", 4);
            }

            // m_RaceProperty is only ever "0" or an int's ToString, so this parse succeeds.
            script.setSelectElement(int.Parse(m_RaceProperty));
            script.ShowGroup(OnClickTopElement);
        });
    }

    void OnBtnStar()
    {
        UISystem.Instance.CreateMessageBox("GUI/CommonWindows/SelectGroup", layer => {
            SelectGroup script = layer.GetComponent<SelectGroup>();
            script.AddElement("allStartLv", 0);
            script.AddElement("startLv_1", 1);
            script.AddElement("startLv_2", 2);
            script.AddElement("startLv_3", 3);
            script.AddElement("startLv_4", 4);
            script.AddElement("startLv_5", 5);

            script.setSelectElement(m_CardRuneStar);
            script.ShowGroup(OnClickStarElement);
        });
    }
    /// <summary>
    /// Rebuilds every row so the new filter applies at once.
    /// </summary>
    void OnClickStarElement(int id)
    {
        m_CardRuneStar = id;
        BeginCreate();
    }

    void OnClickTopElement(int id)
    {
        m_RaceProperty = id.ToString();
        BeginCreate();
    }
}
