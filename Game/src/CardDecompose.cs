/*
 * Lets the player pick a card, decompose it through a server request and then see the result. The
 * selection window filled by OnClickSelectCard writes into the shared m_SelectElementData, and
 * ShowSelectCard redraws the chosen card from it on each refresh. OnDecompose sends the first
 * selected ID through NetSDecompose, which asks for confirmation when haveEliteStarCard finds a
 * high star or high level card. NetRDecompose plays an effect, then clears the selection, redraws
 * the empty slot and opens the result window.
 */
using UnityEngine;
using System;

public class CardDecompose : UILayer
{
    #region member
    /// <summary>
    /// The one card instance now on screen; ShowSelectCard destroys it before each redraw so at
    /// most one exists.
    /// </summary>
    private GameObject m_pobjElement = null;
    public GameObject m_objCardElement = null;
    public Transform m_pobjParent = null;
    /// <summary>
    /// Selection state shared with the selection window, which gets this same object, so IDs picked
    /// there are seen here on the next refresh.
    /// </summary>
    SelectElementData m_SelectElementData = new SelectElementData() ;
    #endregion

    protected override void OnLoad(UISystem.Navigation op)
    {
    }
    //刷新
    protected override void OnRefresh(UISystem.Navigation op)
    {
        ShowSelectCard();
    }
    private void OnBackButton()
    {
        UISystem.Instance.Backward(this.gameObject);
    }

    private void OnDecompose()
    {
        // An empty selection shows a message box and sends no request.
        if (m_SelectElementData.m_strIDs.Count == 0)
        {
            UISystem.Instance.CreateMessageBox("GUI/CommonWindows/Alpha_MsgBox", (UIMessageBox layer) =>
            {
                Alpha_MsgBox box = layer.GetComponent<Alpha_MsgBox>();
                box.Init("Decnotarget", "dialog_sclose");
            });
        }
        else
        {
            // Only the first selected ID is sent, even if the list holds more.
            NetSDecompose(m_SelectElementData.m_strIDs[0]);
        }
    }

    private void NetSDecompose(string id)
    {
        // On this path the request goes out only when the box returns 1; any other answer starts
        // no loading and leaves the selection as it was.
        if (haveEliteStarCard())
        {
            UISystem.Instance.CreateMessageBox("GUI/CommonWindows/Agree_Cancel_MsgBox", (UIMessageBox layer) =>
            {
                Agree_Cancel_MsgBox box = layer.GetComponent<Agree_Cancel_MsgBox>();
                box.Init("COLOR5decomposeTips");
                box.SetCallback((int ret) =>
                {
                    if (ret == 1)
                    {
                        // StartLoading is paired with OnLoadOK at the start of NetRDecompose.
                        UISystem.Instance.StartLoading(this.gameObject);
                        WWWForm body = new WWWForm();
                        body.AddField("UserCardId", id);
                        GameServer.Instance.Request("cardchip.php?do=Decompose", body, this.NetRDecompose);
                    }
                });

            });
        }
        else
        {
            UISystem.Instance.StartLoading(this.gameObject);
            WWWForm body = new WWWForm();
            body.AddField("UserCardId", id);
            GameServer.Instance.Request("cardchip.php?do=Decompose", body, this.NetRDecompose);
        }
    }

    private void NetRDecompose(GameServer.Response ret)
    {

        // Loading ends before Success is checked, so a failed reply also clears it; on failure
        // nothing else runs and the selection stays.
        UISystem.Instance.OnLoadOK(this.gameObject);

        if (ret.Success == true)
        {
          
            Effect.Create("Skill/FX_ChuanSong", (Effect effect) =>
            {
                // The reply body is captured here so both branches below can pass it to the result
                // window.
                LitJson.JsonData rData = ret.Body;
                // If no effect was created the result shows at once; otherwise the same clear,
                // redraw and show steps wait for the effect's callback.
                if (effect == null)
                {
                    m_SelectElementData.m_strIDs.Clear();
                    ShowSelectCard();
                    UISystem.Instance.CreateWindow("GUI/StrengthenRoom/FragResult", (UILayer layer) =>
                    {
                        FragResult winTemple = layer.GetComponent<FragResult>();
                        winTemple.Init(rData);
                    });
                }
                else
                {
                    // The effect sits at the origin of the same parent that holds the card
                    // element.
                    effect.transform.parent = m_pobjParent;
                    effect.transform.localPosition = Vector3.zero;
                    effect.transform.localScale = Vector3.one;
                    effect.SetCallback(delegate()
                    {
                        m_SelectElementData.m_strIDs.Clear();
                        ShowSelectCard();
                        UISystem.Instance.CreateWindow("GUI/StrengthenRoom/FragResult", (UILayer layer) =>
                        {
                            FragResult winTemple = layer.GetComponent<FragResult>();
                            winTemple.Init(rData);
                        });

                    });
                }
            });

        }
    }

