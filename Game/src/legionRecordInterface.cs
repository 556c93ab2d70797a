/*
 * Lists the legion fight records of one map in a recycling ListCycle and lets the player search
 * them by nickname. Init, not OnLoad, starts the first request, so a caller must pass the map id;
 * later searches reuse that id. Rows are filled lazily by Callback from the JSON array kept in
 * m_JsData.
 */
using UnityEngine;
using LitJson;

public class legionRecordInterface : UILayer {
	
	public ListCycle m_Cycle;
	JsonData	m_JsData;
	string m_strId;
	
	protected override void	OnLoad(UISystem.Navigation op)
	{
	}
	
	
	
	public  void Init(string id)
	{
		m_strId = id;
		WWWForm form = new WWWForm();
		form.AddField("MapId", m_strId);
		// The first load sends an empty nickname.
		form.AddField("NickName","");
		GameServer.Instance.Request("legionattack.php?do=GetFightRecords", form, OnGetRecords); 
		UISystem.Instance.StartLoading(gameObject);
	}
	
	void OnGetRecords(GameServer.Response res)
	{
		UISystem.Instance.OnLoadOK(gameObject);
		// A failed first load closes the window, while a failed search keeps the current list.
		if(!res.Success || res.NetError)
		{
			UISystem.Instance.Backward(gameObject);
			return;
		}
		m_JsData = res.Data["legionFightInfo"];
		m_Cycle.Init(res.Data["legionFightInfo"].Count, Callback);	
		
	}


	void OnFindRecord(GameServer.Response res)
	{
		UISystem.Instance.OnLoadOK(gameObject);
		if(!res.Success || res.NetError)
		{
			return;
		}
		m_JsData = res.Data["legionFightInfo"];
		// The new data is stored before the cycle is rebuilt, because Callback reads m_JsData by
		// index.
		m_Cycle.Clear();
		m_Cycle.Init(res.Data["legionFightInfo"].Count, Callback);	
		
		
	}


	void Callback(int index, GameObject obj)
	{
		// index is the record's position in m_JsData, passed by ListCycle for each row object it
		// fills.
		obj.GetComponent<legionRecord>().Init(m_JsData[index]);
	}
	


	void	OnBackButton()
	{
		UISystem.Instance.Backward(gameObject);

	}

	void OnClickSearch()
	{
		UISystem.Instance.CreateMessageBox("GUI/CommonWindows/Search",
		       delegate (UIMessageBox layer) {
			
			Search s = layer.GetComponent<Search>();
			// The search box gets this interface so it can call Search with the typed text.
			s.Init(this);
			s.SetCallback(OnSearch);
		});
	}

	void OnSearch(int ret)
	{
		// Confirming searches with the player's own nickname.
		if(ret == 1)
		{
			WWWForm form = new WWWForm();
			form.AddField("MapId", m_strId);
			form.AddField("NickName", UserData.Instance.Info.NickName);
			GameServer.Instance.Request("legionattack.php?do=GetFightRecords", form, OnFindRecord); 
			UISystem.Instance.StartLoading(gameObject);
		
		}
	}

	public void	Search(string text)
	{
		WWWForm form = new WWWForm();
		form.AddField("MapId", m_strId);
		form.AddField("NickName", text);
		GameServer.Instance.Request("legionattack.php?do=GetFightRecords", form, OnFindRecord); 
		UISystem.Instance.StartLoading(gameObject);
	}

}
