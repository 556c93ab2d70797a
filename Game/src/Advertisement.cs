/*
 * Shows a banner message box whose image is downloaded from the URL stored under AdverUrl in the
 * user's cached JSON data; the close button destroys the box.
 */
using UnityEngine;
using System;
using LitJson;

public class Advertisement : UIMessageBox 
{
	public UITexture m_objBanner; 
	private string m_strLaction = "/public/images/activity/";

    protected override void OnLoad (UISystem.Navigation op)
    {
        // Works on a private copy of the banner's material rather than the shared asset.
        Material newMaterial = UnityEngine.Object.Instantiate(m_objBanner.material) as Material;
        m_objBanner.material = newMaterial;
		string sUrl = "huodong_1529300922.jpg";
		JsonData data = UserData.Instance.Info.m_pobjData;
        string url = data["AdverUrl"].ToString();
        url = url.Replace("\\", string.Empty);
		WebRequest.GetUrl (url, OnAckGetPic);
    }
    
    void OnAckGetPic (WWW www)
    {
		// On a download error the banner keeps its existing texture and the error is only logged.
		if(!string.IsNullOrEmpty(www.error))
		{
			DebugLog.Log(www.error);
			return;
		}

		if (www.texture != null && m_objBanner != null) 
		{
			m_objBanner.mainTexture = www.texture;
		}
    }

    void OnClickClose()
    {
        UISystem.Instance.DestroyMessageBox(this.gameObject);
    }
    
    void Start () 
    {
        
    }
    
	void Update () 
    {
	
	}
}
