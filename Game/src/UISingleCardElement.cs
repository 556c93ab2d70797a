/*
 * Shows one small card object under this transform and opens the card's details when clicked.
 */
using UnityEngine;

    public class UISingleCardElement : MonoBehaviour
    {
        private string cardId;

        private CardObject cardObject;

        public void setCardID(string id, bool isChip)
        {
            // Any previous card is destroyed first, so repeated calls replace the card rather than
            // add another. A null or empty id then only clears cardId, which turns off the click.
            CardObject.Destroy(cardObject);

            if (string.IsNullOrEmpty(id))
            {
                this.cardId = null;
                return;
            }

            this.cardId = id;
            CardData cardData = Singleton<CardDataBase>.Instance.GetCardForID(id);
            cardObject = CardObject.Create(CardObject.Type.Small, this.transform);
            cardObject.Init(cardData);
            cardObject.isFragment = isChip;

        }

        private void OnClick()
        {
            if (!string.IsNullOrEmpty(cardId))
            {
                TiptopCardRuneDetails.ShowBaseCard(this.cardId, null);
            }
        }
    }
