/*
 * Shows one automatic boss fight entry. Init fills the header and starts a running mm:ss timer,
 * then CheckStatus polls the server every 3 seconds until the server reports status 2. At that
 * point fight data is requested once, guarded by m_bQueued. OnBattleResult then swaps the
 * in-battle view for the finish view, fills in the rewards, updates the local user data and passes
 * ExtData to the callback. Update redraws the timer each frame while m_bCounting is true.
 */
using LitJson;
using System;
using UnityEngine;

public class AutoBossResult : MonoBehaviour
{
    public StringIDLabel m_pobjIndex;

    public GameObject m_pobjInBattle;

	public GameObject m_pobjFinish;

    public UITexture m_pobjTexWin;

    public UITexture m_pobjTexLoose;

    public UILabel m_pobjExp;

    public UILabel m_pobjCoins;

    public UILabel m_pobjHonor;

    public GameObject m_pobjHonorPrefix;

    public StringIDLabel m_pobjEnemy;

    public StringIDLabel m_pobjCounting;

    /// <summary>
    /// True from Init until a fight result arrives, whether it succeeds or fails; while it is set,
    /// Update rewrites the counting label every frame.
    /// </summary>
    private bool m_bCounting;

    /// <summary>
    /// Set by Init and cleared after the first fight data request, so CheckStatus and OnFightEnd
    /// together request GetFightData at most once per Init.
    /// </summary>
    private bool m_bQueued;

    /// <summary>
    /// Time.realtimeSinceStartup is unaffected by Time.timeScale, so the timer keeps real time even
    /// if game time is scaled.
    /// </summary>
    private float m_fCountStart;

    private Action<JsonData> m_pfunCallback;

    public void Init(int index, string bossId, Action<JsonData> callback)
    {
        // The callback receives ExtData on success, or null when the fight data request fails.
        this.m_pfunCallback = callback;
        this.m_pobjFinish.SetActive(false);
        this.m_pobjInBattle.SetActive(true);
        this.m_pobjIndex.Format(new string[]
        {
            index.ToString()
        });
        this.m_pobjEnemy.text = string.Empty;
        // An unknown boss ID leaves the enemy name empty.
        CardData cardForID = Singleton<CardDataBase>.Instance.GetCardForID(bossId);
        if (cardForID != null)
        {
            this.m_pobjEnemy.text = cardForID.CardName;
        }
        this.m_bCounting = true;
        this.m_bQueued = true;
        this.m_pobjCounting.stringID = string.Empty;
        this.m_pobjCounting.text = "00:00";
        this.m_pobjCounting.label.effectColor = new Color(0f, 0f, 0f, 0.77254903f);
        this.m_fCountStart = Time.realtimeSinceStartup;
        this.CheckStatus();
    }

    private void CheckStatus()
    {
        GameServer.Instance.Request("boss.php?do=GetStatus", null, delegate (GameServer.Response ret)
        {
            // A failed status request is retried after 3 seconds, the same as status 1; Invoke
            // finds this private method by its name.
            if (!ret.Success)
            {
                base.Invoke("CheckStatus", 3f);
                return;
            }
            int status = int.Parse(ret.Data["Status"].ToString());
            if (status == 1)
            {
                base.Invoke("CheckStatus", 3f);
                return;
            }
            // Any status other than 1 or 2 stops polling without requesting fight data, and the
            // timer keeps running.
            if (status != 2)
            {
                return;
            }
            if (this.m_bQueued)
            {
                GameServer.Instance.Request("boss.php?do=GetFightData", null, new Action<GameServer.Response>(this.OnBattleResult));
            }
            this.m_bQueued = false;
        });
    }

    /// <summary>
    /// Cancels a pending CheckStatus retry, then requests fight data only if the status path has
    /// not already done so.
    /// </summary>
    private void OnFightEnd()
    {
        base.CancelInvoke("CheckStatus");
        if (this.m_bQueued)
        {
            GameServer.Instance.Request("boss.php?do=GetFightData", null, new Action<GameServer.Response>(this.OnBattleResult));
        }
        this.m_bQueued = false;
    }

    private void OnBattleResult(GameServer.Response ret)
    {
        this.m_bCounting = false;
        if (!ret.Success)
        {
            // On failure the timer label shows the error text with a red outline, and the callback
            // gets null; the finish view stays hidden.
            this.m_pobjCounting.label.effectColor = new Color(0.78431374f, 0.039215688f, 0f, 0.77254903f);
            this.m_pobjCounting.text = ret.ErrorMessage;
            this.m_pfunCallback(null);
            return;
        }
        this.m_pobjCounting.label.effectColor = new Color(0f, 0f, 0f, 0.77254903f);
        this.m_pobjCounting.text = string.Empty;
        int win = int.Parse(ret.Data["Win"].ToString());
        this.m_pobjFinish.SetActive(true);
        this.m_pobjInBattle.SetActive(false);
        // These defaults stay when ExtData has no Award block or lacks a key: "0" for exp and
        // coins, and empty honor.
        this.m_pobjExp.text = "0";
        this.m_pobjCoins.text = "0";
        this.m_pobjHonor.text = string.Empty;
        if (win == 1)
        {
            this.m_pobjTexWin.gameObject.SetActive(true);
            this.m_pobjTexLoose.gameObject.SetActive(false);
        }
        else
        {
            this.m_pobjTexWin.gameObject.SetActive(false);
            this.m_pobjTexLoose.gameObject.SetActive(true);
        }
        JsonData data = ret.Data["ExtData"];
        if (data.Contains("Award"))
        {
            if (data["Award"].Contains("Coins"))
            {
                int coins = int.Parse(data["Award"]["Coins"].ToString());
                this.m_pobjCoins.text = coins.ToString();
                // Coins are added to the local total right away, while exp is only displayed here
                // and is set absolutely from the User block below.
                UserData.Instance.Info.Coins += coins;
            }
            if (data["Award"].Contains("Exp"))
            {
                this.m_pobjExp.text = data["Award"]["Exp"].ToString();
            }
            if (data["Award"].Contains("Honor"))
            {
                this.m_pobjHonor.text = data["Award"]["Honor"].ToString();
            }
        }
        if (data.Contains("User"))
        {
            UserData.Instance.Info.Exp = int.Parse(data["User"]["Exp"].ToString());
            UserData.Instance.Info.PrevExp = int.Parse(data["User"]["PrevExp"].ToString());
            int nextExp = 0;
            // TryParse leaves nextExp at 0 when NextExp is not a number, where the other fields
            // would throw.
            int.TryParse(data["User"]["NextExp"].ToString(), out nextExp);
            UserData.Instance.Info.NextExp = nextExp;
            // A level change triggers a full user info refresh instead of setting Level locally.
            if (UserData.Instance.Info.Level != int.Parse(data["User"]["Level"].ToString()))
            {
                UserData.Instance.RequestUserInfo();
            }
        }
        // With no Honor award the honor text is empty, so its prefix is hidden as well.
        if (string.IsNullOrEmpty(this.m_pobjHonor.text))
        {
            this.m_pobjHonorPrefix.gameObject.SetActive(false);
        }
        this.m_pfunCallback(data);
    }

    private void Update()
    {
        if (this.m_bCounting)
        {
            float elapsed = Time.realtimeSinceStartup - this.m_fCountStart;
            // Example: 125.7 seconds elapsed gives (int)(125.7/60) = 2 and 125 % 60 = 5, shown as
            // "02:05".
            this.m_pobjCounting.text = ((int)(elapsed / 60f)).ToString("00") + ":" + ((int)elapsed % 60).ToString("00");
        }
    }
}
