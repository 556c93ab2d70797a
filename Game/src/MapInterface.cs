/*
 * Runs the faction-battle map screen: loading it asks the server to join the battle, the reply
 * records the player's faction and opens the faction chat channel, and a map-info request then
 * fills the stations, the score bars, the countdowns, the buff icons and the hero. Stations are
 * created once in OnLoad from the parents of m_texMaps and kept in m_dictStations by point ID, and
 * both full replies and pushed JSON updates reach them through that dictionary. The openStatus
 * value in each map reply chooses which buttons show and what the main countdown does when it
 * ends. isInited stays false until the first map reply is applied, so pushed map changes are
 * ignored before that.
 */
using UnityEngine;
using LitJson;
using System.Collections.Generic;
public class MapInterface : UILayer {
    /// <summary>
    /// Set to the most recently loaded instance, so other code can reach the live screen through
    /// it.
    /// </summary>
    public static MapInterface Current { get; private set; }
    /// <summary>
    /// Becomes true only at the end of a successful OnGetMapInfo; OnFactionMapChanged returns early
    /// until then.
    /// </summary>
    public bool isInited { get; protected set; }

    public StringIDLabel m_strlabelTimeHint;
    public GameObject m_objR;
    public GameObject m_objB;
    public GameObject m_objAnchor;
    public GameObject m_objBk;
    public GameObject m_objmapParent;
    public FactionHero m_pobjHero;
    public FactionMapPointer m_pobjPointer;
    public UILabel m_labelStribe;
    public UILabel m_labelAlliance;
    public UILabel m_labelHonor;
    /// <summary>
    /// Label i is rewritten by OnFactionMapChanged from mapPoints[i] and trimmed by HideTOver; the
    /// loops dereference every slot, so all 21 must be assigned.
    /// </summary>
    public UILabel[] m_labelMaps = new UILabel[21];
    /// <summary>
    /// In OnLoad the parent object of each texture becomes one Station, with Index set to its slot
    /// and ID taken from the parent's name.
    /// </summary>
    public UITexture[] m_texMaps = new UITexture[21];
    
    /// <summary>
    /// m_time0 is the activity countdown whose end callback depends on openStatus, m_time1 the
    /// collection cooldown, and m_timeHide the period during which stations show player counts.
    /// </summary>
    public TimeCountdown m_time0;
    public TimeCountdown m_time1;
    public TimeCountdown m_timeHide;
    public UISprite m_pobjFullsizeButton;
    public GameObject m_pobjBuffAttack;
    public GameObject m_pobjBuffHeal;
    public GameObject m_pobjBuffCompanion;
    public UIGrid m_pobjBuffGrid;
    public string m_strCampName;
    public UILabel m_strLabelResult;
    public GameObject m_objEffect;
    public GameObject m_objRankBtn;
    public GameObject m_objPowerInfoBtn;
    public GameObject m_objCollectBtn;
    public GameObject m_objRuleBtn;
    public GameObject m_objPowerBattleEnterHint;

    private JsonData m_JsMapsInfo;
    /// <summary>
    /// Holds the last cdTime from a CollectStone reply, which also restarts m_time1.
    /// </summary>
    private float m_fCollectCD = 0;
    private Dictionary<string, Station> m_dictStations = new Dictionary<string,Station>();
    /// <summary>
    /// Combined x-scale that UpdateStoneCount splits between the blue and red score bars.
    /// </summary>
    private int m_energy = 226;
    /// <summary>
    /// Looks the hero's station up by ID; the indexer throws KeyNotFoundException if that ID has no
    /// station.
    /// </summary>
    public Station HeroStation { get { return m_dictStations[m_pobjHero.Station]; } }

