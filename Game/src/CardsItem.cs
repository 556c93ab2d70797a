/*
 * Renders one row of the collection activity list and forwards clicks to the owning interface as a
 * selection change.
 */
using UnityEngine;

public class CardsItem : MonoBehaviour {
    public UISprite    m_spriteBK;
    public UILabel    m_labelName;
    public UILabel    m_labelStatus;

	private LitJson.JsonData m_JsData;
    public string m_strID;
    public string m_strActivityId;
    private CollectCardsInterface m_parentscript;

    public void Init(LitJson.JsonData data , CollectCardsInterface parent)
    {
        m_JsData = data;
        m_parentscript = parent;
        m_strID = data["CollectCardId"].ToString();
        m_strActivityId = data["ActivityId"].ToString();

        CardData card = CardDataBase.Instance.GetCardForID(data["CollectCardId"].ToString());
        // For an unknown card id the row keeps its ids, but its labels and gray state are not
        // updated.
        if (card == null) return;


        m_labelName.text = card.CardName;
        m_labelStatus.text =data["HavedCount"].ToString() + "/" + data["TotalCount"].ToString();


        // Rows for any activity other than the parent's current selection are grayed.
        if (m_strActivityId == m_parentscript.m_Select.m_strActivityId)
        {
            Common.setGrayColor(m_spriteBK.gameObject, false);
        }
        else
        {
            Common.setGrayColor(m_spriteBK.gameObject, true);
        }


        // RemainCount "0" together with an ExchangeCount above zero replaces the have/total text
        // with the localized completion text in parentheses. int.Parse throws on a non-integer
        // ExchangeCount.
        if (data["RemainCount"].ToString()=="0"&& int.Parse(data["ExchangeCount"].ToString()) >0)
        {
            m_labelStatus.text = "(" + LanguageSystem.Instance.IDTable.GetUIString("wancheng")+")";
        }
    }

    void OnClick()
    {
        m_parentscript.ChangeSelect(m_strActivityId, m_strID, m_JsData);
    }
}
