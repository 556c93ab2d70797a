/*
 * Builds the journey screen from the server's user journey status, which is requested on load, on
 * refresh and through Refresh, and applied in OnAckJourneyStatus. Each entry of the reply's
 * journey list becomes a JourneyEle child under the grid, and the first entry starts out selected.
 * The rank, points and next-point labels are then filled in. The next-point award's type code
 * decides which of the icon, value label, card texture, star row and background are visible.
 * m_strSelectThief is shared by the rebuild, OnClickThieve and OnClickDetail, and m_JsNextAward
 * keeps the award for OnClickCard. A failed reply closes the screen, and popups such as the point
 * award and rule windows are created as children of this object.
 */
using UnityEngine;
using LitJson;

public class JourneyInterface : UILayer
{
    public GameObject m_objThieveElement;
    public UIGrid m_Thieveparent;

    public UILabel  m_labelCurRank;
    public UILabel  m_labelCurPoint;
    public StringIDLabel m_strlabNextPoint;

    public GameObject m_objNext;
    public UITexture m_uitexCardTex;
    public UISprite  m_uiHeaderSprite;
    public UILabel   m_Value;
    public StarNumManager m_StarNumManager;
    public UITexture m_texBK;

    /// <summary>
    /// The nextPointAward object from the latest successful reply; it stays null until the first
    /// one arrives and is read by OnClickCard.
    /// </summary>
    JsonData    m_JsNextAward;

    /// <summary>
    /// UserJourneyId of the selected entry. It is null before a reply or when the list is empty, is
    /// set to the first entry on each rebuild and is changed by OnClickThieve.
    /// </summary>
    string      m_strSelectThief;

    protected override void OnLoad(UISystem.Navigation op)
    {
        // The loading state started here is ended by OnLoadOK in OnAckJourneyStatus, on both its
        // failure and success paths.
        op.startLoading = true;
        GameServer.Instance.Request("Journey.php?do=GetUserJourneysStatus", null, OnAckJourneyStatus);
    }

    protected override void OnRefresh(UISystem.Navigation op)
    {
        GameServer.Instance.Request("Journey.php?do=GetUserJourneysStatus", null, OnAckJourneyStatus);
        UISystem.Instance.StartLoading(this.gameObject);
    }

