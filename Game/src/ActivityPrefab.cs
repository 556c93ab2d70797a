/*
 * One activity row: a banner texture, two clickable widgets stretched to a shared container, and
 * an optional link opened in the web browser on click. ActivityInterface configures each row
 * through SetUrl, Init and SetButton.
 */
using UnityEngine;

public class ActivityPrefab : MonoBehaviour {

    public UITexture m_objUITexture;
    public GameObject m_objButton;
    public UISprite m_objUISprite;
    public UITexture m_objBanner;

    private string m_strUrl = string.Empty;

    public float Height 
    {
        // Uses the sprite's y scale when the sprite is active, otherwise the texture's.
        // ActivityInterface adds 5 to this for grid cell height.
        get { return m_objUISprite.gameObject.activeSelf ? m_objUISprite.transform.localScale.y : m_objUITexture.transform.localScale.y; }
    }

    public void Init(Texture2D tex, UIWidget strechContainer)
    {
        // A null texture leaves the current banner untouched.
        if (tex != null)
        {
            m_objBanner.mainTexture = tex;
        }

        m_objUITexture.GetComponent<UIStretch>().widgetContainer = strechContainer;
        m_objUISprite.GetComponent<UIStretch>().widgetContainer = strechContainer;
    }

    public void SetUrl(string url)
    {
        // Gives this banner its own material copy, so later changes to it do not affect other rows
        // sharing the prefab material.
        Material mat = GameObject.Instantiate(m_objBanner.material) as Material;
        m_objBanner.material = mat;

        if (url != null)
        {
            m_strUrl = url;
        }
    }

    public void SetButton(bool flag)
    {
        m_objUITexture.GetComponent<UIButtonMessage>().enabled = flag;
        m_objUISprite.GetComponent<UIButtonMessage>().enabled = flag;
    }

	void OnClickDetail () {
		// An empty or unset link makes a click do nothing.
		if(string.IsNullOrEmpty(m_strUrl)) {
			return;
		}
		
		WebPlugin.OpenWebBrowser(m_strUrl);
	}
}
