/*
 * Shows one row of a rank award list: the rank range and one reward. The reward appears either as
 * a currency or piece icon with an amount, or as a card head view for card and chip rewards. Init
 * runs again whenever the row is reused, so each case shows or hides the card view and the icon it
 * does not need. Update keeps the colliders sized to the background on every frame.
 */
using UnityEngine;

public class RankBattleAwardTarget : MonoBehaviour
{
	public BoxCollider m_objBigCollider;
	public BoxCollider m_objSmallCollider;
	public UISprite m_objBackground;
	public UILabel m_labelRankNum;
	
	private LitJson.JsonData m_JsData;
	
	public Transform m_tranCardParent;
	
	// 普通发奖
	public UISprite m_sprHeaderPic;
	public UILabel m_labelCoin;
	public StringIDLabel m_strlabelType;
	
	// 卡片发奖
	public UILabel m_lblAwardDetailName;
	public UILabel m_lblAwardCount;

	private CardObject m_cardObj;

	public void Init( LitJson.JsonData data )
	{
		// A single-rank range shows one number: start 3 and end 3 give "3", while start 4 and end
		// 10 give "4~10".
		if (data ["range"] ["start"].ToString () == data ["range"] ["end"].ToString ()) {
			m_labelRankNum.text = data ["range"] ["start"].ToString ();
		} else {
			m_labelRankNum.text = data ["range"] ["start"].ToString () + "~" + data ["range"] ["end"].ToString ();
		}

		m_JsData = data;
		// State from the previous call is reset first, since a reused row may still hold the last
		// reward's name, amount or icon rotation.
		m_lblAwardDetailName.text = string.Empty;
		m_lblAwardCount.text = "x ";
		m_sprHeaderPic.transform.localEulerAngles = Vector3.zero;

		// type must be an integer string; an unmatched value changes nothing further, so the count
		// label stays at "x " and the icon and card view stay as the previous call left them.
		switch (int.Parse (data ["type"].ToString ())) {
			case (int)RankBattleAwardType.Type_1:
				if (m_cardObj) m_cardObj.gameObject.SetActive(false);

				m_sprHeaderPic.gameObject.SetActive (true);
				m_sprHeaderPic.spriteName = "icon_coin_1";
				m_lblAwardCount.text += data ["value"].ToString();
				m_strlabelType.stringID = "Award_1";
				break;

			case (int)RankBattleAwardType.Type_2:
				if (m_cardObj) m_cardObj.gameObject.SetActive(false);

				m_sprHeaderPic.gameObject.SetActive (true);
				m_sprHeaderPic.spriteName = "icon_dimond_2";
				// Only this icon is tilted; the rotation reset above undoes the tilt for other
				// types.
				m_sprHeaderPic.transform.localEulerAngles = new Vector3 (0, 0, 25);
				m_lblAwardCount.text += data ["value"].ToString();
				m_strlabelType.stringID = "Award_2";
				break;

			case (int)RankBattleAwardType.Type_3:
				if (m_cardObj) m_cardObj.gameObject.SetActive(false);

				m_sprHeaderPic.gameObject.SetActive (true);
				m_sprHeaderPic.spriteName = "icon_piece_1";
				m_lblAwardCount.text += data ["value"].ToString();
				m_strlabelType.stringID = "Award_3";
				break;

			case (int)RankBattleAwardType.Type_4:
				// The card view is created on the first card reward and afterwards only hidden,
				// never destroyed, for other types.
				if( m_cardObj ) m_cardObj.gameObject.SetActive(true); else m_cardObj = CardObject.Create(CardObject.Type.Head, m_tranCardParent);
				
				m_sprHeaderPic.gameObject.SetActive( false );
				CardData card = Singleton<CardDataBase>.Instance.GetCardForID(data["id"].ToString());
				// An unknown id blanks the name and the type label, but the card view is still
				// initialised with the lookup result.
				if( card != null )
				{
					m_lblAwardDetailName.text = card.CardName;
					m_strlabelType.stringID = "Award_4";
				}
				else
				{
					m_lblAwardDetailName.text = string.Empty;
					m_strlabelType.text = string.Empty;
				}
				m_cardObj.Init( card );
				m_cardObj.showWait = false;
				m_lblAwardCount.text += data ["value"].ToString();
				break;

			case (int)RankBattleAwardType.Type_7:
				if( m_cardObj ) m_cardObj.gameObject.SetActive(true); else m_cardObj = CardObject.Create(CardObject.Type.Head, m_tranCardParent);
				
				m_sprHeaderPic.gameObject.SetActive( false );
				CardData chipCard = Singleton<CardDataBase>.Instance.GetCardForID(data["id"].ToString());
				if( chipCard != null )
				{
					m_lblAwardDetailName.text = chipCard.CardName;
					m_strlabelType.stringID = "chip";
				}
				else
				{
					m_lblAwardDetailName.text = string.Empty;
					m_strlabelType.text = string.Empty;
				}
				// Chip rewards reuse the card view; apart from the "chip" label, they differ from
				// Type_4 only in the extra true passed to Init.
				m_cardObj.Init( chipCard, true );
				m_cardObj.showWait = false;
				m_lblAwardCount.text += data ["value"].ToString();
				break;

			default:
				break;
		}
	}
	
	void Update()
	{
		// Each frame the big collider follows the background scale: it is 7 units taller, so a
		// scale of 300 by 80 gives 300 by 87, and its centre sits at half the width, so it spans x
		// 0 to the full width.
		m_objBigCollider.size = new Vector3( m_objBackground.transform.localScale.x, m_objBackground.transform.localScale.y + 7.0f, m_objBigCollider.size.z );
		m_objBigCollider.center = new Vector3( m_objBackground.transform.localScale.x / 2.0f, 0, m_objBigCollider.center.z);
		
		// The small collider is shifted the same way so that it starts at its own left edge.
		m_objSmallCollider.center = new Vector3( m_objSmallCollider.size.x / 2.0f, m_objSmallCollider.center.y, m_objSmallCollider.center.z );
	}
}
