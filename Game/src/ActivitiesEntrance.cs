/*
 * Drives a popup that lists activity buttons. Each per-activity setter shows or hides a fixed slot
 * of activityBtns. updateLayout counts the visible slots, picks the grid layout and switches the
 * entrance button between normal and disabled behaviour, while Open and Close animate the popup in
 * and out. The static HaveAnyActivity mirrors the last count so other code can read it, and
 * obj_haveActivity is shown only while activities exist and the popup has not yet been opened.
 * GetNextActivityID walks the visible slots cyclically and returns the BtnIDs entry at the same
 * position, so BtnIDs must stay in the same order as activityBtns.
 */
using UnityEngine;

public class ActivitiesEntrance : MonoBehaviour {

	public static bool HaveAnyActivity = false;  // 判断当前是否有活动
	/// <summary>
	/// Grid x position used when fewer than four buttons are visible; m_nGridPosX_twoRow is used
	/// for four or more.
	/// </summary>
	public int m_nGridPosX_oneRow = 229;
	public int m_nGridPosX_twoRow = 39;

	public UISprite spr_mask;
	public Transform trans_content;
	
	public GameObject[] activityBtns;
	public GameObject obj_haveActivity;
	public UIButton btn_entrance;
	public UIGrid m_btnGrid;

	/// <summary>
	/// The entrance button's UIButtonMessage target and function name, saved in Start so they can
	/// be handed back when the button is re-enabled.
	/// </summary>
	private GameObject btn_entranceTarget;
	private string btn_entranceMsg;
	/// <summary>
	/// Last state applied by updateEntranceBtn; it starts true, so a first call with true changes
	/// nothing.
	/// </summary>
	bool m_bBtnEnabled = true;
	
	/// <summary>
	/// Set by Open and never cleared in this class; after that the have-activity indicator stays
	/// hidden.
	/// </summary>
	bool m_bEntered;
	
	bool closing;

	bool test = false;

	/// <summary>
	/// Indexed in parallel with activityBtns by GetNextActivityID.
	/// </summary>
	string[] BtnIDs = { 
		"HD_daozeiruqin", "HD_moshenruqin_BIG", "HD_kapaishouji", "activity_peakOfTheWar", "ui_activity_peakArena", "ui_activity_develTrials",
		"ui_activity_competeKing", "ui_activity_forceBattle", "HD_ShouRenShangdian", "ui_activity_burningCrusade", "kuafuzhan", "HD_shenmizhita", 
		"ui_activity_StarExpedition"
	};

	void Start()
	{
		btn_entranceTarget = btn_entrance.GetComponent<UIButtonMessage>().target;
		btn_entranceMsg = btn_entrance.GetComponent<UIButtonMessage>().functionName;
	}

	// Update is called once per frame
	void Update () {
	}
	
	public void Open()
	{
		// Starting from a transparent mask and zero scale lets both tweens grow the popup over 0.2
		// seconds.
		spr_mask.alpha = 0;
		trans_content.localScale = Vector3.zero;
		gameObject.SetActive(true);
		
		TweenAlpha.Begin(spr_mask.gameObject, 0.2f, 1);
		TweenScale.Begin(trans_content.gameObject, 0.2f, Vector3.one);

		m_btnGrid.Reposition();
		// Repositioning first and then resetting the scroll panel makes the panel start at the
		// beginning of the freshly laid-out grid.
		m_btnGrid.transform.parent.GetComponent<UIDraggablePanel>().ResetPosition();

		m_bEntered = true;

		obj_haveActivity.SetActive(false);
	}
	
	public void Close()
	{
		// Ignoring calls while a close is running or the popup is already hidden keeps a second
		// call from restarting the tweens and adding another onFinished handler.
		if (closing || !gameObject.activeSelf)
			return;
		closing = true;
		TweenScale.Begin(trans_content.gameObject, 0.2f, Vector3.zero);
		// Deactivation waits for the alpha tween to finish; the scale tween runs for the same 0.2
		// seconds alongside it.
		TweenAlpha.Begin(spr_mask.gameObject, 0.2f, 0f).onFinished = delegate(UITweener t)
		{
			closing = false;
			gameObject.SetActive(false);
		};
	}
	
