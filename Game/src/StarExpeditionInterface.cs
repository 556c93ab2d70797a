/*
 * Drives the expedition main screen. Each load or refresh posts to the Default endpoint, and the
 * reply fills in the ticket count, the dates, the avatar, the map of stage markers and the HP bar,
 * and chooses whether the begin panel or the fighting panel shows. Button handlers start a run,
 * open deck setup, enter battle, reset, buy tickets, or open the ranking, reward and shop windows.
 * Many of them end by calling RequestStarExpeditionData again, so the screen is rebuilt from fresh
 * server data. ticketsNum, isStarExpeditionBegin, isCardStatu and the ticket price strings are
 * filled by that reply and read later by the handlers, so they hold the values of the last
 * successful refresh.
 */
using UnityEngine;
using LitJson;
using System;
using LaserUtility;
using static UISystem;
using Object = UnityEngine.Object;

/// <summary>
/// 逻辑: 星际远征
/// </summary>
public class StarExpeditionInterface : UILayer
{
    //状态
    public UILabel m_stateName;
    public UILabel m_stateRequire;

    //门票价格
    public UILabel m_BP;

    //门票
    public UILabel m_Tickets;

    //活动时间
    public UILabel m_stateDate;

    //头像
    public UITexture m_texAvatar;

    //玩家名称
    public UILabel m_playerName;

    //暗黑 HP
    public UILabel m_labelHP;
    public UISprite m_spriteHP;
    public UISprite m_spriteHPBG;
    public UILabel m_5s_RemainingCard;
    public UILabel m_4s_RemainingCard;

    //地图纹理
    public UITexture m_mapBackGround;

    //敌人显示地图
    public GameObject m_enemyPoint;

    public Transform m_enemyPointParent;

    //需要显示的关卡
    public GameObject m_ShowEnemies;


    [Header("开始远征")]
    public GameObject m_beigin;

    [Header("开始战斗")]
    public GameObject m_fighting;

    [Header("配置卡组")]
    public GameObject m_cardsConfig;
    public GameObject statenull;
    public GameObject rulsInfo;
    public UIButton setcards;
    /// <summary>
    /// Full-width scale of the HP bar, copied from the background sprite on each reply.
    /// ShowSliderHP scales the bar against it, so it must be set before ShowSliderHP runs.
    /// </summary>
    Vector3 m_HPScaleMax;
    /// <summary>
    /// 星际争霸接口数据
    /// </summary>
    JsonData m_jsData;
    /// <summary>
    /// 活动是否开始
    /// </summary>
    bool isStarExpeditionBegin = false;
    /// <summary>
    /// 门票数量
    /// </summary>
    int ticketsNum = 0;
    /// <summary>
    /// 门票数量上限
    /// </summary>
    int ticketsNumMax = 0;
    /// <summary>
    /// 补充门票花费魔方
    /// </summary>
    int ticketExpand = 0;
    /// <summary>
    /// Both values are kept as the server's text. They are passed unchanged as message arguments
    /// and are parsed to int only when a purchase is confirmed or paid.
    /// </summary>
    string buyticekt;//购买门票需要金额
    string buyticekt_maxnumber;//购买门票的可购买多少门票
    /// <summary>
    /// Whether the rules panel is shown; OnIntroduce flips it on each call.
    /// </summary>
    bool isopenrul = false;
    /// <summary>
    /// Set from CardGroupStatus. While it is false, OnFighting sends the player to deck setup
    /// instead of starting a battle.
    /// </summary>
    bool isCardStatu = false;

    #region UI生命周期管理
    /// <summary>
    /// Both lifecycle hooks refetch, so the layer is always redrawn from server state rather than
    /// from cached fields.
    /// </summary>
    protected override void OnLoad(Navigation op)
    {
        RequestStarExpeditionData();
    }

    protected override void OnRefresh(Navigation op)
    {
        RequestStarExpeditionData();
    }

