/*
 * Runs startup updating behind a progress box and tracks three independent tracks: local
 * databases, downloadable resources and, optionally, user data. OnEnter either requests user info
 * or goes straight to OnGetUserInfo. That method starts the database refreshes, asks the server
 * for a CDN URL before checking resources, and fires the user data requests. Update shows resource
 * progress; once every track reaches UptoDate or Failure, it confirms if all three succeeded and
 * cancels otherwise, once only.
 */
using System;
using UnityEngine;

public class UpdateMessagebox : UIMessageBox
{
    public UILabel m_pobjRate;


    /// <summary>
    /// Per-track statuses; IsFinish waits until each one has reached UptoDate or Failure.
    /// </summary>
    private ResourceSystem.Status eDataStatus;
    private ResourceSystem.Status eResourceStatus;
    private ResourceSystem.Status eUserDataStatus;

    
    /// <summary>
    /// Number of databases still refreshing; reaching zero through successes completes the data
    /// track.
    /// </summary>
    private int m_n32DataBaseCount;

    /// <summary>
    /// Latches the end so that Confirm or Cancel runs once and the label stops updating.
    /// </summary>
    private bool m_bHasFinished;

    private bool DataFinish
    {
        get
        {
            // Failure counts as finished, so a failing track still ends the wait, and IsSuccess
            // then chooses Cancel.
            return eDataStatus == ResourceSystem.Status.UptoDate || eDataStatus == ResourceSystem.Status.Failure;
        }
    }

    private bool ResFinish
    {
        get
        {
            return eResourceStatus == ResourceSystem.Status.UptoDate || eResourceStatus == ResourceSystem.Status.Failure;
        }
    }

    private bool UserDataFinish
    {
        get
        {
            return eUserDataStatus == ResourceSystem.Status.UptoDate || eUserDataStatus == ResourceSystem.Status.Failure;
        }
    }

    private bool DataSuccess
    {
        get
        {
            return eDataStatus == ResourceSystem.Status.UptoDate;
        }
    }

    private bool ResSuccess
    {
        get
        {
            return eResourceStatus == ResourceSystem.Status.UptoDate;
        }
    }

    private bool UserDataSuccess
    {
        get
        {
            return eUserDataStatus == ResourceSystem.Status.UptoDate;
        }
    }



    private bool IsFinish
    {
        get
        {
            return DataFinish && ResFinish && UserDataFinish;
        }
    }

    private bool IsSuccess
    {
        get
        {
            return DataSuccess && ResSuccess && UserDataSuccess;
        }
    }


    
    /// <summary>
    /// Takes effect only if set before OnEnter, which reads it; false marks user data as already up
    /// to date.
    /// </summary>
    public void Init(bool requestUserData = false)
    {    
        bRequestUserData = requestUserData;
    }

    private bool bRequestUserData { get; set; }

    protected override void OnEnter()
    {
        m_pobjRate.text = "0%";

        if(bRequestUserData)
        {
            UserData.Instance.RequestUserInfo();
        }
        else
        {
            // Passing null counts as success, because only a non-null response with Success false
            // is treated as a failure.
            OnGetUserInfo(null);
        }
    }

    private void OnGetUserInfo(GameServer.Response ret)
    {
        // A failed user info response fails all three tracks at once, so Update cancels on its
        // next frame.
        if (ret != null && ret.Success == false)
        {
            eResourceStatus = ResourceSystem.Status.Failure;
            eDataStatus = ResourceSystem.Status.Failure;
            eUserDataStatus = ResourceSystem.Status.Failure;

            return;
        }

        // HasNewVersion forces every database to reload even if it is already loaded.
        RefreshDataBase(GameClient.Instance.HasNewVersion);

        GameServer.Instance.Request("login.php?do=cdnurl", null, (ret2) =>
        {
            // Without a CDN URL only the resource track fails; databases and user data carry on,
            // but IsSuccess will be false.
            if (ret2.Success == false)
            {
                eResourceStatus = ResourceSystem.Status.Failure;
                
                return;
            }

            ResourceSystem.Instance.SetUpdateUrl(ret2.Data["cdnurl"].ToString());
            
            // The resource status is copied when the check completes.
            ResourceSystem.Instance.Check(()=>
            {
                eResourceStatus = ResourceSystem.Instance.status;
            });
            
        });
        
        // Without user data the track is marked up to date at once, leaving data and resources to
        // decide the outcome.
        if(bRequestUserData)
        {
            RequestUserDatas();
        }
        else
        {
            eUserDataStatus = ResourceSystem.Status.UptoDate;
        }

        
    }


    void Update()
    {        
        base.Update();

        if (m_bHasFinished)
        {
            return;
        }

        // Progress is scaled by 100 and truncated, so 0.456 shows 45%.
        m_pobjRate.text = ((int)(ResourceSystem.Instance.Progress * 100)).ToString() + "%";



        if (IsFinish)
        {
            m_bHasFinished = true;

            if (IsSuccess)
            {
                DebugLog.Log("Updated from ver: " + GameClient.Instance.CachedHttpVersion + " to ver: " + GameClient.Instance.HttpVersion);
                // Upgrade completion is reported only when all three tracks succeed.
                GameClient.Instance.OnUpgradeFinish();

                Confirm();
            }
            else
            {
                Cancel();
            }
        }
    }

