/*
 * Shows one read-only card slot. setLock empties the slot and shows or hides the lock sprite,
 * while setCardID fills it with a small card view taken from the card database, or empties it when
 * the id is null or empty. Clicking a filled slot opens a detail popup for that card at its stored
 * level.
 */
using UnityEngine;
using System;

public class CardElementReadOnly : MonoBehaviour 
{
	private CardObject cardObject = null;
	public GameObject m_objCardLock = null;
	public GameObject m_objCardLock_sprite = null;

	private string m_n32UserCardId = null;
	private string m_n32Cardid = null;
	private string m_strCardidLevel = null;

	private bool m_bEquip = false;
	/// <summary>
	/// Slot index, which the owning group assigns in Start; it stays -1 until then.
	/// </summary>
	private int m_n32Pos = -1;
	private bool m_bIsLock = true;

	public void setLock(bool bLock)
	{
		m_bIsLock = bLock;
		// The lock frame is shown in both states and only the sprite follows bLock, so an unlocked
		// empty slot still shows the frame.
		m_objCardLock.SetActive(true);
		CardObject.Destroy(cardObject);
		m_objCardLock_sprite.SetActive(m_bIsLock);
		m_bEquip = false;
		m_n32UserCardId = null;
		m_n32Cardid = null;
	}

	public void setCardID(string cardid, string level)
	{
		// A locked slot is unlocked first, which also clears the equip state, so filling a slot
		// also opens it.
		if(m_bIsLock)
		{
			setLock(false);
		}
		CardObject.Destroy(cardObject);
		if (string.IsNullOrEmpty(cardid))
		{
			m_objCardLock.SetActive(true);
			m_objCardLock_sprite.SetActive(false);
			m_bEquip = false;
			m_n32Cardid = null;
			return;
		}
		
		m_strCardidLevel = level;
		m_objCardLock.SetActive(false);
		m_bEquip = true;
		m_n32Cardid = cardid;
		
		CardData cd = Singleton<CardDataBase>.Instance.GetCardForID(cardid);
		cardObject = CardObject.Create(CardObject.Type.Small, transform);
		cardObject.Init(cd);
	}

	/// <summary>
	/// The card id that setCardID assigned, or null while the slot is empty.
	/// </summary>
	public string CardID
	{
		get
		{
			return m_n32Cardid;
		}
	}

	public int Pos
	{
		get
		{
			return m_n32Pos;
		}
		set
		{
			m_n32Pos = value;
		}
	}

	public bool IsEquip
	{
		get
		{
			return m_bEquip;
		}
	}

	public bool IsLock
	{
		get
		{
			return m_bIsLock;
		}
	}

	void OnClick()
	{
		if(!string.IsNullOrEmpty(m_n32Cardid))
		{
			// m_strCardidLevel must hold an integer string here, because int.Parse throws for a
			// null or non-numeric level passed to setCardID.
			UserCardInfo userinfo = new UserCardInfo( "0", m_n32Cardid, int.Parse(m_strCardidLevel),false, null,0,0,0,0);
			TiptopCardRuneDetails.ShowUserCard(userinfo, TiptopCardRuneDetails.ButtonType.None, TiptopCardRuneDetails.ButtonType.None, null );
		}
	}
}
