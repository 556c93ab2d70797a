/*
 * Shows the reward exchange list. Loading asks for fresh user info and the award list, and the
 * award reply rebuilds one prefab item per entry and shows the point balance.
 */
using static UISystem;
using UnityEngine;

public class StarExpeditionJiangli : UILayer
{
    public UIDraggablePanel m_panel;
    public GameObject m_shopitemPrefab;
    public Transform m_shopList;
    public UILabel m_diamonds;

    protected override void OnLoad(Navigation op)
    {
        GetData();
    }

    private void GetData()
    {
        UserData.Instance.RequestUserInfo();
        WWWForm postData = new WWWForm();
        GameServer.Instance.Request("/pve.php?do=GetAwardInfo", postData, OnNetGetConfigurationJiangli);
    }
    void  OnNetGetConfigurationJiangli(GameServer.Response res)
    {
        UISystem.Instance.OnLoadOK(this.gameObject);
        // A status other than 1 closes the layer. The loading state is cleared first either way.
        if (int.Parse(res.Body["status"].ToString()) != 1 )
        {
            UISystem.Instance.Backward(gameObject);
            return;

        }


        Debug.Log(m_shopList);
        for (int i = 0; i < m_shopList.childCount; i++)
        {
            GameObject.Destroy(m_shopList.GetChild(i).gameObject);
        }
        for (int i = 0,max=res.Data.Count; i < max; i++)
        {
            var newObj = GameObject.Instantiate<GameObject>(m_shopitemPrefab, m_shopList);
            // Each item is tied to the scroll panel so dragging over it scrolls the list, and gets
            // this object as its message target.
            newObj.GetComponent<UIDragPanelContents>().draggablePanel = m_panel;
            var item = newObj.GetComponent<IShopItem>();
            item.Init(res.Data[i], this.gameObject);
        }
        m_diamonds.text = res.Body["Point"].ToString();

        // repositionNow makes the grid lay out the new items.
        m_shopList.GetComponent<UIGrid>().repositionNow = true;

    }
    void onClickBuy(GameObject ob)
    {
        UISystem.Instance.StartLoading(gameObject);
        WWWForm postData = new WWWForm();
        // The goods ID comes from the IShopItem found above the clicked object. A successful
        // exchange reloads the list and the balance, and a failure leaves them as they were.
        postData.AddField("GoodsId", ob.GetComponentInParent<IShopItem>().GetID());
        GameServer.Instance.Request("/pve.php?do=Exchange", postData, delegate (GameServer.Response res)
        {
            UISystem.Instance.OnLoadOK(this.gameObject);
            if (res.Success)
            {
                GetData();
            }
        });
    }


    void OnClickClose(GameObject obj)
    {
        UISystem.Instance.Backward(gameObject);
    }
}
