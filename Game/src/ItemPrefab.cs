/*
 * Fills one reward row from a JSON entry: its completion status, point requirement and reward
 * text. Init reads the activity format: status "1" to "3", actPoint, and cardChips as objects.
 * InitJourney reads the journey format: status "0" or "1", point, and cardChip ids with a parallel
 * cardChipNum array. Both color all five labels by status, then show the first reward kind found
 * in a fixed key order. Card and chip rewards also show the sprite, with the star count in the
 * prefix label.
 */
using System;
using UnityEngine;

public class ItemPrefab : MonoBehaviour {
    public StringIDLabel m_strlabelName;
    public StringIDLabel m_strlabelPoint;
    public StringIDLabel m_strlabelStatus;
    public StringIDLabel m_strlabelCardInfo;

    public UILabel m_strLabelPrefix;
    public UISprite m_uiSprite;
    public UITexture m_UILabelUnAchievement;

    public void Init(LitJson.JsonData data) {

        // Visibility is reset first so that only the status "3" case shows the texture and hides
        // the status label.
        m_UILabelUnAchievement.gameObject.SetActive(false);
        m_strlabelStatus.gameObject.SetActive(true);
        m_uiSprite.gameObject.SetActive(false);
        // Status "3" and "2" both use yellow (RGBA 1,1,0,1), and "3" also swaps the status label
        // for the texture. A status outside "1" to "3" leaves colors and status text as they were.
        if (data["status"].ToString() == "3")
        {
            m_strlabelName.color = new Color(1f, 1f, 0f, 1f);
            m_strlabelPoint.color = new Color(1f, 1f, 0f, 1f);
            m_strlabelStatus.color = new Color(1f, 1f, 0f, 1f);
            m_strlabelCardInfo.color = new Color(1f, 1f, 0f, 1f);
            m_strLabelPrefix.color = new Color(1f, 1f, 0f, 1f);

            m_strlabelStatus.stringID = "dwarfNotFin";
            m_UILabelUnAchievement.gameObject.SetActive(true);
            m_strlabelStatus.gameObject.SetActive(false);
        }
        else if (data["status"].ToString() == "2")
        {
            m_strlabelName.color = new Color(1f, 1f, 0f, 1f);
            m_strlabelPoint.color = new Color(1f, 1f, 0f, 1f);
            m_strlabelStatus.color = new Color(1f, 1f, 0f, 1f);
            m_strlabelCardInfo.color = new Color(1f, 1f, 0f, 1f);
            m_strLabelPrefix.color = new Color(1f, 1f, 0f, 1f);

            m_strlabelStatus.stringID = "dwarfFin";
        }else if(data["status"].ToString()=="1")
        {
            // Status "1" colors every label green.
            m_strlabelName.color = new Color(0f, 1f, 0f, 1f);
            m_strlabelPoint.color = new Color(0f, 1f, 0f, 1f);
            m_strlabelStatus.color = new Color(0f, 1f, 0f, 1f);
            m_strlabelCardInfo.color = new Color(0f, 1f, 0f, 1f);
            m_strLabelPrefix.color = new Color(0f, 1f, 0f, 1f);

            m_strlabelStatus.stringID = "dwarfGot";
        }
        m_strlabelPoint.text = data["actPoint"].ToString() + " Point";
        // Keys are checked in the order coins, ticket, card, cash, cardChips, Prop, so an entry
        // with several reward kinds shows only the first match.
        if (data["reward"].Contains("coins")) { 
            m_strlabelName.stringID = "activity1";
            m_strlabelName.Format(data["reward"]["coins"].ToString());
        } else if (data["reward"].Contains("ticket")) {
            m_strlabelName.stringID = "activity3";
            m_strlabelName.Format(data["reward"]["ticket"].ToString());
        } else if (data["reward"].Contains("card")) {
            m_uiSprite.gameObject.SetActive(true);
            // The card reward is an array whose first element is the card id. A missing card is
            // logged, and the prefix and card info labels keep their earlier text.
            CardData card = CardDataBase.Instance.GetCardForID(data["reward"]["card"][0].ToString());
            if (card != null) {
                m_strLabelPrefix.text = card.Star.ToString();
                m_strlabelCardInfo.text = LanguageSystem.Instance.IDTable.GetUIString("卡牌") + " " + card.CardName;
            } else {
                DebugLog.LogError("don't find Card " + data["reward"]["card"][0].ToString());
            }

        } else if (data["reward"].Contains("cash")) {
            m_strlabelName.stringID = "activity2";
            m_strlabelName.Format(data["reward"]["cash"].ToString());
        } else if (data["reward"].Contains("cardChips")) {
            m_uiSprite.gameObject.SetActive(true);
            // Chip rewards here are objects holding chipId and num. For example, chipId 1001 with
            // num 5 shows the localized chip word, the card name and " X5".
            CardData card = CardDataBase.Instance.GetCardForID(data["reward"]["cardChips"][0]["chipId"].ToString());
            if (card != null) {
                m_strLabelPrefix.text = card.Star.ToString();
                m_strlabelCardInfo.text = LanguageSystem.Instance.IDTable.GetUIString("chip") + " " +
                card.CardName +
                " X" +
                data["reward"]["cardChips"][0]["num"].ToString();
            } else {
                DebugLog.LogError("don't find Card chip " + data["reward"]["cardChips"][0]["chipId"].ToString());
            }
        } else if (data["reward"].Contains("Prop")) {
            PropData prop = PropDataBase.Instance.GetPropDataForID(data["reward"]["Prop"][0]["PropId"].ToString());
            m_strlabelName.stringID = "activity10";
            // The activity10 template receives the prop name and then the count.
            m_strlabelName.Format( prop.Name, data["reward"]["Prop"][0]["num"].ToString() );
        }
    }

