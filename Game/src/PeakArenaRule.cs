/*
 * A rule message box that sizes its title texture when it loads and destroys itself when closed.
 */
using UnityEngine;

public class PeakArenaRule : UIMessageBox
{
    public UITexture title;

    protected override void OnLoad(UISystem.Navigation op)
    {
        title.MakePixelPerfect();
    }

    private void OnClickClose()
    {
        UISystem.Instance.DestroyMessageBox(this.gameObject);
    }
}
