/*
 * Shows the player's cards or runes in a scrolling CardLoop grid and keeps a shared
 * SelectElementData ID list in step with what the player equips there. Init must run first: it
 * stores the mode, the selection data and the callbacks, hooks the grid's drag-finished, equip and
 * details handlers, and collapses the experience bar. RefreshList pulls IDs from the full
 * collection or the current group, adds each one the show callback accepts along with its level
 * and selected state, and counts them. After a drag, OnDragFinished reads the centred element and
 * draws its experience progress. OnSelectCardEquip edits the selection list, replacing the earlier
 * pick when only one is allowed.
 */
using System.Collections.Generic;
using UnityEngine;

public class SelectList : MonoBehaviour
{
    /// <summary>
    /// Picks the ID source in GetCardRunes: eFormGroup reads the current group and eFormAll reads
    /// the full card or rune collection.
    /// </summary>
    public enum CardRuneForm					//菜单类型
    {
        eFormAll = 0,
        eFormGroup = 1
    }

    /// <summary>
    /// With eEquipOne, OnSelectCardEquip unequips the earlier pick before adding the new one.
    /// SelectAll only acts under eEquipUnlimited.
    /// </summary>
    public enum EquipMaxNum						//装备上限
    {
        eEquipOne = 0,
        eEquipUnlimited = 1
    }
	
	/// <summary>
	/// Receives a user card or rune ID and a checkbox flag. This class always passes false for the
	/// flag.
	/// </summary>
	public delegate bool IsCanSure(string userID, bool bCheckbox);		//能否点亮

    public CardLoop m_parentGrid;

    public GameObject m_objCardElement;
    public GameObject m_objRuneElement;
	//显示卡片详细信息
    public GameObject m_objCardSeeDetails;
    public UILabel m_labeExpNum;						//数值数字
    public UISprite m_uisprExpRed;						//数值条
    public StringIDLabel m_SelectNum;

    private CardRuneForm m_eForm = CardRuneForm.eFormAll;
    private EquipMaxNum m_EquipMaxNum = EquipMaxNum.eEquipOne;
    /// <summary>
    /// Supplied by the caller in Init and edited in place, so the caller sees every add and remove
    /// made here.
    /// </summary>
    private SelectElementData m_SelectElementData = null;

    public IsCanSure m_IsCanShowCallback = null;
    public IsCanSure m_IsCanSelectCallback = null;
    private bool m_bSort = true;


    private bool m_bIsEditCards = true;                 //是否编辑卡片

    /// <summary>
    /// Full-bar X scale, saved in Init from the bar's starting scale. Progress is drawn as a
    /// fraction of it.
    /// </summary>
    private float m_nExpOriginalX;
    /// <summary>
    /// Both counts are reset and rebuilt on each RefreshList. Only IDs the show callback accepts
    /// are counted.
    /// </summary>
    private int m_ElementNum = 0;                       //卡片元素数目
    private int m_ElementSelectNum = 0;                 //选择卡牌数目

	//初始化
    public void Init(bool bIsCard, EquipMaxNum equipType, SelectElementData elementData, IsCanSure canShow, IsCanSure canSelect)
    {
        // Keep the designed width, then collapse the bar so no progress shows until an element is
        // centred.
        Vector3 vScale = m_uisprExpRed.transform.localScale;
        m_nExpOriginalX = vScale.x;
        vScale.x = 0;
        m_uisprExpRed.transform.localScale = vScale;

        m_bIsEditCards = bIsCard;
        m_EquipMaxNum = equipType;
        m_SelectElementData = elementData;
        m_IsCanShowCallback = canShow;
        m_IsCanSelectCallback = canSelect;

        // Grid equip toggles go to OnSelectCardEquip and detail requests go to OnGUISeeDetails.
        m_parentGrid.onFinished = OnDragFinished;
        m_parentGrid.Init(OnSelectCardEquip, OnGUISeeDetails);
        OnGUISeeDetails(false);
        setSelectNum();
    }

    public void RefreshList()
    {
        RefreshList(m_eForm, m_bSort);
    }
	
