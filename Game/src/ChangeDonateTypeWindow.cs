/*
 * Sends legion technology donations for one technology id and opens a separate coin donation
 * window. Types 1 and 2 each run the same chain: a click opens an agree/cancel box, agreeing posts
 * a Donate form, and a successful reply lowers local cash by a fixed amount, refreshes the parent
 * LegionTechnologyInterface and sets a change flag. Type 3 hands the same control and id to a
 * DonateCoinWindow instance. Closing reloads the legion list only if a donation succeeded. Init
 * must run first so the hint labels, control and id are set.
 */
using System;
using UnityEngine;

public class ChangeDonateTypeWindow: MonoBehaviour
{
	public UILabel m_objHints1;
    public UILabel m_objHints2;
    public UILabel m_objHints3;
	
	public GameObject m_objDonateCoinWindowPrefab;
	
	/// <summary>
	/// A value of -1 means Init has not run yet, and types 1 and 2 ignore clicks until it has.
	/// </summary>
	private int m_n32TechId = -1;
	/// <summary>
	/// Set by every successful type 1 or type 2 reply and read by OnClickClose.
	/// </summary>
	private bool m_bChange;

	private GameObject m_objControl;
	private int m_n32RequestCnt;
	public void Init(GameObject control, int type)
	{
		// Underscores in the localized text become line breaks.
		m_objHints1.text = LanguageSystem.Instance.IDTable.GetUIString("legionContribution1").Replace("_", "\n");
		m_objHints2.text = LanguageSystem.Instance.IDTable.GetUIString("legionContribution2").Replace("_", "\n");
		m_objHints3.text = LanguageSystem.Instance.IDTable.GetUIString("legionContribution3").Replace("_", "\n");
		m_objControl = control;
		m_n32TechId = type;
	}
	
	void OnClickType1()
	{
		if(m_n32TechId == -1)
			return;
		UISystem.Instance.CreateMessageBox("GUI/CommonWindows/Agree_Cancel_MsgBox", layer => {
			Agree_Cancel_MsgBox script = layer.GetComponent<Agree_Cancel_MsgBox>();
			script.Init("contribution1");
			script.SetCallback(DonateType1);
		});
	}
	
	//Agree Type1 Donate : costs 100 cash
	void DonateType1(int ret)
	{
		if(ret == 1)
		{
			WWWForm req = new WWWForm();
			// Only the Type field differs between the type 1 and type 2 requests, and Coins is
			// sent as "0" in both.
			req.AddField("Coins", "0");
			req.AddField("TechType", m_n32TechId.ToString());
			req.AddField("Type", "1");
			GameServer.Instance.Request("legion.php?do=Donate", req, OnDonateType1);
			// The loading overlay is tied to m_objControl, and the failure branch of the reply
			// clears it.
			UISystem.Instance.StartLoading(m_objControl);
		}
	}
	
	//server returns
	void OnDonateType1(GameServer.Response res)
	{
		if (res.NetError || res.Success == false)
		{
			UISystem.Instance.OnLoadOK(m_objControl);
			return;
		}
		UISystem.Instance.CreateMessageBox("GUI/CommonWindows/Alpha_MsgBox", layer => {
			Alpha_MsgBox alpha = layer.GetComponent<Alpha_MsgBox>();
			alpha.Init("Donated", "dialog_sclose");
		});
		// The cash change is a fixed local 100, not a value read from the reply.
		UserData.Instance.Info.Cash -= 100;
		// The parent of this window must carry a LegionTechnologyInterface.
		LegionTechnologyInterface script = gameObject.transform.parent.GetComponent<LegionTechnologyInterface>();
		script.Refresh();
		m_bChange = true;
	}
	
	//Agree Type2 Donate : costs 20 cash
	void OnClickType2()
	{
		if(m_n32TechId == -1)
			return;
		UISystem.Instance.CreateMessageBox("GUI/CommonWindows/Agree_Cancel_MsgBox", layer => {
			Agree_Cancel_MsgBox script = layer.GetComponent<Agree_Cancel_MsgBox>();
			script.Init("contribution2");
			script.SetCallback(DonateType2);
		});
	}
	
	void DonateType2(int ret)
	{
		if(ret == 1)
		{
			WWWForm req = new WWWForm();
			req.AddField("Coins", "0");
			req.AddField("TechType", m_n32TechId.ToString());
			req.AddField("Type", "2");
			GameServer.Instance.Request("legion.php?do=Donate", req, OnDonateType2);
			UISystem.Instance.StartLoading(m_objControl);
		}
	}
	
	//server returns
	void OnDonateType2(GameServer.Response res)
	{
		if (res.NetError || res.Success == false)
		{
			UISystem.Instance.OnLoadOK(m_objControl);
			return;
		}
		UISystem.Instance.CreateMessageBox("GUI/CommonWindows/Alpha_MsgBox", layer => {
			Alpha_MsgBox alpha = layer.GetComponent<Alpha_MsgBox>();
			alpha.Init("Donated", "dialog_sclose");
			});
		UserData.Instance.Info.Cash -= 20;
        LegionTechnologyInterface script = gameObject.transform.parent.GetComponent<LegionTechnologyInterface>();
		script.Refresh();
		m_bChange = true;
    }


    void OnClickType3()
	{
		// Unlike types 1 and 2, this path has no -1 check, so the coin window receives whatever id
		// is stored.
		GameObject donateCoinWindow = UnityEngine.Object.Instantiate(m_objDonateCoinWindowPrefab) as GameObject;
		donateCoinWindow.transform.parent = gameObject.transform.parent.transform;
		donateCoinWindow.transform.localScale = Vector3.one;
		donateCoinWindow.transform.localPosition = new Vector3(0, 0, -35);
		DonateCoinWindow script = donateCoinWindow.GetComponent<DonateCoinWindow>();
		script.Init(m_objControl, m_n32TechId);		
	}
	
	void OnClickClose()
	{
		if(m_bChange)
		{
			// This reload runs only after at least one success, and this window is destroyed
			// straight after.
			UserData.Instance.RequestLegionList();
			UISystem.Instance.StartLoading(m_objControl);
		}
        DestroyObject(gameObject);
	}
}
