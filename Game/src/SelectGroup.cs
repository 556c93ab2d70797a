/*
 * A scrolling picker message box for card groups. Callers add rows with AddElement, can preselect
 * one with setSelectElement, and open the box with ShowGroup, passing a callback. Clicking the
 * centred row reaches OnSelectGroupClickElement through SendMessageUpwards; that method reports
 * the id to both callbacks and closes the box. The exception is when renaming is enabled and the
 * id has no saved group: then it first asks for a name. For renaming, OnChangeName picks the group
 * under the centre from the scroll offset. OnChangeNameOK then sends the new name with the group's
 * cards and runes to the server, and NetRSetCardGroup applies the name locally and on the row.
 * m_bCanChangeName, set by ShowChangeName, gates both the rename button and the count label.
 */
using UnityEngine;
using System.Collections.Generic;

public class SelectGroup : UIMessageBox
{
    public delegate void OnClickElement(int id);
    public GameObject m_objElement;
    public UIGrid m_ParentGrid;
    public UIDraggablePanel m_Draggablepanel;
    public OnClickElement m_onClickCallBack = null;
    /// <summary>
    /// Re-enabled whenever any element is pressed, through EnableSelfReset.
    /// </summary>
    public MonoBehaviour target;
    
    //rename
    public UIInput m_inputChangeName;
    private const string m_cstrPrefabSelf = "GUI/CardGroup/SelectGroup";
    /// <summary>
    /// Id chosen by setSelectElement; Cancel reports it back to m_onClickCallBack.
    /// </summary>
    int m_n32SelectID;
    /// <summary>
    /// Set by OnChangeName and by OnSelectGroupClickElement for an id that has no saved group; read
    /// by OnChangeNameOK.
    /// </summary>
    int m_tmpID; // name change use this ID to compare  to get the index position 
    public GameObject m_ChangeBtn;
    bool m_bCanChangeName;