    private bool m_bFullsized = false;
    /// <summary>
    /// Setting true scales the map parent to 2 on x and y, enables dragging and then moves the view
    /// to the hero's station; setting false resets the drag panel and disables dragging, so the map
    /// can be dragged only while enlarged.
    /// </summary>
    public bool Fullsize
    {
        get { return m_bFullsized; }
        set
        {
            m_bFullsized = value;
            // Starting from the scale cached in OnLoad keeps z, and y when shrinking, at the
            // values the map had when the screen loaded.
            Vector3 newscale = m_vec3CachedScale ;
            if (value)
            {
                newscale.x = newscale.y = 2f; 
            }
            else
            {
                newscale.x = m_objAnchor.transform.localPosition.x / m_objBk.transform.localScale.x;
            }
            m_objmapParent.transform.localScale = newscale;
            if (!value)
            {
                m_pobjDragPanel.ResetPosition();
                m_pobjFullsizeButton.spriteName = "max";
            }
            else
            {
                m_pobjFullsizeButton.spriteName = "min";
                // The centring runs on the next tick, after the new scale has been set and the
                // panel enabled.
                GameClient.Instance.NextTick(()=>{
                    var offset = GetRelativeOffset(HeroStation);
                    m_pobjDragPanel.SetDragAmount(offset.x, offset.y, false);
                });
            }
            
            m_pobjDragPanel.enabled = value;
        }
    }
    private Vector3 m_vec3CachedScale;

    /// <summary>
    /// Turns a station's local position into a 0 to 1 drag amount across the background, with x
    /// measured from the left edge and y from the top edge, using the background's scale as its
    /// size. Example: background 1000 by 800 and station at (-250, 200) gives x = (-250 + 500) /
    /// 1000 = 0.25 and y = (400 - 200) / 800 = 0.25; a station at the origin gives (0.5, 0.5).
    /// </summary>
    public Vector2 GetRelativeOffset(Station station)
    {
        Debug.Log(station.Data["name"]);
        Vector3 pos = station.gameObject.transform.localPosition;
        float mapW = m_objBk.transform.localScale.x;
        float mapH = m_objBk.transform.localScale.y;
        Vector2 mapcenterOffset = new Vector2(pos.x + mapW/2f,mapH/2f - pos.y);
        mapcenterOffset.x = mapcenterOffset.x / mapW;
        mapcenterOffset.y = mapcenterOffset.y / mapH;
        return mapcenterOffset;
    }

    /// <summary>
    /// Found in OnLoad as the nearest UIDraggablePanel above the map parent; Fullsize resets,
    /// scrolls and enables it.
    /// </summary>
    UIDraggablePanel m_pobjDragPanel;

    /// <summary>
    /// Sends the join request first; its reply arrives later through OnGetBasicInfo, so the scale
    /// cache and station dictionary below are ready before any map data is applied.
    /// </summary>
    protected override void OnLoad(UISystem.Navigation op)
    {
        Current = this;
        op.startLoading = true;
        GameServer.Instance.Request("forceBattle.php?do=JoinForceBattle", null, OnGetBasicInfo);

        m_vec3CachedScale = m_objmapParent.transform.localScale;
        m_pobjDragPanel = NGUITools.FindInParents<UIDraggablePanel>(m_objmapParent);

        for (int i = 0; i < m_texMaps.Length; ++i)
        {
            GameObject obj = m_texMaps[i].transform.parent.gameObject;
            Station s = obj.AddComponent<Station>();
            // Parsing to int and back normalizes the name, so a parent named "09" gets key "9"; a
            // non-integer name makes int.Parse throw and a repeated ID makes Dictionary.Add throw.
            s.ID = int.Parse(obj.name).ToString();
            s.Index = i;
            m_dictStations.Add(s.ID, s);
        }
      
        m_pobjPointer.gameObject.SetActive(false);
    }
    /// <summary>
    /// A refresh re-reads the map through OnGetMapInfo without repeating the join request.
    /// </summary>
    protected override void OnRefresh(UISystem.Navigation op)
    {

        UISystem.Instance.StartLoading(base.gameObject);
        GameServer.Instance.Request("forceBattle.php?do=GetMapInfo", null, OnGetMapInfo);
    }

