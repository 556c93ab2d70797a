/*
 * One region slot on the legion battle map, driven by its parent LegionsBattle layer
 * (m_scriptInterface). Init stores the region record and the player's record and shows the map
 * name. It then shows either the owning legion's emblem and name with a tinted backing sprite or,
 * for Status "3" or "4", a battle sprite. SetOpenFlag closes slots the reply did not list, and
 * SetRecordActive swaps the normal display for a record button. OnClickArea reads the stored
 * records to show a notice, open a JoinOrWatchInterface popup, or request the sign-up list, whose
 * reply opens SignUpBattleInterface. Init must run before SetRecordActive(false) or OnClickArea.
 */
using UnityEngine;
using LitJson;

public class LegionBattleInterface_MapData : MonoBehaviour
{
	public UITexture		m_spriteEmblem; 
	public UILabel			m_labelLegionname; 
	public UILabel			m_labelMapName; 
	public UISprite			m_spriteFrame; 
	public LegionsBattle	m_scriptInterface; 
	public UISprite			m_uiSpriteBattle;
	public GameObject		m_btnRecord;
	private string			m_strMapId;
	private string			m_strMapName;
	private JsonData		m_JsData;
	private JsonData		m_JsMy;
	/// <summary>
	/// Starts open. Only Init reopens a slot, since SetOpenFlag(true) restores none of the widgets
	/// that closing hid.
	/// </summary>
	private bool			m_bOpen = true;
	private bool			m_bRecord;
	private GameObject		blue_frame;

	public bool	GetOpenFlag(){
		return m_bOpen;
	}
	
	public void SetOpenFlag(bool flag){
		m_bOpen = flag;
		if (!m_bOpen) {
			m_bRecord = false;
			m_labelMapName.gameObject.SetActive(false);
			m_btnRecord.SetActive(false);
		}
	}

	public void SetRecordActive(bool flag){
		// Closed slots ignore record mode, so their hidden record button stays hidden.
		if (!m_bOpen) {
			return;
		}
		m_bRecord = flag;
		if (flag) {
			// Hides the emblem frame's parent and the battle sprite, but leaves the legion name
			// label and its backing sprite as they are.
			m_spriteFrame.transform.parent.gameObject.SetActive(false);
			m_uiSpriteBattle.gameObject.SetActive (false);
			m_btnRecord.SetActive(true);
		} else {
			m_btnRecord.SetActive(false);
			// Init replaces the frame object on each call, so exiting record mode keeps a single
			// frame under "text".
			Init(m_JsData, m_JsMy);
		}
	}

	/// <summary>
	/// Sets the slot open with the record button hidden, then rebuilds the backing sprite. Widgets
	/// that neither the legion branch nor the status branches touch keep their previous visibility.
	/// </summary>
	public void Init(JsonData data, JsonData my)
	{
		m_strMapId = data["Id"].ToString();
		m_JsMy = my;
		m_JsData = data;
		m_strMapName = Singleton<MapDataBase>.Instance.GetMapData(m_strMapId).Name;
		m_labelMapName.text = m_strMapName;
		m_bOpen = true;
		m_btnRecord.SetActive (false);
		//添加蓝色边框
		if (blue_frame != null) {
			Destroy (blue_frame);
		}
		// The new object sits under the child named "text" at local (0, -116) with a scale of 165
		// by 108, and is anchored to the bottom of m_labelLegionname.
		blue_frame = new GameObject ();
		blue_frame.transform.parent = transform.Find ("text");
		
		Vector3 blue_position = new Vector3 (0f, -116f, 0.01f);
		Vector3 blue_scale = new Vector3 (165f, 108f, 1);
		blue_frame.transform.localScale = blue_scale;
		blue_frame.transform.localPosition = blue_position;
		
		UISprite blue_sprite = blue_frame.AddComponent<UISprite> ();
		// The legion name is tinted (1, 233/255, 128/255); the sprite's alpha 0.9019608 equals
		// 230/255.
		Color c = new Color (255 / 255f, 233 / 255f, 128 / 255f, 255 / 255f);
		m_labelLegionname.color = c;
		blue_sprite.atlas = Resources.Load ("UIAtlas/common/ui_common", typeof(UIAtlas)) as UIAtlas;
		blue_sprite.spriteName = "juntuandi";
		blue_sprite.type = UISprite.Type.Sliced;
		blue_sprite.pivot = UIWidget.Pivot.Bottom;
		blue_sprite.color = new Color (1, 1, 1, 0.9019608f);
		
		UIAnchor blue_anchor = blue_sprite.gameObject.AddComponent<UIAnchor> ();
		blue_anchor.side = UIAnchor.Side.Bottom;
		blue_anchor.widgetContainer = m_labelLegionname;
		// Starts hidden and is shown only when the region has a legion with a non-empty name.
		blue_frame.SetActive (false);

		if (data["LegionId"].ToString() != "0" && data["LegionName"].ToString() != string.Empty) {
			m_labelLegionname.text		= data["LegionName"].ToString();
			m_spriteEmblem.mainTexture	= Resources.Load("Imgs/legion/badge" + data["Emblem"].ToString(), typeof(Texture)) as Texture;
			// For example, EmblemLevel 2 gives sprite "legion_frame02", and Emblem 7 loads
			// "Imgs/legion/badge7".
			m_spriteFrame.spriteName	= "legion_frame0" + data["EmblemLevel"].ToString();
			m_spriteFrame.transform.parent.gameObject.SetActive(true);
			m_labelLegionname.gameObject.SetActive(true);
			m_uiSpriteBattle.gameObject.SetActive (false);
			blue_frame.SetActive (true);
		}

		// Statuses "4" and "3" override the legion branch: even a held region then shows only the
		// battle sprite, with emblem, name and backing hidden.
		if (data["Status"].ToString () == "4") {
			m_uiSpriteBattle.gameObject.SetActive (true);
			m_spriteFrame.transform.parent.gameObject.SetActive (false);
			m_labelLegionname.gameObject.SetActive (false);
			blue_frame.SetActive (false);
		}
		if (data["Status"].ToString () == "3") {
			m_uiSpriteBattle.gameObject.SetActive (true);
			m_spriteFrame.transform.parent.gameObject.SetActive (false);
			m_labelLegionname.gameObject.SetActive (false);
			blue_frame.SetActive (false);
		}
	}

