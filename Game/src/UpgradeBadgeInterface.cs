/*
 * Shows an emblem frame's current level, its next level and the requirements for upgrading. Init
 * reads EmblemLevel from the passed data and looks up requirements in
 * Singleton<LegionSetting>.Instance.m_objData["Emblem"], where the table count plus one is the top
 * level. At the top level the upgrade button is hidden and the "LegionUpToTop" line is shown.
 * OnClickUpgrade posts UpEmblem, and on success change() moves the next frame into the current
 * slot and redraws in the same way. After that, cash drops by the reply's Cash value and the
 * legion list is requested. Back reactivates the parent panel and destroys this window.
 */
using System;
using UnityEngine;
using LitJson;
public class UpgradeBadgeInterface : MonoBehaviour {
	public GameObject m_objButtonUpgrade;
	public GameObject m_objOldFrame;
	public GameObject m_objNewFrame;
	public GameObject m_objLine1;
	public GameObject m_objLine2;
	public GameObject m_objOldEmblem;
    public GameObject m_objNewEmblem;
    private GameObject m_objTabControl;
    private GameObject m_objParent;

    public void Init(JsonData res, GameObject parent, GameObject tabControl, string pic) {
        m_objParent = parent;
		m_objTabControl = tabControl;//save Legion Tab Control
		//buildfrom emblem picture
		UITexture emblemTexture = m_objOldEmblem.GetComponent<UITexture>();
		// The current and next previews show the same emblem picture, and only their frames
		// differ.
		emblemTexture.mainTexture = Resources.Load("Imgs/legion/" + pic, typeof(Texture)) as Texture;
		UITexture emblemTexture2 = m_objNewEmblem.GetComponent<UITexture>();
		emblemTexture2.mainTexture = Resources.Load("Imgs/legion/" + pic, typeof(Texture)) as Texture;
		UISprite emblemFrame = m_objOldFrame.GetComponent<UISprite>();
		UISprite emblemFrame2 = m_objNewFrame.GetComponent<UISprite>();
		emblemFrame.spriteName = "legion_frame0" + res["MyLegion"]["EmblemLevel"].ToString();
		DebugLog.Log(int.Parse(res["MyLegion"]["EmblemLevel"].ToString()));
		DebugLog.Log(Singleton<LegionSetting>.Instance.m_objData["Emblem"].Count);
		//judge whether this is the highest level
		if(int.Parse(res["MyLegion"]["EmblemLevel"].ToString()) == Singleton<LegionSetting>.Instance.m_objData["Emblem"].Count+1){
			StringIDLabel lineStr = m_objLine2.GetComponent<StringIDLabel>();
			lineStr.stringID = string.Empty;
			lineStr.text = string.Empty;
			lineStr = m_objLine1.GetComponent<StringIDLabel>();
			lineStr.stringID = "LegionUpToTop";
			m_objButtonUpgrade.SetActive(false);
			emblemFrame2.spriteName = emblemFrame.spriteName;
			return;
		}
		emblemFrame2 = m_objNewFrame.GetComponent<UISprite>();
		emblemFrame2.spriteName = "legion_frame0" + (int.Parse(res["MyLegion"]["EmblemLevel"].ToString()) + 1).ToString();
		string[] temp = new string[1];
		temp[0] = res["MyLegion"]["EmblemLevel"].ToString();
		StringIDLabel LineStr = m_objLine1.GetComponent<StringIDLabel>();
		LineStr.Format(temp);
		string[] temp2 = new string[4];
		// Requirements are looked up with the current level as a string key. Cash, Member,
		// Contribute and Honor go into m_objLine2's format arguments in that order.
		temp2[0] = Singleton<LegionSetting>.Instance.m_objData["Emblem"][res["MyLegion"]["EmblemLevel"].ToString()]["Cash"].ToString();
		temp2[1] = Singleton<LegionSetting>.Instance.m_objData["Emblem"][res["MyLegion"]["EmblemLevel"].ToString()]["Member"].ToString();
		temp2[2] = Singleton<LegionSetting>.Instance.m_objData["Emblem"][res["MyLegion"]["EmblemLevel"].ToString()]["Contribute"].ToString();
		temp2[3] = Singleton<LegionSetting>.Instance.m_objData["Emblem"][res["MyLegion"]["EmblemLevel"].ToString()]["Honor"].ToString();
		LineStr = m_objLine2.GetComponent<StringIDLabel>();
		LineStr.Format(temp2);
	}
	
