/*
 * Button that sends energy to one friend. A click posts the friend id read from
 * m_scriptFriendRecord. On success it shows a message with the friend's name and sets that
 * friend's EnergySend to false. It also disables the button and hides its background, and the
 * disabled button then ignores further clicks.
 */
using UnityEngine;
public class SendEnergy: MonoBehaviour 
{
    private friendPanelControl_blue m_FriendPanelControl;
    public GameObject m_objFriendPanel;
    public GameObject m_objEnergySendBackground;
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
        GameServer.Instance.Request("fenergy.php?do=SendFEnergy",form,OnAckSend);
        // A null target starts a loading indicator not tied to a layer; OnLoadOK(null) in the
        // reply closes it.
        UISystem.Instance.StartLoading(null);
    }
    void OnAckSend(GameServer.Response res)
    {
        UISystem.Instance.OnLoadOK(null);
        if (!res.Success || res.NetError)
        {
            DebugLog.Log("send energy frilure");
            return;
        }  


        Friend friend = UserData.Instance.Friends.GetFriend(m_scriptFriendRecord.GetFriendId());
        // If the friend is no longer in UserData, the method returns here, and the button stays
        // enabled with no message.
        if(friend == null)
        {
            return;
        }
        string[] text = new string[1];
        text[0] = friend.Name;

        UISystem.Instance.CreateMessageBox("GUI/CommonWindows/Alpha_MsgBox", delegate(UIMessageBox layer)
        {
            Alpha_MsgBox msg = layer.GetComponent<Alpha_MsgBox>();
            msg.Init("SentEnergyOk", "dialog_sclose");
            msg.setFormatInfo(text);
        }
         );

        // The button is disabled and its background hidden only after a success with the friend
        // still found.
        friend.EnergySend = false;
        UIButton button = gameObject.GetComponent<UIButton>();
        button.enabled = false;
        m_objEnergySendBackground.gameObject.SetActive(false);
    }
}
