/*
 * Drives the legion technology tab. InitLegionInfoShow fills the legion summary from cached legion
 * data, and Refresh requests technology data from the server and rebuilds up to ten TechIconPrefab
 * icons. Clicking an icon calls SelectTech, which moves the highlight, records the id and shows
 * that technology's description, level and progress. OnClickDonate uses the recorded id to open
 * the resource donation window for id 0 or the donation type window for ids 1 to 9. The donation
 * windows call back into ChangeLegionResource or Refresh.
 */
using UnityEngine;
using LitJson;

public class LegionTechnologyInterface : MonoBehaviour 
{
	public 	GameObject m_objLegionName;				// 军团名字
	public 	GameObject m_objLegionCapitalName;		// 军团城池名字
	public 	GameObject m_objLevelContribute;		// 等级贡献度
	public  GameObject m_objLegionResource;			// 军团资源（当前资源）
	public 	GameObject m_objLegionlevel;			// 军团等级
	public 	GameObject m_objMembers;				// 军团成员
	public  GameObject m_objBadgeFrame;				// 徽章边框
	public  GameObject m_objBadge;					// 徽章

	public 	GameObject m_objGrids;					// 军团科技列表
	public 	GameObject m_objTechIconPrefab;			// 科技icon
	public 	GameObject m_objSelectTechHints;		// 军团科技描述
	public 	GameObject m_objSelectTechLabelLevel;	// 军团科技描述等级标签
	public 	GameObject m_objSelectTechLabelPro;		// 军团科技描述进度标签
	public 	GameObject m_objSelectTechLevel;		// 军团科技描述（等级）
	public 	GameObject m_objSelectTechPro;			// 军团科技描述（进度）
	public 	GameObject m_objDonateResourceWindowPrefab;		// 捐献资产窗口
	public 	GameObject m_objDateTypeWindowPrefabe;			// 捐献类型的窗口
	public 	GameObject m_objLegionShopPrefab;				// 军团商店
	public 	Transform m_transInfoParent;
	public 	Transform m_transTechParent;

	private	int m_nWidthRecord;
	
	private GameObject m_objTabControl;  //军团TabControl

	private GameObject[] m_objTechs;
    private TechIconPrefab m_curTechItem;

	/// <summary>
	/// Selected technology id; it starts at 0 and survives refreshes so the same icon is
	/// reselected.
	/// </summary>
	private int m_n32ID;
	/// <summary>
	/// Last GetTech reply, which SelectTech reads and GetTechInfo exposes.
	/// </summary>
	private JsonData m_objTechData;		// 军团科技信息

	public JsonData GetTechInfo()
	{
		return m_objTechData;
	}

	/// <summary>
	/// Reads the cached MyLegion JSON, so legion data must already be loaded; a null HeadName shows
	/// as empty.
	/// </summary>
	public void InitLegionInfoShow(GameObject control)
	{
		JsonData data = UserData.Instance.Legions.m_pobjData["MyLegion"];

		m_objTabControl = control;
		UILabel label = m_objLegionName.GetComponent<UILabel>();
		label.text = data["Name"].ToString();

		label = m_objLegionCapitalName.GetComponent<UILabel>();
		label.text = data["HeadName"] == null? string.Empty: data["HeadName"].ToString();
		label = m_objLegionlevel.GetComponent<UILabel>();
		label.text = data["LegionLevel"].ToString();
		label = m_objMembers.GetComponent<UILabel>();
        label.text = data["MemberCount"].ToString();

        string[] strs = label.text.Split(new char[2] { '/', '\\' });

        label = m_objLevelContribute.GetComponent<UILabel>();
        label.text = data["Contribute1"].ToString();
		label = m_objLegionResource.GetComponent<UILabel>();
		label.text = data["Resources"].ToString();

		// 创建徽章背景
		UISprite sprite = m_objBadgeFrame.GetComponent<UISprite>();
		// Frame sprite name is the prefix plus the emblem level, e.g. EmblemLevel 2 gives
		// "legion_frame02".
		sprite.spriteName = "legion_frame0"+data["EmblemLevel"].ToString();

		// 创建徽章
		ResourceSystem.LoadAsync("Imgs/legion/badge" + data["Emblem"].ToString(), delegate(Object tex)
		{
			m_objBadge.GetComponent<UITexture>().mainTexture = tex as Texture;
		});
	}

