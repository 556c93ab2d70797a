/*
 * Manages the row of card slots. Level limits decide which slots are unlocked, and cards fill the
 * first open slots in order. A dictionary maps each equipped card id to its slot index so it can
 * be removed.
 */
using UnityEngine;
using System.Collections.Generic;

public class UICardMain : MonoBehaviour {

	private int m_32MaxEquipNum;

	private Dictionary<string, int> m_dicEquipRunes = new Dictionary<string, int>();
	
	public UICardGroupElement[] m_UICardGroupElements;
	
	void Start() {
		for(int i = 0; i < m_UICardGroupElements.Length; ++ i) {
			m_UICardGroupElements[i].setLock(true);
			m_UICardGroupElements[i].Pos = i;
		}
	}
	
	/// <summary>
	/// Fills the first unlocked, empty slot. When none is left, the card is dropped with a warning
	/// and not recorded.
	/// </summary>
	public void EquipCard(string id) {
		for(int i = 0; i < m_UICardGroupElements.Length; ++ i) {
			if(!m_UICardGroupElements[i].isLock && !m_UICardGroupElements[i].isEquiped) {
				m_UICardGroupElements[i].setCardID(id);
				m_dicEquipRunes[id] = i;				
				return;
			}
		}
		DebugLog.LogWarning("UICardMain->EquipRune err...." + id);
	}
	
	public void UnEquipCard(string id) {
		if(m_dicEquipRunes.ContainsKey(id)) {
			m_UICardGroupElements[m_dicEquipRunes[id]].setCardID(null);										
		}else {
			DebugLog.LogError("UICardMain->UnEquipRune err....");
		}
	}
	
	/// <summary>
	/// Unlocks the first min(num, slot count) slots and locks the rest. With 8 slots and num 5,
	/// slots 0-4 open, slots 5-7 lock, and slot 5 shows nextLevel.
	/// </summary>
	public void setMaxEquipNum(int num, int nextLevel) {
		m_32MaxEquipNum = num;
		int end = num > m_UICardGroupElements.Length ? m_UICardGroupElements.Length : num;
		for(int i = 0; i < end; i++) {
			if(m_UICardGroupElements[i].isLock){
				m_UICardGroupElements[i].setLock(false);
			}
		}

		// The unlock effect plays on the last open slot once per level gain, and only when the
		// slot count differs from the previous level's. Storing the level below stops it
		// replaying.
		if (end > 0 && UserData.Instance.m_n32TagLevel_Card < UserData.Instance.Info.Level)
		{
			int nOldslotNum = UserInfo.CardSlotThatLevel(UserData.Instance.Info.Level - 1);	
			if(nOldslotNum != num)
			{
				Effect.Create ("fx_ui_unclock", effect => {
					effect.transform.parent = m_UICardGroupElements[end-1].transform;
					effect.transform.localPosition = Vector3.zero;						
				});
			}
		}
		
		UserData.Instance.m_n32TagLevel_Card = UserData.Instance.Info.Level;

		if(end < m_UICardGroupElements.Length) {
			for(int i = end; i < m_UICardGroupElements.Length; ++ i) {
				m_UICardGroupElements[i].setLock(true);
			}			
			m_UICardGroupElements[end].SetNextLevel(nextLevel);
		}
	}
	
	public void cleanEquipCards() {
		for(int i = 0; i < m_UICardGroupElements.Length; ++ i) {
			m_UICardGroupElements[i].setLock(true);
		}
	}
	public void ChangeLayout(float ratio) {
		Vector3 newsize = new Vector3(ratio,ratio,1.0f);
		for(int i = m_UICardGroupElements.Length - 1 ; i>=0; --i)
		{
			m_UICardGroupElements[i].transform.localScale = newsize;
		}
	}
}
