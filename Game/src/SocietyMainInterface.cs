/*
 * Society hub screen that does nothing on load. Its buttons open the friend list or the legion tab
 * window, and the back button leaves through the UI system.
 */
using UnityEngine;

public class SocietyMainInterface : UILayer
{
    protected override void OnLoad(UISystem.Navigation op)
    {
    }

    private void OnClickFriendButton()
    {
        UISystem.Instance.CreateWindow("GUI/Society/friend/FriendListInterface");
    }

    private void OnClickLegionButton()
    {
        UISystem.Instance.CreateWindow("GUI/Society/legion/LegionTab");
    }

    private void OnBackButton()
    {
        UISystem.Instance.Backward(gameObject);
    }
}