    /// <summary>
    /// Chat is shut down when the screen is hidden; the faction channel is entered in
    /// OnGetBasicInfo.
    /// </summary>
    protected override void OnHide(UISystem.Navigation op)
    {
        ChatUI.Shutdown();
    }

    /// <summary>
    /// On failure the loading state started by OnLoad is cleared and the screen navigates back. On
    /// success campId becomes UserData's MyFaction, which UpdateStatus compares station statuses
    /// against and OpponentsTable sends as its camp, and joinCamp is kept for the sign-up message
    /// box.
    /// </summary>
    void OnGetBasicInfo(GameServer.Response res)
    {
        
        if (!res.Success || res.NetError)
        {
            UISystem.Instance.OnLoadOK(base.gameObject);
            UISystem.Instance.Backward(base.gameObject);
            return;
        }
        UserData.Instance.MyFaction = res.Data["campId"].ToString();
        m_strCampName = res.Data["joinCamp"].ToString();
        ChatServer.Instance.EnterFactionChannel();
        GetMapInfo();
    }
    /// <summary>
    /// OnGetMapInfo clears the loading state shown here on both success and failure.
    /// </summary>
    public void GetMapInfo()
    {
        UISystem.Instance.StartLoading(base.gameObject);
        GameServer.Instance.Request("forceBattle.php?do=GetMapInfo", null, OnGetMapInfo);
    }
    //报名时间
    private void SignUpTimeOver()
    {
        UISystem.Instance.StartLoading(base.gameObject);
        GameServer.Instance.Request("forceBattle.php?do=GetMapInfo", null, OnGetMapInfo);
    }
    //游戏结束切换
    private void GameOver()
    {
        Effect.Create("LegionBattle/fx_legionbattle_win", delegate(Effect effect)
        {
            effect.transform.parent = m_objEffect.transform;
            effect.transform.localScale = Vector3.one;
            effect.transform.localPosition = new Vector3(0, 0, -60);
            effect.SetCallback(()=>{
                m_strLabelResult.gameObject.transform.parent.gameObject.SetActive(true);
                if(int.Parse(m_labelAlliance.text) > int.Parse(m_labelStribe.text))
                {
                    m_strLabelResult.text = LanguageSystem.Instance.IDTable.GetUIString("castleName21");
                }
                else
                {
                    m_strLabelResult.text = LanguageSystem.Instance.IDTable.GetUIString("castleName1");
                }
            });
        });
    }


    //对方城池被占用提示框销毁后
    private void CrossServerHintDestroy()
    {
    }

