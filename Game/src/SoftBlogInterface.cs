/*
 * A standalone layer whose buttons close it and then open the sign-in award, activity or recharge
 * windows. Another button opens a message box showing the user's invite code. OnLoad sets the
 * button background sprite and uses the link_facebook logo sprite when the client language is
 * "en".
 */
using UnityEngine;

public class SoftBlogInterface : UILayer
{
    //弹窗对应的微博信息
    public GameObject m_objSoftBlogMsgBoxPrefab;
    public UISprite m_objbackground_button_SoftBlog;
    public UISprite m_uiSpriteBlogLogo;

    protected override void OnLoad(UISystem.Navigation op)
    {
        m_objbackground_button_SoftBlog.spriteName = "button_rect_blue";
        if (GameClient.Instance.m_strLanguage == "en")
            m_uiSpriteBlogLogo.spriteName = "link_facebook";
    }

    #region Button Callback
    private void OnClickSignAward()
    {
        UISystem.Instance.Backward(gameObject);

        UISystem.Instance.CreateWindow("GUI/Activity/SignAwardInterface");
    }

    private void OnClickActivity()
    {
        UISystem.Instance.Backward(gameObject);

        // The window is entered in the creation callback, once the ActivityInterface component
        // exists.
        UISystem.Instance.CreateWindow("GUI/Activity/ActivityInterface", delegate(UILayer layer)
            {
                layer.GetComponent<ActivityInterface>().Enter();
            });
    }

    /// <summary>
    /// Same rule as the tab layer: recharge opens only when an ID card or phone is bound, otherwise
    /// the binding choice box does.
    /// </summary>
    private void OnClickBuy()
    {
        UISystem.Instance.Backward(gameObject);

        if (UserPassportData.isIDCardBound || UserPassportData.isPhoneBound)
            UISystem.Instance.CreateWindow("GUI/Store/Recharge");
        else
            UISystem.Instance.CreateMessageBox("GUI/Store/ChooseBindingTypeMessagebox", delegate(UIMessageBox box) { });
    }

    private void OnClickClose()
    {
        UISystem.Instance.Backward(gameObject);
    }

    #endregion
    #region SoftBlogInterface
    void OnClickSoftBlog()
    { 
    
    }

    void OnClickPopSoftBlog()
    {
        UISystem.Instance.CreateMessageBox("GUI/CommonWindows/SoftBlogMsgBox", delegate (UIMessageBox layer)
        {
            SoftBlogMsgBox MsgBox = layer.GetComponent<SoftBlogMsgBox>(); 
           
            // Formats the Push_weibo1 string ID with the invite code as its single argument.
            MsgBox.Init("Push_weibo1", new string[] { UserData.Instance.Info.InviteCode });
        });
    }

    #endregion
     


}