    void OnAckJourneyStatus(GameServer.Response ret)
    {
        // Loading is closed before Backward leaves the screen, so a failed request does not leave
        // it pending.
        if(ret.NetError || !ret.Success)
        {
            UISystem.Instance.OnLoadOK(this.gameObject);
            UISystem.Instance.Backward(this.gameObject);
            return;
        }
        // Clearing the selection lets the rebuild below select the first element of the new list.
        m_strSelectThief = null;
        // Destroy only takes effect at the end of the frame, so DetachChildren is needed to take
        // the old elements out of the grid now; otherwise Reposition would still lay them out.
        for(int i = 0 ; i < m_Thieveparent.transform.childCount ; i++)
            GameObject.Destroy(m_Thieveparent.transform.GetChild(i).gameObject);
        m_Thieveparent.transform.DetachChildren();

        // Each entry gets its own element, named Thieve_0, Thieve_1 and so on, placed at z -1
        // under the grid.
        for(int i = 0 ; i < ret.Data["journeyList"]["journeyList"].Count ; i++)
        {
            GameObject obj = GameObject.Instantiate(m_objThieveElement) as GameObject;
            obj.transform.parent      = m_Thieveparent.transform;
            obj.transform.localPosition= new Vector3(0f,0f,-1);
            obj.transform.localScale  = new Vector3(1f,1f,1f);
            obj.name                  = "Thieve_"+i;
            var th = obj.GetComponent<JourneyEle>();
            // The selection was cleared above, so only i == 0 takes this branch. With three
            // entries, Thieve_0 is set up as selected and its id is stored, while the other two
            // are set up unselected.
            if(i == 0 && string.IsNullOrEmpty(m_strSelectThief))
            {
                m_strSelectThief = ret.Data["journeyList"]["journeyList"][i]["UserJourneyId"].ToString();
                th.setThief(ret.Data["journeyList"]["journeyList"][i] , true , this.gameObject);
            }
            else
                th.setThief(ret.Data["journeyList"]["journeyList"][i], false , this.gameObject);
        }

        m_labelCurRank.text  = ret.Data["journeyList"]["userPointRank"].ToString();
        m_labelCurPoint.text = ret.Data["journeyList"]["userPoints"].ToString();
        m_strlabNextPoint.Format(ret.Data["journeyList"]["nextPoint"].ToString());
        // Reposition runs after all new elements are parented, so the grid lays out the full list
        // in one pass.
        m_Thieveparent.Reposition();

        // The value label starts hidden; award types 1, 2, 3 and 10 turn it back on.
        m_Value.gameObject.SetActive(false);
  
        // The next-award block starts visible; an unknown card id or an unmatched type code hides
        // it again.
        m_JsNextAward = ret.Data["journeyList"]["nextPointAward"];
        m_objNext.SetActive(true);
        // Types 1 to 3 show a sprite icon with "X" plus the value, so a value of 500 reads "X500".
        // Types 4 and 7 show the card head texture and star count, and type 7 also shows the
        // background. Type 10 shows a prop icon with its num. Any other code hides the block.
        if(ret.Data["journeyList"]["nextPointAward"]["type"].ToString() == "1")
        {
            m_uiHeaderSprite.spriteName = "icon_coin_1";
            m_Value.text                = "X" + ret.Data["journeyList"]["nextPointAward"]["value"].ToString();
           
            m_Value.gameObject.SetActive(true);
            m_uiHeaderSprite.gameObject.SetActive(true);
            m_StarNumManager.gameObject.SetActive(false);
            m_uitexCardTex.gameObject.SetActive(false);
            m_texBK.gameObject.SetActive(false);         
        }
        else  if(ret.Data["journeyList"]["nextPointAward"]["type"].ToString() == "2")
        {
            m_uiHeaderSprite.spriteName = "icon_dimond_2";
            m_Value.text                = "X" + ret.Data["journeyList"]["nextPointAward"]["value"].ToString();
            
            m_Value.gameObject.SetActive(true);
            m_uiHeaderSprite.gameObject.SetActive(true);
            m_StarNumManager.gameObject.SetActive(false);
            m_uitexCardTex.gameObject.SetActive(false);
            m_texBK.gameObject.SetActive(false);           
        }
        else if(ret.Data["journeyList"]["nextPointAward"]["type"].ToString() == "3")
        {

            m_uiHeaderSprite.spriteName = "icon_piece_1";
            m_Value.text                = "X" + ret.Data["journeyList"]["nextPointAward"]["value"].ToString();
           
            m_Value.gameObject.SetActive(true);
            m_uiHeaderSprite.gameObject.SetActive(true);
            m_StarNumManager.gameObject.SetActive(false);
            m_uitexCardTex.gameObject.SetActive(false);
            m_texBK.gameObject.SetActive(false);   
        }
        else if(ret.Data["journeyList"]["nextPointAward"]["type"].ToString() == "4")
        {
            var card  = Singleton<CardDataBase>.Instance.GetCardForID(ret.Data["journeyList"]["nextPointAward"]["value"].ToString());
            // An unknown card id hides the next reward; the rest of the reply is still applied.
            if(card == null)
                m_objNext.SetActive(false);
            else
            {
            // The texture is assigned only when the async load completes; until then the texture
            // already on m_uitexCardTex stays in place.
            ResourceSystem.LoadAsync(Common.GetCardHeadPath(card.CardId) , delegate(Object asset)
            {
                m_uitexCardTex.mainTexture = asset as Texture;
            });

            m_uitexCardTex.gameObject.SetActive(true);
            m_uiHeaderSprite.gameObject.SetActive(false);
            m_Value.gameObject.SetActive(false);

            m_StarNumManager.setStarNum(card.Star);
            m_StarNumManager.gameObject.SetActive(true);           
            m_texBK.gameObject.SetActive(false);
            }
        }
        else if(ret.Data["journeyList"]["nextPointAward"]["type"].ToString() == "7")
        {
            var card = Singleton<CardDataBase>.Instance.GetCardForID(ret.Data["journeyList"]["nextPointAward"]["value"].ToString());
            if(card == null)
                m_objNext.SetActive(false);
            else
            {
            ResourceSystem.LoadAsync(Common.GetCardHeadPath(card.CardId) , delegate(Object asset)
            {
                m_uitexCardTex.mainTexture = asset as Texture;
            });
           
            m_uitexCardTex.gameObject.SetActive(true);
            m_uiHeaderSprite.gameObject.SetActive(false);
            m_Value.gameObject.SetActive(false);

            m_StarNumManager.setStarNum(card.Star);
            m_StarNumManager.gameObject.SetActive(true);
            m_texBK.gameObject.SetActive(true);
            }
        }
        else if(ret.Data["journeyList"]["nextPointAward"]["type"].ToString() == "10")
        {
            // For type 10, value holds the prop id and num holds the count. This branch leaves the
            // header sprite, star row and background as an earlier reply set them.
            var prop = Singleton<PropDataBase>.Instance.GetPropDataForID(ret.Data["journeyList"]["nextPointAward"]["value"].ToString());

            ResourceSystem.LoadAsync("Imgs/props/ICON" + prop.PropId , delegate(Object asset)
            {
                m_uitexCardTex.mainTexture = asset as Texture;
            });

            m_uitexCardTex.gameObject.SetActive(true);
            m_Value.gameObject.SetActive(true);
            m_Value.text   = "X" + ret.Data["journeyList"]["nextPointAward"]["num"].ToString();
        }
        else
        {
            m_objNext.SetActive(false);
        }

        // The rule window appears only when the reply carries actCards. It is placed at z -150
        // under this object and receives the whole journeyList object.
        if(ret.Data["journeyList"].Contains("actCards"))
        {
            ResourceSystem.LoadAsync("GUI/Journey/JourneyRule" , delegate(Object prefab)
            {
                GameObject obj = GameObject.Instantiate(prefab) as GameObject;
                obj.transform.parent = this.gameObject.transform;
                obj.transform.localScale = Vector3.one;
                obj.transform.localPosition = new Vector3(0f , 0f , -150f);
                obj.GetComponent<JourneyRule>().CreateItem(ret.Data["journeyList"]);
            });
        }

        // Loading ends here, while the texture and rule-window loads started above may still be in
        // flight.
        UISystem.Instance.OnLoadOK(this.gameObject);
    }

