/*
 * Tab in the warehouse tab row; it names itself from the prop type, sends clicks to the
 * WarehouseInterface on the object given to Init, and toggles its highlight when told.
 */
using UnityEngine;
using System;
public class WarehouseTab : MonoBehaviour
{
	public UILabel m_labName;

	public GameObject m_objHighlight;
	public int ID
	{
		get;
		protected set;
	}
	
	public string Type;
	
	GameObject m_objInterface;
	
	public void Init( int id , GameObject obj , string type )
	{
		ID = id;
		m_objInterface = obj;
				this.Type = type;
				// The label comes from the IDTable key "ui_warehouse_Type_" plus the type string.
				m_labName.text = LanguageSystem.Instance.IDTable.GetUIString("ui_warehouse_Type_"+type);
		
	}
	
	public void OnClickTab()
	{
		
		m_objInterface.GetComponent<WarehouseInterface>().OnSelectTab( this);
	}
	
	public void OnSelect( bool select )
	{
		
		string des="未选中";
		if(select)
			des = "选中";
		Debug.Log("按钮"+ Type+ "收到OnSelect===="+des);

		m_objHighlight.SetActive(select);
	}
}
