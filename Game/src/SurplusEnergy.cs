/*
 * Button that collects energy from one friend, in the same way SendEnergy sends it. A click posts
 * the friend id from m_scriptFriendRecord. On success it shows a message with the friend's name,
 * raises the local Energy by one and sets that friend's EnergySurplus to false. It then disables
 * the button and hides its background.
 */
using UnityEngine;
public class SurplusEnergy: MonoBehaviour 
{
    private friendPanelControl_blue m_FriendPanelControl;
    public GameObject m_objFriendPanel;
    public GameObject m_objEnergySurplusBackground;
    public friendPanelControl_blue m_scriptFriendRecord;
    void Start()
    {
        m_FriendPanelControl = m_objFriendPanel.GetComponent<friendPanelControl_blue>();
        
	}

    void OnClick()
    {
        UIButton button = gameObject.GetComponent<UIButton>();
        if (!button.enabled) 
        {
            return;
        }
        WWWForm form = new WWWForm();
        form.AddField("Fid", m_scriptFriendRecord.GetFriendId());
        GameServer.Instance.Request("fenergy.php?do=GetFEnergy", form, OnAckSurplus);
        // The null target matches OnLoadOK(null) in the reply.
        UISystem.Instance.StartLoading(null);
    }
    void OnAckSurplus(GameServer.Response res)
    {
        UISystem.Instance.OnLoadOK(null);
        if (!res.Success || res.NetError)
        {
            DebugLog.Log("Surplus energy frilure");
            return;
        }

        Friend friend = UserData.Instance.Friends.GetFriend(m_scriptFriendRecord.GetFriendId());
        // Returning here skips both the Energy increment and the button disable.
        if(friend == null)
        {
            return;
        }
        string[] text = new string[1];
        text[0] = friend.Name;

        UISystem.Instance.CreateMessageBox("GUI/CommonWindows/Alpha_MsgBox", delegate(UIMessageBox layer)
        {
            Alpha_MsgBox msg = layer.GetComponent<Alpha_MsgBox>();
            msg.Init("GetEnergyOk", "dialog_sclose");
            msg.setFormatInfo(text);
        }
         );
        // Only the local value changes, by exactly one; the reply data is not read.
        UserData.Instance.Info.Energy++;
        friend.EnergySurplus = false;
        UIButton button = gameObject.GetComponent<UIButton>();
        button.enabled = false;
        m_objEnergySurplusBackground.gameObject.SetActive(false);
    }
}
