/*
 * Popup opened for a region whose Status is "3". Init shows the map name, the attacking legion on
 * the left and the defending legion on the right, then chooses buttons by comparing the player's
 * LegionId with both sides. OnClickJoin and OnClickWatch open BattleRoomInterface for the stored
 * region Id with mode "1" or "2" and destroy this popup. OnClickCancel only destroys it.
 */
using UnityEngine;
using LitJson;

public class JoinOrWatchInterface : MonoBehaviour {
	public UILabel				m_labelMapName;
	public UITexture			m_uiSpriteLeftEmblem;
	public UITexture			m_uiSpriteRightEmblem;
	public UISprite				m_uiSpriteLeftFrame;
	public UISprite				m_uiSpriteRightFrame;
	public UILabel				m_labelLeftLegionName;
	public UILabel				m_labelRightLegionName;
	public UIButton				m_ButtonJoin;
	public UIButton				m_ButtonWatch0;
	public UIButton				m_ButtonWatch1;
	private JsonData			m_JsData;

	public void Init(JsonData data, JsonData my) {
		m_JsData				= data;
		m_labelMapName.text		= Singleton<MapDataBase>.Instance.GetMapData(data["Id"].ToString()).Name;
		// A LegionId of "0" skips that side, so its emblem, frame and name keep whatever the
		// prefab holds.
		if (data["AttackLegion"]["LegionId"].ToString() != "0") {
			m_uiSpriteLeftEmblem.mainTexture	= Resources.Load("Imgs/legion/badge" + data["AttackLegion"]["Emblem"].ToString(), typeof(Texture)) as Texture;
			m_uiSpriteLeftFrame.spriteName		= "legion_frame0" + data["AttackLegion"]["EmblemLevel"].ToString();
			m_labelLeftLegionName.text			= data["AttackLegion"]["Name"].ToString();
		}
		if (data["DefendLegion"]["LegionId"].ToString() != "0") {
			m_uiSpriteRightEmblem.mainTexture	= Resources.Load("Imgs/legion/badge" + data["DefendLegion"]["Emblem"].ToString(), typeof(Texture)) as Texture;
			m_uiSpriteRightFrame.spriteName		= "legion_frame0" + data["DefendLegion"]["EmblemLevel"].ToString();
			m_labelRightLegionName.text			= data["DefendLegion"]["Name"].ToString();
		}
		// A player in neither legion gets only m_ButtonWatch0, and a member of either side gets
		// m_ButtonJoin and m_ButtonWatch1. A player with LegionId "0" also takes the else branch
		// when either side's LegionId is "0".
		if (my["LegionId"].ToString() != data["AttackLegion"]["LegionId"].ToString()
			&& my["LegionId"].ToString() != data["DefendLegion"]["LegionId"].ToString()) {
			m_ButtonWatch0.gameObject.SetActive(true);
			m_ButtonJoin.gameObject.SetActive(false);
			m_ButtonWatch1.gameObject.SetActive(false);
		} else {
			m_ButtonWatch0.gameObject.SetActive(false);
			m_ButtonJoin.gameObject.SetActive(true);
			m_ButtonWatch1.gameObject.SetActive(true);
		}
	}
	
	private void OnClickCancel() {
		Destroy(gameObject);
	}

	private void OnClickJoin() {
		UISystem.Instance.CreateWindow("GUI/Arena/LegionsBattle/BattleRoomInterface", 
			delegate(UILayer layer) {layer.GetComponent<BattleRoomInterface>().Init(m_JsData["Id"].ToString(), "1");});
		Destroy(gameObject);
	}

	private void OnClickWatch() {
		UISystem.Instance.CreateWindow("GUI/Arena/LegionsBattle/BattleRoomInterface", 
			delegate(UILayer layer) {layer.GetComponent<BattleRoomInterface>().Init(m_JsData["Id"].ToString(), "2");});
		Destroy(gameObject);
	}
}