	void OnAckGetTech(GameServer.Response res)
	{
		UISystem.Instance.OnLoadOK(m_objTabControl);

		if (res.NetError || !res.Success)
		{
			return;
		}
		ShowTechInfo(res);

	}


	void ShowTechInfo(GameServer.Response res)
	{
		if (res.NetError || !res.Success)
		{
			LegionTabControl script = m_objTabControl.GetComponent<LegionTabControl>();			

			script.ChangeTab();
			gameObject.SetActive(false);

			return;
		}

		// Stored before icons are built, because script.OnClick below calls SelectTech, which
		// reads m_objTechData.
		m_objTechData = res.Data;
		UIGrid grid = m_objGrids.GetComponent<UIGrid>();
		
		// 数据已经请求则可以创建军团科技了
		if (m_objTechs != null)
		{	// 如果科技已经存在，则删除所有科技
			for (int i = 0; i < m_objTechs.Length; ++i)
			{
				Destroy(m_objTechs[i]);
			}
			
			// Detaching makes the old icons leave the grid right away, since Destroy only takes
			// effect at frame end.
			m_objGrids.transform.DetachChildren();
			m_objTechs = null;
		}
		
		m_objTechs = new GameObject[10];    //固定死10种科技
		for (int i = 0; i < 10; i++)
		{   // 如果数据中有该科技才创建出来

			// Tech keys are the strings "0" to "9". Slots whose key is absent stay null and get no
			// icon.
			if (res.Data["Techs"].Contains(i.ToString()))
			{
				m_objTechs[i] = GameObject.Instantiate(m_objTechIconPrefab) as GameObject;
				m_objTechs[i].name = i.ToString("000000");

				m_objTechs[i].transform.parent = m_objGrids.transform;
				m_objTechs[i].transform.localPosition = new Vector3(0f, 0f, -1f);
				m_objTechs[i].transform.localScale = Vector3.one;

				TechIconPrefab script = m_objTechs[i].GetComponent<TechIconPrefab>();
				script.Init(gameObject, i);

				// 除了第一次进来显示科技为0，后面每次刷新须显示i当前国家科技
				if (m_n32ID == i)
				{
					script.OnClick();
				}

			}

			
		}
		
		grid.Reposition();
	}
	
	/// <summary>
	/// Clears the previous highlight before setting the new one, so only one icon is highlighted.
	/// </summary>
	public void SelectTech(TechIconPrefab item)
	{
		if (m_curTechItem)
		{
			m_curTechItem.Select(false);
		}
		
		m_curTechItem = item;
		m_curTechItem.Select(true); 

		m_n32ID = item.ID;

		if(m_objTechData["Techs"].Contains(m_n32ID.ToString()))
		{
			DebugLog.Log(m_objTechData["Techs"][m_n32ID.ToString()].ToJson());
			StringIDLabel label = m_objSelectTechHints.GetComponent<StringIDLabel>();
			label.text = m_objTechData["Techs"][m_n32ID.ToString()]["Description"].ToString();

            // Level and progress rows show only when the entry contains those keys. The level goes
            // through int.Parse, so "03" shows as "3".
            if (m_objTechData["Techs"][m_n32ID.ToString()].Contains("Level")) //有等级条目
            {
                m_objSelectTechLevel.SetActive(true);
                m_objSelectTechLabelLevel.SetActive(true);
                UILabel level = m_objSelectTechLevel.GetComponent<UILabel>();
                level.text = int.Parse(m_objTechData["Techs"][m_n32ID.ToString()]["Level"].ToString()).ToString();
            }
            else
            {
                m_objSelectTechLevel.SetActive(false);
                m_objSelectTechLabelLevel.SetActive(false);
            }
            if (m_objTechData["Techs"][m_n32ID.ToString()].Contains("Progress")) //有进度条目
            {
                m_objSelectTechPro.SetActive(true);
                m_objSelectTechLabelPro.SetActive(true);
                UILabel process = m_objSelectTechPro.GetComponent<UILabel>();
                process.text = m_objTechData["Techs"][m_n32ID.ToString()]["Progress"].ToString();
            }
            else
            {
                m_objSelectTechPro.SetActive(false);
                m_objSelectTechLabelPro.SetActive(false);
            }

		}
	}

