/*
 * Runs the arena hall screen. Each load or refresh asks the server to enter the hall, stores the
 * returned card groups in UserData, then redraws the equipped cards and runes of the default group
 * and the fight counters. The server reply also sets the prices used later by the buy-battles and
 * reset dialogs, and the fight count that decides whether the recovery countdown is shown. Group
 * switching, buying battles and resetting each go through a confirmation box and a server request,
 * and only a successful reply changes local state.
 */
using UnityEngine;
using System;
using LitJson;

public class ArenakingArenaHall : UILayer {

    public UIRuneMain m_UIRuneMain;
    public UICardMain m_UICardMain;

    public UILabel m_LabelCash;

    /// <summary>
    /// Fight info passed in through Init; it is set only there and is handed unchanged to the
    /// get-card window.
    /// </summary>
    private JsonData    m_UserFightInfoData;
    /// <summary>
    /// True when the shown group ID was null or empty, so the configure window gets an empty ID
    /// instead of the current group's.
    /// </summary>
    private bool        m_bIsCreateNewGroud = false;
    private string      m_strNowGroupId = null;

    public string NowGroupId
    {
        get { return m_strNowGroupId; }
        set { m_strNowGroupId = value; }
    }

    public StringIDLabel m_SLabelGetCardNum;
    public StringIDLabel m_SLabelRank;
    public StringIDLabel m_SLabelScore;
    public StringIDLabel m_SLabelWinNum;
    public StringIDLabel m_SLabelLostNum;

    /// <summary>
    /// Cash prices and fight count read from the server's fight info; the buy price is replaced
    /// after each purchase by the reply's NextCash.
    /// </summary>
    private int m_nBuyBattlesCash   = 0;
    private int m_nResetGroupCash   = 0;
    private int m_nFightCount       = 0;

    public TimeCountdown m_CDTime;

    protected override void OnLoad(UISystem.Navigation op)
    {
        // The loading overlay stays up until EnterSelect calls OnLoadOK.
        op.startLoading = true;

        WWWForm form = new WWWForm();
        GameServer.Instance.Request("arenaking.php?do=EnterArenaHall", form, EnterSelect);
    }

    protected override void OnRefresh(UISystem.Navigation op)
    {
        op.startLoading = true;
        // The cash label is updated at once from local data, before the server reply arrives.
        m_LabelCash.text = UserData.Instance.Info.Cash.ToString();

        WWWForm form = new WWWForm();
        GameServer.Instance.Request("arenaking.php?do=EnterArenaHall", form, EnterSelect);
    }

    public void Init(JsonData data)
    {
        m_UserFightInfoData = data;
		m_LabelCash.text = UserData.Instance.Info.Cash.ToString();
    }

    /// <summary>
    /// Loading is closed whether or not the reply succeeded, and a failed reply leaves the screen.
    /// </summary>
    void EnterSelect(GameServer.Response ret)
    {
        UISystem.Instance.OnLoadOK(gameObject);
        if (ret.Success)
        {
			// Groups go into UserData first because setEquipCardsRunes looks the group up there.
			UserData.Instance.setArenakingCardGroup(ret.Data["DefaultGroupId"].ToString(), ret.Data["Groups"]);
            m_strNowGroupId = UserData.Instance.Info.DefaultGroup;
            setEquipCardsRunes(UserData.Instance.Info.DefaultGroup);
            setUserFightInfo(ret.Data["UserFightInfo"]);
        }
        else
        {
            OnGUICancel();
        }
    }

    private void OnGUICancel()
    {
        UISystem.Instance.Backward(gameObject);
    }