    #endregion
    /// <summary>
    /// 请求星际争霸界面数据
    /// </summary>
    void RequestStarExpeditionData()
    {
        //显示转圈圈
        UISystem.Instance.StartLoading(gameObject);
        WWWForm postData = new WWWForm();
        // The reply arrives in RequestGetPlayerInfo, which also clears the loading spinner started
        // above.
        GameServer.Instance.Request("/pve.php?do=Default", postData, RequestGetPlayerInfo);
    }
    void RequestGetPlayerInfo(GameServer.Response res)
    {
        // On a network or server failure the spinner is cleared and the layer closes instead of
        // showing partly filled fields.
        if (res.NetError || !res.Success)
        {
            UISystem.Instance.OnLoadOK(gameObject);
            UISystem.Instance.Backward(gameObject);
            return;
        }
        UISystem.Instance.OnLoadOK(gameObject);
        JsonData jsdata = res.Body;
        if (jsdata == null)
        {
            UnityEngine.Debug.LogError("找不到数据");
            UISystem.Instance.Backward(gameObject);
            return;
        }
        // int.Parse throws if a key is missing or not numeric, so the reply must always carry
        // these keys.
        ticketsNum = int.Parse(jsdata["ticketNum"].ToString());
        ticketsNumMax = int.Parse(jsdata["ticketMax"].ToString());
        // The current count is wrapped in an NGUI color tag, so 3 tickets of 5 shows a colored 3
        // followed by /5.
        m_Tickets.text = "[64f0ff]" + ticketsNum.ToString() + "[-]/" + ticketsNumMax.ToString();
        m_stateDate.text = jsdata["actStart"].ToString() + "-" + jsdata["actEnd"].ToString();

        m_HPScaleMax = m_spriteHPBG.transform.localScale;

        //显示玩家头像
        ResourceSystem.LoadAsync(Common.GetCardHeadPath(UserData.Instance.Info.Avatar, UserData.Instance.Info.Sex.ToString()), delegate (UnityEngine.Object asset)
        {
            if (m_texAvatar && asset)
            {
                m_texAvatar.mainTexture = asset as UnityEngine.Texture;
            }
        });
        m_playerName.text = UserData.Instance.Info.NickName;
        // A figntStatus of 1 enables both the begin button and the deck button, and any other
        // value disables them. The deck button is set again further down when openstatus is not 0.
        m_beigin.GetComponent<UIButton>().isEnabled = int.Parse(jsdata["figntStatus"].ToString()) == 1 ? true : false;
        m_cardsConfig.GetComponent<UIButton>().isEnabled = int.Parse(jsdata["figntStatus"].ToString()) == 1 ? true : false;
        m_stateRequire.text = "";
        buyticekt_maxnumber = jsdata["surplus"].ToString();
        buyticekt = jsdata["TicketExpand"].ToString();
        m_BP.text = jsdata["CurrentPoint"].ToString();
        //显示地图
        if (jsdata.Contains("mapId"))
        {
            // The texture path is the fixed prefix plus the mapId, so mapId 2 loads ditu_2.
            ResourceSystem.LoadAsync("UIAtlas/StarExpedition/map/ditu_" + jsdata["mapId"].ToString(), delegate (Object a)
            {
                m_mapBackGround.mainTexture = a as Texture;
            });
            int MissionNum = int.Parse(jsdata["MissionNum"].ToString());
            int mapId = int.Parse(jsdata["mapId"].ToString());
            // Map hides the first marker of map 0, so the count is raised by one to keep the
            // cleared markers in line. Example: mapId 0 and MissionNum 2 become 3. Marker 0 shows
            // nothing, markers 1 and 2 show OK, and marker 3 becomes the fight target.
            if (mapId == 0)
            {
                MissionNum++;
            }
            Map(mapId, jsdata["missionID"], jsdata["Coordinate"], MissionNum);
        }
        else
        {
            // Without a mapId the map is drawn as map 0 with nothing cleared. If Coordinate is
            // also null, Map places a single placeholder marker instead.
            Map(0, jsdata["missionID"], jsdata["Coordinate"], 0);
            ResourceSystem.LoadAsync("UIAtlas/StarExpedition/map/ditu_0", delegate (Object a)
            {
                m_mapBackGround.mainTexture = a as Texture;
            });
        }

        // The requirement text is empty whenever openstatus is 0. Otherwise it is the server's
        // Condition text, or a localized default when Condition is absent or "0".
        if (!jsdata.Contains("Condition") || jsdata["Condition"].ToString() == "0")
        {
            if (int.Parse(jsdata["openstatus"].ToString()) == 0)
            {
                m_stateRequire.text = "";
            }
            else
            {
                m_stateRequire.text = LanguageSystem.Instance.IDTable.GetUIString("StarExpeditionVector");
            }
        }
        else
        {
            if (int.Parse(jsdata["openstatus"].ToString()) == 0)
            {
                m_stateRequire.text = "";
            }
            else
            {
                m_stateRequire.text = jsdata["Condition"].ToString();
            }
        }
        // openstatus 0 shows the begin panel, disables deck setup and draws a full bar from the
        // top-level HP. Any other value shows the fighting panel and reads progress from the
        // nested data object.
        if (int.Parse(jsdata["openstatus"].ToString()) == 0)
        {
            ticketExpand = int.Parse(jsdata["ticketExpand"].ToString());
            isStarExpeditionBegin = false;
            //暗黑 HP
            m_5s_RemainingCard.text = "-";
            m_4s_RemainingCard.text = "-";
            m_beigin.SetActive(true);
            m_fighting.SetActive(false);
            m_stateName.transform.parent.gameObject.SetActive(false);
            statenull.SetActive(true);
            // Passing HP as both arguments draws a full bar, for example 500/500.
            ShowSliderHP(int.Parse(jsdata["HP"].ToString()), int.Parse(jsdata["HP"].ToString()));
            setcards.isEnabled = false;
        }
        else
        {
            setcards.isEnabled = true;
            m_beigin.SetActive(false);
            m_fighting.SetActive(true);
            //当前进度
            if (int.Parse(jsdata["figntStatus"].ToString()) == 1)
            {
                // The progress label's parent is shown only while figntStatus is 1. Otherwise the
                // statenull object takes its place.
                statenull.SetActive(false);
                m_stateName.transform.parent.gameObject.SetActive(true);
                m_stateName.text = jsdata["data"]["ThroughMissionNum"].ToString();
            }
            else
            {
                m_stateName.transform.parent.gameObject.SetActive(false);
                statenull.SetActive(true);
            }
            isStarExpeditionBegin = true;
            m_cardsConfig.GetComponent<UIButton>().isEnabled = int.Parse(jsdata["openstatus"].ToString()) == 1 ? true : false;
            if (jsdata["CardGroupStatus"].ToString() == "1")
            {
                isCardStatu = true;
            }
            else
            {
                isCardStatu = false;
            }

            // From here on jsdata refers to the nested data object, so the reads below use its
            // keys and not the top-level ones.
            jsdata = jsdata["data"];
            //暗黑 HP
            m_5s_RemainingCard.text = "(" + jsdata["FiveAliveNum"] + "/" + jsdata["FiveNum"] + ")";
            m_4s_RemainingCard.text = "(" + jsdata["FourAliveNum"] + "/" + jsdata["FourNum"] + ")";
            ShowSliderHP(int.Parse(jsdata["SurplusHp"].ToString()), int.Parse(jsdata["HpInit"].ToString()));
        }
    }
    /// <summary>
    /// Rebuilds the stage markers from scratch. Each Coordinate entry is an x_y string that gives
    /// the local position of the marker with the same index in missionID, so missionID must not
    /// have more entries than Coordinate. Markers below missionNum show as cleared, the one at
    /// missionNum is the active fight target, and later ones are grayed.
    /// </summary>
    void Map(int mapId, JsonData missionID, JsonData Coordinate, int missionNum)
    {
        // Destroy is deferred to the end of the frame, so childCount and the child indices stay
        // stable while this loop runs.
        for (int i = 0; i < m_enemyPointParent.childCount; i++)
        {
            UnityEngine.Object.Destroy(m_enemyPointParent.GetChild(i).gameObject);
        }
        // With no coordinates, one marker with every overlay hidden is placed at a fixed position
        // and shows the first stage picture.
        if (Coordinate == null)
        {
            GameObject enemyPoint = UnityEngine.Object.Instantiate<GameObject>(m_enemyPoint, m_enemyPointParent);
            Transform tr = enemyPoint.transform;
            tr.localPosition = new Vector3(-93, 17, 0);
            tr.Find("OK").gameObject.SetActive(false);
            tr.Find("Fight").gameObject.SetActive(false);
            tr.Find("Effect").gameObject.SetActive(false);
            tr.Find("Tip").gameObject.SetActive(false);
            ResourceSystem.LoadAsync("UIAtlas/StarExpedition/map/guanka1", delegate (Object a)
            {
                Texture index = a as Texture;
                Transform m_BG = tr.Find("BG");
                m_BG.GetComponent<UITexture>().mainTexture = index;
                // Scales the picture so its longer side is 150 and the aspect ratio is kept, using
                // integer division. Example: 300x200 gives (150, 100) and 200x300 gives (100,
                // 150). A picture of 150 or less on both sides keeps the prefab's scale.
                if (index.width > 150 && index.width >= index.height)
                {
                    m_BG.localScale = new Vector3(150, index.height * 150 / index.width);
                }
                else if (index.height > 150)
                {
                    m_BG.localScale = new Vector3(index.width * 150 / index.height, 150);
                }
            });
            return;
        }
        //地图显示
        Vector3[] m_enemyPosition = new Vector3[Coordinate.Count];
        for (int i = 0; i < Coordinate.Count; i++)
        {
            // For example "120_-45" gives (120, -45). float.Parse throws on a part that is not
            // numeric, and a string without an underscore makes cc[1] out of range.
            string[] cc = Coordinate[i].ToString().Split('_');

            float posx = float.Parse(cc[0]);
            float posy = float.Parse(cc[1]);
            m_enemyPosition[i] = new Vector3(posx, posy);
        }
        for (int i = 0; i < missionID.Count; i++)
        {
            // tr is declared inside the loop, so each load callback below captures its own marker
            // and not the last one created.
            GameObject enemyPoint = UnityEngine.Object.Instantiate<GameObject>(m_enemyPoint, m_enemyPointParent);
            Transform tr = enemyPoint.transform;
            tr.localPosition = new Vector3(m_enemyPosition[i].x, m_enemyPosition[i].y, tr.localPosition.z);
            ResourceSystem.LoadAsync("UIAtlas/StarExpedition/map/guanka" + missionID[i].ToString(), delegate (Object a)
            {
                Texture index = a as Texture;
                Transform m_BG = tr.Find("BG");
                m_BG.GetComponent<UITexture>().mainTexture = index;
                // Uses the same cap of 150 on the longer side as the placeholder marker.
                if (index.width > 150 && index.width >= index.height)
                {
                    m_BG.localScale = new Vector3(150, index.height * 150 / index.width);
                }
                else if (index.height > 150)
                {
                    m_BG.localScale = new Vector3(index.width * 150 / index.height, 150);
                }
            });

            if (i < missionNum)
            {
                tr.Find("OK").gameObject.SetActive(true);
                tr.Find("Fight").gameObject.SetActive(false);
                tr.Find("Effect").gameObject.SetActive(false);
                tr.Find("Tip").gameObject.SetActive(false);
                // On map 0 the first marker is the start point, so it shows no overlay, neither as
                // cleared nor as active.
                if (mapId == 0 && i == 0)
                {
                    tr.Find("OK").gameObject.SetActive(false);
                }


            }
            else if (i == missionNum)
            {
                tr.Find("OK").gameObject.SetActive(false);
                tr.Find("Fight").gameObject.SetActive(true);
                tr.Find("Effect").gameObject.SetActive(true);
                tr.Find("Tip").gameObject.SetActive(true);
                // Only the active marker gets a click handler. NGUI sends the MapClick message to
                // this layer by name, so renaming MapClick breaks the click.
                UIButtonMessage btnmsg = tr.Find("Effect").GetComponent<UIButtonMessage>();
                btnmsg.target = gameObject;
                btnmsg.functionName = "MapClick";
                if (mapId == 0 && i == 0)
                {
                    tr.Find("Fight").gameObject.SetActive(false);
                    tr.Find("Effect").gameObject.SetActive(false);
                    tr.Find("Tip").gameObject.SetActive(false);
                }
            }
            else
            {
                tr.Find("OK").gameObject.SetActive(false);
                tr.Find("Fight").gameObject.SetActive(false);
                tr.Find("Effect").gameObject.SetActive(false);
                tr.Find("Tip").gameObject.SetActive(false);
                // Markers past the active one are shown grayed with no overlays.
                Common.setGrayColor(tr.Find("BG").gameObject, true);
            }
        }




    }
    /// <summary>
    /// 星际争霸显示血量
    /// </summary>
    /// <param name="hp"></param>
    /// <param name="hpMax"></param>
    void ShowSliderHP(float hp, float hpMax)
    {
        // Example: hp 300, hpMax 1200 and a full scale x of 400 give the label 300/1200 and a bar
        // width of 100. Height and depth keep the full scale.
        m_labelHP.text = hp + "/" + hpMax;
        m_spriteHP.transform.localScale = new Vector3(hp / hpMax * m_HPScaleMax.x, m_HPScaleMax.y, m_HPScaleMax.z);
    }
    /// <summary>
    /// 配置卡组
    /// </summary>
    void OnCardGroup()
    {
        // Opens the deck and rune setup window, calling Init with fixed arguments.
        UISystem.Instance.CreateWindow("GUI/StarExpedition/StarExpeditionCardsRunesSet", delegate (UILayer layer)
        {
            (layer as StarExpeditionCardsRunesSet).Init(true, "", 0);
        });
    }
    void RequestConfigurationCard()
    {
        UISystem.Instance.StartLoading(gameObject);
        WWWForm postData = new WWWForm();
        GameServer.Instance.Request("pve.php?do=GetCardGroup", postData, OnNetGetConfigurationCard);
    }