    public void InitJourney(LitJson.JsonData data)
    {
        
        // Unlike Init, only the sprite is reset here; the texture and status label keep whatever
        // visibility they had.
        m_uiSprite.gameObject.SetActive(false);
        // Journey status "0" is yellow with dwarfNotFin, and "1" uses RGB 0.1, 0.9, 0.8 with
        // dwarfGot. Other values leave colors and status text unchanged.
        if (data["status"].ToString() == "0")
        {
            m_strlabelName.color = new Color(1f, 1f, 0f, 1f);
            m_strlabelPoint.color = new Color(1f, 1f, 0f, 1f);
            m_strlabelStatus.color = new Color(1f, 1f, 0f, 1f);
            m_strlabelCardInfo.color = new Color(1f, 1f, 0f, 1f);
            m_strLabelPrefix.color = new Color(1f, 1f, 0f, 1f);

            m_strlabelStatus.stringID = "dwarfNotFin";
        }
        else if (data["status"].ToString() == "1")
        {
            m_strlabelName.color = new Color(0.1f, 0.9f, 0.8f, 1f);
            m_strlabelPoint.color = new Color(0.1f, 0.9f, 0.8f, 1f);
            m_strlabelStatus.color = new Color(0.1f, 0.9f, 0.8f, 1f);
            m_strlabelCardInfo.color = new Color(0.1f, 0.9f, 0.8f, 1f);
            m_strLabelPrefix.color = new Color(0.1f, 0.9f, 0.8f, 1f);

            m_strlabelStatus.stringID = "dwarfGot";
        }
        // Journey entries carry their requirement under "point" instead of "actPoint".
        m_strlabelPoint.text = data["point"].ToString() + " Point";
        if (data["reward"].Contains("coins"))
        {
            m_strlabelName.stringID = "activity1";
            m_strlabelName.Format(data["reward"]["coins"].ToString());
        }
        else if (data["reward"].Contains("ticket"))
        {
            m_strlabelName.stringID = "activity3";
            m_strlabelName.Format(data["reward"]["ticket"].ToString());
        }
        else if (data["reward"].Contains("card"))
        {
            m_uiSprite.gameObject.SetActive(true);
            CardData card = CardDataBase.Instance.GetCardForID(data["reward"]["card"][0].ToString());
            if (card != null)
            {
                m_strLabelPrefix.text = card.Star.ToString();
                m_strlabelCardInfo.text = LanguageSystem.Instance.IDTable.GetUIString("卡牌") + " " + card.CardName;
            }
            else {
                DebugLog.LogError("don't find Card " + data["reward"]["card"][0].ToString());
            }

        }
        else if (data["reward"].Contains("cash"))
        {
            m_strlabelName.stringID = "activity2";
            m_strlabelName.Format(data["reward"]["cash"].ToString());
        }
        //do not show matter data
        else if (data["reward"].Contains("honor"))
        {
            // An honor reward returns before any name or card label is written.
            return;
        }
        else if (data["reward"].Contains("cardChip"))
        {
            m_uiSprite.gameObject.SetActive(true);
            // Journey chips keep ids in cardChip and counts in the parallel cardChipNum array, and
            // only index 0 of each is read. For example, cardChip [1001] with cardChipNum [5]
            // gives " X5".
            CardData card = CardDataBase.Instance.GetCardForID(data["reward"]["cardChip"][0].ToString());
            if (card != null)
            {
                m_strLabelPrefix.text = card.Star.ToString();
                m_strlabelCardInfo.text = LanguageSystem.Instance.IDTable.GetUIString("chip") + " " +
                card.CardName +
                " X" +
                data["reward"]["cardChipNum"][0].ToString();
            }
            else {
                DebugLog.LogError("don't find Card chip " + data["reward"]["cardChip"][0].ToString());
            }
        }
        else if (data["reward"].Contains("Prop"))
        {
            PropData prop = PropDataBase.Instance.GetPropDataForID(data["reward"]["Prop"][0]["PropId"].ToString());
            m_strlabelName.stringID = "activity10";
            // As in Init, the template receives the prop name and then the count from the first
            // Prop element.
            m_strlabelName.Format(prop.Name, data["reward"]["Prop"][0]["num"].ToString());
        }
    }
}
