/*
 * Message box for the super wash rules, closed through UISystem.
 */
using UnityEngine;

public class SuperClearRule : UIMessageBox {

	protected override void OnLoad (UISystem.Navigation op)
	{
	}

	private void OnClickClose(){
		UISystem.Instance.DestroyMessageBox (gameObject);
	}
	void Start () {
	
	}
	
	void Update () {
	
	}
}