    /// <summary>
    /// Loading is cleared first so it is dismissed on both paths. openStatus "1" is sign-up, "2"
    /// the running battle and "3" the ended state, while "0" or any other value changes no buttons
    /// or callbacks; every successful reply then reloads the timers, stations, buffs and hero.
    /// </summary>
    void OnGetMapInfo(GameServer.Response res)
    {
        
        UISystem.Instance.OnLoadOK(base.gameObject);
        if (!res.Success || res.NetError)
        {            
            UISystem.Instance.Backward(base.gameObject);
            return;
        }
        // Each map reply returns the map to normal size.
        Fullsize = false;
        m_labelStribe.text = res.Data["mapInfo"]["stoneCnt"]["redForce"].ToString();
        m_labelAlliance.text = res.Data["mapInfo"]["stoneCnt"]["blueForce"].ToString();
        // The labels are set first because UpdateStoneCount parses them.
        UpdateStoneCount();
        if (res.Data["mapInfo"]["actStatus"]["openStatus"].ToString() == "0")
        {
        }
        else if (res.Data["mapInfo"]["actStatus"]["openStatus"].ToString() == "1")//报名阶段
        {
            m_strlabelTimeHint.stringID = "applyTime";
            m_objRankBtn.SetActive(false);
            m_objPowerInfoBtn.SetActive(true);
            m_objCollectBtn.SetActive(false);
            m_objRuleBtn.SetActive(true);
            m_objPowerBattleEnterHint.SetActive(true);
            // m_bMessageBox limits the sign-up box to one per screen instance, and m_time0's
            // callback is attached only inside that box's creation callback.
            if(!m_bMessageBox)
            {
                UISystem.Instance.CreateMessageBox("GUI/CommonWindows/Alpha_MsgBox", delegate(UIMessageBox layer)
                {

                    var msg = layer.GetComponent<Alpha_MsgBox>();
                    msg.Init("joinFaction", "dialog_sclose");
                    msg.setFormatInfo(new string[]{m_strCampName});
                    m_time0.SetCallback(SignUpTimeOver);
                });
                m_bMessageBox = true;
            }

        }
        else if (res.Data["mapInfo"]["actStatus"]["openStatus"].ToString() == "2")
        {
            m_objRankBtn.SetActive(true);
            m_objPowerInfoBtn.SetActive(false);
            m_objCollectBtn.SetActive(true);
            m_objRuleBtn.SetActive(false);
            m_strlabelTimeHint.stringID = "factionBattleTime";//活动时间                    
            m_objPowerBattleEnterHint.SetActive(false);
            m_time0.SetCallback(GameOver);
        }
        else if (res.Data["mapInfo"]["actStatus"]["openStatus"].ToString() == "3")
        {
            m_objRankBtn.SetActive(true);
            m_objPowerInfoBtn.SetActive(false);
            m_objCollectBtn.SetActive(true);
            m_objRuleBtn.SetActive(false);
            m_strlabelTimeHint.stringID = "overTime";
            m_objPowerBattleEnterHint.SetActive(false);
            // Once the battle has ended the countdown has no end action.
            m_time0.SetCallback(null);
            
        }
        // While this timer is above zero stations show player counts; HideTOver strips them when
        // it ends.
        m_timeHide.setTime(int.Parse(res.Data["mapInfo"]["userInfo"]["mapPropExpire"].ToString()));
        m_timeHide.SetCallback(HideTOver);
        m_time0.setTime(int.Parse(res.Data["mapInfo"]["actStatus"]["countDown"].ToString()));
        m_JsMapsInfo = res.Data["mapInfo"]["mapPoints"];
        // Map points whose point ID matches no station are skipped.
        for (int i = 0; i < res.Data["mapInfo"]["mapPoints"].Count; ++i)
        {
            string key = res.Data["mapInfo"]["mapPoints"][i]["point"].ToString();
            Station s;
            if (!m_dictStations.TryGetValue(key, out s))
            {
                continue;
            }
            
            s.Init(res.Data["mapInfo"]["mapPoints"][i]);
            // Only while the hide timer runs is AddCount called on each station.
            if (m_timeHide.NowTime > 0 )
            {
                s.AddCount();
            }
        }

        UpdateStatus(res.Data["mapInfo"]);

        m_time1.setTime(int.Parse(res.Data["mapInfo"]["cdTime"]["collectCD"].ToString()));

        m_pobjHero.Init(res.Data["mapInfo"]["userInfo"]);
        // The hero's move cooldown comes from cdTime, not from userInfo.
        m_pobjHero.CD = int.Parse(res.Data["mapInfo"]["cdTime"]["moveCD"].ToString());
        m_labelHonor.text = res.Data["mapInfo"]["userInfo"]["achievementPoint"].ToString();

        Station.UnSelected();

        // From here on pushed map changes are applied.
        isInited = true;
    }

    /// <summary>
    /// Cuts each map label at its first '(', so "A(3)" becomes "A"; a label with no '(' is
    /// unchanged.
    /// </summary>
    private void HideTOver()
    {
        for (int i = 0; i < m_labelMaps.Length;++i )
        {
            m_labelMaps[i].text = m_labelMaps[i].text.Split('(')[0];
        }
    }

