/*
 * Fills a legion panel and the player's own info from the "MyLegion" and "MyInfo" sections of
 * UserData.Instance.Legions.m_pobjData, then shows buttons according to the player's duty number.
 * Exit, duty-raise and resign each send a legion.php request with a loading overlay on the tab
 * control, and each reply handler clears that overlay first. On success, raise and resign rewrite
 * Duty in both UserData copies and rerun ShowButton. The badge, upgrade and slogan windows are
 * created as siblings under the same parent, and the badge windows hide this panel while they are
 * open. Update refits the slogan width whenever the screen width changes.
 */
using System;
using UnityEngine;
using LitJson;

public class MyLegionInterface : MonoBehaviour {
	//Legion Window
	public GameObject m_objLegionBG;
	public GameObject m_objLegionName;
	public GameObject m_objLegionCapitalName;
	public GameObject m_objLegionLevel;
	public GameObject m_objMembers;
	public GameObject m_objLegionContribution;
	public GameObject m_objSlogan;
	public GameObject m_objBadgeFrame;
	public GameObject m_objBadge;
	//My Info Window
	public GameObject m_objName;
	public GameObject m_objDuty;
	public GameObject m_objHeader;
	public GameObject m_objLevel;
    public GameObject m_objHonor;
    public GameObject m_objContribution;
	//Interfaces Prefabs
	public GameObject m_objUpgradeBadgeInterfacePrefab;
	public GameObject m_objChangeBadgeInterfacePrefab;
	public GameObject m_objChangeSloganInterfacePrefab;
	//Button
	public GameObject m_objRevalueButton;
	public GameObject m_objResign;
	public GameObject m_objChangeSloganButton;
	public GameObject m_objChangeEmblemButton;
	
	private GameObject m_objTabControl;
	/// <summary>
	/// Holds the duty as "Duty" plus its number, for example "Duty3". It serves as the duty label's
	/// string id and drives the exit and raise checks.
	/// </summary>
	private string m_strDuty;
	/// <summary>
	/// Member count taken from the part of "MemberCount" before the first '/' or '\\'. For example,
	/// "12/30" gives 12.
	/// </summary>
	private int m_n32Member;
    private JsonData m_JsData = null;
	/// <summary>
	/// The last Screen.width seen. It starts at 0, so the first Update with a nonzero width runs
	/// the adjustment.
	/// </summary>
	private int m_nWidthRecord;

