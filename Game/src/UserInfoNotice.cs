/*
 * Drives the main screen's top bar: level, gems, coins, name and avatar. It shows friend and mail
 * badges, sets which activity buttons the panel shows, and gates three buttons by level. Init
 * disables those three and registers the OnUnLock handlers, unless ConsoleMode is on.
 * OnUpdateUserInfo later enables each button once the level is reached. The handlers that take
 * GameServer responses either refresh the bar or set the thief button. OnUpdateUserInfo finishes
 * by asking MainInterface and the activity panel to relayout after every flag has been applied.
 */
using UnityEngine;
using System;

public class UserInfoNotice : MonoBehaviour
{
    public UILabel m_pobjLvLabel;
    public UILabel m_pobjNameLabel;
    public UILabel m_pobjGemLabel;
    public UILabel m_pobjCoinLabel;

    public UIButton m_pobjSocietyButton;
    public UIButton m_pobjMenuButton;

    public ActivitiesEntrance m_activityPanel;

    public UITexture m_objHeaderPic;

    public GameObject m_LabelNew;
    public GameObject m_LabelSigh;

    /// <summary>
    /// Badge instances created at runtime and parented to the society and menu buttons. A non-null
    /// field means a badge is already shown.
    /// </summary>
    private GameObject m_objLabelNew;
    private GameObject m_objLabelSigh;

    public GameObject m_buttonStrength;
    public GameObject m_buttonArena;
    public GameObject m_buttonMuse;

    /// <summary>
    /// Targets and method names filled by Common.setLevelfunctionName in Init, then passed back to
    /// Common.availableBtn when the level is reached.
    /// </summary>
    private GameObject m_objStrengthTarget;
    private GameObject m_objArenaTarget;
    private GameObject m_objMuseTarget;
    private string m_strStrengthFunction;
    private string m_strArenaFunction;
    private string m_strMuseFunction;

    /// <summary>
    /// Write-only properties that forward a visibility flag to the activity panel.
    /// </summary>
    public bool BossButtonActive
    {
        set
        {
            m_activityPanel.setBtnDevil(value);
        }
    }

    public bool ThieveButtonActive
    {
        set
        {
            m_activityPanel.setBtnThieve(value);
        }
    }

    public bool ChopShopButtonActive
    {
        set
        {
            m_activityPanel.setBtnShouRenShangDian(value);
        }
    }

    public bool MysticMazeButtonActive
    {
        set
        {
            m_activityPanel.setBtnMysteryMaze(value);
        }
    }

    public bool FactionButtonActive
    {
        set
        {
            m_activityPanel.setBtnManHuangZhengBa(value);
        }
    }

    public bool PeakArenaButtonActive
    {
        set
        {
            m_activityPanel.setBtnPeakArena(value);
        }
    }

    public void Init()
    {
        if (!GameClient.Instance.ConsoleMode)
        {
            Common.disabledBtn(m_buttonStrength);
            Common.disabledBtn(m_buttonArena);
            Common.disabledBtn(m_buttonMuse);

            // Registers the OnUnLock methods on this object for the locked buttons. The numbers
            // match the levels checked in OnUpdateUserInfo.
            Common.setLevelfunctionName(m_buttonStrength, "OnUnLock7", gameObject, ref m_objStrengthTarget, ref m_strStrengthFunction);
            Common.setLevelfunctionName(m_buttonArena, "OnUnLock11", gameObject, ref m_objArenaTarget, ref m_strArenaFunction);
            Common.setLevelfunctionName(m_buttonMuse, "OnUnLock21", gameObject, ref m_objMuseTarget, ref m_strMuseFunction);
        }
        // Hidden until some other code activates it.
        m_activityPanel.gameObject.SetActive(false);

    }

    private void OnGetUserInfo(GameServer.Response ret)
    {
        if (!ret.Success)
        {
            DebugLog.Log("Get User Info failure");
            return;
        }

        OnUpdateUserInfo();

        // Requests extra state only when the user's HallOpen flag is set.
        if (UserData.Instance.Info.HallOpen)
            UserData.Instance.ResuestPlayGroundState();
    }

    private void OnGetUserRanks(GameServer.Response ret)
    {
        CheckName();
    }

    private void CheckName()
    {
        if (UserData.Instance.Info == null)
            return;
        m_pobjNameLabel.text = UserData.Instance.Info.NickName;       
    }

    private void OnGetPlayGround(PlayGroundServer.Response res)
    {
    }