    /// <summary>
    /// Both panels are cleared first so items of the previously shown group do not remain, then
    /// limits of 10 cards and 4 runes are set, each with a bar limit of 100.
    /// </summary>
    private void setEquipCardsRunes(string groupID)
    {
        m_UICardMain.cleanEquipCards();
        m_UIRuneMain.cleanEquipRunes();

        int nTmp = 10;
        int barLimit = 100;
        m_UICardMain.setMaxEquipNum(nTmp, barLimit);

        nTmp = 4;
        barLimit = 100;
        m_UIRuneMain.setMaxEquipNum(nTmp, barLimit);

        // An empty or null ID leaves both panels empty and switches to create-new mode;
        // OnClickCardGroupChg uses this when the chosen slot has no group.
        if (String.IsNullOrEmpty(groupID))
        {
            m_bIsCreateNewGroud = true;
            return;
        }
        else
        {
            m_bIsCreateNewGroud = false;
        }

        string[] szCardOutIDs = UserData.Instance.ArenaKingCardGroup.GetUserCardGroup(groupID).GetUserCardIDs();
        for (int i = 0; i < szCardOutIDs.Length; i++)
        {
            m_UICardMain.EquipCard(szCardOutIDs[i]);
        }

        // Runes are read from the group named by Info.DefaultGroup, while cards come from groupID.
        string[] szRuneIDs = UserData.Instance.ArenaKingCardGroup.GetUserCardGroup(UserData.Instance.Info.DefaultGroup).GetUserRuneIDs();
        for (int i = 0; i < szRuneIDs.Length; i++)
        {
            m_UIRuneMain.EquipRune(szRuneIDs[i]);
        }
    }

    void setUserFightInfo(JsonData data)
    {
        // A one-element argument array reused for each label's Format call.
        string[] nText = { null };
        nText[0] = data["ExtraCount"].ToString();
        m_SLabelGetCardNum.Format(nText);

        string str = LanguageSystem.Instance.IDTable.GetUIString("warzone_" + data["WarZone"].ToString());
        nText[0] = str;
        m_SLabelRank.Format(nText);
        nText[0] = data["Win"].ToString();
        m_SLabelWinNum.Format(nText);

        nText[0] = data["FightCount"].ToString();
        // int.Parse throws if the server sends a non-integer here or in the cash and cooldown
        // fields below.
        m_nFightCount = int.Parse(data["FightCount"].ToString());
        m_SLabelLostNum.Format(nText);

        m_nBuyBattlesCash = int.Parse(data["BuyBattlesCash"].ToString());
        m_nResetGroupCash = int.Parse(data["ResetCash"].ToString());

        m_CDTime.setTime(int.Parse(data["RecoverCD"].ToString()));
        // At five or more fights the countdown's parent is hidden and below five it is shown, e.g.
        // FightCount 3 keeps it visible.
        if (m_nFightCount >= 5)
        {
            m_CDTime.transform.parent.gameObject.SetActive(false);
        }
        else
        {
            m_CDTime.transform.parent.gameObject.SetActive(true);
        }
        
    }

    void OnGUIShowGroupSet()
    {
        showCardsRunesSet(true);
    }

    void OnGUIShowRunesSet()
    {
        showCardsRunesSet(false);
    }

    /// <summary>
    /// Opens the configure window on the cards side (true) or runes side (false), passing the
    /// current group ID, or an empty one in create-new mode.
    /// </summary>
    void showCardsRunesSet(bool bShowCards)
    {
         UISystem.Instance.CreateWindow("GUI/Arenaking/ArenakingConfigureCard",
             delegate(UILayer layer)
             {
                 UIArenakingConfigureCard configure = layer.GetComponent<UIArenakingConfigureCard>();
                 string nowID = NowGroupId;
                 if (m_bIsCreateNewGroud == true)
                 {
                     nowID = System.String.Empty;
                 }
                 configure.Init(bShowCards, nowID, true);
             });
    }

    void OnGetCard()
    {
		UISystem.Instance.CreateWindow("GUI/Arenaking/ArenakingGetCard",
		                               delegate (UILayer layer) {
			UIArenakingGetCard getCard = layer.GetComponent<UIArenakingGetCard>();
			getCard.Init(m_UserFightInfoData, true);
		});
    }

