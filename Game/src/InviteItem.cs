/*
 * Shows one battle invite: the nickname, a remaining-time figure refreshed every frame, and a head
 * texture loaded asynchronously. The two buttons send an accept or a decline for this invite
 * through RealtimeBattleMessageParser.
 */
using UnityEngine;

public class InviteItem : MonoBehaviour
{
    public UITexture m_pobjHead;
    public UILabel m_pobjName;
    public UILabel m_pobjTime;

    public RealtimeBattleMessageParser.Invite invite { get; protected set; }

    public void Init(RealtimeBattleMessageParser.Invite invite)
    {
        this.invite = invite;
        m_pobjName.text = invite.nick;
        // The int cast truncates toward zero, so an expire value of 4.9 displays as 4.
        m_pobjTime.text = ((int)invite.expire).ToString();

        ResourceSystem.LoadAsync(Common.GetCardHeadPath(invite.avatar.ToString(), invite.sex.ToString()), delegate(Object texture)
        {
            m_pobjHead.mainTexture = texture as Texture;
        });
    }

    void Update()
    {
        m_pobjTime.text = ((int)invite.expire).ToString();
    }

    private void OnClickAgree()
    {
        RealtimeBattleMessageParser.ConfirmRealtimeBattle(invite, true);
    }

    private void OnClickDisAgree()
    {
        RealtimeBattleMessageParser.ConfirmRealtimeBattle(invite, false);
    }
}