    public GameObject GetTabControl() {
        return m_objTabControl;
    }
	public void Init(GameObject tabControl)	{
		m_objTabControl = tabControl;//save Legion Tab Control
		UILabel legionNameLabel = m_objLegionName.GetComponent<UILabel>();
		legionNameLabel.text = UserData.Instance.Legions.m_pobjData["MyLegion"]["Name"].ToString();
		legionNameLabel = m_objLegionCapitalName.GetComponent<UILabel>();
		// A null HeadName shows as empty, while the other keys are converted with ToString
		// directly.
		legionNameLabel.text = UserData.Instance.Legions.m_pobjData["MyLegion"]["HeadName"]==null?string.Empty:UserData.Instance.Legions.m_pobjData["MyLegion"]["HeadName"].ToString();
		legionNameLabel = m_objLegionLevel.GetComponent<UILabel>();
		legionNameLabel.text = UserData.Instance.Legions.m_pobjData["MyLegion"]["LegionLevel"].ToString();	
		legionNameLabel = m_objMembers.GetComponent<UILabel>();
		legionNameLabel.text = UserData.Instance.Legions.m_pobjData["MyLegion"]["MemberCount"].ToString();
		// A count with no separator still works because Split returns the whole text as element 0.
		string[] strList = legionNameLabel.text.Split('/','\\');
		m_n32Member = Int32.Parse(strList[0]);
		legionNameLabel = m_objLegionContribution.GetComponent<UILabel>();
		legionNameLabel.text = UserData.Instance.Legions.m_pobjData["MyLegion"]["Contribute1"].ToString();
		legionNameLabel = m_objSlogan.GetComponent<UILabel>();
		legionNameLabel.text = UserData.Instance.Legions.m_pobjData["MyLegion"]["Slogan"] == null? string.Empty : UserData.Instance.Legions.m_pobjData["MyLegion"]["Slogan"].ToString();
		UISprite emblemFrame = m_objBadgeFrame.GetComponent<UISprite>();
		// The frame sprite is "legion_frame0" plus the emblem level, so level 3 gives
		// "legion_frame03".
		emblemFrame.spriteName = "legion_frame0" + UserData.Instance.Legions.m_pobjData["MyLegion"]["EmblemLevel"].ToString();
		UITexture emblemTexture = m_objBadge.GetComponent<UITexture>();
		string resource = "badge" + UserData.Instance.Legions.m_pobjData["MyLegion"]["Emblem"].ToString();
		// The texture is loaded from Resources at "Imgs/legion/badge<Emblem>", and
		// OnClickChangeBadge later reads its name.
		emblemTexture.mainTexture = Resources.Load("Imgs/legion/" + resource, typeof(Texture)) as Texture;
		legionNameLabel = m_objName.GetComponent<UILabel>();
		legionNameLabel.text = UserData.Instance.Info.NickName;
		StringIDLabel strIDLabel = m_objDuty.GetComponent<StringIDLabel>();
		strIDLabel.stringID = "Duty" + UserData.Instance.Legions.m_pobjData["MyInfo"]["Duty"].ToString();
		m_strDuty = "Duty" + UserData.Instance.Legions.m_pobjData["MyInfo"]["Duty"].ToString();
		ShowButton();
		UITexture objTexture = m_objHeader.GetComponent<UITexture>();
		string strValue = Common.GetCardHeadPath(UserData.Instance.Info.Avatar, UserData.Instance.Info.Sex.ToString());
		// The avatar texture is set when the async load finishes, and the label fills below do not
		// wait for it.
		ResourceSystem.LoadAsync(strValue, asset => {
				objTexture.mainTexture = asset as Texture;
			});		
		legionNameLabel = m_objLevel.GetComponent<UILabel>();
		legionNameLabel.text = UserData.Instance.Info.Level.ToString();
		legionNameLabel = m_objHonor.GetComponent<UILabel>();
		legionNameLabel.text = UserData.Instance.Legions.m_pobjData["MyInfo"]["Honor"].ToString();
		legionNameLabel = m_objContribution.GetComponent<UILabel>();
		legionNameLabel.text = UserData.Instance.Legions.m_pobjData["MyInfo"]["Contribute"].ToString();
	}
	//Show Buttons depending on the duty
	private void ShowButton(){
		// int.Parse throws if Duty is not an integer string. Raise and resign write Duty as
		// strings so this keeps working.
		int duty = int.Parse(UserData.Instance.Legions.m_pobjData["MyInfo"]["Duty"].ToString());
		// Duty 1 can change the slogan and emblem only. Duty 2 can change the slogan, raise and
		// resign. Duties 3 and 4 can raise and resign, and duty 5 can only raise. Any other value
		// leaves the buttons as they were.
		switch (duty)
		{
		case 1:
			m_objChangeSloganButton.SetActive(true);
			m_objChangeEmblemButton.SetActive(true);
			m_objRevalueButton.SetActive(false);
			m_objResign.SetActive(false);
			break;
		case 2:
			m_objChangeSloganButton.SetActive(true);
			m_objChangeEmblemButton.SetActive(false);
			m_objRevalueButton.SetActive(true);
			m_objResign.SetActive(true);
			break;
		case 3:
		case 4:
			m_objChangeSloganButton.SetActive(false);
			m_objChangeEmblemButton.SetActive(false);
			m_objRevalueButton.SetActive(true);
			m_objResign.SetActive(true);
			break;
		case 5:
			m_objChangeSloganButton.SetActive(false);
			m_objChangeEmblemButton.SetActive(false);
			m_objRevalueButton.SetActive(true);
			m_objResign.SetActive(false);
			break;
		default:
			break;
		}
	}
	
	//interface:change emblem
	public void ChangeEmblem(string spriteName){
		// A null name keeps the current emblem; otherwise the name is used as a Resources path
		// under "Imgs/legion/".
		if(spriteName == null)
			return;
		UITexture emblemTexture = m_objBadge.GetComponent<UITexture>();
		emblemTexture.mainTexture = Resources.Load("Imgs/legion/" + spriteName, typeof(Texture)) as Texture;
	}
	//interface:change slogan
	public void ChangeSlogan(string slogan){
		if(slogan == null)
			return;
		UILabel legionSlogan = m_objSlogan.GetComponent<UILabel>();
		legionSlogan.text = slogan;
	}
	
	
	//button:Leave the legion
	void OnClickExitLegion()
	{
		// A Duty1 player who is the sole member gets a different warning, but both boxes call
		// ExitLegion.
		if(m_n32Member == 1 && m_strDuty == "Duty1")
		{
			UISystem.Instance.CreateMessageBox("GUI/CommonWindows/Agree_Cancel_MsgBox", layer => {
				Agree_Cancel_MsgBox script = layer.GetComponent<Agree_Cancel_MsgBox>();
				script.Init("LegionHeadExitTip");
				script.SetCallback(ExitLegion);
			});
		}
		else
		{
			UISystem.Instance.CreateMessageBox("GUI/CommonWindows/Agree_Cancel_MsgBox", layer => {
				Agree_Cancel_MsgBox script = layer.GetComponent<Agree_Cancel_MsgBox>();
				script.Init("exitLegionTip");
				script.SetCallback(ExitLegion);
            } );
        }
	}
	
