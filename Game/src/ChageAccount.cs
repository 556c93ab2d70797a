/*
 * Lists the stored passport accounts other than the current one, lets the user pick one and, on
 * OK, logs out and writes the chosen passport. Init rebuilds the rows, then sends OnClick to the
 * first row so that a target is preselected. Row clicks come back through OnClickAccountElement,
 * which broadcasts the selection so each row can update its look.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;

public class ChageAccount : UIMessageBox
{
	public delegate void OnSelectAccount (JsonData passport);
	OnSelectAccount m_CallBack;
	public GameObject m_objAccountElement;
	public UIGrid m_objGrids;
	public UILabel m_labCurAccount;
	public UILabel m_labTarAccount;

	
	string m_strSelectID = string.Empty;
	/// <summary>
	/// Keyed by GS_USER_NAME; Add throws if the list holds the same name twice, and entries from an
	/// earlier Init call stay in it.
	/// </summary>
	Dictionary<string,JsonData> m_GameServers = new Dictionary<string, JsonData>();
	public List<JsonData> _lists = new List<JsonData>();

	public void	SetSelect(string id)
	{
		m_strSelectID = id;
	}

	public void Init (List<JsonData>lists, OnSelectAccount callback)
	{
		_lists = lists;
		for (int i = 0, im = m_objGrids.transform.childCount; i < im; i++) 
		{
			Destroy (m_objGrids.transform.GetChild (i).gameObject);
		}
		
		m_objGrids.transform.DetachChildren ();
		
		//add new grid data
		m_labCurAccount.text = UserPassportData.PP_GS_USER_NAME;
		// The row index comes from the full list, so row names skip the position of the current
		// account.
		for (int i = 0, im = lists.Count; i < im; i++) 
		{
			JsonData pp = lists[i];
			string id = pp["GS_USER_NAME"].ToString();
			if (id == UserPassportData.PP_GS_USER_NAME)
				continue;

			m_GameServers.Add(id, pp);
			AddServerUI (i, id, pp);
		}
		
		m_objGrids.repositionNow = true;
		
		m_CallBack = callback;
		// After DetachChildren, only the rows just added are counted here.
		if (m_objGrids.transform.childCount > 0) 
		{
			m_objGrids.transform.GetChild(0).SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
		}
	}
	
	public void AddServerUI (int index, string id, JsonData pp)
	{
		GameObject element = (GameObject)Instantiate (m_objAccountElement);
		element.transform.parent = m_objGrids.transform;
		element.transform.localPosition = Vector3.zero;
		element.transform.localScale = Vector3.one;
		element.name = "ServerElement_" + index;
		
		AccountElement account = element.GetComponent<AccountElement> ();
		// A row starts highlighted when its ID matches the one set earlier through SetSelect.
		account.setAccount (index, id, pp, id.Equals (m_strSelectID));
	}

	void OnClickAccountElement (string id)
	{
		m_labTarAccount.text = m_strSelectID = id;
		BroadcastMessage ("OnSelectServer", m_strSelectID, SendMessageOptions.DontRequireReceiver);
	}
	
	protected override void OnLoad (UISystem.Navigation op)
	{
		op.resetSprite = true;
	}
	
	void OnClickOk ()
	{
		// Choosing the current account shows an error; an ID with no matching entry does nothing.
		if (m_strSelectID == UserPassportData.PP_GS_USER_NAME) 
		{
			PP.PassportServer.ShowPassportError("ui_ChangeAccount_Cuurent");
			return;
		}

		foreach (JsonData pp in _lists) 
		{
			if (pp["GS_USER_NAME"].ToString() == m_strSelectID) 
			{
				// Logs out and closes this box before writing the chosen passport's JSON.
				GameClient.Instance.Logout ();
				Cancel ();
				UserPassportData.writePassPort (pp.ToJson());
				return;
			}
		}
	}
	
	void OnClickCancel ()
	{
		Cancel ();
	}
}
