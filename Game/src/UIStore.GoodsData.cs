/*
 * Holds one recharge product parsed from JSON in one of two field layouts, chosen by
 * fromMasterServer. Both layouts fill the name, points, id, currency and price as strings. Only
 * the default layout sets productType, which isMonthCard checks along with substrings of
 * productId. payID and index are never set here.
 */
using UnityEngine;
using LitJson;

public class GoodsData
{
	/// <summary>
	/// Not set in this class; RechargeGoods sends it upward to identify the tapped tile.
	/// </summary>
	public int index;

	public GoodsData(JsonData data, bool fromMasterServer = false)
	{
		this.data = data;
		if(fromMasterServer){
			// Master-server layout: the price comes from "Memory", points from "Cash" and the name
			// from "Description"; productType stays null. Each key read in either branch has to be
			// present in the JSON.
			productDefaultPrice = data["Memory"].ToString();			
			productPoint = data["Cash"].ToString();
			productId = data["ProductId"].ToString();
			productDefaultCurrency = data["Currency"].ToString();
			productName = data["Description"].ToString();
		}else{
			productDefaultPrice = data["productDefaultPrice"].ToString();
			productPoint = data["productPoint"].ToString();
			productId = data["productId"].ToString();
			productDefaultCurrency = data["productDefaultCurrency"].ToString();
			productName = data["productName"].ToString();
			productType = data["productType"].ToString();
		}
	}

    public JsonData data { get; protected set; }
    
    public string payID { get; set; }
    public string productName { get; set; }
    public string productPoint { get; protected set; }
    public string productDefaultCurrency { get; protected set; }
    public string productDefaultPrice { get; protected set; }
    public string productId { get; protected set; }
    public string productType { get; protected set; }
    public bool isMonthCard
    {
        get
        {
            // True for productType "110", or for an id containing either substring. A
            // master-server product has a null productType, so only the substrings can match for
            // it.
            return productType == "110" || productId.Contains("cashpackage") || productId.Contains("month.30");
        }
    }
}
