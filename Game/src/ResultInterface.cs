/*
 * Result screen of the faction battle. On load it fetches the activity status, shows the two stone
 * counts and starts the countdown, or leaves the screen if the request fails. Buttons open the
 * rule panel, the ranking window or the mysterious store, which is given the countdown's current
 * time.
 */
using UnityEngine;

public class ResultInterface : UILayer
{
    public UILabel m_labelPointAlliance;
    public UILabel m_labelPointStribe;
	public TimeCountdown m_time;

    protected override void OnLoad(UISystem.Navigation op)
    {
        op.startLoading = true;
		GameServer.Instance.Request("forceBattle.php?do=GetForceActStatus", null, OnGetStatus);
    }

    void OnGetStatus(GameServer.Response res)
    {
		// OnLoadOK runs before Backward so the loading state started in OnLoad is cleared even
		// though the screen closes.
		if(!res.Success || res.NetError)
		{
			UISystem.Instance.OnLoadOK( gameObject );
			UISystem.Instance.Backward( gameObject );
			return;
		}
		m_labelPointAlliance.text = res.Data["blueStoneCnt"].ToString();
		m_labelPointStribe.text = res.Data["redStoneCnt"].ToString();

		m_time.setTime(int.Parse(res.Data["actStatus"]["countDown"].ToString()));

		UISystem.Instance.OnLoadOK( gameObject );
    }

    void OnClickRule()
    {
        ResourceSystem.LoadAsync("GUI/PowerBattle/DetailRule", delegate(Object prefab) {
            GameObject obj = Object.Instantiate(prefab) as GameObject;
            obj.transform.parent = gameObject.transform;
            obj.transform.localScale = Vector3.one;
            // The rule panel becomes a child of this layer at local z -100.
            obj.transform.localPosition = new Vector3(0,0,-100);            
        });
    }

    void OnClickRank()
    {
        UISystem.Instance.CreateWindow("GUI/PowerBattle/ForceRankInterface");
    }

    void OnClickBack()
    {
        UISystem.Instance.Backward(gameObject);
    }

    private void OnClickMysteriousStore()
    {
        UISystem.Instance.CreateWindow("GUI/PowerBattle/MysteriousStore"
                                    , delegate(UILayer layer) {
                                        layer.GetComponent<MysteriousStore>().SetTime(m_time.NowTime);
                                    });
    }
}
