/*
 * One slot on the card panel. It keeps the equipped card id and lock state and draws either the
 * lock overlay or a small card view. On click it opens the card details, whose deck button asks a
 * parent to open the deck editor.
 */
using UnityEngine;

public class UICardGroupElement : MonoBehaviour {

	public GameObject  m_objStaticBG;
	public GameObject m_objCardLock;
	public GameObject m_objCardLock_sprite;
	public StringIDLabel m_labelNextLevel;

	public Transform m_transCardParent;
	private CardObject cardObject;
	public bool m_bShowLockBtn = true;
	
	public string cardId {
		get;protected set;
	}
	
	public int Pos {
		get;set;
	}

	public bool isEquiped {
		get {
			return !string.IsNullOrEmpty(cardId);
		}
	}
	
	public bool isLock {
		get;protected set;
	}
	
	/// <summary>
	/// Locking or unlocking always empties the slot: the card id is cleared and the card view
	/// hidden, while the lock sprite and gray background follow bLock.
	/// </summary>
	public void setLock(bool bLock) {
		isLock = bLock;
		m_objCardLock.SetActive(true);
		m_labelNextLevel.gameObject.SetActive(false);

		m_objCardLock_sprite.SetActive(isLock);
		cardId = null;
		Common.setGrayColor(m_objStaticBG,bLock);
		if(cardObject)
			cardObject.gameObject.SetActive(false);
	}
	
	public void SetNextLevel(int level) {
		m_labelNextLevel.gameObject.SetActive(true);
		m_labelNextLevel.Format(level.ToString());
	}
	
	/// <summary>
	/// A locked slot is unlocked first. An empty id leaves an open, empty slot. Otherwise the card
	/// is looked up in the deck data, then in the owned cards, and if neither has it the id stays
	/// set but no card view is shown.
	/// </summary>
	public void setCardID(string id) {		
		if(isLock) {
			setLock(false);
		}

		if(string.IsNullOrEmpty(id)) {
			m_objCardLock.SetActive(true);
			m_labelNextLevel.gameObject.SetActive(false);
			m_objCardLock_sprite.SetActive(false);

			cardId = null;
			return;
		}

		m_objCardLock.SetActive(false);					
		cardId = id;
		UserCardInfo info = UserData.Instance.CardGroup.GetUserCardInfo(cardId.ToString());
		if(info == null)
			info = UserData.Instance.Cards.GetUserCardInfo(cardId.ToString());
		if(info == null)
			return;
		// Created on first use and reused afterwards.
		if(!cardObject) {
			cardObject = CardObject.Create(CardObject.Type.Small, m_transCardParent);
		}
		cardObject.gameObject.SetActive(true);
		cardObject.Init(info);
	}

	private void OnClick() {		
		// m_bShowLockBtn picks None or DontShow for the second button. Choosing ConfigureDeck
		// sends OnGUIShowGroupSet up the hierarchy, and RequireReceiver makes Unity log an error
		// if nothing handles it.
		if(!string.IsNullOrEmpty(cardId)) {
			TiptopCardRuneDetails.ButtonType btnType = m_bShowLockBtn ? TiptopCardRuneDetails.ButtonType.None :
				TiptopCardRuneDetails.ButtonType.DontShow;
			TiptopCardRuneDetails.ShowUserCard(cardId, TiptopCardRuneDetails.ButtonType.ConfigureDeck,
			                                   btnType, (TiptopCardRuneDetails.ButtonType btn) => {
				if(btn == TiptopCardRuneDetails.ButtonType.ConfigureDeck) {
					SendMessageUpwards("OnGUIShowGroupSet", SendMessageOptions.RequireReceiver);
				}
			});
			return;
		}
	}
}
