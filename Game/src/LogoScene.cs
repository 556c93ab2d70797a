/*
 * Logo layer that waits 1.5 seconds after becoming topmost, then creates the login-register root
 * window.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class LogoScene : UILayer
{
    public UITexture m_pobjBackground;
  
    protected override void OnLoad(UISystem.Navigation op)
    {

    }

    protected override void OnAtop(UISystem.Navigation op)
    {
        base.OnAtop(op);

        OnFadeIn();
    }

    private void OnFadeIn()
    {
        GameClient.Instance.NextTick(Finish, 1.5f);
    }

    private void Finish()
    {
        UISystem.Instance.CreateRootWindow("GUI/LoginRegister/LoginRegister", default(Color));
    }
}
