/*
 * Fills up to six card slots. Init shows one slot per entry in ids, looking up each card by its ID
 * and hiding the remaining slots. Active fills all six slots from card data. Both methods record
 * per-slot IDs, which the six OnClick handlers pass to the card details view, and the head
 * textures arrive later through asynchronous loads.
 */
using UnityEngine;

public class CardElementSet : MonoBehaviour
{
    public UITexture[]       m_uitexCardTex     = new UITexture[6];
    public UISprite[]        m_uiHeaderSprite   = new UISprite[6];
    public StarNumManager[]  m_StarNumManager   = new StarNumManager[6];
    public GameObject[]		 m_objs       		= new GameObject[6];

    private string [] m_strID = new string [6];

    /// <summary>
    /// ids must have at most six entries, because slots are indexed directly by position.
    /// </summary>
    public void Init(Menu_Cards.CardShowSimple[] ids)
    {
        for (int i = 0; i < ids.Length; i++)
        {
			m_objs[i].SetActive(true);
        	CardData card = Singleton<CardDataBase>.Instance.GetCardForID(ids[i].id);
            m_strID[i] = string.Empty;
            m_strID[i] = card.CardId;
            
	        // The slot's texture is copied to a local first, so the load callback, which runs
	        // later, writes into this slot and not into one picked by the loop variable's final
	        // value.
	        UITexture tex = m_uitexCardTex[i];
	        ResourceSystem.LoadAsync(Common.GetCardHeadPath(card.CardId), asset => 
			{
				tex.mainTexture = asset as Texture;
			});
            m_uitexCardTex[i].gameObject.SetActive(true);
            m_uiHeaderSprite[i].gameObject.SetActive(false);

            m_StarNumManager[i].gameObject.SetActive(true);
            m_StarNumManager[i].setStarNum(card.Star);
            // Unrevealed cards also get the header sprite shown. When the language is ru, their
            // collider is disabled as well, so the slot cannot be clicked.
            if (ids[i].show == false)
            {
                m_uiHeaderSprite[i].gameObject.SetActive(true);
				if(GameClient.Instance.m_strLanguage == "ru")	m_objs[i].GetComponent<Collider>().enabled = false;
            }
        }
        for(int i = ids.Length; i < 6; i++)
        {
        	m_objs[i].SetActive(false);
        }
    }

    /// <summary>
    /// info must hold at least six cards; every slot is filled and shown.
    /// </summary>
    public void Active(CardData[] info)
    {
        for (int i = 0; i < 6; i++)
        {
            m_strID[i] = info[i].CardId;
            
			UITexture tex = m_uitexCardTex[i];
			ResourceSystem.LoadAsync(Common.GetCardHeadPath(info[i].CardId), asset => 
			{
				tex.mainTexture = asset as Texture;
			});
			
			m_uitexCardTex[i].gameObject.SetActive(true);
			m_uiHeaderSprite[i].gameObject.SetActive(false);
			m_StarNumManager[i].gameObject.SetActive(true);
			m_StarNumManager[i].setStarNum(info[i].Star);
        }
    }

    void OnClick1()
    {
        if (m_strID[0]!= string.Empty)
        {
			TiptopCardRuneDetails.ShowBaseCard(m_strID[0], null);
        }
    }
	void OnClick2()
    {
        if (m_strID[1] != string.Empty)
        {
			TiptopCardRuneDetails.ShowBaseCard(m_strID[1], null);
        }
    }
	void OnClick3()
    {
        if (m_strID[2] != string.Empty)
        {
			TiptopCardRuneDetails.ShowBaseCard(m_strID[2], null);
        }
    }
	void OnClick4()
    {
        if (m_strID[3] != string.Empty)
        {
			TiptopCardRuneDetails.ShowBaseCard(m_strID[3], null);
        }
    }
	void OnClick5()
    {
        if (m_strID[4] != string.Empty)
        {
			TiptopCardRuneDetails.ShowBaseCard(m_strID[4], null);
        }
    }
	void OnClick6()
    {
        if (m_strID[5] != string.Empty)
        {
			TiptopCardRuneDetails.ShowBaseCard(m_strID[5], null);
        }
    }
}
