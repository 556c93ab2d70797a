/*
 * Guide dialog that shows a text label and, one tick after Init, grows its background to fit the
 * text, shifting the text up by half the growth.
 */
using UnityEngine;

public class GuideContent : StepDialog
{
	public StringIDLabel m_strlabelContent;
	public UIWidget m_widgetBG;
	public Transform m_tsfContent;
	public override void Init(Dialogue param)
	{
		base.Init(param);
		if (m_strlabelContent == null)
		{
			return;
		}
		if(m_strId != null)
			m_strlabelContent.stringID = m_strId;
		if(m_strContent != null)
			m_strlabelContent.text = m_strContent;
		if (!m_widgetBG)
		{
			return;
		}
		// Deferred a tick so that the bounds are measured on a later tick than the text change
		// above.
		GameClient.Instance.NextTick(AdjustDescribePanel);
	}

	void AdjustDescribePanel()
	{
		// The dialog or its content may have been destroyed by the next tick.
		if (!this || !m_tsfContent)
		{
			return;
		}
		var bounds = NGUIMath.CalculateRelativeWidgetBounds(m_tsfContent);
		var scale = m_widgetBG.transform.localScale;
		// Example: content 100 high with a background 200 high gives 100 * 2 + 50 - 200 = 50, so
		// the background becomes 250 and the content moves up 25. A negative result leaves both
		// unchanged.
		var lacking = bounds.size.y * 2 + 50 - scale.y;
		if (lacking < 0)
		{
			return;
		}
		scale.y += lacking;
		m_widgetBG.transform.localScale = scale;
		var pos = m_tsfContent.localPosition;
		pos.y += lacking/2;
		m_tsfContent.localPosition = pos;
	}

	void OnClick()
	{
		if (m_pfunCallback != null)
		{
			m_pfunCallback(1);
		}
	}
}
