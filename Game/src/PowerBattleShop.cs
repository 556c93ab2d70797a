/*
 * Shop screen for buff items. Loading requests the item list, and the response rebuilds Goods
 * records and one ForceProp element per item, both keyed by PropId. Buying a selected item with a
 * positive price checks the user's cash, asks for confirmation and posts the purchase. On success
 * the cash is updated and the list is requested again, so the grid is rebuilt by the same path as
 * on load.
 */
using UnityEngine;
using LitJson;
using System.Collections.Generic;

public class PowerBattleShop : UILayer
{
	public GameObject 					m_GoodsElement;
	public UIGrid 						m_UIGrid;
	/// <summary>
	/// PropId of the selected element; null or empty means nothing is selected.
	/// </summary>
	private string						m_strSelectID;
	private int 						m_n32CutCash;
	public UILabel 						m_labelCash;
	
	/// <summary>
	/// Both dictionaries are keyed by PropId and rebuilt together, so after AddGoods every key in
	/// m_dictGoods also has an element in m_dictGoodsElement.
	/// </summary>
	private Dictionary<string , Goods>			m_dictGoods                 = new Dictionary<string,Goods>();
	private Dictionary<string ,ForceProp>		m_dictGoodsElement          = new  Dictionary<string ,ForceProp>();

    protected override void OnLoad(UISystem.Navigation op)
    {
		// GetGoods ends this loading state with OnLoadOK on every outcome.
		op.startLoading = true;

		m_labelCash.text = UserData.Instance.Info.Cash.ToString();

        GameServer.Instance.Request("forceBattle.php?do=GetBuffProperty", null, GetGoods);
    }
	
	private void GetGoods(GameServer.Response ret)
    {
		UISystem.Instance.OnLoadOK( gameObject );

		if( ret.NetError ||  !ret.Success)
		{
			UISystem.Instance.Backward( gameObject );
			return;
		}

        if (ret.Success)
        {
			for( int i=0; i<m_UIGrid.gameObject.transform.childCount; ++i )
			{
				Destroy( m_UIGrid.transform.GetChild(i).gameObject );
			}
			// Destroy only takes effect at the end of the frame, so detaching the children takes
			// them out of the grid right away, before the new elements are added.
			m_UIGrid.gameObject.transform.DetachChildren();
			
            m_dictGoods.Clear();
            // Dictionary.Add throws on a repeated key, so each PropId in props must be unique.
            for (int i = 0; i < ret.Data["props"].Count; i++)
            {
				Goods data = new Goods( ret.Data["props"][i] );
				data.T	   = int.Parse( ret.Data["mapPropExpire"].ToString() );
				
                m_dictGoods.Add(data.PropId , data);
            }
			
			AddGoods();
        }
    }

    private void AddGoods()
    {
		m_dictGoodsElement.Clear();
        foreach (string GoodID in m_dictGoods.Keys)
        {
            GameObject storeElement = GameObject.Instantiate(m_GoodsElement) as GameObject;
            storeElement.transform.parent = m_UIGrid.transform;
            storeElement.transform.localPosition = Vector3.zero;
			storeElement.transform.localScale = Vector3.one;
			            
			Goods gData = m_dictGoods[GoodID];			
			ForceProp forceProp = storeElement.GetComponent<ForceProp>();
			forceProp.SetGoods(gData);

			m_dictGoodsElement.Add(GoodID , forceProp);
        }
        m_UIGrid.repositionNow = true;
    }

	private void OnStoreElementClick(string id)
	{
		if( !string.IsNullOrEmpty( m_strSelectID ) && m_strSelectID.Equals( id ) )
		{
			return;
		}
		
		if( !string.IsNullOrEmpty( m_strSelectID ) )
		{
			// Deselects the previous element before the new id is stored.
			m_dictGoodsElement[m_strSelectID].SetSelect(false);
		}
		
		m_strSelectID = id;
	}

