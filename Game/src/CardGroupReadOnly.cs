/*
 * Manages a row of read-only card slots. Start locks and numbers every slot, setMaxEquipNum
 * unlocks the first slots, and EquipCard fills the first unlocked empty slot and records that
 * slot's index under the card id.
 */
using UnityEngine;
using System.Collections.Generic;

public class CardGroupReadOnly : MonoBehaviour
{
	public CardElementReadOnly[] m_objCards = null;

	private int m_32MaxEquipNum;
	
	private Dictionary< string, int > m_dicEquipCard = new Dictionary< string, int >();

	void Start()
	{
		for( int i = 0; i < m_objCards.Length; ++i )
		{
			m_objCards[i].setLock(true);
			m_objCards[i].Pos = i;
		}
	}

	public void EquipCard(string cardid, string level)
	{
		for( int i = 0; i < m_objCards.Length; ++i )
		{
			// Cards go only into unlocked, empty slots; when none is left, the card is ignored
			// without notice.
			if( !m_objCards[i].IsLock && !m_objCards[i].IsEquip )
			{
				m_objCards[i].setCardID(cardid, level);
				m_dicEquipCard[cardid] = i;
				return;
			}
		}
	}

	public void setMaxEquipNum(int num)
	{
		m_32MaxEquipNum = num;
		// num must not exceed m_objCards.Length, or the indexing throws.
		for( int i = 0; i < m_32MaxEquipNum; ++i )
		{
			if( m_objCards[i].IsLock )
			{
				m_objCards[i].setLock(false);
			}
		}
	}

	public void cleanEquipCards()
	{
		for( int i = 0; i < m_objCards.Length; ++i )
		{
			m_objCards[i].setLock(true);
		}
	}
}
