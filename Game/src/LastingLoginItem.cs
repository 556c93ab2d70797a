/*
 * One row of the consecutive-login list, built from a JSON entry with range, type, value and
 * status, plus an optional id. Card types 4 and 7 show a card head that is created on first need
 * and reused later, and the card name goes into the text. Other types show a sprite instead. The
 * status value switches one of three state objects on. The row's range is sent upward to claim the
 * reward, and clicking the head opens the card's details.
 */
using System.Security.Policy;
using UnityEngine;
using LitJson;

public class LastingLoginItem : MonoBehaviour
{  
    public Texture[] m_RankNums;
    public StringIDLabel m_strlabLoginDay;                                           //第几次登陆展示
    public UILabel m_labelRes;
    public Transform m_tranCardParent;
    public UISprite m_objBackground;                                        //背景
    public UISprite m_objSpriteCard;
    public GameObject m_objweilinqu;
    public GameObject m_objyilinqu;
    public GameObject m_objlinqu;
    private CardObject m_cardObject;
    /// <summary>
    /// Range from the last Init; sent upward as the Days value when claiming.
    /// </summary>
    private string m_range = string.Empty;

    public void Init(JsonData data)
    {
        m_range = data["range"].ToString();
        m_strlabLoginDay.Format(new string[] { m_range });
        string CardName = string.Empty;
        int type = int.Parse(data["type"].ToString());
        if (type == 4 || type == 7)
        {
            if (data.Contains("id"))
            {
                CardData cardData = Singleton<CardDataBase>.Instance.GetCardForID(data["id"].ToString());
                if (cardData != null)
                    CardName = cardData.CardName + " ";

                if (!m_cardObject)
                {
                    m_cardObject = CardObject.Create(CardObject.Type.Head, m_tranCardParent);
                    m_cardObject.independentPanel = false;
                }
                else
                    m_cardObject.gameObject.SetActive(true);
                // cardData is null when the lookup fails; the head is initialised with it anyway.
                m_cardObject.Init(cardData);
                m_cardObject.isFragment = (type == 7);
            }

            // For types 4 and 7 the sprite is hidden whether or not the entry has an id.
            m_objSpriteCard.gameObject.SetActive(false);
        }
        else
        {
            m_objSpriteCard.gameObject.SetActive(true);

            if (m_cardObject)
                m_cardObject.gameObject.SetActive(false);
        }
        // With value "1" and card name "Hero" the text becomes "1 x Hero " followed by the Award_4
        // UI string wrapped in NGUI colour markup.
        m_labelRes.text = data["value"].ToString() + " x " + CardName;
        m_labelRes.text += "[FFD26E]" + LanguageSystem.Instance.IDTable.GetUIString("Award_" + type) + "[-]";
        // Only types 1 to 3 set a sprite name; other types keep whatever name the sprite had
        // before.
        switch (type)
        {
            case 1:
                m_objSpriteCard.spriteName = "icon_coin_1";
                break;
            case 2:
                m_objSpriteCard.spriteName = "icon_dimond_2";
                break;
            case 3:
                m_objSpriteCard.spriteName = "icon_piece_1";
                break;
        }
        // Status 0, 1 or 2 turns on exactly one of the three objects; any other value leaves them
        // as they were.
        switch (int.Parse(data["status"].ToString()))
        {
            case 0:
                m_objweilinqu.SetActive(true);
                m_objyilinqu.SetActive(false);
                m_objlinqu.SetActive(false);
                break;
            case 1:
                m_objweilinqu.SetActive(false);
                m_objyilinqu.SetActive(false);
                m_objlinqu.SetActive(true);
                break;
            case 2:
                m_objweilinqu.SetActive(false);
                m_objyilinqu.SetActive(true);
                m_objlinqu.SetActive(false);
                break;

        }
    }

    void OnGetActReward()
    {
        // RequireReceiver makes Unity log an error when no object up the hierarchy handles
        // NetGetActReward.
        SendMessageUpwards("NetGetActReward", m_range,SendMessageOptions.RequireReceiver); 
    }

    private void OnClickHead()
    {
        // Details open only when the head exists, is active and holds card data, so a hidden head
        // from an earlier card entry is ignored.
        if (m_cardObject && m_cardObject.gameObject.activeSelf && m_cardObject.baseCardData != null)
        {
            TiptopCardRuneDetails.ShowBaseCard(m_cardObject.baseCardData);

        }
    }
}
