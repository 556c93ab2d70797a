/*
 * One dialogue step: content, left or right portrait and speaker name, button sprite, two flags
 * defaulting to true, and start and finish name lists.
 */
using System.Collections.Generic;

public class Dialogue
{
    public string strId;
    public string content;

    public string leftPerson;
    public string leftName;
    public string rightPerson;
    public string rightName;

    public string uiSpriteName_btn;

    public bool b_Callback = true;
    public bool b_topWindow = true;

    public List<string> startFuns;
    public List<string> finishFuns;

}
