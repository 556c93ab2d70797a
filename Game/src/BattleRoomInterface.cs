using UnityEngine;

/// <summary>
/// Legion battle room for one battle id (the territory's map id), entered to join ("1") or to watch ("2").
/// </summary>
public class BattleRoomInterface : UILayer
{
    public UILabel m_labelMapName;
    public GameObject m_objJoin;
    public GameObject m_objWatch;

    protected override void OnLoad(UISystem.Navigation op)
    {
        op.startLoading = false;
    }

    public void Init(string battleId, string mode)
    {
        m_labelMapName.text = Singleton<MapDataBase>.Instance.GetMapData(battleId).Name;
        m_objJoin.SetActive(mode == "1");
        m_objWatch.SetActive(mode == "2");
    }

    void OnClickBack()
    {
        UISystem.Instance.Backward(gameObject);
    }
}
