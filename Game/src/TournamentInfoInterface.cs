using UnityEngine;
using LitJson;

/// <summary>
/// The tournament's record (melee GetRecord) for the coin ("1") or cash ("2") event, by day: each day
/// button opens that day's games for the player. The second day shows only once the record has one.
/// </summary>
public class TournamentInfoInterface : UILayer
{
    public GameObject m_objDay2;

    JsonData m_JsData;

    protected override void OnLoad(UISystem.Navigation op)
    {
    }

    public void Init(JsonData data, string type)
    {
        m_JsData = data;
        m_objDay2.SetActive(data.Contains("2"));
    }

    void ShowDay(string day)
    {
        UISystem.Instance.CreateWindow("GUI/Arena/Tournament/DetailGamesInterface", delegate (UILayer layer) {
            layer.GetComponent<DetailGamesInterface>().Init(UserData.Instance.Info.UID, day, m_JsData);
        });
    }

    void OnClickDay1()
    {
        ShowDay("1");
    }

    void OnClickDay2()
    {
        ShowDay("2");
    }

    void OnBackButton()
    {
        UISystem.Instance.Backward(gameObject);
    }
}
