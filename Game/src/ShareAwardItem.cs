/*
 * Displays one share reward from a JSON record whose AwardType selects the view. Types 1 to 3 set
 * an icon sprite and a localized name with the amount, type 4 shows a card head, and type 7 shows
 * a card head with a chip amount. A click opens card details when a card object with base data
 * exists.
 */
using UnityEngine;
using LitJson;

public class ShareAwardItem : MonoBehaviour
{
    public Transform m_tsfCardRuneParent;
    public UISprite m_sprAward;
    public UILabel m_labAwardName;

    private CardObject m_cardObj;

    public void Init(JsonData data)
    {
        string type = data["AwardType"].ToString();
        string value = data["AwardValue"].ToString();
        // Types other than 1, 2, 3, 4 and 7 leave the sprite and the label unchanged.
        switch (type)
        {
            case "1":
                m_sprAward.spriteName = "icon_coin_1";
                m_labAwardName.text = LanguageSystem.Instance.IDTable.GetUIString("Award_" + type) + "x" + value;
                break;
            case "2":
                m_sprAward.spriteName = "icon_dimond_2";
                m_labAwardName.text = LanguageSystem.Instance.IDTable.GetUIString("Award_" + type) + "x" + value;
                break;
            case "3":
                m_sprAward.spriteName = "icon_piece_1";
                m_labAwardName.text = LanguageSystem.Instance.IDTable.GetUIString("Award_" + type) + "x" + value;
                break;
            case "4":
                CardData cardData = Singleton<CardDataBase>.Instance.GetCardForID(data["AwardValue"].ToString());
                // The card object is created and initialized before the null check, so an unknown
                // card id still gets a head, but its name label is left unchanged.
                m_cardObj = CardObject.Create(CardObject.Type.Head, m_tsfCardRuneParent);
                m_cardObj.Init(cardData);
                if (cardData == null)
                    break;
                m_labAwardName.text = cardData.CardName;
                break;
            case "7":
                CardData chipCard = Singleton<CardDataBase>.Instance.GetCardForID(data["AwardValue"].ToString());
                m_cardObj = CardObject.Create(CardObject.Type.Head, m_tsfCardRuneParent);
                // Unlike type 4, this passes true; OnClickItem later copies m_cardObj.isFragment
                // into the details view.
                m_cardObj.Init(chipCard, true);
                if (chipCard == null)
                    break;
                m_labAwardName.text = chipCard.CardName + "\n" + LanguageSystem.Instance.IDTable.GetUIString("chip") + "x" + data["AwardAmount"].ToString();
                break;
        }
    }

    private void OnClickItem()
    {
        if (m_cardObj && m_cardObj.baseCardData != null)
        {
            var details = TiptopCardRuneDetails.ShowBaseCard(m_cardObj.baseCardData);
            details.isFragment = m_cardObj.isFragment;
        }
    }
}
