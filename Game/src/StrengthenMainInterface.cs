/*
 * Serves as the hub screen of the strengthen area. Each click handler opens one sub-window through
 * UISystem by its resource path, and the back handler returns with UISystem.Backward. OnLoad
 * reports entry to the guide system. For a player below level 30 it also reroutes the Compose and
 * Decompose buttons to OnUnLock30, which shows a message box carrying the required level. Each
 * button's target and function-name field pair is handed by reference to
 * Common.setLevelfunctionName.
 */
using UnityEngine;

public class StrengthenMainInterface : UILayer
{
	public GameObject m_buttonEvolution;
	public GameObject m_buttonCompose;
	public GameObject m_buttonDecompose;

	private GameObject m_objEvolutionTarget;
	private string m_strEvolutionFunction;

	private GameObject m_objComposeTarget;
	private string m_strComposeFunction;

	private GameObject m_objDecomposeTarget;
	private string m_strDecomposeFunction;

	protected override void OnLoad (UISystem.Navigation op)
	{
		Singleton<GuideSystem>.Instance.OnEvent ( GuideEvent.EnterStrengthRoom );
		UserInfo ui = UserData.Instance.Info;
		// A null Info skips the lock entirely; at Level 29 both buttons are locked, at Level 30
		// neither is.
		if( ui != null && ui.Level < 30 ) {
			Common.setLevelfunctionName( m_buttonCompose, "OnUnLock30", base.gameObject, ref m_objComposeTarget, ref m_strComposeFunction );
			Common.setLevelfunctionName( m_buttonDecompose, "OnUnLock30", base.gameObject, ref m_objDecomposeTarget, ref m_strDecomposeFunction );
		}
	}
	
	void OnClickCardStrengthen()
	{
		// The same CardRuneMsg window serves both handlers; the callback configures it once
		// created, with true here and false in OnClickRuneStrengthen.
		UISystem.Instance.CreateWindow("GUI/StrengthenRoom/CardRuneMsg", delegate(UILayer layer) ///> CardRuneMsg
                                       {
			CardRuneMsg window = layer.GetComponent<CardRuneMsg>();
			window.Init ( true );
		});
	}
	
	void OnClickCardEvolution()
	{
		UISystem.Instance.CreateWindow("GUI/StrengthenRoom/CardEvolutionWash");
	}
	
	void OnClickRuneStrengthen()
	{
		UISystem.Instance.CreateWindow("GUI/StrengthenRoom/CardRuneMsg", delegate(UILayer layer) ///> CardRuneMsg
		{
			CardRuneMsg window = layer.GetComponent<CardRuneMsg> ();
			window.Init ( false );
		});
	}
	
	void OnClickSell()
	{
		UISystem.Instance.CreateWindow("GUI/StrengthenRoom/SellInterface");
	}
	
	void OnBackButton()
	{
		UISystem.Instance.Backward(gameObject);
	}
	
	void OnUpdateUserInfo()
	{
		UserInfo UI = UserData.Instance.Info;
		
		if ( UI == null )
		{
			return;
		}
	}

	void OnClickSuperClear() {
		UISystem.Instance.CreateWindow("GUI/StrengthenRoom/SuperClear");
	}

	void OnClickPowerPromote() {
		DebugLog.Log("clicl PowerPromote");
		UISystem.Instance.CreateWindow("GUI/Enhance/EnhanceCard");
	}

	void OnUnLock30() {
		UISystem.Instance.CreateMessageBox("GUI/CommonWindows/Alpha_MsgBox", delegate(UIMessageBox layer) {
			Alpha_MsgBox window = layer.GetComponent<Alpha_MsgBox>();
			window.Init("unlockButtonLevel", "dialog_sclose");
			// The single entry "30" is the format argument for the unlockButtonLevel text;
			// OnUnLock45 differs only in passing "45".
			string[] fommatinfo = { "30" };
			window.setFormatInfo( fommatinfo );
		});
	}

	void OnUnLock45() {
		UISystem.Instance.CreateMessageBox("GUI/CommonWindows/Alpha_MsgBox", delegate(UIMessageBox layer) {
			Alpha_MsgBox window = layer.GetComponent<Alpha_MsgBox>();
			window.Init("unlockButtonLevel", "dialog_sclose");
			string[] fommatinfo = { "45" };
			window.setFormatInfo( fommatinfo );
		});
	}

	void OnGUIFragment() {
		UISystem.Instance.CreateWindow("GUI/Store/MagicCardFragment");
	}

	void OnGUICompose() {
		UISystem.Instance.CreateWindow("GUI/StrengthenRoom/FragCompose");
	}

	void OnGUIDecompose() {
		UserInfo ui = UserData.Instance.Info;
		// Below level 30, opening the decompose window also disables the Evolution button and
		// routes it to OnUnLock30; the window opens at any level.
		if( ui != null && ui.Level < 30 ) {
			Common.disabledBtn( m_buttonEvolution );
			Common.setLevelfunctionName( m_buttonEvolution, "OnUnLock30", base.gameObject, ref m_objEvolutionTarget, ref m_strEvolutionFunction );
		}
		UISystem.Instance.CreateWindow("GUI/StrengthenRoom/FragDecompose");
	}
}
