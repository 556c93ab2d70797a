/*
 * Switches every object in m_szAnims on or off together.
 */
using UnityEngine;

public class MainInterfaceBackground : MonoBehaviour {
	
	public GameObject[] m_szAnims;

	public void SetAnimOn(bool on)
	{
		foreach(GameObject m_szAnim in m_szAnims)
		{
			m_szAnim.SetActive(on);
		}
	}
}