    /// <summary>
    /// Labels for the four selectable group slots; the slot count in the selection box comes from
    /// this array's length.
    /// </summary>
    string[]    g_szCardGroupTxtKey = { "第一卡组", "第二卡组", "第三卡组", "第四卡组" };
    void OnGUIShowCardGroupChg()
    {
        UISystem.Instance.CreateMessageBox("GUI/CommonWindows/SelectGroup",
            delegate(UIMessageBox layer)
            {
                SelectGroup sG = layer.GetComponent<SelectGroup>();

                int nKeyNum = g_szCardGroupTxtKey.Length;
                string[] groupIDs = UserData.Instance.ArenaKingCardGroup.GetUserCardGroupIDs();
                int index = 0;
                // i and index move together: slot i gets the i-th group ID, or 0 once the IDs run
                // out; e.g. IDs {"12","15"} give 12, 15, 0, 0. Group IDs must parse as integers.
                for (int i = 0; i < nKeyNum; i++, index++)
                {
                    if (index < groupIDs.Length)
                        sG.AddElement(g_szCardGroupTxtKey[i], int.Parse(groupIDs[index]));
                    else
                        sG.AddElement(g_szCardGroupTxtKey[i], 0);
                }

                // The current default group is preselected only when one is set.
                if (!String.IsNullOrEmpty(UserData.Instance.Info.DefaultGroup))
                    sG.setSelectElement(int.Parse(UserData.Instance.Info.DefaultGroup));
                sG.ShowGroup(OnClickCardGroupChg);
            }
        );
    }

    /// <summary>
    /// A slot with a known group is switched on the server, and only a successful reply updates
    /// both this screen's and UserData's current group before redrawing.
    /// </summary>
    void OnClickCardGroupChg(int id)
    {
        if (UserData.Instance.ArenaKingCardGroup.GetUserCardGroup(id.ToString()) != null)
        {
            UISystem.Instance.StartLoading(gameObject);

            WWWForm form = new WWWForm();
            form.AddField("GroupId", id);
            GameServer.Instance.Request("arenaking.php?do=SwitchGroup", form, delegate(GameServer.Response ret)
              {
                  UISystem.Instance.OnLoadOK(gameObject);
                  if (ret.Success)
                  {
                      m_strNowGroupId = id.ToString();
                      UserData.Instance.Info.DefaultGroup = id.ToString();
                      setEquipCardsRunes(id.ToString());
                  }
              });
        }
        else
        {
            // Slots without a group, including ID 0, make no request and just clear the panels in
            // create-new mode.
            setEquipCardsRunes(null);
        }
    }

    void OnGetOpponent()
    {
		// If the default group exists and HaveNullSkillNew returns true, the player must agree
		// (result 1) before the opponent window opens; a missing group skips the check.
		UserCardGroup group = UserData.Instance.ArenaKingCardGroup.GetUserCardGroup(UserData.Instance.ArenaKingCardGroup.DefaultGroup);
		if (group != null && group.HaveNullSkillNew())
		{
			UISystem.Instance.CreateMessageBox("GUI/CommonWindows/Agree_Cancel_MsgBox",
			    delegate (UIMessageBox layer) {
                Agree_Cancel_MsgBox mbKO = layer.GetComponent<Agree_Cancel_MsgBox>();
                mbKO.Init("pvpNoDeploySkillTips");
                mbKO.SetCallback(delegate(int ret) {
                    if (ret == 1)
                    {
                        UISystem.Instance.CreateWindow("GUI/Arenaking/GetOpponent");
                    }
                });
			});
		}
		else
		{
			UISystem.Instance.CreateWindow("GUI/Arenaking/GetOpponent");
		}
    }

