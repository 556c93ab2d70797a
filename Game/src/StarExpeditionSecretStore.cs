/*
 * Store screen that fetches the item list from the server, rebuilds one shop item per entry under
 * the grid and shows the user's diamonds. Buying sends the item's OccultId; on success the item's
 * price is taken off the local cash and the whole list is fetched again. The diamond button opens
 * recharge only when an ID card or phone is bound, and otherwise opens the binding-choice box.
 */
using LitJson;
using UnityEngine;

public class StarExpeditionSecretStore : UILayer
{
    public UIDraggablePanel m_panel;
    public GameObject m_shopitemPrefab;
    public Transform m_shopList;
    public UILabel m_diamonds;

    protected override void OnLoad(UISystem.Navigation op)
    {
        GetData();
    }

    private void GetData()
    {
        GameServer.Instance.Request("/pve.php?do=GetOccult", new WWWForm(), OnNetGetConfigurationShop);
    }

    private void OnNetGetConfigurationShop(GameServer.Response res)
    {
        UISystem.Instance.OnLoadOK(gameObject);
        // A failed request leaves the screen.
        if (res.NetError || !res.Success)
        {
            UISystem.Instance.Backward(gameObject);
            return;
        } 
        

        Debug.Log(m_shopList);
        // Unity's Destroy takes effect at the end of the frame, so childCount stays the same
        // during this loop and every old item is removed.
        for (int i = 0; i < m_shopList.childCount;i++ )
        {
            Destroy(m_shopList.GetChild(i).gameObject);
        }

        


        // Each item gets this panel for dragging and this layer as the target of its buy button.
        for (int i = 0; i < res.Data.Count; ++i)
        {
            GameObject goBox = Instantiate(m_shopitemPrefab, m_shopList) as GameObject;
            goBox.GetComponent<UIDragPanelContents>().draggablePanel = m_panel;
            IShopItem shopItem = goBox.GetComponent<IShopItem>();
            shopItem.Init(res.Data[i], this.gameObject);
        }
        m_shopList.GetComponent<UIGrid>().repositionNow = true;
        // The label shows the locally held cash, which a successful purchase has already reduced.
        m_diamonds.text = UserData.Instance.Info.Cash.ToString(); 
        UserData.Instance.RequestUserCards();

    }

    private void OnGetUserCards(GameServer.Response ret)
    {
        if (!ret.Success)
        {
            GameClient.Instance.NextTick(() => UISystem.Instance.OnWindowLoadFailedAndBackward(this));
            return;
        }


        UISystem.Instance.OnLoadOK(gameObject);
    }


    private void onClickBuy(GameObject ob)
    {
        WWWForm form = new WWWForm();
        // The item is found by searching up from the clicked button's parents.
        form.AddField("OccultId", ob.GetComponentInParent<IShopItem>().GetID());
        GameServer.Instance.Request("/pve.php?do=BuyOccult", form, (GameServer.Response res) =>
        {
            UISystem.Instance.OnLoadOK(gameObject);
            if (res.Success)
            {
                // Cash is reduced locally by the price the item parsed in Init, then GetData
                // rebuilds the list and the diamond label.
                UserData.Instance.Info.Cash -= ob.GetComponentInParent<IShopItem>().Price;
                GetData();
            }

        });
    }

    private void OnClickBuyGem()
    {
        if (UserPassportData.isIDCardBound || UserPassportData.isPhoneBound)
        {
            UISystem.Instance.CreateWindow("GUI/Store/Recharge");

        }

        else
        {
            UISystem.Instance.CreateMessageBox("GUI/Store/ChooseBindingTypeMessagebox", (box) => { });
        }
        

    }

    void OnClickClose(GameObject obj)
    {
        Debug.Log(obj.name);
        UISystem.Instance.Backward(gameObject);
        
    }
}
