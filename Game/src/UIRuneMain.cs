/*
 * Manages a fixed row of rune slots. Start locks every slot and gives each its index.
 * setMaxEquipNum unlocks as many leading slots as the level allows, locks the rest, and can play
 * an unlock effect after a level-up. EquipRune puts a rune in the first open slot and records that
 * slot's index by rune id, so UnEquipRune can clear it.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIRuneMain : MonoBehaviour {
	private int m_32MaxEquipNum;
	public UIRuneGroupElement[] m_UIRuneGroupElements;
	
	/// <summary>
	/// Rune id to slot index, filled by EquipRune and emptied by cleanEquipRunes.
	/// </summary>
	private Dictionary<string, int> m_dicEquipRunes = new Dictionary<string, int>();
	
	void Start () {

		for (int i = 0; i < m_UIRuneGroupElements.Length; i++) 
        {
			m_UIRuneGroupElements[i].setLock(true);
			m_UIRuneGroupElements[i].Pos = i;
		}
	}

	/// <summary>
	/// Fills the first slot that is unlocked and empty; if no slot is free, the rune is not placed
	/// and nothing is reported.
	/// </summary>
	public void EquipRune(string id)
    {
		// 进行装备
		for (int i = 0; i < m_UIRuneGroupElements.Length; i++) 
        {
			if (!m_UIRuneGroupElements[i].isLock && !m_UIRuneGroupElements[i].isEquiped)
            {
				m_UIRuneGroupElements[i].setRuneID(id);
				// 添加字典
				m_dicEquipRunes[id] = i;
				return ;
			}
		}
	}

	/// <summary>
	/// Clears the slot recorded for the id; an unknown id only logs a warning.
	/// </summary>
	public void UnEquipRune(string id)
    {
        if (m_dicEquipRunes.ContainsKey(id))
        {
            m_UIRuneGroupElements[m_dicEquipRunes[id]].setRuneID(null);
        }
        else
        {
            DebugLog.LogWarning("UIRunePlaceMain->UnEquipRune err....");
        }
	}
	
	/// <summary>
	/// Example: with 6 slots and num 3, slots 0-2 are unlocked, slots 3-5 are locked and slot 3
	/// shows nextLevel. A num above the slot count is capped at the slot count.
	/// </summary>
	public void setMaxEquipNum(int num, int nextLevel)
    {
		m_32MaxEquipNum = num;
		
		int end = num > m_UIRuneGroupElements.Length ? m_UIRuneGroupElements.Length : num;
		for (int i = 0; i < end; i++)
		{
			if (m_UIRuneGroupElements[i].isLock)
				m_UIRuneGroupElements[i].setLock(false);
		}

        // The effect plays on the last unlocked slot only when the level has risen past the
        // recorded tag level and the slot count differs from the count one level lower; the tag is
        // then updated so the effect plays once per level.
        if (end > 0 && UserData.Instance.m_n32TagLevel_Rune < UserData.Instance.Info.Level)
        {
            int pre = UserInfo.RuneSlotThatLevel(UserData.Instance.Info.Level - 1);
            if (pre != num)
            {
                Effect.Create(
                    "fx_ui_unclock",
                    delegate(Effect effect) {
                        effect.transform.parent = m_UIRuneGroupElements[end - 1].transform;
                        effect.transform.localPosition = Vector3.zero;
                    }
                );
            }
        }
        UserData.Instance.m_n32TagLevel_Rune = UserData.Instance.Info.Level;

		if (end < m_UIRuneGroupElements.Length)
		{
			for (int i = end; i < m_UIRuneGroupElements.Length; i++)
			{
				m_UIRuneGroupElements[i].setLock(true);
			}
			
			m_UIRuneGroupElements[end].SetNextLevel(nextLevel);
		}

	}
	
	public void cleanEquipRunes()
	{
		m_dicEquipRunes.Clear();
		for (int i = 0; i < m_UIRuneGroupElements.Length; i++)
		{
			m_UIRuneGroupElements[i].setLock(true);
		}
	}
	
	/// <summary>
	/// Scales every slot uniformly on x and y and keeps z at 1.
	/// </summary>
	public void ChangeLayout(float ratio)
	{
		Vector3 vecLocalScale = new Vector3(ratio, ratio, 1.0f);
		
		int i = m_UIRuneGroupElements.Length;
		while (--i > -1)
			m_UIRuneGroupElements[i].transform.localScale = vecLocalScale;
	}
}
