/*
 * A modal prompt with four possible button layouts. Init chooses which button group to show.
 * SetText, SetTextID and FormatTextID fill the one label. Controller keys end the box through the
 * inherited Confirm or Cancel, or through Recharge. When m_bPlayAnim is set, OnLoad plays a 0.2s
 * scale-and-fade intro, and Disappear fades the box out before it runs the chosen action.
 */
using System;
using UnityEngine;

public class GeneralMessageBox : UIMessageBox
{
	public enum Style
	{
		none,
		Agree,
		AgreeCancel,
		RechargeCancel,
		AgreeRechargeCancel
	}

	public bool m_bPlayAnim;

	public GameObject m_objBox;

	public UISprite m_sprBG;

	public StringIDLabel label;

	public GameObject agree;

	public GameObject agree_cancel;

	public GameObject recharge_cancel;

	public GameObject agree_recharge_cancel;

	public Style style{get; protected set;}

	protected override void OnLoad(UISystem.Navigation op)
	{
		if (m_bPlayAnim)
		{
			if (m_objBox)
			{
				m_objBox.transform.localScale = Vector3.zero;
				TweenScale.Begin(m_objBox.gameObject,0.2f,Vector3.one);
			}
			if (m_sprBG)
			{
				m_sprBG.alpha = 0f;
				TweenAlpha.Begin(m_sprBG.gameObject,0.2f,0.8f);
			}
		}
	}

	public void Init(Style type)
	{
		// Init(Style.none) returns before style is assigned, so style keeps its earlier value
		// (none if Init was never called) and no button group is activated.
		if (type == Style.none)
		{	return; }

		style = type;
		switch (style)
		{
		// Style.none has already returned, so this branch only handles Style.Agree; it is the only
		// branch that checks its object for null.
		default:
			if(agree){agree.SetActive(true);}
			break;
		case Style.AgreeCancel:
			agree_cancel.SetActive(true);
			break;
		case Style.RechargeCancel:
			recharge_cancel.SetActive(true);
			break;
		case Style.AgreeRechargeCancel:
			agree_recharge_cancel.SetActive(true);
			break;
		}
	}

	public void SetText(string text)
	{
		// stringID is cleared before the text is written, so the label holds the literal text with
		// no ID attached.
		label.stringID = string.Empty;
		label.text = text;
	}

	public void SetTextID(string id)
	{
		label.stringID = id;
	}

	public void FormatTextID(string id,string[] values)
	{
		label.stringID = id;
		label.Format(values);
	}

	public void Recharge()
	{
		UISystem.Instance.DestroyMessageBox(this.gameObject);
		// Reports 2 to the callback, then nulls it, so calling Recharge again destroys the box
		// again but does not invoke the callback a second time.
		if (m_pfunCallback != null)
		{	m_pfunCallback(2);	}
		m_pfunCallback = null;
	}

	protected override void OnXboxKey(UILayer.KeyEvent env)
	{
		switch(env.key) 
		{
		case UILayer.XboxKeyCode.A:
			if(env.pressDown) {this.Disappear(this.Confirm);}
			break;

		case UILayer.XboxKeyCode.B:
			if(env.pressDown)
			{
				// B confirms when the layout has no cancel button (Agree, or none); in the other
				// three layouts it cancels.
				if(style==Style.Agree || style==Style.none)
				{	Disappear(this.Confirm);	}
				else
				{	Disappear(this.Cancel);	}
			}
			break;
			
		case UILayer.XboxKeyCode.X:
			// X does something only in the three-button layout; the RechargeCancel layout has no X
			// binding.
			if(env.pressDown && style==Style.AgreeRechargeCancel)
			{	Disappear(this.Recharge);	}
			break;
		}
	}

	private void Disappear(Action callback)
	{
		if(m_bPlayAnim)
		{
			// With animation, the callback waits until the box has faded to alpha 0 over
			// FadeInOutTime; without animation it runs at once.
			TweenAlpha tw = TweenAlpha.Begin(this.gameObject,FadeInOutTime,0f);
			if(callback != null)
			{	tw.onFinished = delegate(UITweener tweener) {
					callback();
			}; }
		}
		else if(callback!=null) {callback();}
	}
}
