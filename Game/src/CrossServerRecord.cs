/*
 * Shows one battle record row: time, opponent name, level, avatar and a win marker, keeping the
 * record's data so it can be replayed. Clicking the row highlights it and reports it to the owning
 * records interface, which deselects the previous row through Cancel. Colliders are resized every
 * frame to match the background.
 */
using UnityEngine;
using System;
using LitJson;

public class CrossServerRecord : MonoBehaviour 
{
	public UISprite m_objBackground;
	public UILabel m_labelTime;
	public UILabel m_labelName;
	public UILabel m_labelLevel;
	public UITexture m_objHeaderTex;

	public BoxCollider m_objBigCollider;
	public BoxCollider m_objSmallCollider;

	public UISprite m_objBattleResult;

	private JsonData m_JsData;
	
	private CrossServerRecordsInterface m_objInterfaceScript;

	public void Init(JsonData data,CrossServerRecordsInterface script)
	{
		m_JsData = data;
		
		m_objInterfaceScript = script;
		
		m_labelTime.text = Common.GetTime(data["Time"].ToString()).ToString();
		m_labelName.text = data["NickName"].ToString();
		m_labelLevel.text = "LV." + data["Level"].ToString();
		
		
		ResourceSystem.LoadAsync(Common.GetCardHeadPath(data["Avatar"].ToString(),data["Sex"].ToString()), (UnityEngine.Object texture) =>
		                         {
			m_objHeaderTex.mainTexture = texture as Texture;
		});
		
		// IsWin may arrive as a JSON boolean or as a value whose string is "1". In both forms the
		// sprite is only changed for a win; otherwise it keeps what the prefab set.
		if(data["IsWin"].IsBoolean)
		{
			if((bool)data["IsWin"])
			{
				m_objBattleResult.spriteName = "win";
			}
		}
		else
		{
			if(data["IsWin"].ToString() == "1")
			{
				m_objBattleResult.spriteName = "win";
			}
		}
	
	}
	
	void Update()
	{
		// Each frame the large collider matches the background's scaled size plus 20 in height. It
		// is centred at half the width and y 10, so it extends right from the row's pivot.
		m_objBigCollider.size = new Vector3(m_objBackground.transform.localScale.x,
		                                    m_objBackground.transform.localScale.y + 20,m_objBigCollider.size.z);
		m_objBigCollider.center = new Vector3(m_objBackground.transform.localScale.x / 2,10,m_objBigCollider.center.z);
		
		// Centring at half its own width makes the small collider extend right from its pivot as
		// well.
		m_objSmallCollider.center = new Vector3(m_objSmallCollider.size.x / 2,m_objSmallCollider.center.y,m_objSmallCollider.center.z);
	}
	
	public void Cancel()
	{
		m_objBackground.spriteName = "background4";
	}
	void OnClickPlay()
	{
		// Selects the row before opening the battle window, which replays the record by its Id.
		OnClickRecord();
		UISystem.Instance.CreateWindow("GUI/Battle/BattleGround",(UILayer layer) =>
		                               {
			BattleGroundBase script = layer.GetComponent<BattleGroundBase>();
			script.StartCrossServerRecord(m_JsData["Id"].ToString(),OnBattleResult);
		});
	}
	void OnBattleResult(bool bWin,JsonData result)
	{
		
	}
	void OnClickRecord()
	{
		// background3 marks the row as selected, and Cancel restores it to background4.
		m_objBackground.spriteName = "background3";
		m_objInterfaceScript.SelectRecord(this);
	}
	
}
