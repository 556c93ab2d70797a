/*
 * When its animation calls OnCallFinish, it tells its parent and then destroys itself.
 */
using UnityEngine;

public class Hint : MonoBehaviour {

	public StringIDLabel m_strID;
	public UILabel m_point;
	public UILabel m_stone;

	void OnCallFinish() {
		gameObject.transform.parent.SendMessage("CrossServerHintDestroy",SendMessageOptions.DontRequireReceiver );
		Destroy( gameObject );
	}
}