    private void RefreshDataBase(bool bForce)
    {
        // Each database that needs loading increments the count before its Refresh is started.
        m_n32DataBaseCount  = 0;

        if(bForce || !Singleton<MapDataBase>.Instance.IsLoaded)
        {
            DebugLog.Log("Updating Map Database...");
            
            m_n32DataBaseCount++;

            // Each database's callback passes only its success flag on to OnDataRefreshed.
            Singleton<MapDataBase>.Instance.Refresh((ret) =>
            {
                OnDataRefreshed(ret.Success);
            });
        }
    
        if(bForce || !Singleton<MapDataBaseHard>.Instance.IsLoaded)
        {
            DebugLog.Log("Updating HardMap Database...");
            
            m_n32DataBaseCount++;

            Singleton<MapDataBaseHard>.Instance.Refresh((ret) =>
            {
                OnDataRefreshed(ret.Success);
            });
        }

        if(bForce || !Singleton<CardDataBase>.Instance.IsLoaded)
        {
            DebugLog.Log("Updating Card Database...");
            
            m_n32DataBaseCount++;

            Singleton<CardDataBase>.Instance.Refresh((ret) =>
            {
                OnDataRefreshed(ret.Success);
            });
        }

        if (bForce || !Singleton<RuneDataBase>.Instance.IsLoaded)
        {
            DebugLog.Log("Updating Rune Database...");

            m_n32DataBaseCount++;

            Singleton<RuneDataBase>.Instance.Refresh((ret) =>
            {
                OnDataRefreshed(ret.Success);
            });
        }

        if (bForce || !Singleton<SkillDataBase>.Instance.IsLoaded)
        {
            DebugLog.Log("Updating Skill Database...");

            m_n32DataBaseCount++;

            Singleton<SkillDataBase>.Instance.Refresh((ret) =>
            {
                OnDataRefreshed(ret.Success);
            });
        }
        
        // This block counts toward the other databases like each of them.
        if (bForce || !Singleton<SkillKeywordDatabase>.Instance.isLoaded)
        {
            DebugLog.Log("Updating Skill Keywords Database...");
            
            m_n32DataBaseCount++;

            Singleton<SkillKeywordDatabase>.Instance.Refresh((ret) =>
            {
                OnDataRefreshed(ret.Success);
            });
        }

        if (bForce || !Singleton<LegionSetting>.Instance.IsLoaded)
        {
            DebugLog.Log("Updating Legion Database...");

            m_n32DataBaseCount++;

            Singleton<LegionSetting>.Instance.Refresh((ret) =>
            {
                OnDataRefreshed(ret.Success);
            });
        }

        if (bForce || !Singleton<PropDataBase>.Instance.IsLoaded)
        {
            DebugLog.Log("Updating Prop Database...");
            m_n32DataBaseCount++;
            Singleton<PropDataBase>.Instance.Refresh((ret) =>
            {
                OnDataRefreshed(ret.Success);
            });
        }

        // If nothing needed loading, the data track completes at once; RequestUserStage is called
        // on this path as well as after the last successful refresh.
        if(m_n32DataBaseCount == 0)
        {
            RequestUserStage();

            eDataStatus = ResourceSystem.Status.UptoDate;
        }
    }
    /// <summary>
    /// Any single failure fails the data track. A failed database never decrements the count, so
    /// later successes cannot reach zero after a failure.
    /// </summary>
    private void OnDataRefreshed(bool success)
    {
        if (success)
        {
            m_n32DataBaseCount--;
            // For example, with 3 refreshes started, the third success brings the count to 0 and
            // completes the track.
            if (m_n32DataBaseCount <= 0)
            {
                RequestUserStage();

                eDataStatus = ResourceSystem.Status.UptoDate;
            }
        }
        else
        {
            eDataStatus = ResourceSystem.Status.Failure;
        }
    }

    private int m_n32RequestCount;
    private void RequestUserDatas()
    {
        // Checking keeps the track unfinished until CheckRet counts down.
        eUserDataStatus = ResourceSystem.Status.Checking;

        // Expects six CheckRet calls; the activity info request below reports through
        // OnGetActivityInfo.
        m_n32RequestCount = 6;

        UserData.Instance.RequestThieves();
        
        UserData.Instance.RequestLegion();
        UserData.Instance.RequestUserCardGroup();
        UserData.Instance.RequestUserCards();
        UserData.Instance.RequestUserRunes();
        UserData.Instance.RequestFriendList();


        GameServer.Instance.Request("activity.php?do=ActivityInfo", null, OnGetActivityInfo);
    }

    public void RequestUserStage()
    {
        UserData.Instance.RequestUserStage();
    }

    private void CheckRet(GameServer.Response ret)
    {
        // Every response counts down, failed or not; a failure sticks because completion also
        // requires the status to still be Checking.
        m_n32RequestCount--;
        if (ret.Success == false)
        {
            eUserDataStatus = ResourceSystem.Status.Failure;
        }

        if (m_n32RequestCount <= 0 && eUserDataStatus == ResourceSystem.Status.Checking)
        {
            eUserDataStatus = ResourceSystem.Status.UptoDate;
        }
    }

    /// <summary>
    /// Each OnGet handler only forwards to CheckRet, so all user data responses share one counter.
    /// </summary>
    private void OnGetUserRanks(GameServer.Response ret)
    {  
        CheckRet(ret);
    }

    private void OnGetThieves(GameServer.Response ret)
    {        
        CheckRet(ret);
    }

    private void OnGetUserLegion(GameServer.Response ret)
    {  
        CheckRet(ret);
    }

    private void OnGetUserCardGroup(GameServer.Response ret)
    {  
        CheckRet(ret);
    }

    private void OnGetUserCards(GameServer.Response ret)
    {
        CheckRet(ret);
    }

    private void OnGetUserRunes(GameServer.Response ret)
    {
        CheckRet(ret);
    }

    private void OnGetActivityInfo(GameServer.Response ret)
    {
        CheckRet(ret);
    }
}