    void OnBuyBattlesCash()
    {
        UISystem.Instance.CreateMessageBox("GUI/CommonWindows/Agree_Cancel_MsgBox",
        delegate(UIMessageBox layer)
        {
            Agree_Cancel_MsgBox mbKO = layer.GetComponent<Agree_Cancel_MsgBox>();
            mbKO.Init("buyPvpBattlesTips$0");

            // The current price is shown through the box's format argument.
            string[] strs = { m_nBuyBattlesCash.ToString() };
            mbKO.Format(strs);
            mbKO.SetCallback(delegate(int ret)
            {
                if (ret == 1)
                {
                    NetSBuyBattles();
                }
            });
        });
    }

    void NetSBuyBattles()
    {
        UISystem.Instance.StartLoading(gameObject);

        WWWForm form = new WWWForm();

        GameServer.Instance.Request("arenaking.php?do=BuyBattles", form, NetRFreshSkill);
    }

    /// <summary>
    /// Handles the BuyBattles reply; a failed reply changes nothing.
    /// </summary>
    void NetRFreshSkill(GameServer.Response ret)
    {
        UISystem.Instance.OnLoadOK(gameObject);
        if (ret.Success)
        {
            // The old price is subtracted before it is replaced by NextCash; swapping these two
            // lines would charge the next price instead.
            UserData.Instance.Info.Cash -= m_nBuyBattlesCash;
            m_nBuyBattlesCash = int.Parse(ret.Data["NextCash"].ToString());
            m_LabelCash.text = UserData.Instance.Info.Cash.ToString();
            // The label shows the count plus one before the field is incremented, so both end
            // equal; e.g. 4 becomes 5 and the countdown is hidden.
            string[] nText = { (m_nFightCount + 1).ToString() };
            m_SLabelLostNum.Format(nText);
            m_nFightCount++;

            if (m_nFightCount >= 5)
            {
                m_CDTime.transform.parent.gameObject.SetActive(false);
            }
            else
            {
                m_CDTime.transform.parent.gameObject.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Resetting needs two confirmations, a general warning and then a second box that shows the
    /// reset price; only agreeing to both sends the request.
    /// </summary>
    void OnResetGroup()
    {
        UISystem.Instance.CreateMessageBox("GUI/CommonWindows/Agree_Cancel_MsgBox",
        delegate(UIMessageBox layer)
        {
            Agree_Cancel_MsgBox mbKO = layer.GetComponent<Agree_Cancel_MsgBox>();
            mbKO.Init("arenakingresetgroup");
            mbKO.SetCallback(delegate(int ret)
            {
                if (ret == 1)
                {
                    UISystem.Instance.CreateMessageBox("GUI/CommonWindows/Agree_Cancel_MsgBox",
                    delegate(UIMessageBox layer1)
                    {
                        Agree_Cancel_MsgBox mbKO1 = layer1.GetComponent<Agree_Cancel_MsgBox>();
                        mbKO1.Init("resetGroup");

                        string[] strs = { m_nResetGroupCash.ToString() };
                        mbKO1.Format(strs);
                        mbKO1.SetCallback(delegate(int ret1)
                        {
                            if (ret1 == 1)
                            {
                                NetSResetGroup();
                            }
                        });
                    });
                }
            });
        });
    }

    void NetSResetGroup()
    {
        UISystem.Instance.StartLoading(gameObject);

        WWWForm form = new WWWForm();
        GameServer.Instance.Request("arenaking.php?do=ResetCard", form, NetRResetGroup);
    }

    void NetRResetGroup(GameServer.Response ret)
    {
        UISystem.Instance.OnLoadOK(gameObject);

        if (ret.Success)
        {
            // On success the static flag on UIArenakingEnterGame is set, the screen closes and
            // user info is requested again; on failure the hall stays open.
            UIArenakingEnterGame.m_bUpdateSchedule = true;
            UISystem.Instance.Backward(gameObject);
            UserData.Instance.RequestUserInfo();
        }
    }
}
