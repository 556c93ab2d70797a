/*
 * Displays one obtained fragment as a middle-size card captioned with the localized fragment name
 * and the count.
 */
using UnityEngine;

public class FragResultCard : MonoBehaviour {
    public UILabel m_CardFragTxt;
    private CardObject cardObject;
    /// <summary>
    /// Para id and number
    /// </summary>
    /// <param name="id">Identifier.</param>
    /// <param name="num">Number.</param>
    public void Init(string id, string num)
    {
        CardData cardData = Singleton<CardDataBase>.Instance.GetCardForID(id);
        // Unknown IDs leave the slot inactive; each successful call creates a further card object
        // under this transform, and a count of "3" ends the caption with a line "x3".
        if (cardData == null)
            return;
        gameObject.SetActive(true);
        //load  middle card
        cardObject = CardObject.Create(CardObject.Type.Middle, transform);
        cardObject.Init(cardData);
        cardObject.isFragment = true;
        cardObject.name = "CardElement_" + id;
        //set name
        string format = LanguageSystem.Instance.IDTable.GetUIString("cardFragment");
        string robot = Common.FillString(format, cardData.CardName);

        m_CardFragTxt.text = robot + "\n" + "x" + num;
    }
}
