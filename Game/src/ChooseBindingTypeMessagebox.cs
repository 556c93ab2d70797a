/// <summary>
/// Dialog offering two binding choices: each handler returns a code (1 for phone, 2 for ID card)
/// and then opens the matching binding box, while cancel only closes the dialog.
/// </summary>
public class ChooseBindingTypeMessagebox : UIMessageBox
{
    private void OnBindTelephone()
    {
        Return(1);
        UISystem.Instance.CreateMessageBox("GUI/CommonWindows/TiptopBindingPhone", (box) => { });
    }

    private void OnBindIDCard()
    {
        Return(2);
        UISystem.Instance.CreateMessageBox("GUI/CommonWindows/TiptopBindingID", (box) => { });  
    }

    private void OnCancelButton()
    {
        Cancel();
    }
}
