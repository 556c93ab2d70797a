/*
 * A nickname-change dialog. Init asks the server for the gem cost of a change. OnClickSure trims
 * the entered name, rejects it if the sensitive-word filter returns a match, and otherwise asks
 * for confirmation. Sure sends the change request. OnAckChangeName then deducts the cost and
 * stores the new name locally. m_strGem, filled by Init's reply, feeds both the confirmation text
 * and that deduction.
 */
using UnityEngine;

public class ChangeNickNameInterface : MonoBehaviour
{
    public UIInput m_input;
    /// <summary>
    /// Local Y position the panel moves to while the input field has focus.
    /// </summary>
    public int m_n32H = 0;
    /// <summary>
    /// Resting local position captured in Start and restored whenever the input loses focus.
    /// </summary>
    private Vector3 m_V3Old;
    public UILabel m_labelNickName;
    public StringIDLabel m_strLabelHint;
    private string m_strGem;
    private string m_strNewName;

    void Start()
    {
        m_labelNickName.text = UserData.Instance.Info.NickName;
        m_V3Old = this.gameObject.transform.localPosition;
    }

    public void Init()
    {
        if (GameClient.Instance.m_strLanguage == "ru")
        {
            // Russian names get a 16-character input limit; other languages keep the field's own
            // limit.
            m_input.maxChars = 16;
        }
        UISystem.Instance.StartLoading(this.gameObject);
        GameServer.Instance.Request("user.php?do=GetChangeNickCash", null, delegate(GameServer.Response res)
        {
            UISystem.Instance.OnLoadOK(this.gameObject);
            if (res.NetError || !res.Success)
            {
                // If the cost cannot be fetched, the dialog leaves through Backward instead of
                // staying open without a price.
                UISystem.Instance.Backward(this.gameObject);
                return;
            }
            m_strGem = res.Data["Cash"].ToString();
            m_strLabelHint.Format(m_strGem);
            m_strLabelHint.gameObject.SetActive(true);            
        });
    }

    void Update()
    {
        // Runs every frame, so the panel snaps to height m_n32H (x and z kept) as soon as the
        // field is selected and returns as soon as it is not.
        if (m_input.selected)
        {
            this.gameObject.transform.localPosition = new Vector3(m_V3Old.x, m_n32H, m_V3Old.z);
        }
        else
        {
            this.gameObject.transform.localPosition = m_V3Old;
        }
    }

    void OnClickCancel()
    {
        Destroy(this.gameObject);
    }

    void OnClickSure()
    {
        if (string.IsNullOrEmpty(m_input.text.Trim()))
        {
            return;
        }      
        string newName = m_input.text.Trim();
        string ret = LanguageSystem.Instance.Sensitive.GetSensitiveString(newName);
        // A non-empty result means the filter found a banned word, so an alert is shown and no
        // request is made.
        if (!string.IsNullOrEmpty(ret))
        {
            UISystem.Instance.CreateMessageBox("GUI/CommonWindows/Alpha_MsgBox", delegate(UIMessageBox layer)
            {
                var ok1Box = layer.GetComponent<Alpha_MsgBox>();
                ok1Box.Init("sensitive_filter", "dialog_sclose");
            });
            return;
            
        }
        m_strNewName = newName;
        UISystem.Instance.CreateMessageBox("GUI/CommonWindows/Agree_Cancel_MsgBox", delegate(UIMessageBox layer)
        {
            var agreeCancelBox = layer.GetComponent<Agree_Cancel_MsgBox>();
            agreeCancelBox.Init("sureChangeNickName");
            agreeCancelBox.Format(newName, m_strGem);
            agreeCancelBox.SetCallback(Sure);
        });
    }

    private void Sure(int ret)
    {
        // 1 means the user agreed; any other answer closes the whole dialog.
        if (ret == 1)
        {
            var form = new WWWForm();
            // The name is re-read from the field with Trim(' '), which strips only spaces, unlike
            // the Trim() used in OnClickSure.
            form.AddField("NickName", m_input.text.Trim(' '));
            GameServer.Instance.Request("user.php?do=ChangeNick", form, OnAckChangeName);
            UISystem.Instance.StartLoading(null);
        }
        else
        {
            Destroy(this.gameObject);
        }        
    }

    void OnAckChangeName(GameServer.Response res)
    {
        UISystem.Instance.OnLoadOK(null);
        if (res.NetError || !res.Success)
            return;
        // Cash is reduced locally by the cost from Init; for example, 500 cash and a cost of "100"
        // leaves 400.
        UserData.Instance.Info.Cash = UserData.Instance.Info.Cash - int.Parse(m_strGem);
        UserData.Instance.Info.NickName = m_strNewName;
        Destroy(gameObject);
    }
}
