/*
 * Runs the slogan edit dialog. Init keeps the parent legion screen and shows the current slogan.
 * Confirm runs the text through the sensitive-word filter and then posts it to the server. On
 * success it shows a message, passes the text to the parent screen and destroys itself. Cancel
 * only destroys the dialog.
 */
using UnityEngine;

public class ChangeSloganInterface : MonoBehaviour {
    public GameObject m_objSlogan;

    private GameObject m_objMyLegionInterface;

    public void Init(string Slogan, GameObject myLegionInterface)
    {
        m_objMyLegionInterface = myLegionInterface;

        UILabel label = m_objSlogan.GetComponent<UILabel>();
        label.text = Slogan;
    }

    void OnClickCancel()
    {
        GameObject.Destroy(gameObject);
    }

    void OnClickSure()
    {
        UILabel label = m_objSlogan.GetComponent<UILabel>();

        // Empty text is ignored silently, with no message and no request.
        if (string.IsNullOrEmpty(label.text))
        {
            return;
        }

        System.String szSensitive = LanguageSystem.Instance.Sensitive.GetSensitiveString(label.text);
        // Any non-empty result from the filter blocks the request and shows a warning instead.
        if (!string.IsNullOrEmpty(szSensitive))
        {
            UISystem.Instance.CreateMessageBox(
                "GUI/CommonWindows/Alpha_MsgBox",
                (layer) =>
                {
                    Alpha_MsgBox messageBox = layer.GetComponent<Alpha_MsgBox>();
                    messageBox.Init("sensitive_filter", "dialog_sclose");
                });

            return;
        }

        WWWForm form = new WWWForm();
        form.AddField("Slogan", label.text);

        GameServer.Instance.Request("legion.php?do=Slogan", form, OnAckChangeSlogan);
    }

    private void OnAckChangeSlogan(GameServer.Response res)
    {
        if (res.NetError || !res.Success)
        {
            return;
        }

        UISystem.Instance.CreateMessageBox(
            "GUI/CommonWindows/Alpha_MsgBox",
            (layer) => 
            {
                Alpha_MsgBox messageBox = layer.GetComponent<Alpha_MsgBox>();
                messageBox.Init("LegionSloganUpdated", "dialog_sclose");
            });

        // The label is read again here, so the parent receives whatever text the label holds when
        // the reply arrives.
        UILabel label = m_objSlogan.GetComponent<UILabel>();
        MyLegionInterface my = m_objMyLegionInterface.GetComponent<MyLegionInterface>();
        my.ChangeSlogan(label.text);
        GameObject.Destroy(gameObject);
    }
}
