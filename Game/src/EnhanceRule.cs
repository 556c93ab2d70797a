/*
 * Message box whose only behaviour is asking UISystem to destroy it when the close handler fires.
 */
using UnityEngine;

public class EnhanceRule : UIMessageBox
{
    protected override void OnLoad(UISystem.Navigation op)
    {
    }

    void OnClickClose()
    {
        UISystem.Instance.DestroyMessageBox(gameObject);
    }

    void Start()
    {
    }

    void Update()
    {
    }
}
