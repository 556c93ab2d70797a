using UnityEngine;

/// <summary>
/// Peak arena challenge screen, opened from PeakArenaInterface with the arena status. It leads to the
/// ranking (whose rows are the opponents) and to the battle records.
/// </summary>
public class PeakArenaChallengeInterface : UILayer
{
    public UILabel m_labelStatus;

    protected override void OnLoad(UISystem.Navigation op)
    {
        op.startLoading = false;
    }

    public void SetStatus(string status)
    {
        m_labelStatus.text = status;
    }

    void OnClickRank()
    {
        UISystem.Instance.CreateWindow("GUI/PeakArena/PeakArenaRankInterface");
    }

    void OnClickRecords()
    {
        UISystem.Instance.CreateWindow("GUI/PeakArena/PeakArenaRecords");
    }

    void OnClickBack()
    {
        UISystem.Instance.Backward(gameObject);
    }
}
