/*
 * Places an info pointer on a map station and shows that station's user count against its capacity
 * and its production. The content is re-parented to a left or right locator depending on the
 * station's side, so the panel opens toward the map centre.
 */
using UnityEngine;

public class CrossServerFactionMapPointer : MonoBehaviour 
{
	public Transform m_pobjLocatorLeft;
	public Transform m_pobjLocatorRight;
	public Transform m_pobjContent;

	public UILabel m_pobjUserCount;
	public UILabel m_pobjStoneCount;
	public void Init()
	{
	}
	
	public void MoveTo(CrossServerStation station)
	{
		gameObject.SetActive(true);
		Vector3 pos = station.transform.localPosition;
		pos.z = transform.localPosition.z;
		transform.localPosition = pos;

		m_pobjUserCount.text = station.UserCount + "/" + station.Capacity;
		m_pobjStoneCount.text = station.Production;
		
		// Stations at x <= 0 hang the content on the right locator, and others on the left. The
		// content is reset to the locator's origin after each change of parent.
		if(station.transform.localPosition.x <= 0.0f)
		{
			m_pobjContent.parent = m_pobjLocatorRight;
		}
		else
		{
			m_pobjContent.parent = m_pobjLocatorLeft;
		}
		m_pobjContent.localPosition = Vector3.zero;
	}
}