	//When success in upgrading-> change 
	private void change(){
		UISprite emblemFrame2 = m_objNewFrame.GetComponent<UISprite>();
		UISprite emblemFrame = m_objOldFrame.GetComponent<UISprite>();
		emblemFrame.spriteName = emblemFrame2.spriteName;
		// The level is read from the last character of the sprite name only, so "legion_frame04"
		// gives 4.
		int curLevel=int.Parse(emblemFrame.spriteName.ToCharArray()[emblemFrame.spriteName.Length-1].ToString());//cur level
		if(curLevel == Singleton<LegionSetting>.Instance.m_objData["Emblem"].Count+1){
			StringIDLabel lineStr = m_objLine2.GetComponent<StringIDLabel>();
			lineStr.stringID = string.Empty;
			lineStr.text = string.Empty;
			lineStr = m_objLine1.GetComponent<StringIDLabel>();
			lineStr.stringID = "LegionUpToTop";
			m_objButtonUpgrade.SetActive(false);
			return;
		}
		// Reads requirements for the level just reached, mirroring Init one step higher.
		emblemFrame2.spriteName = "legion_frame0" + (curLevel+1).ToString();
		string[] temp = new string[1];
		temp[0]=curLevel.ToString();
		StringIDLabel LineStr = m_objLine1.GetComponent<StringIDLabel>();
		LineStr.Format(temp);
		string[] temp2 = new string[4];
		temp2[0]=Singleton<LegionSetting>.Instance.m_objData["Emblem"][curLevel.ToString()]["Cash"].ToString();
		temp2[1]=Singleton<LegionSetting>.Instance.m_objData["Emblem"][curLevel.ToString()]["Member"].ToString();
		temp2[2]=Singleton<LegionSetting>.Instance.m_objData["Emblem"][curLevel.ToString()]["Contribute"].ToString();
		temp2[3]=Singleton<LegionSetting>.Instance.m_objData["Emblem"][curLevel.ToString()]["Honor"].ToString();
		LineStr = m_objLine2.GetComponent<StringIDLabel>();
		LineStr.Format(temp2);
	}
	
	//button:Back
	void OnClickBack(){
		// Reactivates the panel that MyLegionInterface hid when it opened this window.
		m_objParent.SetActive(true);
		DestroyObject(gameObject);
	}
	
	//button:Upgrade
	void OnClickUpgrade(){
		GameServer.Instance.Request("legion.php?do=UpEmblem", null, OnAckUpgrade);
		UISystem.Instance.StartLoading(m_objTabControl);
	}
	
	//server returns
	void OnAckUpgrade(GameServer.Response res){
		// The loading overlay is cleared only in this failure branch.
		if (res.NetError || res.Success == false)
		{
			UISystem.Instance.OnLoadOK(m_objTabControl);
			return;
		}
		change();
        UISystem.Instance.CreateMessageBox("GUI/CommonWindows/Alpha_MsgBox", layer => {
            Alpha_MsgBox alpha = layer.GetComponent<Alpha_MsgBox>();
            alpha.Init("LegionBadgeUpdated", "dialog_sclose");
        } );
        LegionTabControl legionTabControl = m_objTabControl.GetComponent<LegionTabControl>();
        // Cash drops by the Cash value reported in the reply, rather than by a fixed local amount.
        UserData.Instance.Info.Cash -= int.Parse(res.Data["Cash"].ToString());
        UserData.Instance.RequestLegionList();
	}
}
