/*
 * A tabbed layer holding the sign-in award, activity and welfare panels. OnLoad hands each panel
 * this layer's object; SignAwardInterface uses it to end loading and to go back. Init then picks
 * the starting tab, mapping SoftBlog to welfare and going back out for None. Tab clicks go through
 * SwitchTab, which ignores the current tab or one whose button is inactive. Otherwise SwitchTab
 * restyles the old and new buttons and hides the old panel, after which the handler shows and
 * enters the new panel.
 */
using UnityEngine;

public class NoticeTabInterface : UILayer
{
    public enum TabType
    {
        /// <summary>
        /// None is -1 so it never indexes m_tabBtns; the other values 0 to 3 are cast to button
        /// indexes, so the array order must follow this enum.
        /// </summary>
        None = -1,
        SignAward,
        Activity,
        Walfare,
        SoftBlog
    }

    public UISprite[] m_tabBtns;
    public SignAwardInterface m_signAward;
    public ActivityInterface m_activity;
    public WelfareInterface m_welfare;

    private TabType m_curType = TabType.None;
    private GameObject m_objCurInterface;

    protected override void OnLoad(UISystem.Navigation op)
    {
        m_signAward.Init(gameObject);
        m_activity.Init(gameObject);
        m_welfare.Init(gameObject);

        // The loading state started here is ended by the entered panel's reply, as
        // SignAwardInterface does with OnLoadOK on this object.
        op.startLoading = true;
    }

    public void Init(TabType type)
    { 
        // SoftBlog has no panel of its own here and opens the welfare tab instead.
        if (type == TabType.SoftBlog)
        {
            type = TabType.Walfare;
        }
       
        switch (type)
        {
        case TabType.SignAward:
            OnClickSignAward();
            break;
        case TabType.Activity:
            OnClickActivity();
            break;
        case TabType.Walfare:
            OnClickWelfare();
            break;
        default:
            UISystem.Instance.Backward(gameObject);
            break;
        }
    }

    /// <summary>
    /// Returns false when the tab is already current or its button is inactive in the hierarchy, so
    /// callers skip re-entering and the panel is not requested again.
    /// </summary>
    private bool SwitchTab(TabType type)
    {
        if (m_curType == type || ! m_tabBtns[(int)type].gameObject.activeInHierarchy)
            return false;

        // On the first switch m_curType is None and m_objCurInterface is still null, so there is
        // nothing to restore.
        if (m_curType != TabType.None)
        {
            m_tabBtns[(int)m_curType].spriteName = "button_huodong2";
            m_tabBtns[(int)m_curType].depth = 1;
            m_objCurInterface.SetActive(false);
        }
        m_curType = type;
        m_tabBtns[(int)m_curType].spriteName = "button_huodong1";
        // The current tab uses button_huodong1 at depth 3, above the others, which are reset to
        // button_huodong2 at depth 1.
        m_tabBtns[(int)m_curType].depth = 3;

        return true;
    }
    #region Button Callback
    private void OnClickSignAward()
    {
        if (!SwitchTab(TabType.SignAward))
            return;

        m_objCurInterface = m_signAward.gameObject;
        m_objCurInterface.SetActive(true);
        m_signAward.Enter();
    }

    private void OnClickActivity()
    {
        if (!SwitchTab(TabType.Activity))
            return;

        m_objCurInterface = m_activity.gameObject;
        m_objCurInterface.SetActive(true);
        m_activity.Enter();
    }

    /// <summary>
    /// Leaves this layer first, then opens recharge when an ID card or phone is bound, or otherwise
    /// a message box for choosing a binding type.
    /// </summary>
    private void OnClickBuy()
    {
        UISystem.Instance.Backward(gameObject);

        if (UserPassportData.isIDCardBound || UserPassportData.isPhoneBound)
            UISystem.Instance.CreateWindow("GUI/Store/Recharge");
        else
            UISystem.Instance.CreateMessageBox("GUI/Store/ChooseBindingTypeMessagebox", delegate(UIMessageBox box) { });
    }

    private void OnClickClose()
    {
        UISystem.Instance.Backward(gameObject);
    }
    #endregion
    #region SoftBlogInterface

    private void OnClickWelfare()
    {
        if (!SwitchTab(TabType.Walfare))
            return;
        m_objCurInterface = m_welfare.gameObject;
        m_objCurInterface.SetActive(true);
        m_welfare.Enter();
    }

    #endregion
}
