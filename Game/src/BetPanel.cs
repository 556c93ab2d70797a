/*
 * Runs the roulette bet panel: token buttons with one marked active at a time, bet and other
 * buttons collected under two roots, and a cover used in single-bet mode. Init must run first,
 * because it fills the button arrays that Lock, Clear and LightUP loop over and hooks the token
 * click events. The panel reads CanBet, CanRepeat, CanConfirm and Roller from the
 * RouletteInterface passed to Init.
 */
using UnityEngine;


public class BetPanel : MonoBehaviour
{
	public ButtonToken[] m_szTokens;

	public BetPanelCover m_pobjCover;

	public UIButton m_pobjRepeatButton;
	public UIButton m_pobjConfirmButton;
	public UIButton m_pobjSingleButton;
	public UIButton m_pobjResetButton;

	private int m_nCurrentToken = 0;
	private bool m_bInSingleBet = false;

	public bool InSingleBet { get { return m_bInSingleBet; } }
	public int CurrentToken
	{
		get { return m_nCurrentToken; }
		set
		{
			// The same index, or one outside the token array, is ignored; otherwise the old token
			// is switched off before the new one is switched on.
			if (m_nCurrentToken == value) return;
			if (value < 0 || value >= m_szTokens.Length) return;
			m_szTokens[m_nCurrentToken].Active(false);
			m_nCurrentToken = value;
			m_szTokens[m_nCurrentToken].Active(true);
		}
	}

	public Transform m_pobjBetButtonRoot;
	private ButtonBet[] m_szBetButtons;

	public Transform m_pobjOtherButtonRoot;
	private UIButton[] m_szOtherButtons;

	private RouletteInterface m_pobjParent;

	public Color m_colorDark = new Color(0.2f, 0.2f, 0.2f, 1.0f);

	public void Init(RouletteInterface parent)
	{
		m_pobjParent = parent;
		m_szBetButtons = m_pobjBetButtonRoot.GetComponentsInChildren<ButtonBet>();
		m_szOtherButtons = m_pobjOtherButtonRoot.GetComponentsInChildren<UIButton>();

		foreach (var i in m_szBetButtons)
			i.Init(parent);

		// Guards against an empty or unset token list before marking the default token active.
		if (m_szTokens.Length > m_nCurrentToken && m_szTokens[m_nCurrentToken] != null)
			m_szTokens[m_nCurrentToken].Active(true);
		foreach (var i in m_szTokens)
			if (i != null) i.OnClickEvent += OnClickToken;
	}
	private void OnClickToken()
	{
		// The clicked token is found by matching UICamera.selectedObject against each token's
		// GameObject.
		if (UICamera.selectedObject == null) return;
		for (int i = 0; i < m_szTokens.Length; ++i)
		{
			if (m_szTokens[i].gameObject == UICamera.selectedObject)
			{
				CurrentToken = i;
				break;
			}
		}
	}

	private void OnSingleBet()
	{
		// Entering single-bet mode needs the parent to allow betting; it shows the cover with its
		// message and highlights the roller.
		if (m_bInSingleBet) return;
		if (!m_pobjParent.CanBet) return;
		m_bInSingleBet = true;
		m_pobjCover.Show(true);
		m_pobjParent.Roller.HightLight(true);
	}
	private void OnFinishSingleBet()
	{
		if (!m_bInSingleBet) return;
		m_bInSingleBet = false;
		m_pobjCover.Hide();
		m_pobjParent.Roller.HightLight(false);
	}

	public void Lock()
	{
		// Single-bet mode is ended first so the cover and roller highlight are cleared before
		// every button is disabled.
		OnFinishSingleBet();
		for (int i = 0; i < m_szBetButtons.Length; ++i)
			m_szBetButtons[i].isEnabled = false;
		for (int i = 0; i < m_szOtherButtons.Length; ++i)
			m_szOtherButtons[i].isEnabled = false;
	}
	public void Clear(bool newRound)
	{
		// Bets are always cleared; only a new round also hides the cover and re-enables the
		// buttons that Lock disabled.
		if (newRound)
		{
			m_pobjCover.Hide();
			for (int i = 0; i < m_szOtherButtons.Length; ++i)
				m_szOtherButtons[i].isEnabled = true;
		}
		for (int i = 0; i < m_szBetButtons.Length; ++i)
		{
			m_szBetButtons[i].Clear();
			if (newRound) m_szBetButtons[i].isEnabled = true;
		}
	}

	public void UpdateStatus()
	{
		m_pobjRepeatButton.isEnabled = m_pobjParent.CanRepeat;
		m_pobjConfirmButton.isEnabled = m_pobjParent.CanConfirm;
		m_pobjSingleButton.isEnabled = m_pobjParent.CanBet;
		// Reset follows the same condition as Confirm.
		m_pobjResetButton.isEnabled = m_pobjParent.CanConfirm;
	}

	public void LightUP(int nBetID)
	{
		for (int i = 0; i < m_szBetButtons.Length; ++i)
		{
			// Only the first bet button with a matching ID is lit.
			if (m_szBetButtons[i].m_nBetID == nBetID)
			{
				m_szBetButtons[i].LightUP(true);
				break;
			}
		}
	}
}
