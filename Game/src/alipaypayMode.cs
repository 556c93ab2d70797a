/*
 * A two-choice payment box: OnClickScure reports 0 and OnClickWap reports 1, each after destroying
 * the box.
 */
using UnityEngine;

public class alipaypayMode : UIMessageBox {

	private void OnClickScure()
	{
		UISystem.Instance.DestroyMessageBox (this.gameObject);
		
		if (m_pfunCallback != null) {
			m_pfunCallback(0);
		}
	}
    private void OnClickWap()
    {
        UISystem.Instance.DestroyMessageBox(this.gameObject);

        if (m_pfunCallback != null)
        {
            m_pfunCallback(1);
        }
    }
}
