using UnityEngine;

/// <summary>
/// Peak arena rank rewards, opened from the ranking with the player's own rank.
/// </summary>
public class PeakArenaAwards : UILayer
{
    public UILabel m_labelMyRank;

    protected override void OnLoad(UISystem.Navigation op)
    {
        op.startLoading = false;
    }

    public void Init(string myRank)
    {
        m_labelMyRank.text = myRank;
    }

    void OnClickBack()
    {
        UISystem.Instance.Backward(gameObject);
    }
}