    /// <summary>
    /// Applies a pushed JSON update shaped like the map reply's mapInfo, with stoneCnt and
    /// mapPoints. While the hide timer runs, label i takes the userCnt of mapPoints[i], so the
    /// update must list at least as many points as there are labels, in label order. The old count
    /// is replaced, not appended: "A(3)" with userCnt 5 becomes "A(5)".
    /// </summary>
    private void OnFactionMapChanged(string content)
    {
        if (!isInited) return;
        JsonData data = JsonMapper.ToObject(content);
        m_labelStribe.text = data["stoneCnt"]["redForce"].ToString();
        m_labelAlliance.text = data["stoneCnt"]["blueForce"].ToString();
        UpdateStoneCount();
        UpdateStatus(data);

        
        if (m_timeHide.NowTime > 0)
        {
            for (int i = 0; i < m_labelMaps.Length; ++i)
            {
                string[] strs = m_labelMaps[i].text.Split('(');
                m_labelMaps[i].text = strs[0] + "(" + data["mapPoints"][i]["userCnt"].ToString() + ")";
            }
        }
    }
    /// <summary>
    /// Passes each known point's JSON to its station, then sets the buffs. cnt counts stations
    /// whose Type is not "1" and whose Status is the player's faction, and isbroken stays true only
    /// if no such non-type-1 station has Status "0". The companion buff shows when isbroken holds
    /// and cnt is 5 or less: 4 owned shows it, 6 owned hides it. Stations "9" and "13" turn the
    /// attack and heal buffs on or off by ownership.
    /// </summary>
    private void UpdateStatus(JsonData data)
    {
        // Missing or null mapPoints leaves every buff as it was.
        if (data.Contains("mapPoints") && data["mapPoints"] != null)
        {
            int cnt = 0;
            bool isbroken = true;
            for (int i = 0; i < data["mapPoints"].Count; ++i)
            {
                string key = data["mapPoints"][i]["point"].ToString();
                if (m_dictStations.ContainsKey(key))
                {
                    Station s = m_dictStations[key];
                    s.OnChange(data["mapPoints"][i]);
                    if (s.Type != "1" && s.Status == UserData.Instance.MyFaction)
                    {
                        cnt++;
                    }
                    if (s.Type != "1" && s.Status == "0")
                    {
                        isbroken = false;
                    }
                    if (s.ID == "9")
                    {
                        if (s.Status == UserData.Instance.MyFaction)
                        {
                            m_pobjBuffAttack.SetActive(true);
                        }
                        else
                        {
                            m_pobjBuffAttack.SetActive(false);
                        }
                    }
                    if (s.ID == "13")
                    {
                        if (s.Status == UserData.Instance.MyFaction)
                        {
                            m_pobjBuffHeal.SetActive(true);
                        }
                        else
                        {
                            m_pobjBuffHeal.SetActive(false);
                        }
                    }
                }

            }
            if (isbroken && cnt <= 5)
            {
                m_pobjBuffCompanion.SetActive(true);
            }
            else
            {
                m_pobjBuffCompanion.SetActive(false);
            }
            // Re-lays out the buff grid after the icons change visibility.
            m_pobjBuffGrid.Reposition();
        }


    }
    /// <summary>
    /// Handles a pushed battle result. A point that differs from the hero's station moves the hero
    /// there and clears selection, and it must be a known station key. HP ratios, achievePoint and
    /// moveCD are applied when present. isWin equal to 1 picks youWin and anything else youLost,
    /// and the text takes the opponent name. isWin, opponent and achievePoint are read
    /// unconditionally at the end, so the message must carry them.
    /// </summary>
    private void OnFactionUnderAttack(string content)
    {
        JsonData data = JsonMapper.ToObject(content);
        if (data.Contains("point") && data["point"].ToString() != HeroStation.ID)
        {
            m_pobjHero.MoveTo(m_dictStations[data["point"].ToString()]);
            Station.UnSelected();
        }
        if (data.Contains("userHpRatio"))
        {
            m_pobjHero.SetHP(float.Parse(data["userHpRatio"].ToString()), float.Parse(data["cardHpRatio"].ToString())); 
        }
        if (data.Contains("achievePoint"))
        {
            // Points are added to the shown total: label 120 with achievePoint 15 shows 135; the
            // label must hold an integer.
            m_labelHonor.text = (int.Parse(m_labelHonor.text) + int.Parse(data["achievePoint"].ToString())).ToString();
        }
        if (data.Contains("moveCD"))
        {
            m_pobjHero.CD = int.Parse(data["moveCD"].ToString());
        } 
        string msg;
        if (data["isWin"].Equals(1))
        {
            msg = "youWin";
        }
        else
        {
            msg = "youLost";
        }
        msg = Common.FillString(LanguageSystem.Instance.IDTable.GetUIString(msg), new string[]{data["opponent"].ToString()});
        CreateHint(msg, "0", data["achievePoint"].ToString());
    }

