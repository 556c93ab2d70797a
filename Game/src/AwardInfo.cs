/*
 * Fills one row of a sign-in award list from a JSON entry. The AwardType string selects what the
 * row shows: a header sprite for types 1 to 3, a card head for 4 and 7, a rune head for 5, or an
 * item texture loaded asynchronously for 10. The same choice selects the string ID that formats
 * the award text. Card and rune heads are created on first need under m_tranCardRuneParent and
 * reused on later Init calls, so one row can be reinitialised with another type. The entry is kept
 * so a click can reopen card or rune details.
 */
using UnityEngine;
using LitJson;

public class AwardInfo : MonoBehaviour
{
    public UISprite m_objSpriteHeader;
    public GameObject m_objNormalFrame;
    public Transform m_tranCardRuneParent;
    public StringIDLabel m_strDate;                                        // 奖励发送的时间
    public StringIDLabel m_strAward;
    public UITexture m_texItem;
    /// <summary>
    /// Entry from the last Init; OnClickImg reads AwardType and AwardValue from it, so a click
    /// needs Init to have run first.
    /// </summary>
    private JsonData m_JsData;
    private CardObject m_cardObj;
    private RuneObject m_runeObj;

    public void Init(JsonData data, int i)
    {
        m_JsData = data;

        // Hide heads left from a previous Init so a row reused for a coin award does not still
        // show an old card or rune; the card and rune branches re-activate the one they need.
        if (m_cardObj)
            m_cardObj.gameObject.SetActive(false);
        if (m_runeObj)
            m_runeObj.gameObject.SetActive(false);

        // Shown by default; types 4, 5 and 7 hide it because their head object fills that place.
        m_objNormalFrame.SetActive(true);

        string ty = data["AwardType"].ToString();
        // args[0] holds the amount or name and args[1] the count, which only types 7 and 10 fill;
        // for other types the second slot stays null.
        string[] args = new string[2];

        // Types 1, 2 and 3 follow one pattern: a header sprite with its parent shown, and
        // AwardValue as the amount in string IDs activity1 to activity3.
        if (ty == "1")            // 游戏币
        {
            m_objSpriteHeader.spriteName = "icon_coin_1";
            m_objSpriteHeader.transform.parent.gameObject.SetActive(true);

            args[0] = data["AwardValue"].ToString();

            m_strAward.stringID = "activity1";
            m_strAward.Format(args);
            m_objSpriteHeader.gameObject.SetActive(true);
        }
        else if (ty == "2")       // 钻石类
        {
            m_objSpriteHeader.spriteName = "icon_dimond_2";
            m_objSpriteHeader.transform.parent.gameObject.SetActive(true);
            args[0] = data["AwardValue"].ToString();
            m_strAward.stringID = "activity2";
            m_strAward.Format(args);
            m_objSpriteHeader.gameObject.SetActive(true);
        }
        else if (ty == "3")       // 碎片
        {
            m_objSpriteHeader.spriteName = "icon_piece_1";
            m_objSpriteHeader.transform.parent.gameObject.SetActive(true);
            args[0] = data["AwardValue"].ToString();
            m_strAward.stringID = "activity3";
            m_strAward.Format(args);
            m_objSpriteHeader.gameObject.SetActive(true);
        }
        else if (ty == "4")       // 整卡            
        {
            m_objNormalFrame.SetActive(false);
            // AwardValue is a card ID here; when the lookup fails the name becomes empty and the
            // head is still initialised with the null result.
            CardData card = Singleton<CardDataBase>.Instance.GetCardForID(data["AwardValue"].ToString());

            args[0] = card == null ? string.Empty : card.CardName;
            if (m_cardObj)
            {
                m_cardObj.gameObject.SetActive(true);
            }
            else
            {
                m_cardObj = CardObject.Create(CardObject.Type.Head, m_tranCardRuneParent);
                m_cardObj.independentPanel = false;
            }
            m_cardObj.Init(card);

            m_strAward.stringID = "activity4";
            m_strAward.Format(args);
        }
        else if (ty == "5")      // 符石
        {
            m_objNormalFrame.SetActive(false);

            RuneData runeData = Singleton<RuneDataBase>.Instance.GetRuneForID(data["AwardValue"].ToString());
            args[0] = runeData == null ? string.Empty : runeData.RuneName;
            if (m_runeObj)
            {
                m_runeObj.gameObject.SetActive(true);
            }
            else
            {
                m_runeObj = RuneObject.Create(RuneObject.Type.Head, m_tranCardRuneParent);
                m_runeObj.independentPanel = false;
            }
            m_runeObj.Init(runeData);

            m_strAward.stringID = "activity5";
            m_strAward.Format(args);
        }
        else if (ty == "7")      // 卡牌碎片
        {
            m_objNormalFrame.SetActive(false);
            CardData card = Singleton<CardDataBase>.Instance.GetCardForID(data["AwardValue"].ToString());

            args[0] = card == null ? string.Empty : card.CardName;
            if (m_cardObj)
            {
                m_cardObj.gameObject.SetActive(true);
            }
            else
            {
                m_cardObj = CardObject.Create(CardObject.Type.Head, m_tranCardRuneParent);
                m_cardObj.independentPanel = false;
            }
            m_cardObj.Init(card);
            // Type 7 reuses the type 4 card head and differs by this fragment flag and by the
            // count in args[1].
            m_cardObj.isFragment = true;

            m_strAward.stringID = "activity7";

            // AwardAmount is optional here; an entry without it formats as args ["CardName", "1"].
            if (data.Contains("AwardAmount"))
            {
                args[1] = data["AwardAmount"].ToString();
            }
            else
            {
                args[1] = "1";
            }
            m_strAward.Format(args);
        }
        else if (ty == "10")        // 道具
        {
            PropData prop = Singleton<PropDataBase>.Instance.GetPropDataForID(data["AwardValue"].ToString());
            // Path is "Imgs/props/ICON" plus PropId; the texture arrives later in the callback, so
            // the item object is shown before its image is set.
            ResourceSystem.LoadAsync("Imgs/props/ICON" + prop.PropId, delegate(Object asset)
            {
                m_texItem.mainTexture = asset as Texture;
            });
            m_texItem.gameObject.SetActive(true);

            args[0] = prop.Name;
            args[1] = data["AwardAmount"].ToString();
            m_strAward.stringID = "activity10";
            m_strAward.Format(args);
        }

        // Runs for any AwardType, including one that matches no branch, whose award label then
        // keeps its earlier text.
        string[] arg = new string[1];
        arg[0] = data["LoginTimes"].ToString();
        m_strDate.Format(arg);
    }

