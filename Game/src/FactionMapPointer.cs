/*
 * Moves a popup pointer onto a station and shows its user count over capacity and its production.
 * The info panel is put on the side opposite the station's x position.
 */
using UnityEngine;

public class FactionMapPointer : MonoBehaviour {

	public Transform m_pobjLocatorLeft;
	public Transform m_pobjLocatorRight; 
	public Transform m_pobjContent;
	public UILabel m_pobjUserCount;
	public UILabel m_pobjStoneCount;

	public void Init() {

	}

	public void MoveTo( Station station ) {
		gameObject.SetActive( true );

		Vector3 pos				= station.transform.localPosition;
		pos.z					= transform.localPosition.z;
		transform.localPosition	= pos;

		m_pobjUserCount.text	= station.UserCount + "/" + station.Capacity;
		m_pobjStoneCount.text	= station.Production;

		// Stations at or left of x = 0 get the panel on the right locator. Zeroing localPosition
		// afterwards snaps it onto the new parent.
		if( station.transform.localPosition.x <= 0 ) {
			m_pobjContent.parent	= m_pobjLocatorRight;
		}
		else {
			m_pobjContent.parent	= m_pobjLocatorLeft;
		}
		m_pobjContent.localPosition = Vector3.zero;
	}
}