    /// <summary>
    /// Pushed notice text appears in the plain Hint0 popup.
    /// </summary>
    private void OnFactionNotice(string content)
    {
        CreateHint(content);
    }    

    /// <summary>
    /// Splits m_energy between the bars by stone share, with integer division and only x changing.
    /// With both counts zero each bar gets 226/2 = 113; if only one side is zero it gets 1 and the
    /// other 225. With blue 3 and red 1, blue gets 226*3/4 = 169 and red 226*1/4 = 56, so rounding
    /// can leave the total slightly under m_energy.
    /// </summary>
    private void UpdateStoneCount()
    {
        if(int.Parse(m_labelAlliance.text) == 0 || int.Parse(m_labelStribe.text) == 0)
        {
            if(int.Parse(m_labelAlliance.text) == 0 && int.Parse(m_labelStribe.text) == 0)
            {
                m_objB.transform.localScale = new Vector3(m_energy/2, m_objB.transform.localScale.y, m_objB.transform.localScale.z);
                m_objR.transform.localScale = new Vector3(m_energy/2, m_objR.transform.localScale.y, m_objR.transform.localScale.z);
            }
            else if(int.Parse(m_labelAlliance.text) == 0)
            {
                m_objB.transform.localScale = new Vector3(1, m_objB.transform.localScale.y, m_objB.transform.localScale.z);
                m_objR.transform.localScale = new Vector3(m_energy - 1, m_objR.transform.localScale.y, m_objR.transform.localScale.z);
            }
            else if(int.Parse(m_labelStribe.text) == 0)
            {
                m_objR.transform.localScale = new Vector3(1, m_objR.transform.localScale.y, m_objR.transform.localScale.z);
                m_objB.transform.localScale = new Vector3(m_energy - 1, m_objB.transform.localScale.y, m_objB.transform.localScale.z);
            }
                
        }
        else
        {
            m_objB.transform.localScale = new Vector3(m_energy * int.Parse(m_labelAlliance.text) / (int.Parse(m_labelAlliance.text) + int.Parse(m_labelStribe.text)), m_objB.transform.localScale.y, m_objB.transform.localScale.z);
            m_objR.transform.localScale = new Vector3(m_energy * int.Parse(m_labelStribe.text) / (int.Parse(m_labelAlliance.text) + int.Parse(m_labelStribe.text)), m_objR.transform.localScale.y, m_objR.transform.localScale.z);
        }
    }

