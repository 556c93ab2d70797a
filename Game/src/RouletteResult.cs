/*
 * Fills one reusable row of the roulette record list from a record's JSON: the time, the big prize
 * text, and the prize shown either as a card or as one of two achievement textures. The card ID
 * comes from mapping the prize id through the parent list's roller. Only card prizes stay
 * clickable to open card details. Update keeps the two colliders sized to the row every frame.
 */
using System;
using UnityEngine;

public class RouletteResult : MonoBehaviour
{
    public BoxCollider m_boxColliderBig;
    public UITexture m_Tex;
    public BoxCollider m_boxCollider;
    public StringIDLabel m_strlabelName; 
    public StringIDLabel m_strlabelContent; 
    public UILabel m_labelTime;

    private RouletteRecords m_ParentScript;
    private LitJson.JsonData m_JsData;
    private string m_strCardID;
    bool clickable = true;
   
    public void Init(RouletteRecords script, LitJson.JsonData data)
    {
        // Rows are reused, so the clickable flag is reset on each Init before the cases below may
        // clear it.
        clickable = true;
        m_ParentScript = script;

        string[] param = new string[1];

        // A bigPrize of -1 hides the content label. Any other value is formatted into it.
        if ((int)data["prize"]["bigPrize"] == -1)
        {
            m_strlabelContent.gameObject.SetActive(false);
        }
        else
        {
            m_strlabelContent.gameObject.SetActive(true);
            param[0] = data["prize"]["bigPrize"].ToString();
            m_strlabelContent.Format(param);
        }
        m_JsData = data;
 
        // Common.GetTime converts the time string, which is shown as year-month-day with 24-hour
        // time.
        m_labelTime.text = Common.GetTime(data["time"].ToString()).ToString("yyyy-MM-dd HH:mm:ss");

        // Treats the prize id as a bet ID and maps it to the card at that roller slot. The result
        // is -1 when no slot matches.
        int CardID = script.GetParent().Roller.FindCardID(int.Parse(data["prize"]["id"].ToString()));
       
        // Two pairs of card IDs show a fixed achievement texture and a localized name instead of a
        // card.
        if (CardID == 8008 || CardID == 7001)
        {         
            clickable = false;
            int twID = 17;
            ResourceSystem.LoadAsync("Imgs/AchievementTex/" + twID, delegate(UnityEngine.Object asset)
            {
                m_Tex.mainTexture = asset as Texture;
            });
            m_strlabelName.text = LanguageSystem.Instance.IDTable.GetUIString("arcade_g1_113");
            return;
        }
        if (CardID == 8007 || CardID == 7002)
        {
            clickable = false;
            int twID = 19;
            ResourceSystem.LoadAsync("Imgs/AchievementTex/" + twID, delegate(UnityEngine.Object asset)
            {
                m_Tex.mainTexture = asset as Texture;
            });
            m_strlabelName.text = LanguageSystem.Instance.IDTable.GetUIString("arcade_g1_126");
            return;
        }
        // With no matching slot the method stops here, after the time and the big prize have been
        // set.
        if (CardID == -1)
        {
            return;
        }
       
        
        CardData cdata = Singleton<CardDataBase>.Instance.GetCardForID(CardID.ToString());
        // Takes the card name from the card database. m_strCardID is the ID that OnClickTex opens.
        m_strlabelName.text = cdata.CardName;
        m_strCardID = CardID.ToString();
    	if (CardID != -1)
        {
            ResourceSystem.LoadAsync(Common.GetCardHeadPath(CardID.ToString()), delegate(UnityEngine.Object texture)
            {
                m_Tex.mainTexture = texture as Texture;
            });
        }  
    }

    void Update()
    {
        // Centers the click collider at half its width. The outer collider is sized to the row's
        // scale plus 40 in height and centered at half that width.
        m_boxCollider.center = new Vector3(m_boxCollider.size.x / 2, 0, -1);
        m_boxColliderBig.center = new Vector3(m_boxCollider.gameObject.transform.localScale.x / 2, 0, 0);
        m_boxColliderBig.size = new Vector3(m_boxCollider.gameObject.transform.localScale.x, m_boxCollider.gameObject.transform.localScale.y + 40, 1);
    }
    
    public void Cancel()
    {

    }

    public void Active()
    {

    }

    void OnClickTex()
    {
        // Only card prizes open card details; the special prizes clear clickable in Init.
        if (clickable)
        {
            TiptopCardRuneDetails.ShowBaseCard(m_strCardID, null);
        }
    }
}
