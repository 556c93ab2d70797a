/*
 * A share prompt showing the player's nickname, avatar and a localized message. Init closes the
 * box at once for the thai language and for two passport game builds. Otherwise it fills the
 * label, keeps the formatted share text and loads the avatar. Share posts that text to Sina Weibo
 * when that platform is set and reports 4; cancel and close report 0.
 */
using UnityEngine;

public class SoftBlogMsgBox : UIMessageBox {

	public StringIDLabel m_objStrLabel;
	public UITexture m_objTexHeader;

	string m_strText;
	public UILabel m_strName;
	public StringIDLabel m_strLabelTip;

	public void Init(string id, string[] values, bool show)
	{
		// Closing here destroys the box and reports 0 before any field is filled.
		if(GameClient.Instance.m_strLanguage == "thai")
		{
			this.OnClickClose();
			return;
		}
		if(GameClient.Instance.isPassport && GameClient.Instance.m_strGameName == "SMYS-WP8-CHS")
		{
			OnClickClose();
			return;
		}
        if(GameClient.Instance.isPassport && GameClient.Instance.m_strGameName == "MHZT-WP8-CHS")
        {
            OnClickClose();
            return;
        }
		m_objStrLabel.stringID = id;
        m_strName.text = UserData.Instance.Info.NickName;
        
		m_objStrLabel.Format(values);

		// m_strText is the share text: the label's formatted text passed through FillString with
		// the same values.
		m_strText = Common.FillString(m_objStrLabel.text, values);

		ResourceSystem.LoadAsync(Common.GetCardHeadPath(UserData.Instance.Info.Avatar, UserData.Instance.Info.Sex.ToString()), (asset) =>{
			m_objTexHeader.mainTexture = asset as Texture;
			if(m_objTexHeader.mainTexture == null)
			{
				DebugLog.Log("header pic " + UserData.Instance.Info.Avatar + " is Null");
			}
		});
    
		// Passing true turns the tip on; passing false leaves it as it already is.
		if(show)
		{
            m_strLabelTip.gameObject.SetActive(true);
		}
	}
	public void Init(string id, string[] values)
	{
		Init(id, values, false);
	}

	//点击取消，返回游戏
	private void OnClickCanel()
	{
        UISystem.Instance.DestroyMessageBox(this.gameObject);

        if (m_pfunCallback != null) { m_pfunCallback(0); }
	}
    //点击分享，微博操作
    private void OnClickShare()
    {
        // The box is destroyed before sharing, the share result is ignored, and 4 is reported on
        // every platform.
        UISystem.Instance.DestroyMessageBox(this.gameObject);

        if (GameClient.Instance.m_eSNSPlatform == GameClient.SNSPlat.SinaWeibo)
        {
            SinaWeiboPlugin.Instance.Share(m_strText, (ret) =>
            {

            });
        }

        if (m_pfunCallback != null) { m_pfunCallback(4); }
    }
    private void OnClickClose()
    {
        OnClickCanel();
    }
}