    /// <summary>
    /// The prefab loads asynchronously, so the hint appears only when loading finishes, placed
    /// under this screen at z -50.
    /// </summary>
    public void CreateHint(string info)
    {
        ResourceSystem.LoadAsync("GUI/PowerBattle/Hint0", delegate (Object prefab)
        {
            GameObject hint = Instantiate(prefab) as GameObject;
            hint.transform.parent = gameObject.transform;
            hint.transform.localPosition = new Vector3(0, 0, -50);
            hint.transform.localScale = Vector3.one;
            hint.GetComponent<Hint>().m_strID.text = info;
        });
    }
    /// <summary>
    /// Works like the one-argument overload with the Hint1 prefab, which also shows stone and point
    /// values.
    /// </summary>
    public void CreateHint(string info,string stone, string point)
    {
        ResourceSystem.LoadAsync("GUI/PowerBattle/Hint1", delegate(Object prefab)
        {
            GameObject hint = Instantiate(prefab) as GameObject;
            hint.transform.parent = gameObject.transform;
            hint.transform.localPosition = new Vector3(0, 0, -50);
            hint.transform.localScale = Vector3.one;
            hint.GetComponent<Hint>().m_strID.text = info;
            hint.GetComponent<Hint>().m_stone.text = stone;
            hint.GetComponent<Hint>().m_point.text = point;
        });
    }

    /// <summary>
    /// While the sign-up hint object is visible, this button opens the detailed rules panel instead
    /// of collecting. Otherwise CollectStone is requested. On success cdTime restarts the
    /// collection countdown, the stone count fills both slots of the rewards message, and the honor
    /// label is replaced by the server's achievePoint total rather than added to.
    /// </summary>
    private void OnClickCollect()
    {
        if(m_objPowerBattleEnterHint.activeSelf)
        {
            ResourceSystem.LoadAsync("GUI/PowerBattle/DetailRule", delegate(Object prefab)
                {
                    GameObject obj = Instantiate(prefab) as GameObject;
                    obj.transform.parent = gameObject.transform;
                    obj.transform.localScale = Vector3.one;
                    obj.transform.localPosition = new Vector3(-70, -16 , -100);
                });

            return;
        }
        UISystem.Instance.StartLoading(base.gameObject);
        GameServer.Instance.Request("forceBattle.php?do=CollectStone", null, delegate(GameServer.Response ret)
        {
            UISystem.Instance.OnLoadOK(base.gameObject);
            // Loading is cleared before the success check, so a failed reply is simply dropped.
            if (!ret.Success)
                return;
            m_fCollectCD = int.Parse(ret.Data["cdTime"].ToString());
            m_time1.setTime((int)m_fCollectCD);
            int stone = int.Parse(ret.Data["collectStone"].ToString());
            int honor = int.Parse(ret.Data["achievePoint"].ToString());
            UISystem.Instance.CreateMessageBox("GUI/CommonWindows/Alpha_MsgBox", delegate(UIMessageBox layer)
            {

                var msg = layer.GetComponent<Alpha_MsgBox>();
                msg.Init("factionGetRewards", "dialog_sclose");
                msg.setFormatInfo(new string[] { stone.ToString(), stone.ToString() });
            });
            m_labelHonor.text = honor.ToString();
        });
    }
    /// <summary>
    /// During sign-up the camp member table opens; otherwise the force ranking opens.
    /// </summary>
    private void OnClickRank()
    {
        if(m_objPowerBattleEnterHint.activeSelf)
        { 
            UISystem.Instance.CreateWindow("GUI/PowerBattle/OpponentsTable");
            return;
        }
        UISystem.Instance.CreateWindow("GUI/PowerBattle/ForceRankInterface");
    }
    private void OnClickBack()
    {
        UISystem.Instance.Backward(base.gameObject);
    }
    
    private void OnClickFullsize()
    {
        Fullsize = !Fullsize;
    }
    private void OnClickProp()
    {
        UISystem.Instance.CreateWindow("GUI/PowerBattle/PowerBattleShop");
    }
    private bool m_bMessageBox = false;

    /// <summary>
    /// Acts only while the result label is showing: it hides the label and destroys the effect
    /// container.
    /// </summary>
    private void OnClickResult()
    {
        if(m_strLabelResult.gameObject.transform.gameObject.activeSelf)
        {
            m_strLabelResult.gameObject.transform.gameObject.SetActive(false);
            DestroyObject(m_objEffect);
        }
    }
}