	//刷新卡牌列表 无则隐藏详细信息
    public void RefreshList(CardRuneForm eForm, bool bSort)
    {
        m_eForm = eForm;
        m_bSort = bSort;
        ClearCardsRunes();
        string[] idList = GetCardRunes();
        m_ElementNum = 0;
        m_ElementSelectNum = 0;

        // Unsorted order walks the array backwards. With 3 IDs, sorted visits 0,1,2 and stops at
        // 3, while unsorted visits 2,1,0 and stops at -1. An empty array gives start == stop in
        // both cases, so the loop is skipped.
        int iStart = m_bSort ? 0 : idList.Length - 1;
        int iStop = m_bSort ? idList.Length : -1;
        for (int i = iStart; i != iStop; )
        {
            // Requires m_IsCanShowCallback to be set, which Init does. Rejected IDs are neither
            // added nor counted.
            if (m_IsCanShowCallback(idList[i], false))
            {
                int level = 0;
                // The level comes from the card collection or the rune collection, depending on
                // the mode chosen in Init.
                if (m_bIsEditCards)
                {
                    UserCardInfo userCardInfo = UserData.Instance.Cards.GetUserCardInfo(idList[i]);
                    level = userCardInfo.Level;
                }
                else
                {
                    UserRuneInfo useruneInfo = UserData.Instance.Runes.GetUserRuneInfo(idList[i]);
                    level = useruneInfo.Level;
                }
				//判断是否为选中
                bool bSelect = IsSelect(idList[i]);
                m_parentGrid.addCardElement(idList[i], level, bSelect, true);
                ++m_ElementNum;
                if (bSelect)
                {
                    ++m_ElementSelectNum;
                }
            }

            if (m_bSort)
            {
                ++i;
            }
            else
            {
                --i;
            }
        }

        // Recentres only after every element has been added.
        m_parentGrid.Recenter(m_bIsEditCards);

        // Tests the raw ID count, so details are shown even when the show callback hid every ID.
        if (idList.Length > 0)
        {
            OnGUISeeDetails(true);
        }

        setSelectNum();
    }
    /// <summary>
    /// Empties the grid and hides the detail panel before RefreshList adds new elements.
    /// </summary>
    private void ClearCardsRunes()
    {
        m_parentGrid.Clear();
        OnGUISeeDetails(false);
    }

    public void OnGUISeeDetails(bool bShow)
    {
        m_objCardSeeDetails.SetActive(bShow);
    }
	