    public UILabel m_CardGroupNum;
	/// <summary>
	/// Ids in the order they were added. OnChangeName indexes this list by row position, so it
	/// relies on the grid laying rows out in insertion order.
	/// </summary>
	private List<int> m_listID = new List<int>(); 
    private int m_listIndex = -1;
    /// <summary>
    /// The world y positions of these three markers are given to every element in AddElement, where
    /// they drive each row's fade and scale.
    /// </summary>
    public Transform m_transCenter;
    public Transform m_transEdge;
    public Transform m_transPrepare;
    protected override void OnLoad(UISystem.Navigation op)
    {      
		m_inputChangeName.transform.parent.gameObject.SetActive(false);
		m_listID.Clear();
		// Hooking the centring callback keeps the rename button in step with whichever row ends up
		// centred after a drag.
		m_Draggablepanel.GetComponentInChildren<UICenterOnChild>().onFinished = onPanelDragFinished;
        ShowChangeName(false);
    }
    public void onPanelDragFinished()
    {
        // centeredObject can be null, in which case the rename button is left unchanged.
        GameObject objCenter = m_Draggablepanel.GetComponentInChildren<UICenterOnChild>().centeredObject;
        if (objCenter != null)
        {
            SelectGroupElement elements = objCenter.GetComponent<SelectGroupElement>();
            UserCardGroup myCardGroup = UserData.Instance.CardGroup.GetUserCardGroup(elements.ID.ToString());
            // Same rule as in setSelectElement: the rename button shows only for an existing group
            // of Type 0, and only while renaming is enabled.
            if (m_bCanChangeName && myCardGroup != null && myCardGroup.Type == 0)
            {
                m_ChangeBtn.SetActive(true);
            }
            else
            {
                m_ChangeBtn.SetActive(false);
            }
        }

    }
    //-------------------------------------------
    public void AddElement(string txt, int id, bool isStrID ,Color color)
    {
        m_listID.Add(id);
        // Each row is a copy of the template, parented under the grid at unit scale; its final
        // place comes from the grid's Reposition.
        GameObject objTmp = GameObject.Instantiate(m_objElement) as GameObject;
        objTmp.transform.parent = m_ParentGrid.transform;
        objTmp.transform.localPosition = new Vector3(0f, 0f, -1);
        objTmp.transform.localScale = Vector3.one;
        SelectGroupElement elements = objTmp.GetComponent<SelectGroupElement>();      
        elements.m_SelectGroup = this;        
        elements.Init(m_transCenter.position.y, m_transEdge.position.y, m_transPrepare.position.y);
        // isStrID picks between a localised string id (SetTxt) and literal text (SetNameTxt).
        if (isStrID)
        {
            elements.SetTxt(id, txt,color);
        }
        else
        {
            elements.SetNameTxt(id, txt,color);
        }
    
    }
    public void AddElement(string txt, int id)
    {
        // Defaults to treating txt as a string id, drawn in white.
        AddElement(txt, id, true);
    }
    public void AddElement(string txt, int id, bool isStrID)
    {
        AddElement(txt, id, isStrID, Color.white);
    }
    public void setSelectElement(int id)
    {
        DebugLog.Log("========" + id);
        // Repositioning first makes the child order and cell layout current before the child index
        // i is turned into a scroll offset.
        m_ParentGrid.Reposition();
        for (int i = 0; i < m_ParentGrid.transform.childCount; ++i)
        {
            SelectGroupElement elements = m_ParentGrid.transform.GetChild(i).GetComponent<SelectGroupElement>();
            if (elements != null)
            {
                if (elements.ID == id)
                {
                    UserCardGroup myCardGroup = UserData.Instance.CardGroup.GetUserCardGroup(elements.ID.ToString());
                    if (m_bCanChangeName && myCardGroup != null && myCardGroup.Type == 0)
                    {
                        m_ChangeBtn.SetActive(true);
                    }
                    else
                    {
                        m_ChangeBtn.SetActive(false);
                    }     
                    m_n32SelectID = id;
                    // Scrolls by i cell heights. For example, the third child (i = 2) with
                    // cellHeight 80 moves the panel by 160 on y.
                    m_Draggablepanel.MoveRelative(new Vector3(0, m_ParentGrid.cellHeight * i, 0));
                    break;
                }
            }
        }

    }
    public void EnableSelfReset()
    {
        if (target != null)
        {
            target.enabled = true;
        }
    }
    public void ShowGroup(OnClickElement callback)
    {       
        m_onClickCallBack = callback;
        gameObject.SetActive(true);
        // num is the group limit for the player's level; with renaming on, the label reads as
        // "total/limit", for example "3/5".
        int num = UserInfo.CardGroupNumThatLevel(UserData.Instance.Info.Level);
        if (m_bCanChangeName)
        {
            m_CardGroupNum.text = UserData.Instance.CardGroup.TotalGroupNums + "/" + num;
        }
    }
    public void OnSelectGroupClickElement(int id)
    {
        // An id of -1 skips the group lookup and goes straight to the callbacks.
        if (id != -1)
        {
            if (m_bCanChangeName)
            {
                UserCardGroup myCardGroup = UserData.Instance.CardGroup.GetUserCardGroup(id.ToString());
                // With renaming on, an id that has no saved group opens the name input, prefilled
                // with the next available name. It returns without closing, so the callbacks wait
                // for OnChangeNameOK.
                if (myCardGroup == null )
                {
                    m_tmpID = id;
                    m_inputChangeName.text = UserData.Instance.CardGroup.NextAvailableName;
                    m_inputChangeName.transform.parent.gameObject.SetActive(true);
                    return;
                }
            }
        }
        if (m_onClickCallBack != null)
        {
            m_onClickCallBack(id);
        }
        if (m_pfunCallback != null)
        {
            // The message-box callback receives id + 2 (for example id 5 gives 7), while Cancel
            // passes it 0.
            m_pfunCallback(id + 2);
        }
        UISystem.Instance.DestroyMessageBox(gameObject);
    }
    void OnClick()
    {
        Cancel();
    }
    public override void Cancel()
    {
        // The box is destroyed first. The element callback then gets the id last set by
        // setSelectElement (0 if it was never called), and the box callback gets 0. m_pfunCallback
        // is then cleared so it cannot fire again.
        UISystem.Instance.DestroyMessageBox(gameObject);
        if (m_onClickCallBack != null)
        {
            m_onClickCallBack(m_n32SelectID);
        }
        if (m_pfunCallback != null)
        {
            m_pfunCallback(0);
        }
        m_pfunCallback = null;
    }
    public void ShowChangeName(bool show)
    {
        // The rename input is hidden whichever way show goes.
        m_inputChangeName.transform.parent.gameObject.SetActive(false);
        if (show)
        {
            m_ChangeBtn.SetActive(true);
            m_CardGroupNum.transform.parent.gameObject.SetActive(true);
        }
        else
        {
            m_ChangeBtn.SetActive(false);
            m_CardGroupNum.transform.parent.gameObject.SetActive(false);
        }
        m_bCanChangeName = show;

        // English version not open change name
        if (GameClient.Instance.m_strLanguage == "en")
        {
            m_bCanChangeName = false;
        }
    }
    //rename
    public void OnChangeName()
    {
        // The panel's scroll offset measured in cells gives the centred index. For example, y =
        // -250 with cellHeight 100 gives 2.5, which Mathf.RoundToInt rounds to the even value 2.
        float fPos = Mathf.Abs(m_Draggablepanel.transform.localPosition.y) / m_ParentGrid.cellHeight;
        int index = Mathf.RoundToInt(fPos);
        DebugLog.Log("=========: " + fPos + "  " + index);
        if (index >= 0 && index < m_listID.Count)
        {
            UserCardGroup myCardGroup = UserData.Instance.CardGroup.GetUserCardGroup(m_listID[index].ToString());
            if (myCardGroup != null)
            {
                // Type 1 groups cannot be renamed, so the panel simply does not open.
                if (myCardGroup.Type == 1)
                {
                    return;
                }
                m_listIndex = index;
                m_inputChangeName.text = myCardGroup.Name;
                m_inputChangeName.transform.parent.gameObject.SetActive(true);
                // GroupId is a string; if it does not parse, TryParse leaves m_tmpID at 0.
                int.TryParse(myCardGroup.GroupId, out m_tmpID);
            }
            else
            {
                // With no saved group for this row, the id is reset and the rename panel stays
                // hidden.
                m_tmpID = 0;
            }
            
        }
        else
        {
            m_listIndex = -1;
        }
    }
    public void OnChangeNameOK()
    {
        DebugLog.Log("m_tmpID-----: " + m_tmpID);
        DebugLog.Log("m_n32SelectID-----: " + m_n32SelectID);
        bool bIsOurOwnerNewGroup = false;
        // An id with no saved group, such as one set by OnSelectGroupClickElement, takes the
        // new-group path below.
        UserCardGroup myCardGroup = UserData.Instance.CardGroup.GetUserCardGroup(m_tmpID.ToString());
        if (myCardGroup == null)
        {
            bIsOurOwnerNewGroup = true;
        }
   
        string strTmp = m_inputChangeName.text;
        // An empty name does nothing, and the input stays open.
        if (string.IsNullOrEmpty(strTmp))
        {
            return;
        }
		// For a new group, no request is sent. The name is left in UserCardGroups.m_strTmpName,
		// and m_tmpID is reported to both callbacks as if it had been selected.
		if (bIsOurOwnerNewGroup)
        {
            UISystem.Instance.DestroyMessageBox(gameObject);
            UserCardGroups.m_strTmpName = strTmp;
            if (m_onClickCallBack != null)
            {
                m_onClickCallBack(m_tmpID);
            }
            if (m_pfunCallback != null)
            {
                m_pfunCallback(m_tmpID + 2);
            }
            return;
        }
        // Card ids are joined with "_", skipping null or empty entries; for example {"12", "",
        // "7"} gives "12_7".
        string[] allCard = myCardGroup.GetUserCardIDs();
        string strAllCard = string.Empty;
        if (allCard != null)
        {
            for (int i = 0; i < allCard.Length; ++i)
            {
                if (!string.IsNullOrEmpty(allCard[i]))
                {
                    if (strAllCard != string.Empty)
                    {
                        strAllCard += "_";
                    }
                    strAllCard += allCard[i];
                }
            }
        }
        // Rune ids are joined the same way as cards.
        string[] allRune = myCardGroup.GetUserRuneIDs();
        string strAllRune = string.Empty;
        if (allRune != null)
        {
            for (int i = 0; i < allRune.Length; ++i)
            {
                if (!string.IsNullOrEmpty(allRune[i]))
                {
                    if (strAllRune != string.Empty)
                    {
                        strAllRune += "_";
                    }
                    strAllRune += allRune[i];
                }
            }
        }

        // The loading state started here is ended by OnLoadOK in NetRSetCardGroup, whatever the
        // result.
        UISystem.Instance.StartLoading(gameObject);

        WWWForm form = new WWWForm();
        form.AddField("Type", myCardGroup.Type);
        form.AddField("Cards", strAllCard);
        form.AddField("GroupId", myCardGroup.GroupId);
        form.AddField("Runes", strAllRune);
        form.AddField("Name", strTmp);
        GameServer.Instance.Request("card.php?do=SetCardGroup", form, NetRSetCardGroup);
    }
    private void NetRSetCardGroup(GameServer.Response ret)
    {
        UISystem.Instance.OnLoadOK(gameObject);
        // On failure the rename panel stays open with the typed name still in it.
        if (ret.Success)
        {
            m_inputChangeName.transform.parent.gameObject.SetActive(false);
            // The local name changes only if the reply carries a GroupId that maps to an existing
            // group. The name is read again from the input, which still holds the submitted text.
            if (ret.Body.Contains("data") && ret.Data.Contains("GroupId"))
            {
                UserCardGroup myCardGroup = UserData.Instance.CardGroup.GetUserCardGroup(ret.Data["GroupId"].ToString());
                string strName = m_inputChangeName.text;
                if (myCardGroup != null && !string.IsNullOrEmpty(strName))
                {
                    myCardGroup.Name = strName;
                    setSelectName(myCardGroup.GroupId, strName);

                }
            }
            DebugLog.Log("--------: " + ret.Data.ToJson());
        }
    }
    private void setSelectName(string groupid, string groupName)
    {
        DebugLog.Log("========" + groupid);
        if (string.IsNullOrEmpty(groupid) || string.IsNullOrEmpty(groupName))
        {
            return;
        }
        m_ParentGrid.Reposition();
        for (int i = 0; i < m_ParentGrid.transform.childCount; ++i)
        {
            SelectGroupElement elements = m_ParentGrid.transform.GetChild(i).GetComponent<SelectGroupElement>();
            if (elements != null)
            {
                // Ids are compared as strings because GroupId is stored as a string.
                if (groupid.Equals(elements.ID.ToString()))
                {
                    elements.SetNameTxt(elements.ID, groupName);
                    break;
                }
            }
        }
    }
    public void OnChangeNameCancel()
    {
        m_inputChangeName.transform.parent.gameObject.SetActive(false);
    }
}
