/*
 * Drives the peak war entry screen. Loading requests the activity info. The reply stores that info
 * in UserData, sends a second request for pair-server data and picks a countdown to show. Update
 * recounts the remaining seconds each frame from realtimeSinceStartup. When a countdown passes
 * zero, the activity info is requested again, so the same reply handler runs anew and chooses the
 * next phase.
 */
using UnityEngine;

public class EntranceInterface : UILayer
{
    public UIButton m_btn2;
    public UILabel m_labelGameT;

    protected override void OnLoad(UISystem.Navigation op)
    {
        // These are string IDs, not display text; SetTime looks up the one at index and fills in
        // days, hours, minutes and seconds.
        this.m_strT[0] = "saijishengyushijian:";
        this.m_strT[1] = "rukouguanbishengyushijian:";
        this.m_strT[2] = "xinsaijikaifangshengyushijian:";
        op.startLoading = true;
        GameServer.Instance.Request("peakwar.php?do=GetActInfo", null, new System.Action<GameServer.Response>(this.OnAckGetAckInfo));
    }

    private void OnAckGetAckInfo(GameServer.Response res)
    {
        UISystem.Instance.OnLoadOK(base.gameObject);
        if (res.NetError || !res.Success)
        {
            UISystem.Instance.Backward(base.gameObject);
        }
        else
        {
            // Each successful reply replaces the shared peak war data object, and the pair-server
            // reply below then writes its exercise data into it.
            UserData.Instance.PeakOfTheWarData = new UserPeakOfTheWar(res.Data);
            WWWForm form = new WWWForm();
            form.AddField("Type", "1");
            GameServer.Instance.Request("peakwar.php?do=GetPairServer", form, delegate (GameServer.Response ret) {
                UISystem.Instance.OnLoadOK(base.gameObject);
                if (ret.Success)
                {
                    UserData.Instance.PeakOfTheWarData.SetExcerciseData(ret.Data);
                }
            });
            // A positive start countdown wins over an end countdown, and index 2 or 0 picks the
            // matching string; if the activity is open but neither countdown is positive, nothing
            // on screen changes.
            if (res.Data["OpenStatus"].ToString() == "1")
            {
                if (res.Data.Contains("StartCountdown") && (int.Parse(res.Data["StartCountdown"].ToString()) > 0))
                {
                    this.m_fSTime = Time.realtimeSinceStartup;
                    this.m_bCounting = true;
                    this.m_n32Total = int.Parse(res.Data["StartCountdown"].ToString());
                    this.m_n32Time = this.m_n32Total;
                    this.index = 2;
                    this.SetTime();
                }
                else if (res.Data.Contains("OverCountdown") && (int.Parse(res.Data["OverCountdown"].ToString()) > 0))
                {
                    this.m_fSTime = Time.realtimeSinceStartup;
                    this.m_bCounting = true;
                    this.m_n32Total = int.Parse(res.Data["OverCountdown"].ToString());
                    this.m_n32Time = this.m_n32Total;
                    this.index = 0;
                    this.SetTime();
                }
            }
            else
            {
                this.m_btn2.enabled = false;
                this.m_labelGameT.text = string.Empty;
            }
            // Keeps the loading view up until the pair-server callback above calls OnLoadOK.
            UISystem.Instance.StartLoading(base.gameObject);
        }
    }

    private void OnBackButton()
    {
        UISystem.Instance.Backward(base.gameObject);
    }

    private void OnClickExercise()
    {
        UISystem.Instance.CreateWindow("GUI/PeakOfTheWar/ExerciseModeInterface", null, new Color());
    }

    private void OnClickMatch()
    {
        UISystem.Instance.CreateWindow("GUI/PeakOfTheWar/ContestModeInterface", null, new Color());
    }

    private void OnClickWatch()
    {
        UISystem.Instance.CreateWindow("GUI/PeakOfTheWar/PeakWatchInterface", null, new Color());
    }

    private void SetTime()
    {
        // Adding the seconds to DateTime tick zero splits them into calendar fields, where day 1
        // means zero whole days; 90061 seconds give day 2, 01:01:01, so the values are 1, 1, 1, 1.
        System.DateTime time = new System.DateTime(0L).AddSeconds(this.m_n32Time);
        string[] values = new string[] { (time.Day - 1).ToString(), time.Hour.ToString(), time.Minute.ToString(), time.Second.ToString() };
        this.m_labelGameT.text = Common.FillString(LanguageSystem.Instance.IDTable.GetUIString(this.m_strT[this.index]), values);
    }

    private void Update()
    {
        if (this.m_bCounting)
        {
            this.UpdateTime();
        }
    }

    private void UpdateTime()
    {
        // Elapsed real time is truncated to whole seconds: with a total of 10 started at 100.0,
        // the value is 0 at 110.5 and -1 at 111.0.
        this.m_n32Time = this.m_n32Total - ((int) (Time.realtimeSinceStartup - this.m_fSTime));
        if (this.m_n32Time < 0)
        {
            // Counting stops before the request so the refresh is sent once; the reply starts
            // counting again if another countdown is due.
            this.m_bCounting = false;
            this.m_n32Time = 0;
            UISystem.Instance.StartLoading(base.gameObject);
            GameServer.Instance.Request("peakwar.php?do=GetActInfo", null, new System.Action<GameServer.Response>(this.OnAckGetAckInfo));
        }
        else if (this.index != -1)
        {
            this.SetTime();
        }
    }

    private bool m_bCounting;
    private float m_fSTime;
    private int m_n32Total;
    private int m_n32Time;
    public string[] m_strT = new string[3];
    private int index = -1;
}
