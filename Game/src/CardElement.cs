/*
 * Shows one card slot in two states. Init shows the race icon with the stars hidden and clears the
 * stored ID. Active loads the card's head texture asynchronously, shows it with the stars and
 * records the ID, so that OnClickCard can open the card's details.
 */
using UnityEngine;

public class CardElement : MonoBehaviour
{
    public UITexture m_uitexCardTex;
    public UISprite m_uiHeaderSprite;
	public StarNumManager m_StarNumManager;

    private string m_strID = string.Empty;


    public void Init(CardData cardInfo)
    {
        m_strID		= string.Empty;

        m_StarNumManager.setStarNum(cardInfo.Star);
        m_StarNumManager.gameObject.SetActive(false);
        // A race code outside 1 to 5 leaves the header sprite name as it was before.
        switch (cardInfo.Race)
        {
            case "1":
                m_uiHeaderSprite.spriteName = "icon_wangguo.jpg";
                break;
            case "2":
                m_uiHeaderSprite.spriteName = "icon_senlin.jpg";
                break;
            case "3":
                m_uiHeaderSprite.spriteName = "icon_manhuan.jpg";
                break;
            case "4":
                m_uiHeaderSprite.spriteName = "icon_diyu.jpg";
                break;
            case "5":
                m_uiHeaderSprite.spriteName = "icon_mozu.jpg";
                break;
        }
        m_uiHeaderSprite.gameObject.SetActive(true);
    }

    public void Active(CardData info)
    {
        m_strID     = info.CardId;
        
        ResourceSystem.LoadAsync(Common.GetCardHeadPath(info.CardId), asset => 
		{
			m_uitexCardTex.mainTexture = asset as Texture;
		});
		
        m_uitexCardTex.gameObject.SetActive(true);
        m_uiHeaderSprite.gameObject.SetActive(false);
		m_StarNumManager.gameObject.SetActive(true);
    }

    void OnClickCard()
    {
        // The ID is empty after Init, so clicks open details only once Active has run.
        if (m_strID != string.Empty)
        {
			TiptopCardRuneDetails.ShowBaseCard(m_strID, null);
        }
    }
}
