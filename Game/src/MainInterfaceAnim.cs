/*
 * Spins the main button background about its z axis at 1.7 degrees per second, and
 * ChangeRotateDirection picks the sign from a random int. At start, each cloud player, inactive
 * ones included, receives the CloudsPos anchor and the random Y curve.
 */
using UnityEngine;

public class MainInterfaceAnim : MonoBehaviour
{
	public Transform m_tranCloudsParent;
	public AnimationCurve m_cloudsRandomYCurve;

	public Transform m_tranMainBtnBG;
	float speed = 1.7f;

	// Use this for initialization
	void Start ()
	{
		var tran = m_tranCloudsParent.Find ("CloudsPos");
		var players = m_tranCloudsParent.GetComponentsInChildren<CloudPlayer> (true);
		if (players == null) {
			return;
		}

		int index = players.Length;
		while (index-- > 0) {
			players[index].Init(tran, m_cloudsRandomYCurve);
		}


	}


	public void ChangeRotateDirection()
	{
		speed = 1.7f * (UnityEngine.Random.Range(10, -10)>0?1:-1);
	}

	// Update is called once per frame
	void Update ()
	{
		m_tranMainBtnBG.Rotate (0f, 0f, (speed * Time.deltaTime));

	}
}
