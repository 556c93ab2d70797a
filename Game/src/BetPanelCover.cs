/*
 * Overlay that Show activates, optionally with its message child visible, and Hide deactivates.
 */
using UnityEngine;
public class BetPanelCover : MonoBehaviour {

	public GameObject m_pobjMessage;
	public void Show(bool bMessage)
	{
		gameObject.SetActive(true);
		if (!bMessage)
		{
			m_pobjMessage.SetActive(false);
		}
		else
		{
			m_pobjMessage.SetActive(true);
		}
	}
	public void Hide()
	{
		gameObject.SetActive(false);
	}
}
