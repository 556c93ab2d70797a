/*
 * Sign-up screen of the faction battle. On load it fetches the activity status and either leaves
 * for another screen or shows a status label and a countdown. openStatus 0 closes the screen, 3
 * swaps it for the result screen, and a nonzero campId swaps it for the map. Otherwise openStatus
 * 1 and 2 pick the label text. Signing up goes straight to the map.
 */
using UnityEngine;

public class SignUpInterface : UILayer
{
	public StringIDLabel m_strlabelStatus;
	public TimeCountdown m_time;
	
    protected override void OnLoad(UISystem.Navigation op)
    {
        op.startLoading = true;
        GameServer.Instance.Request("forceBattle.php?do=GetForceActStatus", null, OnGetStatus);
    }

    void OnGetStatus(GameServer.Response res)
    {
        // On failure loading is ended before leaving, as at every exit of this method.
        if(!res.Success || res.NetError)
		{
			UISystem.Instance.OnLoadOK( gameObject );
			UISystem.Instance.Backward( gameObject );
			return;
		}
		
		if(res.Data["actStatus"]["openStatus"].ToString() == "0")
		{
			UISystem.Instance.OnLoadOK( gameObject );
			UISystem.Instance.Backward( gameObject );
            return;
		}
        else if (res.Data["actStatus"]["openStatus"].ToString() == "3")
        {
			UISystem.Instance.OnLoadOK( gameObject );
			UISystem.Instance.Backward( gameObject );
            UISystem.Instance.CreateWindow("GUI/PowerBattle/ResultInterface", delegate(UILayer layer) { });
            return;
		}
		else if (res.Data["campId"].ToString() != "0")
		{
			// As in the other branches, OnLoadOK is called before Backward here.
			UISystem.Instance.OnLoadOK( gameObject );
			UISystem.Instance.Backward( gameObject );
            // 进入主界面
            UISystem.Instance.CreateWindow("GUI/PowerBattle/MapInterface", delegate(UILayer layer) { });
            return;
		}
		
		if (res.Data["actStatus"]["openStatus"].ToString() == "1")
        {
			m_strlabelStatus.stringID = "factionBattlePreTime";
		}
        else if (res.Data["actStatus"]["openStatus"].ToString() == "2")
        {
			m_strlabelStatus.stringID = "overTime2";
		}
        else if (res.Data["actStatus"]["openStatus"].ToString() == "3")
        {
            UISystem.Instance.OnLoadOK(gameObject);
            UISystem.Instance.Backward(gameObject);
            UISystem.Instance.CreateWindow("GUI/PowerBattle/ResultInterface", delegate(UILayer layer) { });
            return;
		}
		
		// A status other than 1 or 2 keeps the label's current string id but still starts the
		// countdown.
		m_time.setTime(int.Parse(res.Data["actStatus"]["countDown"].ToString()));
		
		UISystem.Instance.OnLoadOK( gameObject );
    }
	
	void OnClickSignUp()
	{
		UISystem.Instance.Backward( gameObject );
        // 进入主界面
        UISystem.Instance.CreateWindow("GUI/PowerBattle/MapInterface", delegate(UILayer layer) { });
    }
	
	void OnClickBack()
	{
		UISystem.Instance.Backward( gameObject );
	}

    void OnClickRule()
    {
        ResourceSystem.LoadAsync("GUI/PowerBattle/DetailRule", delegate(Object prefab) {
            GameObject obj = Object.Instantiate(prefab) as GameObject;
            obj.transform.parent = gameObject.transform;
            obj.transform.localScale = Vector3.one;
            obj.transform.localPosition = new Vector3(0,0,-100);            
        });
    }
}