    private void OnGetThieves(GameServer.Response ret)
    {
        ThievesInfo thieves = UserData.Instance.Thieves;
        // The button shows only if the first thief exists, is alive and still has FleeTime left.
        // An empty or missing list hides it.
        if (thieves != null && thieves.Count > 0 && thieves.Get(0) != null)
            ThieveButtonActive = !thieves.Get(0).isDead && thieves.Get(0).FleeTime > 0;
        else ThieveButtonActive = false;
    }

    private void CreateNewMailLabel()
    {
        // Guards against duplicates, since several NextTick calls can be queued before the first
        // one runs.
        if (m_objLabelSigh != null)
            return;
        m_objLabelSigh = UnityEngine.GameObject.Instantiate(m_LabelSigh) as GameObject;
        m_objLabelSigh.transform.parent = m_pobjMenuButton.transform;
        m_objLabelSigh.transform.localPosition = new Vector3(-63f, 13f, -1f);
        // Reparenting keeps the world scale, so the local scale is reset to match the button.
        m_objLabelSigh.transform.localScale = Vector3.one;
    }

    private void DestroyNewMailLabel()
    {
        if (m_objLabelSigh != null)
            UnityEngine.Object.Destroy(m_objLabelSigh);
    }

    private void CreateNewFriendLabel()
    {
        if (m_objLabelNew != null)
            return;
        m_objLabelNew = UnityEngine.GameObject.Instantiate(m_LabelSigh) as GameObject;
        m_objLabelNew.transform.parent = m_pobjSocietyButton.transform;
        m_objLabelNew.transform.localPosition = new Vector3(-63f, 13f, -1f);
        m_objLabelNew.transform.localScale = Vector3.one;
    }

    private void DestroyNewFriendLabel()
    {
        if (m_objLabelNew != null)
            UnityEngine.Object.Destroy(m_objLabelNew);
    }