	/// <summary>
	/// A closed slot always shows the same notice. Otherwise the reaction depends on Status, and
	/// any status other than "1" to "6" does nothing.
	/// </summary>
	public void OnClickArea()
	{
		if (!m_bOpen) {
			UISystem.Instance.CreateMessageBox("GUI/CommonWindows/Alpha_MsgBox", delegate(UIMessageBox layer){
				Alpha_MsgBox alpha = layer.GetComponent<Alpha_MsgBox>();
				alpha.Init("corpsMapInfo3","dialog_sclose");
			});
			return;
		}
		// For Status "1" the checks run in order and the first match wins: no legion, legion
		// already holding a listed region, already signed up (the notice names the map from the
		// player's MapId), then a Duty other than "1" or "2". Only after all of these is the
		// sign-up list requested.
		if (m_JsData["Status"].ToString() == "1")
		{
			if (m_JsMy["LegionId"].ToString() == "0") {
				UISystem.Instance.CreateMessageBox("GUI/CommonWindows/Alpha_MsgBox", delegate(UIMessageBox layer){
					Alpha_MsgBox alpha = layer.GetComponent<Alpha_MsgBox>();
					alpha.Init("corpsMapInfo5","dialog_sclose");
				});
			}
			else if (m_scriptInterface.IsOccupited(m_JsMy["LegionId"].ToString())){
				UISystem.Instance.CreateMessageBox("GUI/CommonWindows/Alpha_MsgBox", delegate(UIMessageBox layer){
					Alpha_MsgBox alpha = layer.GetComponent<Alpha_MsgBox>();
					alpha.Init("corpsMapInfo8","dialog_sclose");
				});
			}
			else if ((bool)m_JsMy["IsBaoming"]) {
				string []values = new string[1];
				values[0]=m_scriptInterface.FindMapName( m_JsMy["MapId"].ToString());
				UISystem.Instance.CreateMessageBox("GUI/CommonWindows/Alpha_MsgBox", delegate(UIMessageBox layer){
					Alpha_MsgBox alpha = layer.GetComponent<Alpha_MsgBox>();
					alpha.Init("corpsMapInfo6","dialog_sclose");
					alpha.setFormatInfo(values);
				});
			} else if (m_JsMy["Duty"].ToString() != "1" && m_JsMy["Duty"].ToString() != "2") {
				UISystem.Instance.CreateMessageBox("GUI/CommonWindows/Alpha_MsgBox", delegate(UIMessageBox layer){
					Alpha_MsgBox alpha = layer.GetComponent<Alpha_MsgBox>();
					alpha.Init("corpsMapInfo7","dialog_sclose");
				});
			} else {
				WWWForm form = new WWWForm();
				form.AddField("Id", m_strMapId);
				GameServer.Instance.Request("legionattack.php?do=bmlist", form, OnAckClickArea);
				// The loading indicator is closed in OnAckClickArea.
				UISystem.Instance.StartLoading();
			}
		}
		else if (m_JsData["Status"].ToString() == "2")
		{
			// The five values fill the notice's format in this order: Time, attacker name and
			// Coins, defender name and Coins.
			string []values = new string[5];
			values[0] = m_JsData["Time"].ToString();
			values[1] = m_JsData["AttackLegion"]["Name"].ToString();
			values[2] = m_JsData["AttackLegion"]["Coins"].ToString();
			values[3] = m_JsData["DefendLegion"]["Name"].ToString();
			values[4] = m_JsData["DefendLegion"]["Coins"].ToString();
			UISystem.Instance.CreateMessageBox("GUI/CommonWindows/Alpha_MsgBox", delegate(UIMessageBox layer){
				Alpha_MsgBox alpha = layer.GetComponent<Alpha_MsgBox>();
				alpha.Init("corpsMapInfo4","dialog_sclose");
				alpha.setFormatInfo(values);
			});
		}
		else if (m_JsData["Status"].ToString() == "3")
		{
			// The popup is parented to the LegionsBattle layer at z -20 and receives both the
			// region and player records.
			ResourceSystem.LoadAsync("GUI/Arena/LegionsBattle/JoinOrWatchInterface",
			delegate(Object prefab)
			{
				GameObject obj				= Instantiate(prefab) as GameObject;
				obj.transform.parent		= m_scriptInterface.gameObject.transform;
				obj.transform.localScale	= Vector3.one;
				obj.transform.localPosition	= new Vector3(0f, 0f, -20f);
				obj.GetComponent<JoinOrWatchInterface>().Init(m_JsData, m_JsMy);
			});
		}
		else if (m_JsData["Status"].ToString() == "4")
		{
			UISystem.Instance.CreateMessageBox("GUI/CommonWindows/Alpha_MsgBox", delegate(UIMessageBox layer){
				Alpha_MsgBox alpha = layer.GetComponent<Alpha_MsgBox>();
				alpha.Init("corpsMapInfo2","dialog_sclose");
			});
		}
		else if (m_JsData["Status"].ToString() == "5")
		{
			// Statuses "5" and "6" show the same notice.
			UISystem.Instance.CreateMessageBox("GUI/CommonWindows/Alpha_MsgBox", delegate(UIMessageBox layer){
				Alpha_MsgBox alpha = layer.GetComponent<Alpha_MsgBox>();
				alpha.Init("corpsMapInfo1","dialog_sclose");
			});
		}
		else if (m_JsData["Status"].ToString() == "6")
		{
			UISystem.Instance.CreateMessageBox("GUI/CommonWindows/Alpha_MsgBox", delegate(UIMessageBox layer){
				Alpha_MsgBox alpha = layer.GetComponent<Alpha_MsgBox>();
				alpha.Init("corpsMapInfo1","dialog_sclose");
			});
		}
	}

	private void OnAckClickArea(GameServer.Response res)
	{
		UISystem.Instance.OnLoadOK();
		// Errors close the loading indicator and return without any notice.
		if(res.NetError || !res.Success)
			return;
		
		// Status is read again from m_JsData, which a newer info reply may have replaced while the
		// request was pending.
		if (m_JsData["Status"].ToString() == "1")
		{
			ResourceSystem.LoadAsync("GUI/Arena/LegionsBattle/SignUpBattleInterface",
			delegate(Object prefab)
			{
				GameObject obj			= Instantiate(prefab) as GameObject;
				obj.transform.parent	= m_scriptInterface.gameObject.transform;
				obj.transform.localScale = Vector3.one;
				obj.transform.localPosition = new Vector3(0f, 0f, -20f);
				obj.GetComponent<SignUpBattleInterface>().Init(
					res.Data, m_JsData["Time"].ToString(), m_strMapName, m_strMapId);
			});
		}
	}

	private void OnClickRecord()
	{
		// Opens the records window for this slot's region Id.
		UISystem.Instance.CreateWindow("GUI/Arena/LegionsBattle/LegionBattleRecords",
			delegate(UILayer layer) { layer.GetComponent<legionRecordInterface>().Init(m_strMapId);});
	}
}