	public void updateLayout()
	{
		int num = getActiveEntraceNum();
		updateEntranceBtn(num > 0);

		HaveAnyActivity = (num > 0);

		// With nothing visible, the popup hides itself and the grid layout is skipped.
		if(num <= 0)
		{
			gameObject.SetActive(false);
			return;
		}

		// With the default field values, three visible buttons give one per line at x 229, and
		// five give two per line at x 39.
		bool isOneRow = num < 4;
		m_btnGrid.maxPerLine = isOneRow ? 1 : 2;
		
		Vector3 vec3 = m_btnGrid.transform.localPosition;
		vec3.x = isOneRow ? m_nGridPosX_oneRow : m_nGridPosX_twoRow;
		m_btnGrid.transform.localPosition = vec3;
	}
	
	public int getActiveEntraceNum()
	{
		int result = 0;
		int i = activityBtns.Length;
		// Counts down from the last index to 0; activeSelf ignores whether parent objects are
		// active.
		while(--i > -1)
		{
			if(activityBtns[i].activeSelf)
				result++;
		}
		return result;
		
	}

	void updateEntranceBtn(bool bl)
	{
		obj_haveActivity.SetActive(bl && !m_bEntered);

		if (m_bBtnEnabled == bl)
			return;
		
		// Assigning inside the condition records the new state and then branches on it; because of
		// the early return above, this runs only when the state actually changes.
		if (m_bBtnEnabled = bl)
		{
			Common.availableBtn(btn_entrance.gameObject, btn_entranceTarget, btn_entranceMsg);
		}
		else
		{
			// The saved target and message are passed by reference, so this call may change them.
			Common.setLevelfunctionName(btn_entrance.gameObject, "OnShowNoActivityMsg", null, ref btn_entranceTarget, ref btn_entranceMsg);
		}
	}

	public void setBtnThieve(bool v)
	{
		activityBtns[0].SetActive(test || v);
	}

	public void setBtnDevil(bool v)
	{
		activityBtns[1].SetActive(test || v);
	}
	
	public void setBtnCollectCards(bool v)
	{
		if(test)
			v = true;
		
		activityBtns[2].SetActive(v);
	}
	
	public void setBtnPeakOfTheWar(bool v)
	{
		if(test)
			v = true;
		
		activityBtns[3].SetActive(v);
	}
	
	public void setBtnPeakArena(bool v)
	{
		if(test)
			v = true;
		activityBtns[4].SetActive(v);
	}
	
	public void setBtnDevilTrials(bool v)
	{
		if(test)
			v = true;
		
		activityBtns[5].SetActive(v);
	}

	public void setBtnJingjizhiwang(bool v, int time)
	{
		if(test)
			v = true;
		activityBtns[6].SetActive(v);
		
		// time is in seconds and integer division gives whole days, so 90000 gives day 1 and 3600
		// gives day 0.
		int second = time%60;
		int min = Mathf.FloorToInt(time/60)%60;
		int hour = Mathf.FloorToInt(time/3600)%24;
		int day = Mathf.FloorToInt(time/3600/24);

		UILabel label = activityBtns[6].transform.Find("Panel").Find("time").GetComponent<UILabel>();
		StringIDLabel stringIDLabel =
			activityBtns[6].transform.Find("Panel").Find("time").GetComponent<StringIDLabel>();
		TimeCountdown countdown = activityBtns[6].transform.Find("Panel").GetComponent<TimeCountdown>();

		// With less than a day left, a countdown is shown using the localized countDown text
		// followed by HH:mm:ss; otherwise the label shows the day count through the firewar_time
		// string.
		if (day <= 0)
		{
			label.color = new Color (255, 255, 0);
			countdown.setTime(time, LanguageSystem.Instance.IDTable.GetUIString("countDown")+"HH:mm:ss");
		}
		else
		{
			label.color = new Color (255, 255, 255);
			stringIDLabel.stringID= "firewar_time";
			stringIDLabel.Format(new string[1] { day+"" });
		}
	}
	
	public void setBtnManHuangZhengBa(bool v)
	{
		if(test)
			v = true;
		
		activityBtns[7].SetActive(v);
	}
	
	public void setBtnShouRenShangDian(bool v)
	{
		if(test)
			v = true;
		
		activityBtns[8].SetActive(v);
	}