    /// <summary>
    /// For card (4), rune (5) and card-fragment (7) awards, looks up the stored AwardValue again
    /// and opens the details view; other types do nothing. Type 4 passes the CardData itself, while
    /// type 7 passes the card ID after a null check and marks the opened view as a fragment.
    /// </summary>
    private void OnClickImg()
    {
        if (m_JsData["AwardType"].ToString() == "4" || m_JsData["AwardType"].ToString() == "5" || m_JsData["AwardType"].ToString() == "7")
        {
            if (m_JsData["AwardType"].ToString() == "4")
            {
                CardData cardData = Singleton<CardDataBase>.Instance.GetCardForID(m_JsData["AwardValue"].ToString());
                TiptopCardRuneDetails.ShowBaseCard(cardData);
            }

            if (m_JsData["AwardType"].ToString() == "5")
            {
                RuneData runeData = Singleton<RuneDataBase>.Instance.GetRuneForID(m_JsData["AwardValue"].ToString());
                TiptopCardRuneDetails.ShowBaseRune(runeData);
            }

            if (m_JsData["AwardType"].ToString() == "7")
            {
                CardData card = Singleton<CardDataBase>.Instance.GetCardForID(m_JsData["AwardValue"].ToString());
                if (card == null)
                    return;

                TiptopCardRuneDetails.ShowBaseCard(card.CardId).isFragment = true;
            }
        }
        return;
    }
}
