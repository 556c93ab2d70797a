/*
 * Shows one legion fight record with the attacker on the left and the defender on the right:
 * names, legion names, asynchronously loaded avatars and win/lose markers. Clicking play replays
 * the stored fight in the battle window.
 */
using UnityEngine;
using LitJson;

public class legionRecord : MonoBehaviour {

	public UILabel m_labelLName;
	public UILabel m_labelLLegionName;
	public GameObject LStatus;
	public UITexture m_texL;
	
	public UILabel m_labelRName;
	public UILabel m_labelRLegionName;
	public GameObject RStatus;
	public UITexture m_texR;

	JsonData m_JsData;

	public void Init(JsonData data)
	{
		m_JsData = data;
		
		m_labelLLegionName.text = data["attackLegionName"].ToString();
		m_labelRLegionName.text = data["defendLegionName"].ToString();
		m_labelLName.text = data["attackNickName"].ToString();
		m_labelRName.text = data["defendNickName"].ToString();

		
		ResourceSystem.LoadAsync(Common.GetCardHeadPath(data["attackAvatar"].ToString(),data["attackSex"].ToString()), delegate (UnityEngine.Object texture)
		                         {
			m_texL.mainTexture = texture as Texture;
			
		});
		
		ResourceSystem.LoadAsync(Common.GetCardHeadPath(data["defendAvatar"].ToString(),data["defendSex"].ToString()), delegate (UnityEngine.Object texture)
		                         {
			m_texR.mainTexture = texture as Texture;
			
		});

		// "1" means the attacker won, and any other value marks the defender as the winner.
		if(data["Win"].ToString() == "1")
		{
			// LStatus and RStatus must each have children named "win" and "lose".
			LStatus.transform.Find("win").gameObject.SetActive(true);
			LStatus.transform.Find("lose").gameObject.SetActive(false);
			
			RStatus.transform.Find("win").gameObject.SetActive(false);
			RStatus.transform.Find("lose").gameObject.SetActive(true);
		}else
		{
			LStatus.transform.Find("win").gameObject.SetActive(false);
			LStatus.transform.Find("lose").gameObject.SetActive(true);
			
			RStatus.transform.Find("win").gameObject.SetActive(true);
			RStatus.transform.Find("lose").gameObject.SetActive(false);
		}
	}
	
	void OnClickPlay()
	{	
		UISystem.Instance.CreateWindow("GUI/Battle/BattleGround", delegate (UILayer layer) {
			BattleGroundBase battle = layer.GetComponent<BattleGroundBase>();
			// The "fightResult" text is handed to StartStageRecord as the replay source.
			battle.StartStageRecord(m_JsData["fightResult"].ToString(), OnBattleResult);
		});
		
	}
	
	void OnBattleResult(bool bWin, JsonData result)
	{
		
	}
}
