/*
 * A player action menu. Invite reports 2, whisper reports 3, fight reports 4 and close reports 0,
 * and each one destroys the box first.
 */
using UnityEngine;

public class UserOperationMsgBox : UIMessageBox {

	public void Init(bool bFight)
	{
		if(!bFight)
		{
			// Finds the child named "ButtonFight"; when bFight is true the button keeps the state
			// it already has.
			transform.Find("ButtonFight").GetComponent<UIButton>().isEnabled = false;
		}
	}
	//邀请按钮
	private void OnInviteButton()
	{
		UISystem.Instance.DestroyMessageBox(this.gameObject);
		if(m_pfunCallback!=null) {	m_pfunCallback(2);	}
	}
	//私聊按钮
	private void OnWisperButton()
	{
		UISystem.Instance.DestroyMessageBox(this.gameObject);
		if(m_pfunCallback!=null) {	m_pfunCallback(3);	}
	}
	//挑战按钮
	private void OnFightButton()
	{
		UISystem.Instance.DestroyMessageBox(this.gameObject);
		if(m_pfunCallback!=null) {	m_pfunCallback(4);	}
	}
	//关闭按钮
	private void OnClick()
	{
		UISystem.Instance.DestroyMessageBox(this.gameObject);
		if(m_pfunCallback!=null) {	m_pfunCallback(0);	}
	}
}