	//Agree or Cancel
	void ExitLegion(int ret){
		if(ret == 1){
			GameServer.Instance.Request("legion.php?do=Exit", null, OnAckExit);
			UISystem.Instance.StartLoading(m_objTabControl);
		}
	}
	
	//server returns
	void OnAckExit(GameServer.Response res){
		// The overlay is cleared before the result check, so a failed reply also removes it.
		UISystem.Instance.OnLoadOK(m_objTabControl);
		if (res.NetError || res.Success == false)
			return;
		LegionTabControl legionTabControl = gameObject.transform.parent.GetComponent<LegionTabControl>();
		// When the sole Duty1 member leaves, DeleteLegion is called with the legion id before
		// ExitLegion.
		if(m_n32Member == 1 && m_strDuty == "Duty1")
		{
			legionTabControl.DeleteLegion(UserData.Instance.Legions.m_pobjData["MyLegion"]["LegionId"].ToString());
		}
		legionTabControl.ExitLegion();
	}
	
	//button:Apply for a higher duty
	void OnClickRevalue()
	{
		// Duty1 has no higher step, so no request is sent.
		if(m_strDuty == "Duty1")
			return;
		// Here the overlay starts before the request, the reverse of the order used in ExitLegion
		// and Resign.
		UISystem.Instance.StartLoading(m_objTabControl);
		GameServer.Instance.Request("legion.php?do=ApplyDuty", null, OnAckRevalue);
	}
	
	//server returns
	void OnAckRevalue(GameServer.Response res)
	{
		UISystem.Instance.OnLoadOK(m_objTabControl);
		if (res.NetError || res.Success == false)
			return;
		// Each success moves the duty number down by one, so Duty4 becomes Duty3. The Legions and
		// Legion copies are both rewritten as strings, and ShowButton parses the new value.
		if(m_strDuty == "Duty5")
		{
			m_strDuty = "Duty4";
			UserData.Instance.Legions.m_pobjData["MyInfo"]["Duty"] = "4";
			UserData.Instance.Legion.m_pobjData["Duty"] = "4";
		}
		else if(m_strDuty == "Duty4")
		{
			m_strDuty = "Duty3";
			UserData.Instance.Legions.m_pobjData["MyInfo"]["Duty"] = "3";
			UserData.Instance.Legion.m_pobjData["Duty"] = "3";
		}
		else if(m_strDuty == "Duty3")
		{
			m_strDuty = "Duty2";
			UserData.Instance.Legions.m_pobjData["MyInfo"]["Duty"] = "2";
			UserData.Instance.Legion.m_pobjData["Duty"] = "2";
		}
		else if(m_strDuty == "Duty2")
		{
			m_strDuty = "Duty1";
			UserData.Instance.Legions.m_pobjData["MyInfo"]["Duty"] = "1";
			UserData.Instance.Legion.m_pobjData["Duty"] = "1";
		}
		StringIDLabel dutyLabel = m_objDuty.GetComponent<StringIDLabel>();
		dutyLabel.stringID = m_strDuty;
		ShowButton();
		UISystem.Instance.CreateMessageBox("GUI/CommonWindows/Alpha_MsgBox", layer => {
			Alpha_MsgBox alpha = layer.GetComponent<Alpha_MsgBox>();
			alpha.Init("DutyUpDone", "dialog_sclose");
		});
	}
	
	//button:Resign the duty
	void OnClickResign()
	{
		UISystem.Instance.CreateMessageBox("GUI/CommonWindows/Agree_Cancel_MsgBox", layer => {
			Agree_Cancel_MsgBox script = layer.GetComponent<Agree_Cancel_MsgBox>();
			script.Init("resignTip");
			script.SetCallback(Resign);
		});
	}
	
	//Agree or Cancel
	void Resign(int ret)
	{
		if(ret == 1)
		{
			GameServer.Instance.Request("legion.php?do=Resign", null, OnAckResign);
			UISystem.Instance.StartLoading(m_objTabControl);
		}
	}
	
