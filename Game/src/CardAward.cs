/*
 * Shows a middle-sized card for a card ID and opens its details on click; each Init first destroys
 * the previous card object, and an ID with no card data hides the whole component.
 */
using UnityEngine;

public class CardAward : MonoBehaviour
{
    private string m_n32ID;
    private CardObject cardObject;

    public void Init(string id)
    {
        CardObject.Destroy(cardObject);
        CardData cardInfo = Singleton<CardDataBase>.Instance.GetCardForID(id);
        m_n32ID = id;
        if (cardInfo == null)
        {
            this.gameObject.SetActive(false);
            return;
        }

        cardObject = CardObject.Create(CardObject.Type.Middle, this.transform);   
        cardObject.Init(cardInfo);
    }

    #region ButtonHandle Callback
    private void OnClickCard()
    {
        TiptopCardRuneDetails.ShowBaseCard(m_n32ID);
    }
    #endregion

}
