/// <summary>
/// A rules message box whose text is set through m_content; OnClick closes it with Cancel.
/// </summary>
public class PeakOfTheWarRuleMsgBox : UIMessageBox
{
    public StringIDLabel m_content;

    private void OnClick()
    {
        this.Cancel();
    }
}