	//滑动结束时 没有选中卡片时隐藏 否则显示详细信息   更新数值变化
    private void OnDragFinished()
    {
        // Nothing centred: hide the detail panel, the number label and the bar, and leave the bar
        // scale unchanged.
        if (null == m_parentGrid.SelectCardObj)
        {
            OnGUISeeDetails(false);
            m_labeExpNum.gameObject.SetActive(false);
            m_uisprExpRed.gameObject.SetActive(false);
            return;
        }
        OnGUISeeDetails(true);
        m_labeExpNum.gameObject.SetActive(true);
        m_uisprExpRed.gameObject.SetActive(true);

        // Edits a copy of localScale, which is written back at the end or on the early return.
        Vector3 vScale = m_uisprExpRed.transform.localScale;
        if (m_bIsEditCards)
        {
            UICardElement objCardElement = m_parentGrid.SelectCardObj.GetComponent<UICardElement>();
            UserCardInfo userCardInfo = UserData.Instance.Cards.GetUserCardInfo(objCardElement.cardId);
            CardData carddata = Singleton<CardDataBase>.Instance.GetCardForID(userCardInfo.CardId);
            // No card template: bar at zero and "0/0".
            if (null == carddata)
            {
                DebugLog.LogWarning("CardId not find:" + userCardInfo.CardId);
                vScale.x = 0;
                m_uisprExpRed.transform.localScale = vScale;
                m_labeExpNum.text = "0/0";
                return ;
            }
            // The cap depends on evolution: MaxLevel for non-evolved cards and
            // MaxLevelAfterEvolution for evolved ones. At the cap the bar is full and the label
            // reads "max".
            if(!userCardInfo.Evolution && userCardInfo.Level >= CardData.MaxLevel)
            {
                vScale.x = m_nExpOriginalX;
                m_labeExpNum.text = "max";
            }
            else if(userCardInfo.Evolution && userCardInfo.Level >= CardData.MaxLevelAfterEvolution)
            {
                vScale.x = m_nExpOriginalX;
                m_labeExpNum.text = "max";
            }
            else
            {
                // Shows progress within the current level, counting from ExpArray[Level]. Example:
                // ExpArray[3]=100, ExpArray[4]=250, Level 3, Exp 160 gives "60/150", and the line
                // below sets the bar to 0.4 of full width.
                m_labeExpNum.text = (userCardInfo.Exp - carddata.ExpArray[userCardInfo.Level]).ToString() + "/" 
                    + (carddata.ExpArray[userCardInfo.Level + 1] - carddata.ExpArray[userCardInfo.Level]).ToString();
                // Clamp01 keeps the bar between empty and full width even if Exp falls outside the
                // level's range.
                vScale.x = m_nExpOriginalX * Mathf.Clamp01((userCardInfo.Exp - carddata.ExpArray[userCardInfo.Level])
                    / (float)(carddata.ExpArray[userCardInfo.Level + 1] - carddata.ExpArray[userCardInfo.Level]));
            }
        }
        else
        {
            // The rune branch uses the same progress rule with a single RuneData.MaxLevel cap.
            UIRuneElement objCardElement = m_parentGrid.SelectCardObj.GetComponent<UIRuneElement>();
            UserRuneInfo useruneInfo = UserData.Instance.Runes.GetUserRuneInfo(objCardElement.runeId);
            RuneData runeData = Singleton<RuneDataBase>.Instance.GetRuneForID(useruneInfo.RuneId);
            if (null == runeData)
            {
                DebugLog.LogWarning("RuneId not find:" + useruneInfo.RuneId);
                vScale.x = 0;
                m_uisprExpRed.transform.localScale = vScale;
                m_labeExpNum.text = "0/0";
                return;
            }
            if (useruneInfo.Level >= RuneData.MaxLevel)
            {
                vScale.x = m_nExpOriginalX;
                m_labeExpNum.text = "max";
            }
            else
            {
                vScale.x = m_nExpOriginalX * Mathf.Clamp01((useruneInfo.Exp - runeData.ExpArray[useruneInfo.Level])
                    / (float)(runeData.ExpArray[useruneInfo.Level + 1] - runeData.ExpArray[useruneInfo.Level]));
                m_labeExpNum.text = (useruneInfo.Exp - runeData.ExpArray[useruneInfo.Level]).ToString() + "/" 
                    + (runeData.ExpArray[useruneInfo.Level + 1] - runeData.ExpArray[useruneInfo.Level]).ToString();
            }
        }
        m_uisprExpRed.transform.localScale = vScale;
    }

    /// <summary>
    /// Opens the detail popup with no buttons for the centred card or rune. Does nothing if nothing
    /// is centred or the template is missing, and logs when the user record is missing.
    /// </summary>
    private void OnGUIClickDefDetails()
    {
        if (m_parentGrid.SelectCardObj)
        {
            if (m_bIsEditCards)
            {
                UICardElement objCardElement = m_parentGrid.SelectCardObj.GetComponent<UICardElement>();
                UserCardInfo userCardInfo = UserData.Instance.Cards.GetUserCardInfo(objCardElement.cardId);
                if (userCardInfo != null)
                {
                    CardData carddata = Singleton<CardDataBase>.Instance.GetCardForID(userCardInfo.CardId);
                    if (null != carddata)
                    {
                        TiptopCardRuneDetails.ShowUserCard(userCardInfo, TiptopCardRuneDetails.ButtonType.None, TiptopCardRuneDetails.ButtonType.None, null);
                    }
                }
                else
                {
                    DebugLog.LogWarning("not find usercard...");
                }
            }
            else
            {
                UIRuneElement useruneElement = m_parentGrid.SelectCardObj.GetComponent<UIRuneElement>();
                UserRuneInfo useruneInfo = UserData.Instance.Runes.GetUserRuneInfo(useruneElement.runeId);
                if (useruneInfo != null)
                {
                    RuneData runedata = Singleton<RuneDataBase>.Instance.GetRuneForID(useruneInfo.RuneId);
                    if (null != runedata)
                    {
                        TiptopCardRuneDetails.ShowUserRune(useruneElement.runeId, TiptopCardRuneDetails.ButtonType.None, TiptopCardRuneDetails.ButtonType.None, null);
                    }
                }
                else
                {
                    DebugLog.LogWarning("not find usercard...");
                }
            }
        }
    }
	
