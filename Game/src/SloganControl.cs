/*
 * Every frame, sets the label's line width to the background's x scale minus the label's x offset
 * minus 10.
 */
using UnityEngine;

public class SloganControl : MonoBehaviour {
    public GameObject m_objBackground;
    private void Update()
    {
        UILabel l = gameObject.GetComponent<UILabel>();
        l.lineWidth = (int)(m_objBackground.transform.localScale.x - gameObject.transform.localPosition.x - 10);
    }
}
