/*
 * Renders one room row in the co-op maze hall list. Init shows the room's nick, the legion name
 * (only when legionId is nonzero), the member count against a fixed cap of three, and the join
 * condition. ChangeNumber updates the count in place, and a click sends this item to the top
 * window's OnSelectParty.
 */
using UnityEngine;

public class CoopMazeHallPartyItem : MonoBehaviour
{
    public CoopMazeMessageParser.RoomInfo info;
    
    UILabel labelName;
    UILabel labelLegion;
    UILabel labelNumber;
    StringIDLabel labelCondition;
    
    GameObject objHighlight;

    public int id { get { return info.roomId; } }
    /// <summary>
    /// Condition 1 is the value that Init shows with the same-legion condition text; any other
    /// value shows the no-condition text.
    /// </summary>
    public bool sameLegion { get { return info.condition == 1; } }
    public bool selected
    {
        get { return objHighlight.activeSelf; }
        set { objHighlight.SetActive(value); }
    }

    public void Init(CoopMazeMessageParser.RoomInfo info)
    {
        this.info = info;

        labelName = transform.Find("Name").GetComponent<UILabel>();
        labelLegion = transform.Find("Legion").GetComponent<UILabel>();

        labelNumber = transform.Find("RightAnchor/Label_Number").GetComponent<UILabel>();
        labelCondition = transform.Find("RightAnchor/Label_Conditon").GetComponent<StringIDLabel>();

        objHighlight = transform.Find("Highlight").gameObject;

        labelName.text = info.nick;
        if (info.legionId != 0)
            labelLegion.text = info.legionName;
        else
            labelLegion.text = string.Empty;
        // For example, members 2 gives "2/3"; the cap of 3 is hard-coded here and in ChangeNumber.
        labelNumber.text = info.members + "/3";
        labelCondition.stringID = info.condition == 1 ? "ui_coopmaze_conditionSameLegion" : "ui_coopmaze_conditionNone";
        // Rows always start unhighlighted.
        selected = false;
    }

    public void ChangeNumber(short number)
    {
        info.members = number;
        labelNumber.text = info.members + "/3";
    }

    void OnClickItem()
    {
        UISystem.Instance.TopWindow.SendMessage("OnSelectParty", this, SendMessageOptions.DontRequireReceiver);
    }
}
