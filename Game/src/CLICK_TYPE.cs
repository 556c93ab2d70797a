/// <summary>
/// Button codes a message box reports to its callback (UIMessageBox: Cancel 0, Confirm 1,
/// GeneralMessageBox.Recharge 2).
/// </summary>
public enum CLICK_TYPE
{
    CLICK_CANCEL = 0,
    CLICK_OK = 1,
    CLICK_RECHARGE = 2,
}