    /// <summary>
    /// JourneyPointAward calls this when it closes, so the points and award shown here are fetched
    /// again.
    /// </summary>
    public void Refresh()
    {
        GameServer.Instance.Request("Journey.php?do=GetUserJourneysStatus", null, OnAckJourneyStatus);
        UISystem.Instance.StartLoading(this.gameObject);
    }

    void OnClickCard()
    {
        // Only a type 4 award opens card details; other types do nothing. m_JsNextAward is only
        // set once a reply has arrived.
        if(m_JsNextAward["type"].ToString() == "4")
        {
            var card = Singleton<CardDataBase>.Instance.GetCardForID(m_JsNextAward["value"].ToString());
            if(card == null)
                return;
            TiptopCardRuneDetails.ShowBaseCard(card.CardId);
        }
    }

    void OnClickPointAward()
    {
        // The popup is parented to this screen at z -150 and fetches its own data in Init; closing
        // it calls Refresh.
        ResourceSystem.LoadAsync("GUI/Journey/JourneyPointAward" , delegate(Object prefab)
        {
            GameObject obj = GameObject.Instantiate(prefab) as GameObject;
            obj.transform.parent = this.gameObject.transform;
            obj.transform.localScale = Vector3.one;
            obj.transform.localPosition = new Vector3(0f , 0f , -150f);
            obj.GetComponent<JourneyPointAward>().Init();
        });
    }

    void OnClickDetail()
    {
        // No window opens when nothing is selected, for example when the list came back empty.
        if(!string.IsNullOrEmpty(m_strSelectThief))
        {
            UISystem.Instance.CreateWindow("GUI/Journey/JourneyShow" , delegate(UILayer layer)
            {
                layer.GetComponent<JourneyShow>().Init(m_strSelectThief);
            });
        }
    }

    void OnReturn()
    {
        UISystem.Instance.Backward(this.gameObject);
    }

    void OnClickFriendContribution()
    {
        UISystem.Instance.CreateWindow("GUI/Journey/FriendContribution");
    }

    void OnClickThieve(string id)
    {
        // Clicking the entry that is already selected does nothing. Otherwise the old id is sent
        // as OnCancelSelect to every descendant of this object before the new id is stored.
        if(id.Equals(m_strSelectThief))
            return;
        if(!string.IsNullOrEmpty(m_strSelectThief))
            this.transform.BroadcastMessage("OnCancelSelect", m_strSelectThief);
        m_strSelectThief = id;
    }

    void OnClickRank()
    {
        UISystem.Instance.CreateWindow("GUI/Journey/JourneyRankInterface");
    }
}
