/*
 * Displays one rune cell in the album. Init gives the cell its unowned look: the property icon
 * shows, and the stars are set but hidden. Active switches it to owned: it stores the id, loads
 * the rune image asynchronously, and shows the texture and stars instead of the icon. A click
 * opens rune details only after Active has stored an id.
 */
using UnityEngine;

public class RuneElement : MonoBehaviour {

	public GameObject m_objRuneHead;
    public GameObject m_objRuneHeadMsg;
	public UITexture m_uitexRuneTex;
	public UISprite m_uiHeaderSprite;
	public StarNumManager m_StarNumManager;
	    private string m_strID = string.Empty;

    public void Init(RuneData runeInfo )
    {
        m_strID = string.Empty;
        m_StarNumManager.setStarNum(runeInfo.Star);
        m_StarNumManager.gameObject.SetActive(false);
        m_uiHeaderSprite.spriteName = "runeIcon" + runeInfo.Property;
        m_uiHeaderSprite.gameObject.SetActive(true);
    }
    public void Active(RuneData info)
    {
        m_strID = info.RuneId;
        // The texture is assigned whenever the load callback runs; the objects are toggled
        // immediately below.
        ResourceSystem.LoadAsync(Common.GetRuneImgPath(info.RuneId),
            delegate(Object asset)
            {
                m_uitexRuneTex.mainTexture = asset as Texture;
            });

        m_uitexRuneTex.gameObject.SetActive(true);
        m_uiHeaderSprite.gameObject.SetActive(false);
        m_StarNumManager.gameObject.SetActive(true);
    }

    private void OnClickRune()
    {
        if (m_strID != string.Empty)
        {
            TiptopCardRuneDetails.ShowBaseRune(m_strID);
        }
                
    }

}
