/*
 * Renders one member row of the co-op maze hall. Init finds its child widgets by path, fills in
 * the name and level, shows either the captain badge or a ready status, and loads the avatar
 * texture asynchronously. The status setter keeps the status label, its colour and the prepare
 * button's caption in step with info.status, where 1 means ready. CoolDown disables the prepare
 * button for three seconds, but only on the local player's own non-captain row. A click forwards
 * this item to the top window's OnSelectMember handler.
 */
using UnityEngine;

public class CoopMazeHallMemberItem : MonoBehaviour
{
    CoopMazeMessageParser.MemberInfo info;

    UILabel labelName;
    UILabel labelLevel;
    StringIDLabel labelStatus;
    UISprite spriteIcon;
    UITexture texHead;

    GameObject objHighlight;

    UIButton buttonPrepare;
    StringIDLabel labelButtonPrepare;

    public bool selected
    {
        // Reads the Highlight object's active flag, so both getter and setter work only after Init
        // has found that object.
        get { return objHighlight.activeSelf; }
        set { objHighlight.SetActive(value); }
    }

    public short status
    {
        get { return info.status; }
        set
        {
            info.status = value;
            Debug.Log(info.nick + " status set to " + status);
            // The button caption always offers the opposite action: a ready member sees the
            // unprepare text and an unready member sees the prepare text.
            labelStatus.stringID = ready ? "ui_coopmaze_prepared" : "ui_coopmaze_prepairing";
            labelStatus.color = ready ? Color.green : Color.red;
            labelButtonPrepare.stringID = ready ? "ui_coopmaze_unprepared" : "ui_coopmaze_prepared";
        }
    }

    public bool ready { get { return info.status == 1; } }

    public string uid { get { return info.uid; } }

    public bool isMaster { get { return info.master == 1; } }

    public bool isMyself { get { return uid == UserData.Instance.Info.UID; } }

    public void Init(CoopMazeMessageParser.MemberInfo info)
    {
        this.info = info;

        labelName = transform.Find("Name").GetComponent<UILabel>();
        labelLevel = transform.Find("Label_Level").GetComponent<UILabel>();
        labelStatus = transform.Find("RightAnchor/Status").GetComponent<StringIDLabel>();
        spriteIcon = transform.Find("RightAnchor/Icon_Master").GetComponent<UISprite>();
        texHead = transform.Find("Head/Texture").GetComponent<UITexture>();

        objHighlight = transform.Find("Highlight").gameObject;

        buttonPrepare = transform.Find("RightAnchor/ButtonPrepare").GetComponent<UIButton>();
        labelButtonPrepare = buttonPrepare.GetComponentInChildren<StringIDLabel>();

        labelName.text = info.nick;
        labelLevel.text = info.level.ToString();

        // The captain's label is fixed to the captain text with a custom colour, and the captain
        // has no prepare button, so the status setter is never run for this row.
        if (isMaster)
        {
            labelStatus.stringID = "ui_coopmaze_captain";
            labelStatus.color = new Color(0.9019608f, 0.7058824f, 0.039215688f, 1f);
            
            buttonPrepare.gameObject.SetActive(false);
            spriteIcon.gameObject.SetActive(true);
        }
        else
        {
            spriteIcon.gameObject.SetActive(false);
            // Only the local player's own row shows the prepare button.
            buttonPrepare.gameObject.SetActive(isMyself);

            // Assigning through the property rather than the field runs the setter, which fills
            // the label and button text for the initial status.
            status = info.status;
        }

        // The texture is set whenever the async load calls back; if the asset is not a Texture,
        // the cast gives null.
        ResourceSystem.LoadAsync(Common.GetCardHeadPath(info.avatar.ToString(), info.sex.ToString()), (asset) =>
        {
            texHead.mainTexture = asset as Texture;
        });
    }

    public void CoolDown()
    {
        // Other players' rows and the captain's row have no visible button, so there is nothing to
        // cool down.
        if (!isMyself)
            return;
        if (isMaster)
            return;
        buttonPrepare.isEnabled = false;
        // NextTick turns the button back on after a 3 second delay.
        GameClient.Instance.NextTick(() =>
        {
            buttonPrepare.isEnabled = true;
        }, 3f);
    }

    void OnClickItem()
    {
        // Because of DontRequireReceiver, nothing happens if the top window has no OnSelectMember
        // method.
        UISystem.Instance.TopWindow.SendMessage("OnSelectMember", this, SendMessageOptions.DontRequireReceiver);
    }
}
