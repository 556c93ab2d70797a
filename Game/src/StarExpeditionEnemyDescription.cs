/*
 * Shows the enemy line-up for a star expedition each time the object is enabled. The GetEnemy
 * reply fills a grid with one card object per enemy, padded with card backs up to 30 slots, sets
 * the reward label and fills the fixed rune slots. The parsed card and rune entries are kept in us
 * and ur so the click handlers can find the entry whose id matches the clicked object's
 * EnemyObjectID.
 */
using System.Linq;
using UnityEngine;

public class StarExpeditionEnemyDescription : MonoBehaviour
{
    public UILabel m_labelReward;

    public GameObject[] runes;
    public GameObject enemy, cardBack;
    public Transform enemySwpan;
    /// <summary>
    /// One entry per enemy card in reply order; lookups match on CardId, so with repeated ids the
    /// first entry is shown.
    /// </summary>
    UserCardInfo[] us;
    private UserRuneInfo[] ur;
    void OnEnable()
    {
        // A request is sent on every enable, so the panel is rebuilt each time it opens.
        GameServer.Instance.Request("pve.php?do=GetEnemy", new WWWForm(), ShowEnemies);
    }
    void ShowEnemies(GameServer.Response obj)
    {
        UISystem.Instance.OnLoadOK(gameObject);
        // Only NetError backs out; in every other case the body is read.
        if (obj.NetError)
        {
            UISystem.Instance.Backward(gameObject);
            return;
        }

        var cardsData = obj.Body["Card"];
        // Destroy takes effect at the end of the frame, so childCount stays the same while this
        // loop runs.
        for (int i = 0; i < enemySwpan.childCount; i++)
        {
            Destroy(enemySwpan.GetChild(i).gameObject);
        }
        us = new UserCardInfo[cardsData.Count];
        int count;
        // At least 30 slots: 12 enemies give 12 cards and 18 backs, while 35 enemies give 35 cards
        // and no backs.
        count = (30 - cardsData.Count) >= 0 ? 30 : cardsData.Count;
        for (int i = 0; i < count; i++)
        {

            GameObject go;
            if (i < cardsData.Count)
            {
                go = Instantiate(enemy, enemySwpan) as GameObject;
                go.GetComponent<UIButtonMessage>().target = this.gameObject;
                go.GetComponent<UIDragPanelContents>().draggablePanel = enemySwpan.parent.GetComponent<UIDraggablePanel>();
                CardElement leftC = go.GetComponentInChildren<CardElement>();

                CardData c = CardDataBase.Instance.GetCardForID(cardsData[i]["CardId"].ToString());
                // The entry is stored before the null check. An unknown card id skips only that
                // card's setup, so later cards, padding, the reward and runes are still set.
                us[i] = new UserCardInfo(cardsData[i]);
                if(c == null){
                    continue;
                }
                go.GetComponent<EnemyObjectID>().ID =  cardsData[i]["CardId"].ToString();
                leftC.Init(c);

                leftC.Active(c);
                // SetEnemy handles a null skill by clearing the skill label.
                SkillData s = SkillDataBase.Instance.GetSkillData(cardsData[i]["SkillNew"].ToString());
                SetEnemy(go.transform, ref c, ref s);
            }
            else
            {
                go = Instantiate(cardBack, enemySwpan) as GameObject;
            }
        }
        enemySwpan.GetComponent<UIGrid>().repositionNow = true;

        m_labelReward.text = obj.Body["AwardPoint"].ToString();

        var runesData = obj.Body["Rune"];
        // One slot per rune object; slots beyond the reply's rune count are hidden and their ur
        // entries stay null, which the click lookup skips.
        ur = new UserRuneInfo[runes.Length];
        for (int i = 0; i < runes.Length; i++)
        {

            if (i > runesData.Count -1)
            {
                runes[i].gameObject.SetActive(false);
            }
            else
            {
                runes[i].gameObject.SetActive(true);
                RuneData r = RuneDataBase.Instance.GetRuneForID(runesData[i]["RuneId"].ToString());
                ur[i] = new UserRuneInfo(string.Empty, runesData[i]["RuneId"].ToString(), int.Parse(runesData[i]["Level"].ToString()));
                runes[i].GetComponent<RuneObject>().Init(r, int.Parse(runesData[i]["Level"].ToString()));
                runes[i].GetComponent<EnemyObjectID>().ID = runesData[i]["RuneId"].ToString();
            }
        }
    }

    /// <summary>
    /// Picks the frame sprite from the race code: races 1 to 5 each have their own frame, and 98
    /// and any other value share one; a non-numeric race throws in int.Parse. With no skill, only
    /// the label is cleared and the icon is left as it was.
    /// </summary>
    void SetEnemy(Transform tr, ref CardData cardInfo, ref SkillData skill)
    {
        string frame;
        switch (int.Parse(cardInfo.Race))
        {
            case 1:
                frame = "wangguo_kuang";
                break;
            case 2:
                frame = "senglin_kuang";
                break;
            case 3:
                frame = "manhuang_kuang";
                break;
            case 4:
                frame = "diyu_kuang";
                break;
            case 5:
                frame = "mozu_kuang";
                break;
            case 98:
                frame = "sucai_kuang";
                break;
            default:
                frame = "sucai_kuang";
                break;
        }
        tr.Find("fram").GetComponent<UISprite>().spriteName = frame;

        if (skill != null)
        {
            tr.Find("Skill").GetComponent<UILabel>().text = skill.Name;
            tr.Find("SkillBg").GetComponent<UITexture>().mainTexture = ResourceSystem.Load<Texture>("UIAtlas/CardRuneObject/icon_skill_" + skill.SkillCategory);
        }
        else
        {
            tr.Find("Skill").GetComponent<UILabel>().text = string.Empty;
        }
    }

    /// <summary>
    /// Shows the first stored enemy whose CardId matches the clicked object's id; if none matches,
    /// null is passed to ShowUserCard.
    /// </summary>
    void OnEnemyClick(GameObject ob)
    {
        TiptopCardRuneDetails.ShowUserCard(us.FirstOrDefault(a => a != null && a.CardId == ob.GetComponent<EnemyObjectID>().ID ), TiptopCardRuneDetails.ButtonType.None, TiptopCardRuneDetails.ButtonType.None);
    }

    void OnRuneClick(GameObject ob)
    {
        TiptopCardRuneDetails.ShowUserRune(ur.FirstOrDefault(a => a != null && a.RuneId == ob.GetComponent<EnemyObjectID>().ID), TiptopCardRuneDetails.ButtonType.None, TiptopCardRuneDetails.ButtonType.None);
    }
    /// <summary>
    /// 取消按钮
    /// </summary>
    void OnCancelButton()
    {
        // Hides the panel; enabling it again sends a new GetEnemy request.
        gameObject.SetActive(false);
    }
}
