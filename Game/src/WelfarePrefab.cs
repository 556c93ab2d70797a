/*
 * Shows one welfare entry. Init fills the title, description and award slots from JSON, shifts the
 * labels past the small awards that are shown, and picks the received, claim or not-achieved
 * state. Claiming posts the type and ID to the server. On success, user info is requested again
 * and the returned awards are queued into BonusShow and shown. Update resizes the description
 * whenever the screen width changes.
 */
using UnityEngine;
using LitJson;

public class WelfarePrefab : MonoBehaviour
{

    public StringIDLabel m_LabelTitle;
    public StringIDLabel m_LabelDiscript;
    public WelfareAward			m_bigAward;
    public WelfareAward[]		m_smallAwards;
    public GameObject m_objBtn;
    public GameObject m_objRecieved;
    public GameObject m_objNotAchieved;
    public Transform m_tranBackground;
    WelfareInterface m_scriptInterface;
    string m_strID;
    string m_strType;
    float m_fNameDscrpPosX;
    int   m_nWidthRecord;
	int   m_nDscrpAdaption = 387;

    private void Awake()
    {
        // Stores the title's starting x, the base that Init adds award-count offsets to.
        m_fNameDscrpPosX = m_LabelTitle.transform.localPosition.x;
    }

    public void Init(JsonData data, string type, WelfareInterface script)
    {
        m_strID = data["Id"].ToString();
        m_strType = type;
        m_scriptInterface = script;
        m_LabelDiscript.text = data["Content"].ToString();
        m_LabelTitle.text = data["Name"] == null ? string.Empty : data["Name"].ToString();

		UIGrid grid = m_smallAwards[0].transform.parent.GetComponent<UIGrid>();
		if(data.Contains("Award"))
		{
			grid.gameObject.SetActive(true);
			
			int count1 = data["Award"].Count;
			int count2 = m_smallAwards.Length;
			// The first award goes to the big slot and the rest to small slots; with an empty
			// Award list, the whole entry is passed instead.
			if(count1 > 0)	m_bigAward.Init(data["Award"][0]);
			else			m_bigAward.Init(data);
			for(int i = 0; i < count2; i++)
			{
				if(i+1 < count1)
				{
					m_smallAwards[i].Init(data["Award"][i+1]);
					m_smallAwards[i].gameObject.SetActive(true);
				}
				else m_smallAwards[i].gameObject.SetActive(false);
			}
			grid.Reposition();
			
			// The labels shift right by one cell per small award shown. With 3 awards, 4 small
			// slots and a cellWidth of 100, count1 becomes 2, the offset is 200, and
			// m_nDscrpAdaption is 340 + 200 = 540.
			if(--count1 < 0)	count1 = 0;
			float f = m_fNameDscrpPosX + grid.cellWidth * ((count1 > count2) ? count2 : count1);
			Vector3 v = m_LabelTitle.transform.localPosition;
			v.x = f;
			m_LabelTitle.transform.localPosition  	= v;
			v = m_LabelDiscript.transform.localPosition;
			v.x = f;
			m_LabelDiscript.transform.localPosition  	= v;
			
			m_nDscrpAdaption = (int)(340 + count1 * grid.cellWidth);
		}
		else
		{
			grid.gameObject.SetActive(false);
			m_bigAward.Init(data);
			Vector3 v = m_LabelTitle.transform.localPosition;
			v.x = m_fNameDscrpPosX;
			m_LabelTitle.transform.localPosition  	= v;
			v = m_LabelDiscript.transform.localPosition;
			v.x = m_fNameDscrpPosX;
			m_LabelDiscript.transform.localPosition  	= v;
			
			m_nDscrpAdaption = 387;
		}
		
		// Zero makes the next Update recompute the description width for the new layout.
		m_nWidthRecord = 0;
		
        m_objRecieved.SetActive(false);
        m_objBtn.SetActive(false);
        m_objNotAchieved.SetActive(false);

        // For pay entries (type 1), Get 2 means received, 1 means claimable, and anything else
        // means not achieved. Level entries (type 2) count as received when Get exists and as
        // claimable once the user's level reaches Level.
        if (m_strType == "1") 
		{
            if (data["Get"].ToString() == "2") m_objRecieved.SetActive(true);
            else if (data["Get"].ToString() == "1") m_objBtn.SetActive(true);
            else m_objNotAchieved.SetActive(true);
        }
        else if (m_strType == "2") 
		{
            if (data.Contains("Get")) m_objRecieved.SetActive(true);
            else if (int.Parse(data["Level"].ToString())<=UserData.Instance.Info.Level)
            {
                m_objBtn.SetActive(true);
            }
            else m_objNotAchieved.SetActive(true);
        }
    }

    void OnClickReceive()
    {
        WWWForm form = new WWWForm();
        form.AddField("type", m_strType);
        form.AddField("id", m_strID);
        GameServer.Instance.Request("shop.php?do=RecieveAward",
                                     form,
                                     OnAckReceive);
        UISystem.Instance.StartLoading(this.gameObject);
    }

    void OnAckReceive(GameServer.Response res)
    {
        UISystem.Instance.OnLoadOK(this.gameObject);
        if (!res.Success)
        {
            return;
        }
        // Level entries move the shared prefab on to the next entry; pay entries just switch to
        // the received state.
        if (m_strType == "2")
        {
            m_scriptInterface.Next();
        }
        else
        {
            m_objNotAchieved.SetActive(false);
            m_objBtn.SetActive(false);
            m_objRecieved.SetActive(true);
        }
        UserData.Instance.RequestUserInfo();
        if(res.Data == null)	return;

        // Awards are queued one by one from an Award list, or from the response itself when it has
        // no list, and then shown together.
        if(res.Data.Contains("Award"))
		{
			for(int i = 0, count = res.Data["Award"].Count; i < count; i++)
			AddBonus(res.Data["Award"][i]);
		}
		else AddBonus(res.Data);
		
        BonusShow.Show(null);
    }
	private void AddBonus(JsonData data)
	{		
		// Maps codes 1 to 5 to bonus names and appends the value, so type 4 with value 500 becomes
		// Coins_500; other or missing codes are skipped.
		string type  = data.Contains("AwardType")  ? data["AwardType"].ToString()  : null;
		     type = type == "1" ? "Card"  : type == "2" ? "Rune"   : type == "3" ? "Ticket" :
			        type == "4" ? "Coins" : type == "5" ? "Cash" : null;
		if(type == null)	return;
		type = type + "_" + data["AwardValue"].ToString(); 
		BonusShow.AddBonus(type);
	}

	
	private void Update()
	{
		if(Screen.width == m_nWidthRecord)	return;
		m_nWidthRecord = Screen.width;
		
		// Deferred to a later tick. The line width is the background's x scale minus the margin,
		// e.g. 900 - 387 = 513.
		GameClient.Instance.NextTick(()=>
		{
			m_LabelDiscript.label.lineWidth = (int)m_tranBackground.localScale.x - m_nDscrpAdaption;
		});
	}
}
