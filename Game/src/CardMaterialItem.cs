/*
 * Shows one material card of a collection activity with its owned and needed counts. It lets the
 * player view the card's details or confirm an exchange request for it.
 */
using System;
using UnityEngine;

public class CardMaterialItem : MonoBehaviour {
    public Transform     locatorCardObject;
    public UILabel        m_labelCount;

    private string m_n32ID;
    private LitJson.JsonData m_JsData;
    private CollectCardsInterface m_script;
    CardData m_cardInfo;
    CardObject cardObject;
    /// <summary>
    /// The inputs are stored before the lookup, but an id missing from the card database returns
    /// early, so the count label and card object stay untouched. For example, HavedCount 2 and
    /// TotalCount 5 display "2/5".
    /// </summary>
    public void Init(string id, LitJson.JsonData d, CollectCardsInterface script) {
        m_script = script;
        m_JsData = d;

        CardData card = CardDataBase.Instance.GetCardForID(id);
        m_cardInfo = card;
        m_n32ID = id;
        if (card == null) return;
        m_labelCount.text = m_JsData["HavedCount"].ToString() + "/" + m_JsData["TotalCount"].ToString();

         cardObject = CardObject.Create(CardObject.Type.Small,locatorCardObject);
         cardObject.Init(card);
         cardObject.independentPanel = false;

    }


    /// <summary>
    /// Opens a confirmation box whose answer is handled by OnExchange.
    /// </summary>
    void OnClickExChange() {
        UISystem.Instance.CreateMessageBox("GUI/CommonWindows/Agree_Cancel_Buy_MsgBox", (layer) => {

            var msgBox = layer.GetComponent<Agree_Cancel_Buy_MsgBox>();
            msgBox.Init("buyCardLegionShopTip");
            msgBox.SetCallback(OnExchange);
        });


    }

    void OnExchange(int ret)
    {
        // An answer of 0 declines. An answer of 1 sends the exchange request with this card's id
        // and keeps the loading indicator up until OnAckExchange.
        if (ret == 0)
        {
            return;
        }
        if (ret == 1)
        {

            WWWForm form = new WWWForm();
            form.AddField("CardId", m_n32ID);
            GameServer.Instance.Request("legion.php?do=Buy", form, OnAckExchange);

            UISystem.Instance.StartLoading();
        }
    }
    void OnAckExchange(GameServer.Response res) {

        // Loading is cleared before the result is checked, so network errors and failures also end
        // it.
        UISystem.Instance.OnLoadOK();

        if (res.NetError || !res.Success) {

            return;
        }
    }



    void OnClickCard()
    {
        TiptopCardRuneDetails.ShowBaseCard(m_n32ID);
        if (m_cardInfo!=null)
        {
            // Writes the card name and the entry's Origin text into the parent's shared info
            // label, which GetSelectInfo clears on every new selection.
            m_script.m_labelMaterialInfo.text = m_cardInfo.CardName + " ," + m_JsData["Origin"].ToString();
        }
    }



}
