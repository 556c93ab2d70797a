/*
 * Shows and edits the card and rune loadout of each peak arena team. Init stores one id list per
 * team for cards and runes, plus the server group ids, from a PeakArenaInterface. SetTeam then
 * fills the slot items under the cards and runes transforms for the selected team. The team
 * buttons move the highlight sprite and call SetTeam again, and the edit buttons open the
 * SetCardRune window for the selected team. ChangeCard and ChangeRune edit the lists in place,
 * leaving null holes. SaveChange sends one team's non-null ids to the server, and OnSaved flags
 * the interface as changed.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;

public class PeakArenaConfigure : UILayer {
    public UITexture title;
    public UISprite[] teams;
    public Transform runes;
    public Transform cards;
    /// <summary>
    /// Index into teams and into each per-team list; OnLoad resets it to 0 and the three team
    /// buttons set it to 0, 1 or 2.
    /// </summary>
    private int selectedTeam;
    private PeakArenaInterface peakInterface;

    protected override void OnLoad(UISystem.Navigation op)
    {
        selectedTeam = 0;
        title.MakePixelPerfect();
    }

    /// <summary>
    /// One list of user card ids per team, indexed by team number; an entry can be null where
    /// ChangeCard emptied a slot without refilling it.
    /// </summary>
    public List<string>[] peakCards
    {
        get;
        private set;
    }
    public List<string>[] peakRunes
    {
        get;
        private set;
    }
    /// <summary>
    /// Server group id for each team, sent as GroupId when that team is saved.
    /// </summary>
    public string[] m_groupId
    {
        get;
        private set;
    }

    public void Init(List<string>[] cards, List<string>[] runes, string[] groupId, PeakArenaInterface script)
    {
        peakCards = cards;
        peakRunes = runes;
        m_groupId = groupId;
        peakInterface = script;

        // Highlights the current team's tab; the team buttons are what switch the previously
        // selected tab back to kuang_an.
        teams[selectedTeam].spriteName = "kuang_liang";
        SetTeam(selectedTeam);
    }

    /// <summary>
    /// Marks the interface as changed, then re-runs Init with the same interface; selectedTeam is
    /// not reset, so the same team is redrawn with the new lists.
    /// </summary>
    public void Refresh(List<string>[] cards, List<string>[] runes, string[] groupId)
    {
        peakInterface.Changed = true;
        Init(cards, runes, groupId, peakInterface);
    }

    void SetTeam(int num)
    {
        // The cards are filled before the rune lists are checked, so a missing rune list still
        // updates the card slots and only skips the rune slots.
        if (peakCards == null || peakCards[num] == null)
        {
            return;
        }
        int trans = cards.childCount;
        for(int i=0; i<trans; i++)
        {
            CardCheckItem cardItem = cards.GetChild(i).GetComponent<CardCheckItem>();
            // Slots past the end of the list are set up as empty (true, null); e.g. 3 ids and 5
            // child slots give three filled slots and two empty ones. A null hole inside the list
            // is still passed with false.
            if (i < peakCards[num].Count)
            {
                cardItem.Init(false, peakCards[num][i], num, this);
            }
            else
            {
                cardItem.Init(true, null, num, this);
            }
        }
        if (peakRunes == null || peakRunes[num] == null)
        {
            return;
        }
        trans = runes.childCount;
        for(int i=0; i<trans; i++)
        {
            RuneCheckItem runeItem = runes.GetChild(i).GetComponent<RuneCheckItem>();
            if (i < peakRunes[num].Count)
            {
                runeItem.Init(false, peakRunes[num][i], num, this);
            }
            else
            {
                runeItem.Init(true, null, num, this);
            }
        }
    }

    /// <summary>
    /// Each team button does nothing if its team is already selected; otherwise it dims the old
    /// tab, highlights the new one and redraws that team's slots.
    /// </summary>
    void OnBtnTeam1()
    {
        if (selectedTeam != 0)
        {
            teams[selectedTeam].spriteName = "kuang_an";
            selectedTeam = 0;
            teams[selectedTeam].spriteName = "kuang_liang";
            SetTeam(selectedTeam);
        }
    }

    void OnBtnTeam2()
    {
        if (selectedTeam != 1)
        {
            teams[selectedTeam].spriteName = "kuang_an";
            selectedTeam = 1;
            teams[selectedTeam].spriteName = "kuang_liang";
            SetTeam(selectedTeam);
        }
    }

    void OnBtnTeam3()
    {
        if (selectedTeam != 2)
        {
            teams[selectedTeam].spriteName = "kuang_an";
            selectedTeam = 2;
            teams[selectedTeam].spriteName = "kuang_liang";
            SetTeam(selectedTeam);
        }
    }

    /// <summary>
    /// Both edit buttons open the same window; the first Init argument is true for cards and false
    /// for runes.
    /// </summary>
    void OnBtnEditCard()
    {
        UISystem.Instance.CreateWindow("GUI/PeakArena/SetCardRune", layer => layer.GetComponent<SetCardRune>().Init(true, selectedTeam, this));
    }

    void OnBtnEditRune()
    {
        UISystem.Instance.CreateWindow("GUI/PeakArena/SetCardRune", layer => layer.GetComponent<SetCardRune>().Init(false, selectedTeam, this));
    }

    void OnBtnBack()
    {
        UISystem.Instance.Backward(gameObject);
    }

    /// <summary>
    /// With only oldUserId, its slot is just set to null; with only newUserId, the id fills the
    /// first null hole or is appended. Example: [a,null,c] with an old id that is not in the list
    /// and new d gives [a,d,c].
    /// </summary>
    public void ChangeCard(string oldUserId, string newUserId, int group)
    {
        // 卸下老卡牌, 装备新卡牌
        int pos = -1;
        // Only the first slot matching oldUserId is cleared.
        int length = peakCards[group].Count;
        if(oldUserId != null)
        {
            for(int i=0; i<length; i++)
            {
                if(peakCards[group][i] == oldUserId)
                {
                    // 卸下
                    pos = i;
                    peakCards[group][pos] = null;
                    break;
                }
            }
        }
        if(newUserId != null)
        {
            // The new card takes the old one's slot. For example, [a,b] becoming b to c gives [a,c].
            if(pos > -1)
            {
                peakCards[group][pos] = newUserId;
            }
            else
            {
                bool flag = false;
                length = peakCards[group].Count;
                for(int i=0; i<length; i++)
                {
                    if(peakCards[group][i] == null)
                    {
                        peakCards[group][i] = newUserId;
                        flag = true;
                        break;
                    }
                }
                if(!flag)
                {
                    peakCards[group].Add(newUserId);
                }
            }
        }
    }

    /// <summary>
    /// Same steps as ChangeCard, applied to the team's rune list.
    /// </summary>
    public void ChangeRune(string oldUserId, string newUserId, int group)
    {
        int pos = -1;
        int length = peakRunes[group].Count;
        if(oldUserId != null)
        {
            for(int i=0; i<length; i++)
            {
                if(peakRunes[group][i] == oldUserId)
                {
                    pos = i;
                    peakRunes[group][pos] = null;
                    break;
                }
            }
        }
        if(newUserId != null)
        {
            if(pos > -1)
            {
                peakRunes[group][pos] = newUserId;
            }
            else
            {
                bool flag = false;
                length = peakRunes[group].Count;
                for(int i=0; i<length; i++)
                {
                    if(peakRunes[group][i] == null)
                    {
                        peakRunes[group][i] = newUserId;
                        flag = true;
                        break;
                    }
                }
                if(!flag)
                {
                    peakRunes[group].Add(newUserId);
                }
            }
        }
    }

    /// <summary>
    /// Joins one team's card ids and rune ids with underscores, skipping null holes, and posts both
    /// together with the team's group id; isCard is not read.
    /// </summary>
    private void SaveChange(int group, bool isCard)
    {
        UISystem.Instance.StartLoading(gameObject);

        StringBuilder cards = new StringBuilder();
        for(int i=0; i<peakCards[group].Count; i++)
        {
            if(peakCards[group][i] != null)
            {
                cards.Append("_" + peakCards[group][i]);
            }
        }
        // Drops the leading underscore; e.g. [a,null,c] builds "_a_c" and sends "a_c". An empty or
        // all-null list sends an empty string.
        if(cards.Length > 0)
        {
            cards.Remove(0, 1);
        }

        StringBuilder runes = new StringBuilder();
        for(int i=0; i<peakRunes[group].Count; i++)
        {
            if(peakRunes[group][i] != null)
            {
                runes.Append("_" + peakRunes[group][i]);
            }
        }
        if(runes.Length > 0)
        {
            runes.Remove(0, 1);
        }

        WWWForm form = new WWWForm();
        form.AddField("GroupId", m_groupId[group]);
        form.AddField("CardIds", cards.ToString());
        form.AddField("RuneIds", runes.ToString());

        GameServer.Instance.Request("peakarena.php?do=SaveUserCardGroup", form, OnSaved);
    }

    /// <summary>
    /// The loading indicator stops and the interface is flagged as changed whether or not the save
    /// succeeded; on failure the layer is also closed.
    /// </summary>
    void OnSaved(GameServer.Response res)
    {
        UISystem.Instance.OnLoadOK(gameObject);
        peakInterface.Changed = true;
        if(!res.Success)
        {
            UISystem.Instance.Backward(gameObject);
        }
    }
}
