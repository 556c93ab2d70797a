/*
 * Holds two position transforms and a card id field; setCard has an empty body.
 */
using UnityEngine;
using LitJson;

public class ConfigureCardPos : MonoBehaviour {
	
	public Transform m_fromPos;
	public Transform m_ToPos;
	private string m_strID;

	public void setCard(string id)
	{
	}
}
