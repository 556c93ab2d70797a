/*
 * Shows one ranked-battle record row. Init fills the labels, the avatar, the win marker and the
 * rank-change arrow from a JSON record. A click selects the row in its parent BattleRecords list
 * and replays the fight. The row keeps the JSON for the replay and the list reference for
 * selection, so Init must run before any click handler.
 */
using UnityEngine;
using LitJson;

public class BattleRecordTarget : MonoBehaviour {
	
	public UISprite m_objBackground;
	public GameObject m_objHighlight;
	public UILabel m_labelTime;
	public UILabel m_labelName;
	public UILabel m_labelLevel;
	public UITexture m_objHeaderTex;
	public GameObject m_objWin;
	public GameObject m_objLost;
	public UISprite m_objChange;
	public UILabel m_labelChange;
	
	JsonData m_JsData;
	
	BattleRecords m_objInterfaceScript;
	
	public void Init(JsonData data, BattleRecords script)
	{
		m_JsData = data;
		m_objInterfaceScript = script;
		
		m_labelTime.text = Common.GetTime(data["Time"].ToString()).ToString();
		m_labelName.text = data["NickName"].ToString();
		m_labelLevel.text = "LV." + data["Level"].ToString();
		// The avatar texture arrives later through the callback, so the head image stays as the
		// prefab set it until loading finishes.
		ResourceSystem.LoadAsync(Common.GetCardHeadPath(data["Avatar"].ToString(),data["Sex"].ToString()), delegate (UnityEngine.Object texture)
                                 {
			m_objHeaderTex.mainTexture = texture as Texture;
			
		});
		// IsWin may arrive as a JSON boolean or as text, and in the text form only "1" counts as a
		// win. On a loss neither marker is touched, so the prefab's default state shows.
		if(data["IsWin"].IsBoolean)
		{
			if((bool)data["IsWin"])
			{
				m_objLost.SetActive(false);
				m_objWin.SetActive(true);
			}
		}else{
			if(data["IsWin"].ToString() == "1")
			{
				m_objLost.SetActive(false);
				m_objWin.SetActive(true);
			}
		}
		
		// Rank is a signed change. "-3" gives the down arrow and the text "[BE1E00]-3", "0" gives
		// the horizontal arrow, and "5" gives the up arrow; the bracketed hex prefix is an NGUI
		// color tag.
		if(int.Parse(data["Rank"].ToString()) < 0)
		{
			m_objChange.spriteName = "icon_arrow_down";
			m_labelChange.text = "[BE1E00]" + data["Rank"].ToString();
		}else if(int.Parse(data["Rank"].ToString()) == 0)
		{
			m_objChange.spriteName = "icon_arrow_horiz";
			m_labelChange.text = "[F0B40A]" + data["Rank"].ToString();
		}else if(int.Parse(data["Rank"].ToString()) > 0)
		{
			m_objChange.spriteName = "icon_arrow_up";
			m_labelChange.text = "[32BE3C]" + data["Rank"].ToString();
		}
	}
	
	public void Cancel()
	{
		m_objHighlight.SetActive(false);
	}
	
	/// <summary>
	/// Selects this row first, then opens the battle window and replays the record stored under
	/// "Url".
	/// </summary>
	void OnClickPlay()
	{
		OnClickRecord();
		UISystem.Instance.CreateWindow("GUI/Battle/BattleGround", delegate (UILayer layer) {
			BattleGroundBase battle = layer.GetComponent<BattleGroundBase>();
			battle.StartStageRecord(m_JsData["Url"].ToString(), OnBattleResult);
		});
	}
	
	void OnBattleResult(bool bWin, JsonData result)
	{
		
	}
	
	void OnClickRecord()
	{
		// The row highlights itself before the list cancels the previous row. Because SelectRecord
		// returns early for the current row, a row clicked twice stays highlighted.
		m_objHighlight.SetActive(true);
		
		m_objInterfaceScript.SelectRecord(this);
	}
}
