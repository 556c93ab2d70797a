/*
 * Shows or hides a wall sprite's object.
 */
using UnityEngine;

public class MazeWall : MonoBehaviour
{
	public UISprite m_pobjSprite;

	void Show(bool show)
	{
		m_pobjSprite.gameObject.SetActive(show);
	}
}
