/*
 * Drives a popup where the player enters a coin amount and donates it to the legion. Add and Max
 * fill the label, and OnSureButton checks the amount against owned coins and the configured limit
 * before posting it. m_n32TechID, passed to Init, picks the endpoint: 0 donates to legion
 * resources and any other value donates to that technology. OnAckAdd updates the parent
 * LegionTechnologyInterface and deducts the coins locally. m_bChange tells OnCancelButton whether
 * the legion list must be re-requested when the window closes.
 */
using UnityEngine;
using LitJson;

public class DonateCoinWindow : MonoBehaviour
{
	public 	GameObject m_objLabel;

	private	GameObject m_objTabControl;
	/// <summary>
	/// Amount sent by the last confirmed request, kept so OnAckAdd adds and deducts the same value
	/// even if the label is edited while the request is pending; cleared on failure.
	/// </summary>
	private	string m_strAddResource;
	/// <summary>
	/// 0 means a legion resource donation; any other value is the technology type posted with the
	/// Donate request.
	/// </summary>
	private	int m_n32TechID;
	/// <summary>
	/// Set only after a successful technology donation, since that changes legion data the list
	/// shows.
	/// </summary>
	private	bool m_bChange;

	public void Init(GameObject control, int id)
	{
		m_objTabControl = control;
		m_n32TechID = id;
	}
	
	/// <summary>
	/// Each click adds 1000 to the typed amount, e.g. an empty label becomes "0" and then "1000".
	/// </summary>
	void OnClickAdd()
	{
		UILabel label = m_objLabel.GetComponent<UILabel>();
		if (label.text == string.Empty || label.text == null)
			label.text = "0";
		
		label.text = (int.Parse(label.text) + 1000).ToString();
		
	}

	void OnCancelButton()
	{
		if (m_bChange)
		{	// 什么都没改变时，关闭就不用刷新
			// Re-requesting the legion list and showing the loading overlay on the tab control
			// makes the tab reflect the new donation once this window is gone.
			UserData.Instance.RequestLegionList();
			UISystem.Instance.StartLoading(m_objTabControl);
		}

		Destroy(gameObject);
	}
	
	/// <summary>
	/// Fills in the smaller of owned coins and the contribution limit, e.g. 3000 coins with a limit
	/// of 2000 gives "2000".
	/// </summary>
	void OnClickMax()
	{
		UILabel label = m_objLabel.GetComponent<UILabel>();

		if( UserData.Instance.Info.Coins >= Singleton<LegionSetting>.Instance.conis_contribute_limit() )
		{
			label.text = Singleton<LegionSetting>.Instance.conis_contribute_limit().ToString();
		}
		else
		{
			label.text = UserData.Instance.Info.Coins.ToString();
		}
	}
	
	/// <summary>
	/// Validates the amount in order, first against owned coins and then against the per-donation
	/// limit, showing a message box and sending nothing if either check fails.
	/// </summary>
	void OnSureButton()
	{
		UILabel label = m_objLabel.GetComponent<UILabel>();
		
		// An empty label sends nothing.
		if (label.text == string.Empty)
			return;
		
		if (int.Parse(label.text) > UserData.Instance.Info.Coins)
		{
			UISystem.Instance.CreateMessageBox("GUI/CommonWindows/Alpha_MsgBox", delegate(UIMessageBox layer)
			{
				Alpha_MsgBox script = layer.GetComponent<Alpha_MsgBox>();
				script.Init("MoreThanCurrentCoins", "dialog_sclose");
			});
			return;
		}

		if( int.Parse(label.text) > Singleton<LegionSetting>.Instance.conis_contribute_limit() )
		{
			UISystem.Instance.CreateMessageBox("GUI/CommonWindows/Alpha_MsgBox", delegate(UIMessageBox layer)
			{
				Alpha_MsgBox script = layer.GetComponent<Alpha_MsgBox>();
				script.Init("InputOverflow", "dialog_sclose");
			});
			return;
		}

		// Resource donations only need the amount, while technology donations also send the
		// technology type and a fixed Type field.
		if (m_n32TechID == 0)
		{
			WWWForm req = new WWWForm();
			req.AddField("Coins", label.text);
			
			GameServer.Instance.Request("legion.php?do=Resources",req, OnAckAdd);
		}
		else
		{
            WWWForm req = new WWWForm();
			req.AddField("TechType", m_n32TechID.ToString());
			req.AddField("Type", "3");  // 3是固定值，为了兼容捐献军徽值和功勋值
			req.AddField("Coins", label.text);
			GameServer.Instance.Request("legion.php?do=Donate", req, OnAckAdd);
		}
		
		// The loading overlay started here is cleared in OnAckAdd, or for technology donations by
		// the parent's GetTech reply.
		UISystem.Instance.StartLoading(m_objTabControl);
		m_strAddResource = label.text;
	}
	
	/// <summary>
	/// On failure the overlay is cleared and the pending amount dropped. On success the parent view
	/// is updated, a confirmation is shown and the amount is taken from the local coin count.
	/// </summary>
	void OnAckAdd(GameServer.Response res)
	{
		if (res.NetError  || !res.Success)
		{
			UISystem.Instance.OnLoadOK(m_objTabControl);
			m_strAddResource = null;
			return;
		}
		
		// Depends on this window being parented under LegionTechnologyInterface, as
		// CreateDonateResourceWindow sets it up.
		LegionTechnologyInterface script = gameObject.transform.parent.GetComponent<LegionTechnologyInterface>();
		
		// 把捐献的资源加到当前资源上显示上去
		if (m_n32TechID == 0)
		{
			UISystem.Instance.OnLoadOK(m_objTabControl);
			// Adds the donated amount to the displayed legion resource, e.g. "500" plus "1000"
			// shows "1500".
			script.ChangeLegionResource(m_strAddResource);
		}
		else
		{	// 当前状态需要重新向服务器申请数据，才能显示，以免小数部分出错
			m_bChange = true;
			// Refresh re-requests technology data, and its reply clears the loading overlay, so
			// OnLoadOK is not called in this branch.
			script.Refresh();
		}

		if (m_n32TechID == 0)
		{
			UISystem.Instance.CreateMessageBox("GUI/CommonWindows/Alpha_MsgBox", delegate(UIMessageBox layer)
			{
				Alpha_MsgBox box = layer.GetComponent<Alpha_MsgBox>();
				box.Init("DonateAssetDone", "dialog_sclose");
			});
		}
		else
		{
			UISystem.Instance.CreateMessageBox("GUI/CommonWindows/Alpha_MsgBox", delegate(UIMessageBox layer)
			{
				Alpha_MsgBox box = layer.GetComponent<Alpha_MsgBox>();
				box.Init("Donated", "dialog_sclose");
			});
		}
		
		// Deducts locally with the amount recorded at send time rather than re-reading the label.
		UserData.Instance.Info.Coins -= int.Parse(m_strAddResource);
	}

}
