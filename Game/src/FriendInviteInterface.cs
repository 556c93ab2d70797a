/*
 * Fills the invite screen. It sets the string ids of its labels and shows card "121" in a
 * middle-sized CardObject, with that card's name put into the content template. It then shows the
 * user's invite code and invite count and picks a share sprite by language. Loading is reported
 * finished before the user info is checked, and the screen backs out if there is no info.
 */
using UnityEngine;

public class FriendInviteInterface : UILayer
{
    public GameObject m_objInviteCodeLabel;
    public GameObject m_objInviteNumLabel;
    public StringIDLabel m_strLabelInviteCnt;
    public StringIDLabel m_strLabelActivity;
    public StringIDLabel m_strLabelContent;
    public StringIDLabel m_strLabelCode;

    public Transform locatorCardObject;
    private CardObject cardObject;

    public UISprite m_objWeibo;
    public GameObject m_objButtonWeibo;
    protected override void OnLoad(UISystem.Navigation op)
    {
        m_strLabelInviteCnt.stringID = "已邀请数量:";
        m_strLabelActivity.stringID = "活动规则:";

        string[] CardID = new string[1];
        CardData card = Singleton<CardDataBase>.Instance.GetCardForID("121");
        // The card name goes into the $0 slot of the content template through Format below.
        CardID[0] = card.CardName;

        cardObject = CardObject.Create(CardObject.Type.Middle, locatorCardObject);
        cardObject.Init(card);

        m_strLabelContent.stringID = "好友邀请说明[$0]";
        m_strLabelContent.Format(CardID);
        m_strLabelCode.stringID = "邀请码:";

        UISystem.Instance.OnLoadOK(base.gameObject);
        if (UserData.Instance.Info == null)
        {
            UISystem.Instance.Backward(base.gameObject);
            return;
        }
        UILabel invite_code_label = m_objInviteCodeLabel.GetComponent<UILabel>();
        invite_code_label.text = UserData.Instance.Info.InviteCode;

        UILabel invite_num_label = m_objInviteNumLabel.GetComponent<UILabel>();
        invite_num_label.text = UserData.Instance.Info.InviteNum.ToString();

        // "chs" and "ru" each get their own sprite, "thai" hides the button, and every other
        // language gets the facebook sprite.
        if (GameClient.Instance.m_strLanguage == "chs")
        {
            m_objWeibo.spriteName = "link_sina";
        }
        else if (GameClient.Instance.m_strLanguage == "ru")
        {
            m_objWeibo.spriteName = "link_vk";
        }
        else if( GameClient.Instance.m_strLanguage == "thai" )
        {
            m_objButtonWeibo.SetActive(false);
        }
        else
        {
            m_objWeibo.spriteName = "link_facebook";
        }
    }
    void OnClickBack()
    {
        UISystem.Instance.Backward(base.gameObject);
    }
    void OnShare()
    {
    }

}