	// 捐献军团资源完成之后，刷新当前资源量
	public void ChangeLegionResource(string resource)
	{
		UILabel label = m_objLegionResource.GetComponent<UILabel>();
		label.text = (int.Parse(label.text) + int.Parse(resource)).ToString();
	}

	// 捐献军团功勋值贡献度之后，刷新当前的值
	public void ChangeLegionLevelContribute(string v)
	{
		UILabel label = m_objLevelContribute.GetComponent<UILabel>();
		label.text = (int.Parse(label.text) + int.Parse(v)).ToString();
	}

	public void InitLegionTech()
	{
		UISystem.Instance.StartLoading(m_objTabControl);
		Refresh();
	}
	
	/// <summary>
	/// OnAckGetTech clears the loading overlay started here.
	/// </summary>
	public void Refresh()
	{
		GameServer.Instance.Request("legion.php?do=GetTech", null, OnAckGetTech);
		UISystem.Instance.StartLoading(m_objTabControl);
	}

	private void OnClickBack()
	{
		UISystem.Instance.Backward(m_objTabControl);

	}

	void OnClickLegionShop()
	{
		// 军团商店
		GameObject obj = GameObject.Instantiate(m_objLegionShopPrefab) as GameObject;
		obj.transform.parent = gameObject.transform;
		obj.transform.localScale = Vector3.one;
		obj.transform.localPosition = new Vector3(0f, 0f, -15f);
		
		LegionShopInterface script = obj.GetComponent<LegionShopInterface>();
		script.Init(m_objTabControl);
	}

	/// <summary>
	/// Ids outside 0 to 9 open no window.
	/// </summary>
	private void OnClickDonate()
	{
		switch(m_n32ID)
		{
		case 0:	// 捐献军团资源
			CreateDonateResourceWindow();
			break;
		case 1: 
		case 2:
		case 3:
		case 4:
		case 5:
		case 6:
		case 7:
		case 8:
		case 9:		// 科技捐献
			CreateDonateTypeWindow();
			break;
		}
	}

	private void CreateDonateResourceWindow()
	{
		GameObject obj = GameObject.Instantiate(m_objDonateResourceWindowPrefab) as GameObject;
		obj.transform.parent = gameObject.transform;
		obj.transform.localScale = Vector3.one;
		obj.transform.localPosition = new Vector3(0f, 0f, -15f);

		DonateCoinWindow script = obj.GetComponent<DonateCoinWindow>();
		script.Init(m_objTabControl, m_n32ID);

	}

	private void CreateDonateTypeWindow()
	{
		GameObject obj = GameObject.Instantiate(m_objDateTypeWindowPrefabe) as GameObject;
		obj.transform.parent = gameObject.transform;
		obj.transform.localScale = Vector3.one;
		obj.transform.localPosition = new Vector3(0f, 0f, -15f);

		ChangeDonateTypeWindow script = obj.GetComponent<ChangeDonateTypeWindow>();
		script.Init(m_objTabControl, m_n32ID);

	}
	
	/// <summary>
	/// When the screen width changes, shrinks both panels to 0.9 if the height/width ratio is above
	/// 0.59375. For example, 1024x768 gives 0.75, so 0.9; 1280x720 gives 0.5625, so 1.
	/// </summary>
	void Update()
	{
		if (Screen.width == m_nWidthRecord)
			return;
		
		m_nWidthRecord = Screen.width;

		// The casts to float keep integer division from truncating the ratio to 0.
		float temp = (float)Screen.height/(float)Screen.width;
		
		temp = temp > 0.59375f? 0.9f :1f;
		Vector3 sca = new Vector3(temp, temp, 1);

		m_transInfoParent.localScale = sca;
		m_transTechParent.localScale = sca;
	}
}
