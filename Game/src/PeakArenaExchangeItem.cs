/*
 * Shows one good in the peak arena exchange shop and buys it. Init fills the name, icon, price,
 * bought state and card or non-card look from one JSON goods entry; the name and star count come
 * from the card database entry for GoodsId. A click checks the price against the shop's m_coin,
 * asks for confirmation and posts SaveExchangeGoods. On success OnActBuy marks the good as bought
 * and passes the response's PeakCurrency to the shop's OnBuyGoods. OnCardHead opens card details,
 * flagged as a fragment for non-card goods.
 */
using UnityEngine;
using System;

public class PeakArenaExchangeItem : MonoBehaviour
{
    public UILabel m_labelName;
    public UITexture m_texIcon;
    public UILabel m_labelCoin;
    public Transform m_state;
    public StarNumManager m_stars;
    public GameObject m_clip;

    /// <summary>
    /// GoodsId, looked up as a card id whether or not the good is a card.
    /// </summary>
    private string m_strID;
    private bool m_isCard;
    private int m_price;

    private PeakArenaExchangeInterface m_interface;

    public void Init(LitJson.JsonData data, PeakArenaExchangeInterface script)
    {
        m_interface = script;
        m_strID = data["GoodsId"].ToString();
        CardData card = Singleton<CardDataBase>.Instance.GetCardForID(m_strID);
        m_labelName.text = card.CardName;

        ResourceSystem.LoadAsync(Common.GetCardHeadPath(m_strID), asset =>
        {
            m_texIcon.mainTexture = asset as Texture;
        });

        m_labelCoin.text = data["Price"].ToString();
        // The price is parsed back from the label text, so the label and m_price agree.
        m_price = int.Parse(m_labelCoin.text);

        // IsBuy "0" means not bought: the first state child shows and the collider stays on so
        // OnClick can fire. Any other value shows the second child and turns the collider off.
        if ("0" == data["IsBuy"].ToString())
        {
            m_state.GetChild(0).gameObject.SetActive(true);
            m_state.GetChild(1).gameObject.SetActive(false);
            GetComponent<BoxCollider>().enabled = true;
        }
        else
        {
            m_state.GetChild(0).gameObject.SetActive(false);
            m_state.GetChild(1).gameObject.SetActive(true);
            GetComponent<BoxCollider>().enabled = false;
        }

        // Type "0" is shown as a card with stars; any other type shows m_clip instead and is
        // flagged as a fragment in OnCardHead.
        if ("0" == data["Type"].ToString())
        {
            m_stars.setStarNum(card.Star);
            if (!m_stars.gameObject.activeSelf)
            {
                m_stars.gameObject.SetActive(true);
            }
            if (m_clip.activeSelf)
            {
                m_clip.SetActive(false);
            }
            m_isCard = true;
        }
        else
        {
            if (m_stars.gameObject.activeSelf)
            {
                m_stars.gameObject.SetActive(false);
            }
            if (!m_clip.activeSelf)
            {
                m_clip.SetActive(true);
            }
            m_isCard = false;
        }
    }

    private void OnClick()
    {
        // Checks the price against the shop's balance locally, before any request is sent.
        if (m_interface.m_coin < m_price)
        {
            UISystem.Instance.CreateMessageBox("GUI/CommonWindows/Alpha_MsgBox", layer =>
            {
                Alpha_MsgBox msgBox = layer.GetComponent<Alpha_MsgBox>();

                msgBox.Init("ui_peakArena_notEnoughCoin", "dialog_sclose");
            });
            return;
        }

        UISystem.Instance.CreateMessageBox("GUI/CommonWindows/Agree_Cancel_MsgBox", layer => {
            Agree_Cancel_MsgBox agreebox = layer.GetComponent<Agree_Cancel_MsgBox>();
            if (m_isCard)
            {
                agreebox.Init("ui_peakArena_ensureExchange");
            }
            else
            {
                agreebox.Init("ui_peakArena_ensureExchange2");
            }

            // Prefixes the name with an NGUI colour code so it shows red in the confirmation text.
            agreebox.Format(new string[] { "[FF0000]" + m_labelName.text });
            agreebox.SetCallback((int ret) =>
            {
                if (ret == 1)
                {
                    UISystem.Instance.StartLoading(gameObject);
                    WWWForm form = new WWWForm();
                    form.AddField("GoodsId", m_strID);
                    GameServer.Instance.Request("peakarena.php?do=SaveExchangeGoods", form, OnActBuy);
                }
            });
        }
        );
    }

    private void OnActBuy(GameServer.Response res)
    {
        UISystem.Instance.OnLoadOK(gameObject);
        if (!res.Success)
        {
            return;
        }
        // Sets the same bought state Init uses when IsBuy is not "0".
        m_state.GetChild(0).gameObject.SetActive(false);
        m_state.GetChild(1).gameObject.SetActive(true);
        GetComponent<BoxCollider>().enabled = false;
        // The PeakCurrency value from the response is what OnBuyGoods subtracts from the shop
        // balance.
        m_interface.OnBuyGoods(int.Parse(res.Data["PeakCurrency"].ToString()));
    }

    void OnCardHead()
    {
        if (m_isCard)
        {
            DebugLog.Log("-------- " + m_strID);
            TiptopCardRuneDetails.ShowBaseCard(m_strID, null);
        }
        else
        {
            // Non-card goods open the same details view with isFragment set on the object
            // ShowBaseCard returns.
            TiptopCardRuneDetails.ShowBaseCard(m_strID, null).isFragment = true;
        }
    }
}
