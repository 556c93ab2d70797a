/*
 * Story dialog with text and optional left and right portraits. Init loads each named portrait
 * from Imgs/GuideTex and only then shows it, shows its name label and fades it in; a missing
 * person hides that side. Update keeps the text wrap width tied to the background width.
 */
using UnityEngine;

public class White_Dialog : StepDialog
{
	public StringIDLabel m_objContent;
	public UITexture m_objTexLeft;
	public TweenAlpha tween_objLeft;
	public UITexture m_objTexRight;
	public TweenAlpha tween_objRight;

	public StringIDLabel m_objLeftName;
	public StringIDLabel m_objRightName;
	public GameObject m_objLeftNameLabel;
	public GameObject m_objRightNameLabel;

	public UISprite m_objContentBackground;
	

	public override void Init(Dialogue param)
	{
		base.Init(param);

		if(m_strId != null)
			m_objContent.stringID = m_strId;
		if(m_strContent != null)
			m_objContent.text = m_strContent;

		if (m_strLeftPerson != null)
		{
			ResourceSystem.LoadAsync("Imgs/GuideTex/" + m_strLeftPerson, string.Empty, (asset) =>
            {
				m_objTexLeft.mainTexture = asset as Texture;
				m_objTexLeft.gameObject.transform.parent.gameObject.SetActive(true);

				m_objLeftNameLabel.SetActive(true);

				tween_objLeft.Reset();
				tween_objLeft.Play(true);
			});
			// The name text is set at once, but its label becomes visible only when the portrait
			// finishes loading.
			m_objLeftName.text = m_strLeftName;
		}
		else
		{
			m_objTexLeft.gameObject.transform.parent.gameObject.SetActive(false);
			m_objLeftNameLabel.SetActive(false);
		}

		if (m_strRightPerson != null)
		{
			ResourceSystem.LoadAsync("Imgs/GuideTex/" + m_strRightPerson, string.Empty, (asset) =>
			{
				m_objTexRight.mainTexture = asset as Texture;
				m_objTexRight.gameObject.transform.parent.gameObject.SetActive(true);

				m_objRightNameLabel.SetActive(true);

				tween_objRight.Reset();
				tween_objRight.Play(true);
				
			});
			m_objRightName.text = m_strRightName;
		}
		else
		{
			m_objTexRight.gameObject.transform.parent.gameObject.SetActive(false);
			m_objRightNameLabel.SetActive(false);
		}
	}

	void Update()
	{
		// Example: a background 600 wide with the text at x 20 gives a line width of 600 - 20 - 10
		// = 570.
		m_objContent.lineWidth = (int)(m_objContentBackground.transform.localScale.x - m_objContent.gameObject.transform.localPosition.x - 10);
	}
	
	/// <summary>
	/// Advancing reports 1 to the callback, if one was set.
	/// </summary>
	void OnClick()
	{
		if (m_pfunCallback != null)
		{
			m_pfunCallback(1);
		}
	}
}
