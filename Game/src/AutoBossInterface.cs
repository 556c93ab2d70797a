/*
 * Runs an automatic, repeating boss fight loop. StartBattle switches the buttons to the running
 * state and calls CreateBattle. If the countdown is still running, CreateBattle either waits and
 * calls itself again through Invoke, or buys the cooldown away when the auto-clear checkbox is
 * ticked. Otherwise it requests a fight. Each successful fight restarts the countdown from the
 * server's CanFightTime and adds a result row to the grid. The row calls OnBattleResult, which
 * schedules the next CreateBattle five seconds later while m_bInBattle holds. PauseBattle cancels
 * the pending Invoke and clears the flag, and any failed request pauses the loop.
 */
using UnityEngine;
using LitJson;

public class AutoBossInterface : UILayer
{
    public UITexture m_pobjIndicator;           //指示
    public RollingDots m_pobjDots;              //文字
    public UIButton m_pobjStartAttack;          //开始BUTTON
    public UIButton m_pobjPause;                //暂停BUTTON
    public UIButton m_pobjContinue;             //继续BUTTON
    public UIGrid m_pobjBattleList;             //战斗结果列表
    public UIDraggablePanel m_pobjPanel;        //拖拽面板
    public UICheckbox m_pobjAutoClearCD;        //自动清除CD时间
    public TimeCountdown m_pobjCountDown;       //倒计时

    /// <summary>
    /// Counts the fights started. Each result row uses it as its index and as its name, padded to
    /// four digits, so 7 becomes "0007".
    /// </summary>
    private int m_n32Index = 0;
    /// <summary>
    /// Set by StartBattle and cleared by PauseBattle; OnBattleResult checks it so that a result
    /// arriving after a pause does not schedule another fight.
    /// </summary>
    private bool m_bInBattle = false;
    private string m_strBossID = string.Empty;

    public bool autoClear { get { return m_pobjAutoClearCD.isChecked; } }

    protected override void OnLoad(UISystem.Navigation op)
    {
        op.startLoading = false;

        m_pobjIndicator.gameObject.SetActive(false);
        m_pobjStartAttack.gameObject.SetActive(true);
        m_pobjPause.gameObject.SetActive(false);
        m_pobjContinue.gameObject.SetActive(false);
    }

    public void Init(string bossid, int cd)
    {
        m_strBossID = bossid;
        // Seeds the countdown with the remaining cooldown, so the first CreateBattle waits for it
        // or buys it off.
        m_pobjCountDown.setTime(cd);
    }

    #region Boss战的控制

    public void StartBattle()
    {
        m_bInBattle = true;
        m_pobjIndicator.gameObject.SetActive(true);
        m_pobjStartAttack.gameObject.SetActive(false);
        m_pobjPause.gameObject.SetActive(true);
        m_pobjContinue.gameObject.SetActive(false);

        m_pobjDots.StartRoll();
        CreateBattle();
    }

    public void PauseBattle()
    {
        m_pobjIndicator.gameObject.SetActive(false);
        m_pobjStartAttack.gameObject.SetActive(false);
        m_pobjPause.gameObject.SetActive(false);
        m_pobjContinue.gameObject.SetActive(true);

        m_pobjDots.StopRoll();
        // Only stops calls that are already scheduled. Requests already sent to the server still
        // run their callbacks.
        CancelInvoke("CreateBattle");

        m_bInBattle = false;
    }

    //创建一个战斗列表
    private void CreateBattle()
    {
        if (m_pobjCountDown.NowTime > 0)
        {
            if (!autoClear)
            {
                // Waits one unit past the remaining time, capped at 5, before checking again. With
                // NowTime 2 it retries after 3; with NowTime 30 it retries after 5. A change to
                // the auto-clear checkbox is therefore picked up within five seconds.
                int cd = Mathf.Min(m_pobjCountDown.NowTime + 1, 5);
                Invoke("CreateBattle", cd);
            }
            else
            {
                // Auto-clear path: pays to end the cooldown, zeroes the countdown, and retries
                // after 1 second. That retry finds NowTime 0 and requests the fight.
                GameServer.Instance.Request("boss.php?do=BuyTime", null, delegate(GameServer.Response ret)
                {
                    if (!ret.Success)
                    {
                        PauseBattle();
                        return;
                    }
                    m_pobjCountDown.setTime(0);
                    // The returned Cash is subtracted from the local balance, so it is treated as
                    // the amount spent.
                    UserData.Instance.Info.Cash -= int.Parse(ret.Data["Cash"].ToString());
                    Invoke("CreateBattle", 1);
                });
            }
        }
        else
        {
            GameServer.Instance.Request("boss.php?do=Fight", null, delegate(GameServer.Response ret)
            {
                if (!ret.Success)
                {
                    PauseBattle();
                    return;
                }
                #region
                // The next fight may only be requested after this server-given time has run out.
                m_pobjCountDown.setTime(int.Parse(ret.Data["CanFightTime"].ToString()));

                //创建列表
                m_n32Index++;
                ResourceSystem.LoadAsync("GUI/BossWar/AutoBossResult", delegate(Object prefab)
                {
                    // If the prefab fails to load, no row is created and nothing calls
                    // OnBattleResult, so no further fight is scheduled.
                    if (prefab == null)
                        return;
                    GameObject obj = Object.Instantiate(prefab) as GameObject;
                    // The parent is set before scale and position so that those local values are
                    // taken relative to the grid.
                    obj.transform.parent = m_pobjBattleList.transform;
                    obj.name = m_n32Index.ToString("0000");
                    obj.transform.localScale = Vector3.one;
                    obj.transform.localPosition = Vector3.zero;
                    m_pobjBattleList.Reposition();
                    if (m_pobjBattleList.transform.childCount >= 4)
                    {
                        m_pobjPanel.ResetPosition();
                    }
                    AutoBossResult result = obj.GetComponent<AutoBossResult>();
                    // Passing OnBattleResult hands the loop's continuation to the row: the next
                    // fight is scheduled only when the row reports its result.
                    result.Init(m_n32Index, m_strBossID, OnBattleResult);
                });
                #endregion
            });
        }
    }

    #endregion

    //战斗结果
    private void OnBattleResult(JsonData result)
    {
        if (!m_bInBattle)
            return;
        // Leaves a five-second gap after each reported result. The next CreateBattle then checks
        // the countdown set from CanFightTime.
        Invoke("CreateBattle", 5f);
    }

    private void Backward()
    {
        UISystem.Instance.Backward(this.gameObject);
    }

    

    private void OnClickStart()
    {
        StartBattle();
    }

    private void OnClickPause()
    {
        PauseBattle();
    }
}
