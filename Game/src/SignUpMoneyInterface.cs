/*
 * Asks for the coin amount of a legion sign-up and posts it with the map id. On success it shows a
 * confirmation with the start time, asks the parent LegionsBattle to refresh and destroys itself.
 * Init must supply the map id and time before Sure is clicked.
 */
using UnityEngine;

public class SignUpMoneyInterface : MonoBehaviour {

	public UIInput m_Input;
	string m_strMapId;
	string m_strStartT;
	
	public void Init(string mapId,string t)
	{
		m_strStartT = t;
		m_strMapId = mapId;
	}

	void OnClickCancel()
	{
		GameObject.Destroy (gameObject);
	}
	
	void OnClickSure()
	{
		
		// Only emptiness is checked here, and the text is sent as typed.
		if(string.IsNullOrEmpty(m_Input.text))
		{
			UISystem.Instance.CreateMessageBox("GUI/CommonWindows/Alpha_MsgBox", delegate(UIMessageBox layer)
			                                   {
				Alpha_MsgBox login = layer.GetComponent<Alpha_MsgBox>();
				login.Init("corps_input_price","dialog_sclose");
			});
			return;
		}
		
		WWWForm form = new WWWForm();
		form.AddField("Id", m_strMapId);
		form.AddField("Coins", m_Input.text);
		GameServer.Instance.Request("legionattack.php?do=baoming", form, OnAckSure);
		UISystem.Instance.StartLoading(null);
	}
	
	void OnAckSure(GameServer.Response res)
	{
		UISystem.Instance.OnLoadOK(null);
		
		// On failure the window stays open for another try.
		if (res.NetError || !res.Success)		return;
		
		UISystem.Instance.CreateMessageBox("GUI/CommonWindows/Alpha_MsgBox", 
		                                   delegate (UIMessageBox layer) 
		                                   {
			Alpha_MsgBox signInMsg = layer.GetComponent<Alpha_MsgBox>();
			signInMsg.Init("corpsSignSuccess","dialog_sclose");
			
			signInMsg.setFormatInfo(new string[] { m_strStartT });
		}
		);

		//刷新界面
		gameObject.transform.parent.GetComponent<LegionsBattle>().Refresh();

		GameObject.Destroy (gameObject);

	}
}