    /// <summary>
    /// Opens the same window as OnCardGroup, but only after the server answers successfully. On
    /// failure the layer closes.
    /// </summary>
    void OnNetGetConfigurationCard(GameServer.Response res)
    {
        if (res.NetError || !res.Success)
        {
            UISystem.Instance.OnLoadOK(gameObject);
            UISystem.Instance.Backward(gameObject);
            return;
        }
        UISystem.Instance.CreateWindow("GUI/StarExpedition/StarExpeditionCardsRunesSet", delegate (UILayer layer)
        {
            (layer as StarExpeditionCardsRunesSet).Init(true, "", 0);
        });

    }
    /// <summary>
    /// 开始星际远征
    /// </summary>
    void OnBeginStarExpedition()
    {
        // Checks the ticket count cached by the last refresh before asking the server. With none
        // left, a message is shown and nothing is sent.
        if (ticketsNum <= 0)
        {
            Message("StarExpeditionNotIntilize3");
            return;
        }
        UnityEngine.WWWForm postData = new UnityEngine.WWWForm();
        GameServer.Instance.Request("/pve.php?do=StartPve", postData, ConfirmCanBegin);
    }
    void ConfirmCanBegin(GameServer.Response obj)
    {

        UISystem.Instance.OnLoadOK(this.gameObject);
        if (obj.NetError || !obj.Success)
        {
            UISystem.Instance.Backward(gameObject);
            return;
        }
        // Status 1 opens the team creation window and passes RequestStarExpeditionData as its
        // callback, so that window can refresh this screen. Any other status shows the
        // out-of-tickets message from inside the BonusShow.Show callback.
        if (int.Parse(obj.Body["status"].ToString()) == 1)
        {
            UISystem.Instance.CreateWindow("GUI/StarExpedition/StarExpeditionCreaTeam", delegate (UILayer layer)
            {
                (layer as StarExpeditionCreaTeam).Init(RequestStarExpeditionData);
            });

        }
        else
        {
            BonusShow.Show(delegate (int ret2)
            {
                UISystem.Instance.CreateMessageBox("GUI/CommonWindows/Alpha_MsgBox", delegate (UIMessageBox layer)
                {
                    var msgBox = layer.GetComponent<Alpha_MsgBox>();
                    msgBox.Init("StarExpeditionLackofAdmissionTickets", "dialog_sclose");
                });
            });

        }

    }
    /// <summary>
    /// 开始战斗
    /// </summary>
    void OnFighting()
    {
        // Without a configured deck, the setup window opens together with a hint, and no battle
        // starts.
        if (!isCardStatu)
        {
            OnCardGroup();
            Message("StarExpeditionNotIntilize2");
            return;
        }
        UISystem.Instance.StartLoading(gameObject);
        UISystem.Instance.CreateWindow("GUI/Battle/BattleGround_Star", delegate (UILayer layer)
        {
            var bgComponent = layer.GetComponent<BattleGroundBase>();
            // OnBattleResult ignores the outcome and only triggers a full refresh, which picks up
            // the new HP and progress.
            bgComponent.StartPVEBattle(new BattleGroundBase.BattleCallback(OnBattleResult));
        });
    }
    void OnBattleResult(bool bWin, JsonData result)
    {
        RequestStarExpeditionData();
    }
    void OnStartReset()
    {
        UISystem.Instance.CreateMessageBox("GUI/CommonWindows/Agree_Cancel_MsgBox", delegate (UIMessageBox layer)
        {
            var msgBox = layer.GetComponent<Agree_Cancel_MsgBox>();
            msgBox.Init("StarExpeditioChizhi");
            msgBox.Format(null);
            msgBox.SetCallback(OnClickSureStartReset);
        });
    }
    void OnClickSureStartReset(int ret)
    {
        // ret 1 is the agree choice. Any other value closes the box without sending a request.
        if (ret == 1)
        {
            UnityEngine.WWWForm postData = new UnityEngine.WWWForm();
            GameServer.Instance.Request("/pve.php?do=ResetPve", postData, RequestReset);
        }
    }
    void RequestReset(GameServer.Response obj)
    {
        UISystem.Instance.OnLoadOK(this.gameObject);

        // Unlike most of the handlers, a failed reset leaves the layer open, and a status other
        // than 1 changes nothing.
        if (obj.NetError || !obj.Success)
        {
            return;
        }
        if (int.Parse(obj.Body["status"].ToString()) == 1)
        {

            RequestStarExpeditionData();
        }

    }
    void MapClick()
    {
        UnityEngine.Debug.Log(123123123312123);
        // The Unity null check skips this when the panel reference is unset or destroyed.
        if (m_ShowEnemies)
        {
            m_ShowEnemies.SetActive(true);
        }
    }
    /// <summary>
    /// 排行榜
    /// </summary>
    void OnRanking()
    {
        UISystem.Instance.CreateWindow("GUI/StarExpedition/StarExpeditionRanking", delegate (UILayer layer)
        {
        });
    }
    /// <summary>
    /// 累计奖励
    /// </summary>
    void OnPauseReward()
    {
        UISystem.Instance.CreateWindow("GUI/StarExpedition/StarExpeditionjiangli", delegate (UILayer layer)
        {
        });
    }
    /// <summary>
    /// 商店
    /// </summary>
    void OnShop()
    {
        // The shop opens only once the run has started, as of the last refresh. Otherwise a
        // message is shown instead.
        if (!isStarExpeditionBegin)
        {
            BonusShow.Show(delegate (int ret2)
            {
                UISystem.Instance.CreateMessageBox("GUI/CommonWindows/Alpha_MsgBox", delegate (UIMessageBox layer)
                {
                    var msgBox = layer.GetComponent<Alpha_MsgBox>();
                    msgBox.Init("StarExpeditionNotIntilizeForShop", "dialog_sclose");
                });
            });
            return;
        }
        UISystem.Instance.CreateWindow("GUI/StarExpedition/StarExpeditionSecretStore", delegate (UILayer layer)
        {
        });
    }
    void OnClickAddCnt()
    {
        UISystem.Instance.CreateMessageBox("GUI/CommonWindows/Agree_Cancel_Buy_MsgBox", delegate (UIMessageBox layer)
        {
            var msgBox = layer.GetComponent<Agree_Cancel_Buy_MsgBox>();
            msgBox.Init("StarExpeditionBuyTickets", new string[] { buyticekt, buyticekt_maxnumber });
            msgBox.SetCallback(delegate (int a)
            {
                if (a == 1)
                {
                    // Checked only after the player agrees. A remaining purchase count of 0 or
                    // less shows a limit message instead of sending the request, and int.Parse
                    // throws if the server's text is not a number.
                    if (int.Parse(buyticekt_maxnumber) <= 0)
                    {
                        Message("StarExpeditionBuyTicketsMaxNumber");
                        return;
                    }

                    GameServer.Instance.Request("pve.php?do=BuyTicket", null, Onbuytickets);
                }
            });
        });
    }
    void Onbuytickets(GameServer.Response obj)
    {
        UISystem.Instance.OnLoadOK(this.gameObject);

        if (obj.NetError || !obj.Success)
        {

            UISystem.Instance.Backward(gameObject);
            return;
        }
        // On success, the price from the last refresh is subtracted from the cached cash, then the
        // screen is refetched. A failure closes the layer without subtracting anything.
        UserData.Instance.Info.Cash -= int.Parse(buyticekt);
        RequestStarExpeditionData();
    }
    /// <summary>
    /// Shared helper for single-button notices. text is the same kind of key passed to Alpha_MsgBox
    /// elsewhere in this class.
    /// </summary>
    void Message(string text)
    {
        UISystem.Instance.CreateMessageBox("GUI/CommonWindows/Alpha_MsgBox", delegate (UIMessageBox layer)
        {
            var msgBox = layer.GetComponent<Alpha_MsgBox>();
            msgBox.Init(text, "dialog_sclose");
        });
    }
    void OnIntroduce()
    {

        isopenrul = !isopenrul;
        rulsInfo.SetActive(isopenrul);
    }
    void OnZDHF()
    {
        UISystem.Instance.CreateWindow("GUI/Battle/BattleGround_Star", delegate (UILayer layer)
        {
            var bgComponent = layer.GetComponent<BattleGroundBase>();
            // Reuses the battle prefab, but calls StartStageRecord with the GetRecord endpoint
            // rather than StartPVEBattle.
            bgComponent.StartStageRecord("/pve.php?do=GetRecord", null);
        });

    }

    #region UGUI回调
    /// <summary>
	/// 后退
	/// </summary>
	public void Backward()
    {
        UISystem.Instance.Backward(gameObject);
    }

    #endregion
    public void Test()
    {

    }

}