	//是否装备
    public bool OnSelectCardEquip(string id, bool isEquip)
    {
        // With no selection data nothing is recorded, but the count label is still refreshed and
        // true is returned.
        if (m_SelectElementData != null)
        {
            if (isEquip)
            {   
				//如果只能选择一个 控制最后一个取消
                if (EquipMaxNum.eEquipOne == m_EquipMaxNum)
                {
                    foreach (string strid in m_SelectElementData.m_strIDs)
                    {
                        CardLoop.EquipStruct stct = new CardLoop.EquipStruct();
                        stct.id = strid;
                        stct.equip = false;

                        m_parentGrid.SendMessage("OnEquipElement", stct);
                        if (m_bIsEditCards)
                            base.gameObject.BroadcastMessage("OnGUIDownCardEquip", strid, SendMessageOptions.DontRequireReceiver);
                        else
                            base.gameObject.BroadcastMessage("OnGUIDownRuneEquip", strid, SendMessageOptions.DontRequireReceiver);
                    }
                    // Removes only the first entry. Example: list ["a"], equip "b": "a" is
                    // unequipped and removed, and the list becomes ["b"].
                    if (m_SelectElementData.m_strIDs.Count > 0)
                        m_SelectElementData.m_strIDs.Remove(m_SelectElementData.m_strIDs[0]);
                }
                // Add does not check for duplicates.
                m_SelectElementData.m_strIDs.Add(id);
            }
            else
            {
                // Removes the first matching ID. An absent ID leaves the list unchanged.
                m_SelectElementData.m_strIDs.Remove(id);
            }
        }
        setSelectNum();
        return true;
    }
	
	//全选 满足当前状态且能被选中则加入列表
    public void SelectAll(bool bSelect)
    {
        // Acts only with selection data, a show callback and unlimited mode. A null select
        // callback lets every shown ID be selected. Neither the grid nor the count label is
        // updated here; RefreshList redraws them.
        if (m_SelectElementData != null && m_IsCanShowCallback != null && EquipMaxNum.eEquipUnlimited == m_EquipMaxNum)
        {
            string[] idList = GetCardRunes();
            for (int i = 0; i < idList.Length; ++i)
            {
                if (m_IsCanShowCallback(idList[i], false) && (null == m_IsCanSelectCallback || m_IsCanSelectCallback(idList[i], false)))
                {
                    if (bSelect && !IsSelect(idList[i]))
                    {
                        m_SelectElementData.m_strIDs.Add(idList[i]);
                    }
                    else if (!bSelect && IsSelect(idList[i]))
                    {
                        m_SelectElementData.m_strIDs.Remove(idList[i]);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Returns the selected count from the last RefreshList, not the live list size, or 0 when
    /// there is no selection data.
    /// </summary>
    public int GetElementNum()
    {
        if (m_SelectElementData == null)
            return 0;
        return m_ElementSelectNum;
    }

    private void setSelectNum()
    {
        int n32Num = 0;
        if (m_SelectElementData != null)
            n32Num = m_SelectElementData.m_strIDs.Count;
        m_SelectNum.Format(n32Num.ToString());
    }

    /// <summary>
    /// In group form both cards and runes come from CardGroup.
    /// </summary>
    private string[] GetCardRunes()
    {
        string[] idList = null;
        if (m_bIsEditCards)
        {
            if (CardRuneForm.eFormGroup == m_eForm)
            {
                idList = UserData.Instance.CardGroup.GetUserCardIDs();
            }
            else
            {
                idList = UserData.Instance.Cards.GetUserCardIDs();
            }
        }
        else
        {
            if (CardRuneForm.eFormGroup == m_eForm)
            {
                idList = UserData.Instance.CardGroup.GetUserRuneIDs();
            }
            else
            {
                idList = UserData.Instance.Runes.GetUserRuneIDs();
            }
        }
        return idList;
    }

    private bool IsSelect(string id)
    {
        // Null data or an empty list means nothing is selected.
        if (null == m_SelectElementData || 0 == m_SelectElementData.m_strIDs.Count)
        {
            return false;
        }
        return m_SelectElementData.m_strIDs.Contains(id);
    }
}
