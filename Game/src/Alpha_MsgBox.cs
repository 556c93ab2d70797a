/*
 * Notice with a localized info line and hint line, each a StringIDLabel; a click on this object
 * calls the inherited Confirm.
 */
using UnityEngine;

public class Alpha_MsgBox : UIMessageBox
{
    public GameObject hints;
    public GameObject info;
    public GameObject hint_hd;

    public void Init(string strInfo_id, string strHints_id)
    {
        StringIDLabel idLabel = info.GetComponent<StringIDLabel>();
        idLabel.stringID = strInfo_id;
        idLabel = hints.GetComponent<StringIDLabel>();
        idLabel.stringID = strHints_id;

        // Console mode shows the extra hint object; nothing here hides it, so otherwise it keeps
        // its prefab state.
        if (GameClient.Instance.ConsoleMode)
        {
            hint_hd.SetActive(true);
        }
    }

    public void setFormatInfo(string[] format)
    {
        StringIDLabel idLabel = info.GetComponent<StringIDLabel>();
        idLabel.Format(format);
    }

    public void setInfoText(string text)
    {
        StringIDLabel idLabel = info.GetComponent<StringIDLabel>();
        idLabel.text = text;
    }

    public void setHintsID(string id)
    {
        StringIDLabel idLabel = hints.GetComponent<StringIDLabel>();
        idLabel.stringID = id;
    }

    void OnClick()
    {
        Confirm();
    }
}
