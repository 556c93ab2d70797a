/*
 * Renders a skill description as HTML through NGUIHTML, setting the shared HtEngine defaults
 * before each render.
 */
using UnityEngine;
using HTMLEngine;

public class SkillDiscrptionHtml : MonoBehaviour 
{
	public void Init(string description)
	{
		HtEngine.DefaultFontFace = "Font_common";
		HtEngine.DefaultFontSize = 24; 
		HtEngine.LinkHoverColor = HtEngine.DefaultLinkColor;
		GetComponent<NGUIHTML>().html = description;
		GetComponent<NGUIHTML>().Process();
	}

	/// <summary>
	/// Forwards the clicked link's text to the nearest TiptopCardRuneDetails ancestor.
	/// </summary>
	void onLinkClicked(GameObject sender)
	{
		var currentLink = sender.GetComponent<NGUILinkText>();
		GetComponentInParent<TiptopCardRuneDetails>().OnLinkClicked(currentLink.linkText);
	}
}
