/*
 * Shows the member list of one camp. Loading requests GetForceUsersInfo for the player's faction
 * from UserData, and OnClickPower switches between camps "1" and "2" and requests again through
 * the same handler. Each reply fills both camp counts and hands the users to a ListCycle, which
 * calls Callback to fill each row.
 */
using LitJson;
using UnityEngine;
public class OpponentsTable : UILayer
{
	
	public UIGrid m_objGrids;
	
	public ListCycle m_Cycle;
	
	private JsonData m_JsData;
	
	public UILabel m_labelMyPower;
	
	private string m_strPower;
	
	public UILabel m_labelMangzu;
	
	public UILabel m_LabelHuangjia;

	public GameObject m_objPower1;

	public GameObject m_objPower2;

	protected override void OnLoad(UISystem.Navigation op)
	{
		op.startLoading = true;
		WWWForm form = new WWWForm();
		// MyFaction must be an integer string for int.Parse; "1" shows castleName1 and any other
		// value castleName21.
		m_strPower = UserData.Instance.MyFaction;
		form.AddField("Camp", int.Parse(m_strPower));
		GameServer.Instance.Request("forceBattle.php?do=GetForceUsersInfo", form, OnGetInfo);
		if(m_strPower == "1")
		{
			m_labelMyPower.text = LanguageSystem.Instance.IDTable.GetUIString("castleName1");
			m_objPower1.SetActive(true);
			m_objPower2.SetActive(false);
		}
		else
		{
			m_labelMyPower.text = LanguageSystem.Instance.IDTable.GetUIString("castleName21");
			m_objPower1.SetActive(false);
			m_objPower2.SetActive(true);
		}

	}
    void OnGetInfo(GameServer.Response res)
    {
        UISystem.Instance.OnLoadOK(base.gameObject);
        if (!res.Success || res.NetError)
        {
            UISystem.Instance.Backward(base.gameObject);
            return;
        }
		m_labelMangzu.text = res.Data["redCampCnt"].ToString();
		m_LabelHuangjia.text = res.Data["blueCampCnt"].ToString();
		
		m_JsData = res.Data["forceUsersInfo"];
		// ListCycle asks for rows by index, so m_JsData is set before Init.
		m_Cycle.Init(res.Data["forceUsersInfo"].Count, Callback);
    }
	
	void Callback(int index, GameObject obj)
	{
		// index comes from ListCycle and must be below the count passed to Init.
		obj.GetComponent<PlayerInfoTarget>().Init(m_JsData[index]);
	}

	void OnClickBack()
	{
		UISystem.Instance.Backward(base.gameObject);
	}

	/// <summary>
	/// Toggles between the two camps and reloads; a failed reply closes the whole table through
	/// OnGetInfo.
	/// </summary>
	void OnClickPower()
	{
		if(m_strPower == "1")
		{

			m_objPower1.SetActive(false);
			m_objPower2.SetActive(true);
            m_strPower = "2";
			WWWForm form = new WWWForm();
			form.AddField("Camp", int.Parse(m_strPower));
			GameServer.Instance.Request("forceBattle.php?do=GetForceUsersInfo", form, OnGetInfo);
			UISystem.Instance.StartLoading(base.gameObject);
		}
        else if (m_strPower == "2")
		{
			m_objPower1.SetActive(true);
			m_objPower2.SetActive(false);
            m_strPower = "1";
			WWWForm form = new WWWForm();
			form.AddField("Camp", int.Parse(m_strPower));
			GameServer.Instance.Request("forceBattle.php?do=GetForceUsersInfo", form, OnGetInfo);
			UISystem.Instance.StartLoading(base.gameObject);
		}

	}
}
