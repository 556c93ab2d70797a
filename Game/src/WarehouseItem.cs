/*
 * One warehouse row that shows a prop's icon, name and owned count against its maximum, and opens
 * ItemDetail for that prop when clicked.
 */
using UnityEngine;
using System;

public class WarehouseItem : MonoBehaviour
{
	public UITexture m_texItem;
	public UILabel m_labName;
	public UILabel m_labCount;
	public UILabel m_labCountMax;

	public LitJson.JsonData item;
	public LitJson.JsonData userItem;

	public void Init(LitJson.JsonData data,LitJson.JsonData userdata)
	{
		item = data;
		userItem = userdata;
		
		
		string image_path = "Imgs/props/ICON" + item["PropId"].ToString();
		ResourceSystem.LoadAsync(image_path, (UnityEngine.Object asset) => {
			m_texItem.mainTexture = asset as Texture;
		});
		
		m_labName.text = item["Name"].ToString();
		if(userdata!= null)
		{
			// MaxNum is read through ToJson with quotes stripped, so both 20 and "20" parse to 20.
			int maxNum = int.Parse(data["MaxNum"].ToJson().Replace("\"",string.Empty));
			int curNum = int.Parse(userdata["Cnt"].ToString());
			m_labCount.text = userdata["Cnt"].ToString();
			m_labCountMax.text = "/" + data["MaxNum"].ToJson().Replace("\"",string.Empty);
			// The count turns red at or above the maximum and green below it; with no user entry
			// it shows 0 in green.
			if(curNum>=maxNum)
			{
				m_labCount.color = Color.red;
			}else
			{
				m_labCount.color = Color.green;
			}
		}else
		{
			m_labCountMax.text = "/" + data["MaxNum"].ToJson().Replace("\"",string.Empty);
			m_labCount.text = "0";
			m_labCount.color = Color.green;
		}

		

	}

	void OnClickItem()
	{


		UISystem.Instance.CreateMessageBox("GUI/Warehouse/ItemDetail",(UIMessageBox box) => {
			box.GetComponent<ItemDetail>().init(item);
		});
	}
}