    private void OnClickSelectCard()
    {
        UISystem.Instance.CreateWindow("GUI/StrengthenRoom/SelectBase", (UILayer layer) =>
        {
            SelectBase winTemple = layer.GetComponent<SelectBase>();

             // Both filters are set again each time the window opens: OnCanShow decides which
             // cards are listed, OnCanSelect which listed cards may be picked.
             m_SelectElementData.m_IsCanSelectCallback = OnCanSelect;
              m_SelectElementData.m_IsCanShowCallback = OnCanShow;

              winTemple.Init(m_SelectElementData, false, false, SelectBase.InterfaceType.eCard, (SelectElementData data) =>
               {
                   DebugLog.Log( data.m_strIDs.Count);
               });
        });
    }



   /// <summary>
   /// A card is listed only if it exists, has card data, allows decomposing and is not found in
   /// CardGroup.
   /// </summary>
   bool OnCanShow(string userID, bool bCheckbox)
   {
       UserCardInfo userCard = UserData.Instance.Cards.GetUserCardInfo(userID);
       if (userCard == null)
           return false;
       CardData carddata = Singleton<CardDataBase>.Instance.GetCardForID(userCard.CardId);
       if (userCard == null || carddata == null)
           return false;
       if (carddata.CanDecompose == false)
           return false;
     
       if (UserData.Instance.CardGroup.GetUserCardInfo(userID) != null)
           return false;

       return true;
  
    }

   /// <summary>
   /// Picking needs a star of 4 or more, so a 3-star card can be listed yet not selected.
   /// </summary>
   bool OnCanSelect(string userID, bool bCheckbox)
   {
       UserCardInfo userCard = UserData.Instance.Cards.GetUserCardInfo(userID);
       if (userCard == null)
           return false;
       CardData carddata = Singleton<CardDataBase>.Instance.GetCardForID(userCard.CardId);
       if (userCard == null || carddata == null)
           return false;
       if (carddata.Star < 4)
           return false;
     
       return true;

   }


    private void ShowSelectCard()
    {
        if (m_pobjElement != null)
        {
            GameObject.Destroy(m_pobjElement);
            m_pobjElement = null;
        }

        // After the old element is destroyed, an empty selection leaves the slot blank, which is
        // how the slot clears after a decompose.
        if (m_SelectElementData == null || m_SelectElementData.m_strIDs.Count == 0)
        {
            return;
        }

        UserCardInfo userCard = null;
        // Cards is searched first; CardGroup is used only when Cards is null.
        if (UserData.Instance.Cards != null)
            userCard = UserData.Instance.Cards.GetUserCardInfo(m_SelectElementData.m_strIDs[0]);
        else if (UserData.Instance.CardGroup != null)
            userCard = UserData.Instance.CardGroup.GetUserCardInfo(m_SelectElementData.m_strIDs[0]);

        if (userCard == null)
        {
            DebugLog.LogError("userCard == null");
            return;
        }

        GameObject objElement = GameObject.Instantiate(m_objCardElement) as GameObject;
        m_pobjElement = objElement;
        objElement.transform.parent = m_pobjParent;
        objElement.transform.localPosition = new Vector3(0f, 0f, -1f);
        objElement.transform.localScale = new Vector3(1f, 1f, 1f);
        // The name carries the user card ID, so each instance can be told apart by name.
        objElement.name = "CardElement_" + m_SelectElementData.m_strIDs[0];

        UICardElement cardElem = objElement.GetComponent<UICardElement>();
        cardElem.setCard(userCard.UserCardId, userCard.Level, false,false);
    }

    /// <summary>
    /// Returns true as soon as any selected card has a star of 5 or more or a level of 5 or more;
    /// for example a 4-star card at level 5 still needs confirmation.
    /// </summary>
    bool haveEliteStarCard()
    {
        for (int i = 0; i < m_SelectElementData.m_strIDs.Count; i++)
        {
            UserCardInfo card =  UserData.Instance.Cards.GetUserCardInfo(m_SelectElementData.m_strIDs[i]);
            CardData cardData = Singleton<CardDataBase>.Instance.GetCardForID(card.CardId);
            if (cardData.Star >= 5)
            {
                return true;
            }
            if (card.Level >= 5)
                return true;
        }
        return false;
    }
}
