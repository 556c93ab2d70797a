/*
 * A choice box for legion battle records. Cancel reports 0 and the own-records button reports 1.
 * The search button reports 2 and then passes the input text to the parent's Search.
 */
using UnityEngine;

public class Search : UIMessageBox {

	private legionRecordInterface m_parent;
	public UIInput m_input;

	public void Init(legionRecordInterface script)
	{
		m_parent = script;
	}
	private void OnCancelButton()
	{
		UISystem.Instance.DestroyMessageBox(this.gameObject);

		if(m_pfunCallback!=null) {	m_pfunCallback(0);	}
	}

	//自己的战报
	private void OnClickMy()
	{
		UISystem.Instance.DestroyMessageBox(this.gameObject);

		if(m_pfunCallback!=null) {	m_pfunCallback(1);	}
	}

	//搜索钮
	private void OnClickSearch()
	{
		// The box is destroyed and the callback fires before the search runs; m_parent is only set
		// by Init.
		UISystem.Instance.DestroyMessageBox(this.gameObject);
		if(m_pfunCallback!=null) {	m_pfunCallback(2);	}

		//查询
		m_parent.Search(m_input.text);
	}
}