    private void OnUpdateUserInfo()
    {
        UserInfo info = UserData.Instance.Info;

        if (info == null)
            return;

        m_pobjLvLabel.text = "LV." + info.Level.ToString();
        m_pobjGemLabel.text = info.Cash.ToString();
        m_pobjCoinLabel.text = info.Coins.ToString();

        CheckName();

        ResourceSystem.LoadAsync(Common.GetCardHeadPath(info.Avatar, info.Sex.ToString()), (asset) =>
        {
            m_objHeaderPic.mainTexture = asset as Texture;
        });
		
				// Badges are created or destroyed on the next tick rather than inline. The field
				// checks skip scheduling when the badge is already in the wanted state.
				if (info.FriendApplyNum > 0) 
        {
				    if (!m_objLabelNew) GameClient.Instance.NextTick(CreateNewFriendLabel);
        }
				else if (m_objLabelNew)
				{
				    GameClient.Instance.NextTick(DestroyNewFriendLabel);
        }
		
				if (info.NewEmail > 0)
        {
				    if (!m_objLabelSigh) GameClient.Instance.NextTick(CreateNewMailLabel);
        }
				else if(m_objLabelSigh)
				{
				    GameClient.Instance.NextTick(DestroyNewMailLabel);
				}
				
        BossButtonActive = info.Boss;
        // Each flag is applied only when its key is present. A missing key leaves the button as it
        // was.
        if (info.m_pobjData.Contains("DevoteActStatus") && info.m_pobjData["DevoteActStatus"].Contains("maze"))
        {
            ChopShopButtonActive = (bool)info.DevoteActStatus["maze"];
        }

        if (info.m_pobjData.Contains("openMysticalMaze"))
        {
            MysticMazeButtonActive = info.m_pobjData["openMysticalMaze"].ToString() == "1";
        }

        // English builds unlock this button at level 4 and others at level 7, matching the number
        // OnUnLock7 shows. Example: a level-10 non-English user gets it, but not the level-11 or
        // level-21 buttons.
        if((GameClient.Instance.m_strLanguage == "en" && info.Level >= 4)
            || (GameClient.Instance.m_strLanguage != "en" && info.Level >= 7))
        {//强化
            Common.availableBtn(m_buttonStrength, m_objStrengthTarget, m_strStrengthFunction);
        }
        
        if(info.Level >= 11)
        {//竞技
            Common.availableBtn(m_buttonArena, m_objArenaTarget, m_strArenaFunction);
        }
        
        if(info.Level >= 21)
        {//缪斯
            Common.availableBtn(m_buttonMuse, m_objMuseTarget, m_strMuseFunction);
        }


        // The button is hidden when actStatus exists without BossTowerOpen, and left unchanged
        // when actStatus is absent.
        if (info.m_pobjData.Contains("actStatus"))
        {
            bool isDevilOpen = false;
            if (info.m_pobjData["actStatus"].Contains("BossTowerOpen"))
            {
                isDevilOpen = info.m_pobjData["actStatus"]["BossTowerOpen"].ToString() == "1";
            }
            m_activityPanel.setBtnDevilTrials(isDevilOpen);
        }

        // The isOpen value is cast to bool, and countDown is parsed only when open.
        if (info.m_pobjData.Contains("JourneyActStatus") && (bool)info.m_pobjData["JourneyActStatus"]["isOpen"])
        {
            int nOpenCountDown = int.Parse(info.m_pobjData["JourneyActStatus"]["countDown"].ToString());
            m_activityPanel.setBtnRanShaoZhengcheng(true, nOpenCountDown);
        }
        else
            m_activityPanel.setBtnRanShaoZhengcheng(false, 0);

        // The string "1" means open. The countdown is parsed only when open and present, and is
        // otherwise 0.
        if (info.m_pobjData.Contains("actStatus") && info.m_pobjData["actStatus"].Contains("CrossServerBattle"))
        {
            bool isCSBOpen = info.m_pobjData["actStatus"]["CrossServerBattle"].ToString() == "1";
            int CSBCountDown = 0;
            if (isCSBOpen && info.m_pobjData["actStatus"].Contains("CrossServerBattleCountDown"))
            {
                CSBCountDown = int.Parse(info.m_pobjData["actStatus"]["CrossServerBattleCountDown"].ToString());
            }
            m_activityPanel.setBtnKuaFuZhan(isCSBOpen, CSBCountDown);
        }
        else
            m_activityPanel.setBtnKuaFuZhan(false, 0);

        if (info.m_pobjData.Contains("actStatus") && info.m_pobjData["actStatus"].Contains("PveOpen"))
        {
            bool isPveOpen = info.m_pobjData["actStatus"]["PveOpen"].ToString() == "1";
            int pveOpenCountDown = 0;
            if (isPveOpen && info.m_pobjData["actStatus"].Contains("PveOpenCountDown"))
            {
                pveOpenCountDown = int.Parse(info.m_pobjData["actStatus"]["PveOpenCountDown"].ToString());
            }
            m_activityPanel.setBtnStarExpedition(isPveOpen, pveOpenCountDown);
        }
        else
            m_activityPanel.setBtnStarExpedition(false, 0);

        FactionButtonActive = info.Faction;
        m_activityPanel.setBtnCollectCards(info.CollectCard);
        m_activityPanel.setBtnPeakOfTheWar(info.PeakWar);
        PeakArenaButtonActive = info.PeakArena;

        m_activityPanel.setBtnJingjizhiwang(info.Compete, info.CompeteCoutdown);

        // The relayout runs last, after every button flag above has been set.
        GetComponent<MainInterface>().SetLeftBtnsStatusAndReposition();
        m_activityPanel.updateLayout();
    }

    private void OnUnLock7()
    {
        // Loads the shared message box and fills the level into the "unlockButtonLevel" text.
        UISystem.Instance.CreateMessageBox("GUI/CommonWindows/Alpha_MsgBox", delegate (UIMessageBox layer)
        {
          
            Alpha_MsgBox msgBox = layer.GetComponent<Alpha_MsgBox>();
            msgBox.Init("unlockButtonLevel", "dialog_sclose");
            msgBox.setFormatInfo(new string[] { GameClient.Instance.m_strLanguage == "en" ? "4" : "7"});
        });
    }

    private void OnUnLock11()
    {
        UISystem.Instance.CreateMessageBox("GUI/CommonWindows/Alpha_MsgBox", delegate (UIMessageBox layer)
        {

            Alpha_MsgBox msgBox = layer.GetComponent<Alpha_MsgBox>();
            msgBox.Init("unlockButtonLevel", "dialog_sclose");
            msgBox.setFormatInfo(new string[] {"11"});
        });
    }

    private void OnUnLock21()
    {
        UISystem.Instance.CreateMessageBox("GUI/CommonWindows/Alpha_MsgBox", delegate (UIMessageBox layer)
        {

            Alpha_MsgBox msgBox = layer.GetComponent<Alpha_MsgBox>();
            msgBox.Init("unlockButtonLevel", "dialog_sclose");
            msgBox.setFormatInfo(new string[] { "21" });
        });
    }

    private void OnShowNoActivityMsg()
    {
        GameClient.Instance.PopGeneralMessageBox("ui_activity_noActivity", string.Empty, null);
    }
}