	//server returns
	void OnAckResign(GameServer.Response res)
	{
		UISystem.Instance.OnLoadOK(m_objTabControl);
		if (res.NetError || res.Success == false)
			return;
		// Resigning always sets Duty5, whatever the previous duty was.
		m_strDuty = "Duty5";
		UserData.Instance.Legions.m_pobjData["MyInfo"]["Duty"] = "5";
		UserData.Instance.Legion.m_pobjData["Duty"] = "5";
		StringIDLabel dutyLabel = m_objDuty.GetComponent<StringIDLabel>();
		dutyLabel.stringID = m_strDuty;
		ShowButton();
		UISystem.Instance.CreateMessageBox("GUI/CommonWindows/Alpha_MsgBox", layer => {
			Alpha_MsgBox alpha = layer.GetComponent<Alpha_MsgBox>();
			alpha.Init("ResignLegionDone", "dialog_sclose");
		});
	}
	
	//button:Change the emblem
	void OnClickChangeBadge()
	{
		GameObject changeBadge = UnityEngine.Object.Instantiate(m_objChangeBadgeInterfacePrefab) as GameObject;
		changeBadge.transform.parent = gameObject.transform.parent;
		changeBadge.transform.localPosition = new Vector3(0, 0, -25);
		changeBadge.transform.localScale = Vector3.one;
		ChangeBadgeInterface script = changeBadge.GetComponent<ChangeBadgeInterface>();
		UITexture emblemTexture = m_objBadge.GetComponent<UITexture>();
		UISprite emblemFrame = m_objBadgeFrame.GetComponent<UISprite>();
		UILabel sloganLabel = m_objSlogan.GetComponent<UILabel>();
		// Passes this panel so it can be shown again, plus the current emblem texture name, frame
		// sprite, legion name and slogan text.
		script.Init(gameObject, m_objTabControl, emblemTexture.mainTexture.name, emblemFrame.spriteName, UserData.Instance.Legions.m_pobjData["MyLegion"]["Name"].ToString(), sloganLabel.text);
		// This panel stays hidden until a child window reactivates it, as
		// UpgradeBadgeInterface.OnClickBack does.
		gameObject.SetActive(false);
	}
	
	//button:Change the slogan
	void OnClickChangeSlogan()
	{
		GameObject changeSlogan = UnityEngine.Object.Instantiate(m_objChangeSloganInterfacePrefab) as GameObject;
		changeSlogan.transform.parent = gameObject.transform.parent;
		changeSlogan.transform.localPosition = new Vector3(0, 0, -25);
		changeSlogan.transform.localScale = Vector3.one;
		ChangeSloganInterface script = changeSlogan.GetComponent<ChangeSloganInterface>();
		UILabel sloganLabel = m_objSlogan.GetComponent<UILabel>();
		// Unlike the badge windows, the slogan window leaves this panel visible.
		script.Init(sloganLabel.text, gameObject);
	}
	
	//button:Back
	void OnClickBack()
	{
		UISystem.Instance.Backward(m_objTabControl);
	}
	
	//button:Upgrade the emblem
	void OnClickUpgradeBadge()
	{
		GameObject upgradeBadge = UnityEngine.Object.Instantiate(m_objUpgradeBadgeInterfacePrefab) as GameObject;
		upgradeBadge.transform.parent = gameObject.transform.parent;
		upgradeBadge.transform.localPosition = new Vector3(0, 0, -25);
		upgradeBadge.transform.localScale = Vector3.one;
		UpgradeBadgeInterface script = upgradeBadge.GetComponent<UpgradeBadgeInterface>();
		// Passes the whole legion data and the same "badge<Emblem>" resource name that Init loads.
		script.Init(UserData.Instance.Legions.m_pobjData, gameObject, m_objTabControl, "badge" + UserData.Instance.Legions.m_pobjData["MyLegion"]["Emblem"].ToString());
		gameObject.SetActive(false);
	}
	
	//adjust the slogan width when the screen width changes
	void Update()
	{
		if(Screen.width == m_nWidthRecord)
			return;
		m_nWidthRecord = Screen.width;
		// The width is set on the next tick from the background's x scale minus 249. For example,
		// a scale of 800 gives a line width of 551.
		GameClient.Instance.NextTick(() => {
			m_objSlogan.GetComponent<UILabel>().lineWidth = (int)m_objLegionBG.transform.localScale.x - 249;
		});
	}
}