	private void OnGUIBuy()
	{
		if( string.IsNullOrEmpty(m_strSelectID) )
		{
			UISystem.Instance.CreateMessageBox("GUI/CommonWindows/Alpha_MsgBox" , delegate(UIMessageBox layer){
				Alpha_MsgBox messageBox = layer.GetComponent<Alpha_MsgBox>();
				messageBox.Init("请先选择商品", null);
			});
			return;
		}

		Goods gData = m_dictGoods[m_strSelectID];

		// Only items with a positive price enter the purchase flow; any other price makes the
		// button do nothing.
		if (gData.Cash > 0) {
			if (UserData.Instance.Info.Cash < gData.Cash) {
				UISystem.Instance.CreateMessageBox ("GUI/CommonWindows/Cancel_Buy_MsgBox", delegate(UIMessageBox layer) {
					Cancel_Buy_MsgBox messageBox = layer.GetComponent<Cancel_Buy_MsgBox> ();
					messageBox.Init ("没有足够的游戏币");
					messageBox.SetCallback (RejectRecharge);
				});
				return;
			}
			
			UISystem.Instance.CreateMessageBox("GUI/CommonWindows/Agree_Cancel_MsgBox",delegate(UIMessageBox layer){
				Agree_Cancel_MsgBox messageBox = layer.GetComponent<Agree_Cancel_MsgBox>();
				messageBox.Init("buyWarning");
				messageBox.Format(new string[2]{gData.Cash.ToString() , gData.Name});
				messageBox.SetCallback(RejectBuyCash);
			});			
		}
	}

	private void RejectRecharge(int ret)
	{
		if (  ret == 1){
		}else{
			DebugLog.Log("Recharge---------0");
		}
	}

	private void RejectBuyCash(int ret)
	{		 
		// A result of 1 confirms, and the purchase is sent for the currently selected item with
		// its price as the cash amount.
		if (  ret == 1 )
		{
			Goods goodsData = m_dictGoods[m_strSelectID];
			NetSBuy(goodsData.PropId , 0 , goodsData.Cash , 0);
		}else{
			DebugLog.Log("buy---------0");
		}
		
	}
	
	/// <summary>
	/// Only the PropId is posted. The StartLoading below is matched by the OnLoadOK at the end of
	/// NetRBuy.
	/// </summary>
	private void NetSBuy(string id , int coins , int cash , int ticket )
	{
		m_n32CutCash = cash;
		
		WWWForm form = new WWWForm();
		form.AddField("PropId", id );
        GameServer.Instance.Request("forceBattle.php?do=BuyBuffProperty", form, NetRBuy);
		UISystem.Instance.StartLoading( gameObject );
	}
	
	private void NetRBuy( GameServer.Response ret )
	{
		if( ret.Success )
		{
            DebugLog.Log(ret.Body.ToJson());
            UserData.Instance.Info.Cash = int.Parse(ret.Data["Cash"].ToString());
            m_labelCash.text = ret.Data["Cash"].ToString();

            // Reloading runs GetGoods again, which calls OnLoadOK and destroys and rebuilds every
            // element.
            GameServer.Instance.Request("forceBattle.php?do=GetBuffProperty", null, GetGoods);
		}
		
		UISystem.Instance.OnLoadOK( gameObject );	
	}

	private void OnGUIRecharge()
    {
        // The recharge window opens only when an ID card or a phone is bound; otherwise a box
        // offering binding types is shown, with an empty setup callback.
        if (UserPassportData.isIDCardBound || UserPassportData.isPhoneBound)
        {
            UISystem.Instance.CreateWindow("GUI/Store/Recharge", default(Color));
        }
        else 
        {
            UISystem.Instance.CreateMessageBox("GUI/Store/ChooseBindingTypeMessagebox", delegate(UIMessageBox box)
            {

            });
        }
	}
	
	private void OnGUIRetrun()
	{
		UISystem.Instance.Backward( gameObject );
	}

	/// <summary>
	/// Read-only view over one JSON item. Each property reads the JSON on every access, and Cash
	/// throws if Price is not an integer.
	/// </summary>
	public class Goods
	{
		public int		T;
		private JsonData m_jsonData;
		
	    public Goods(JsonData data)
	    {
			m_jsonData = data;
	    }
		
		public string PropId
        {
			get { return m_jsonData["PropId"].ToString(); }
		}
		
		public string Name
        {
			get { return m_jsonData["Name"].ToString(); }
		}
        
        public string Description
        {
            get {return m_jsonData["Description"].ToString();}
        }
        
        public int Cash
        {
            get {return int.Parse(m_jsonData["Price"].ToString());}
        }
	}
}
