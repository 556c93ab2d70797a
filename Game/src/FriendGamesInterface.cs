using UnityEngine;

/// <summary>
/// The tournament day's games of the player's friends, opened from the player's own games of that day;
/// the window's DynamisCreate lists them.
/// </summary>
public class FriendGamesInterface : UILayer
{
    protected override void OnLoad(UISystem.Navigation op)
    {
        op.startLoading = false;
    }

    void OnBackButton()
    {
        UISystem.Instance.Backward(gameObject);
    }
}