	public void setBtnRanShaoZhengcheng(bool v, int time)
	{
		if(test)
			v = true;
		activityBtns[9].SetActive(v);
		
		int second = time%60;
		int min = Mathf.FloorToInt(time/60)%60;
		int hour = Mathf.FloorToInt(time/3600)%24;
		int day = Mathf.FloorToInt(time/3600/24);

		UILabel label = activityBtns[9].transform.Find("Panel").Find("time").GetComponent<UILabel>();
		StringIDLabel stringIDLabel =
			activityBtns[9].transform.Find("Panel").Find("time").GetComponent<StringIDLabel>();
		TimeCountdown countdown = activityBtns[9].transform.Find("Panel").GetComponent<TimeCountdown>();

		if (day <= 0)
		{
			label.color = new Color (255, 255, 0);
			countdown.setTime(time, LanguageSystem.Instance.IDTable.GetUIString("countDown")+"HH:mm:ss");
		}
		else
		{
			label.color = new Color (255, 255, 255);
			stringIDLabel.stringID= "firewar_time";
			stringIDLabel.Format(new string[1] { day+"" });
		}
	}

	public void setBtnKuaFuZhan(bool v, int time)
	{
		if(test)
			v = true;
		activityBtns[10].SetActive(v);
		
		int second = time%60;
		int min = Mathf.FloorToInt(time/60)%60;
		int hour = Mathf.FloorToInt(time/3600)%24;
		int day = Mathf.FloorToInt(time/3600/24);

		UILabel label = activityBtns[10].transform.Find("Panel").Find("time").GetComponent<UILabel>();
		StringIDLabel stringIDLabel =
			activityBtns[10].transform.Find("Panel").Find("time").GetComponent<StringIDLabel>();
		TimeCountdown countdown = activityBtns[10].transform.Find("Panel").GetComponent<TimeCountdown>();

		if (day <= 0)
		{
			label.color = new Color (255, 255, 0);
			countdown.setTime(time, LanguageSystem.Instance.IDTable.GetUIString("countDown")+"HH:mm:ss");
		}
		else
		{
			label.color = new Color (255, 255, 255);
			stringIDLabel.stringID= "firewar_time";
			stringIDLabel.Format(new string[1] { day+"" });
		}
	}
	
	public void setBtnMysteryMaze(bool v)
	{
		if(test)
			v = true;
		
		activityBtns[11].SetActive(v);
	}


	public void setBtnStarExpedition(bool v ,int time)
	{
		activityBtns[12].SetActive(v);
		
		int second = time%60;
		int min = Mathf.FloorToInt(time/60)%60;
		int hour = Mathf.FloorToInt(time/3600)%24;
		int day = Mathf.FloorToInt(time/3600/24);
		
		UILabel label = activityBtns[12].transform.Find("Panel").Find("time").GetComponent<UILabel>();
		StringIDLabel stringIDLabel =
			activityBtns[12].transform.Find("Panel").Find("time").GetComponent<StringIDLabel>();
		TimeCountdown countdown = activityBtns[12].transform.Find("Panel").GetComponent<TimeCountdown>();
		
		if (day <= 0)
		{
			label.color = new Color (255, 255, 0);
			countdown.setTime(time, LanguageSystem.Instance.IDTable.GetUIString("countDown")+"HH:mm:ss");
		}
		else
		{
			label.color = new Color (255, 255, 255);
			stringIDLabel.stringID= "firewar_time";
			stringIDLabel.Format(new string[1] { day+"" });
		}
	}

	/// <summary>
	/// Advances index by one with wraparound before each check, so the slot at the incoming index
	/// is tested last. For example, with 13 buttons and index 12, slot 0 is tested first. Returns
	/// null, with index already moved, when no slot is visible or the found slot has no BtnIDs
	/// entry.
	/// </summary>
	public string GetNextActivityID(ref int index)
	{
		int count = activityBtns.Length;
		if (count < 1) 
			return null;
		// i runs from -1 to count-1, giving count+1 steps, which is enough to come back round to
		// the starting slot.
		for (int i = -1; count > i; i++) 
		{
			if (!activityBtns[index = ++index % count].activeSelf) 
				continue;
			return BtnIDs.Length > index ? BtnIDs[index] : null;
		}
		return null;
	}
}
