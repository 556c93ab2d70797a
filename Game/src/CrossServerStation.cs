/*
 * Drives one station node on the cross-server battle map. Init binds the node's JSON, finds its
 * texture and label, and makes the texture clickable so clicks reach OnClick, and OnChange later
 * refreshes the status and player count. One static SelectedStation is shared by all nodes. The
 * first click on a node linked to the hero's station selects it and moves the map pointer, and a
 * second click asks the server to move there. OnEnter reads the server's code to move, to fight
 * first, or to offer buying off the move cooldown and then retry.
 */
using UnityEngine;
using LitJson;

public class CrossServerStation : MonoBehaviour
{
    UITexture m_pobjTexture;        //图片
    UILabel m_pobjName;             //服务器名字

    /// <summary>
    /// LinkWith compares this as text with the entries of other nodes' linkedPoint lists, and
    /// OnEnter sends it as the point field.
    /// </summary>
    public string ID { get; set; }          //传送点ID
    public int Index { get; set; }          //当前节点链接索引
    public JsonData Data { get; protected set; }            //数据
    /// <summary>
    /// Static, so selecting any node replaces the selection for all nodes.
    /// </summary>
    public static CrossServerStation SelectedStation { get; protected set; } //当前选中的节点
    public bool isSelected { get; protected set; }          //是否被选中
    public int UserCount { get; protected set; }            //人数
    public string Status { get; protected set; }            //状态

    /// <summary>
    /// 节点类型
    /// </summary>
    public string Type { get { return Data["type"].ToString(); } }
    /// <summary>
    /// 节点产量
    /// </summary>
    public string Production { get { return Data["production"].ToString(); } }
    /// <summary>
    /// 节点最佳环境
    /// </summary>
    public string Capacity { get { return Data["bestUserCnt"].ToString(); } }
    /// <summary>
    /// 初始化完毕
    /// </summary>
    public bool isInited { get; protected set; }



    #region 初始化节点数据
    public void Init(JsonData data)
    {
        Data = data;
        // Both lookups take the first matching component among the children, so the station
        // texture and name label must be the first UITexture and UILabel found.
        m_pobjTexture = GetComponentInChildren<UITexture>();
        m_pobjName = GetComponentInChildren<UILabel>();
        Vector3 localVect = m_pobjName.transform.localPosition;
        // Sets the name label's local z to -5, a fixed offset from the texture.
        localVect.z = -5f;
        m_pobjName.transform.localPosition = localVect;
        Status = data["status"].ToString();
        // Must come after the texture lookup and the Status assignment, because UpdateStatus reads
        // both.
        UpdateStatus();
        UserCount = int.Parse(data["userCnt"].ToString());              //玩家数量
        m_pobjName.text = data["name"].ToString();                      //服名称
        NGUITools.AddWidgetCollider(m_pobjTexture.gameObject);
        // The added UIDragPanelContents lets drags that start on the station still scroll the map
        // panel.
        m_pobjTexture.gameObject.AddComponent<UIDragPanelContents>();
        UIButtonMessage btn = m_pobjTexture.gameObject.GetComponent<UIButtonMessage>();
        // An existing button on the prefab is reused, so a second Init does not stack components.
        if (btn == null)
        {
            btn = m_pobjTexture.gameObject.AddComponent<UIButtonMessage>();
        }
        btn.target = gameObject;
        btn.trigger = UIButtonMessage.Trigger.OnClick;
        btn.functionName = "OnClick";
        isSelected = false;
        // OnChange ignores updates until this flag is set, because Data and the texture are not
        // bound before then.
        isInited = true;
    }
    #endregion

    #region 玩家数量(实时)
    public void AddCount()
    {
        // Keeps the text before the first '(' and appends the current count. For example,
        // "Keep(3)" with UserCount 5 becomes "Keep(5)", and a name without '(' just gains the
        // suffix.
        string[] array = m_pobjName.text.Split('(');
        m_pobjName.text = array[0] + "(" + UserCount.ToString() + ")";
    }
    #endregion

    #region 当节点数量或状态发生改变时
    public void OnChange(JsonData data)
    {
        if (!isInited)
        {
            return;
        }
        Status = data["status"].ToString();
        UserCount = int.Parse(data["userCnt"].ToString());
        UpdateStatus();
    }
    #endregion

    #region 逻辑是否能创建到达点  
    /// <summary>
    /// 逻辑是否能创建到达点
    /// </summary>
    /// <param name="oth">终点</param>
    /// <returns></returns>
    public bool LinkWith(CrossServerStation oth)                           //逻辑是否能创建到达点
    {
        // A node counts as linked to itself, so the hero's own station passes the check in
        // OnSelect.
        if (oth == this)
        {
            return true;
        }
        for (int i = 0; i < Data["linkedPoint"].Count; i++)
        {
            if (Data["linkedPoint"][i].ToString() == oth.ID)
            {
                return true;
            }
        }
        return false;
    }
    #endregion

    #region 取消选中状态
    public static void UnSelected()
    {
        if (SelectedStation != null)
        {
            SelectedStation.isSelected = false;
            SelectedStation = null;
            // Hiding the map pointer is part of clearing the selection, and it happens only when a
            // node was selected.
            CrossServerBattleMap.Current.m_pobjPointer.gameObject.SetActive(false);
        }
    }
    #endregion

    #region 更新状态
    /// <summary>出生点特殊判断</summary>
    void UpdateStatus()                                           //状态改变更新
    {
        // Nodes of type "1" keep their prefab texture and never change image by status.
        if (Type == "1")
        {
            return;
        }
        // Builds the image path from the part of the current texture name before the first '_'
        // plus the status. For example, a texture "city3_1" with status "2" loads "city3_2". The
        // texture is replaced when the load finishes.
        ResourceSystem.LoadAsync("Imgs/powerBattle/city/" + m_pobjTexture.mainTexture.name.Split('_')[0] + "_" + Status, delegate(UnityEngine.Object res)
        {
            m_pobjTexture.mainTexture = res as Texture;
        });
    }
    #endregion

    #region 鼠标点击
    /// <summary>
    /// 鼠标点击
    /// </summary>
    void OnClick()
    {
        if (!isSelected)//没被选择
        {
            OnSelect();
        }
        else
        {
            // A second click on the selected node moves there, unless that node is the hero's
            // current station.
            if (SelectedStation == CrossServerBattleMap.Current.HeroStation)
            {
                return;
            }
            OnEnter();
        }
    }
    #endregion

    #region 移动节点
    /// <summary>
    /// 移动节点
    /// </summary>
    void OnEnter()                                                  //移动事件
    {
        UISystem.Instance.StartLoading(gameObject);
        WWWForm form = new WWWForm();
        form.AddField("Sign", UserData.Instance.CrossServer.GetSign());
        form.AddField("Domain", GameClient.Instance.m_strHost);
        form.AddField("Time", UserData.Instance.CrossServer.Gettime());
        form.AddField("Uid", UserData.Instance.Info.UID);
        form.AddField("point", ID);
        GameServer.Instance.Request(UserData.Instance.CrossServer.GetBattleServer() + "crossServerBattle.php?do=ForceFight", form, delegate(GameServer.Response ret)//forceFight

        {
            UISystem.Instance.OnLoadOK(gameObject);
            if (!ret.Success)
            {
                GameClient.Instance.PopGeneralMessageBox(string.Empty, ret.ErrorMessage, null);
                return;
            }
            // Code "4" does nothing, and "1" moves the hero. Code "2" runs a battle and moves only
            // on a win, and "3" offers to pay to clear the cooldown.
            if (ret.Data["code"].ToString() == "4")
            {

            }
            else if (ret.Data["code"].ToString() == "1")
            {
                CrossServerBattleMap.Current.m_pobjHero.MoveTo(this);
            }
            else if (ret.Data["code"].ToString() == "2")
            {
                CrossServerBattleMap.Current.m_pobjHero.Battle(delegate(bool win)
                {
                    if (win)
                    {
                        CrossServerBattleMap.Current.m_pobjHero.MoveTo(this);
                    }
                });
            }
            else if (ret.Data["code"].ToString() == "3")
            {
                UISystem.Instance.CreateMessageBox("GUI/CommonWindows/Agree_Cancel_MsgBox", delegate(UIMessageBox layer)
                {
                    Agree_Cancel_MsgBox mb = layer.GetComponent<Agree_Cancel_MsgBox>();
                    mb.Init("clearCdTime");
                    mb.Format(new string[] { ret.Data["Cash"].ToString() });
                    mb.SetCallback(delegate(int btn)
                    {
                        if (btn == 1)
                        {
                            UISystem.Instance.StartLoading(gameObject);
                            form.AddField("Sign", UserData.Instance.CrossServer.GetSign());
                            form.AddField("Domain", GameClient.Instance.m_strHost);
                            form.AddField("Time", UserData.Instance.CrossServer.Gettime());
                            form.AddField("Uid", UserData.Instance.Info.UID);
                            form.AddField("Type", 1);
                            GameServer.Instance.Request(UserData.Instance.CrossServer.GetBattleServer() + "crossServerBattle.php?do=BuyCD", form, delegate(GameServer.Response ret2)
                            {
                                UISystem.Instance.OnLoadOK(gameObject);
                                if (!ret2.Success)
                                {
                                    GameClient.Instance.PopGeneralMessageBox(string.Empty, ret2.ErrorMessage, null);
                                    return;
                                }
                                // After a successful purchase, the cooldown is zeroed and the
                                // balance updated before OnEnter repeats the move request.
                                CrossServerBattleMap.Current.m_pobjHero.CD = 0;
                                UserData.Instance.Info.Cash = int.Parse(ret2.Data["Cash"].ToString());
                                OnEnter();
                            }
                            );
                        }
                    }
                    );
                }
                );
            }
            // These updates run after the code branch for every successful response that carries
            // the fields. cardHpRatio is read whenever userHpRatio is present.
            if (ret.Data.Contains("moveCD"))
            {
                CrossServerBattleMap.Current.m_pobjHero.CD = int.Parse(ret.Data["moveCD"].ToString());
            }
            if (ret.Data.Contains("userHpRatio"))
            {
                CrossServerBattleMap.Current.m_pobjHero.SetHP(float.Parse(ret.Data["userHpRatio"].ToString()), float.Parse(ret.Data["cardHpRatio"].ToString()));
            }
        }
        );
    }
    #endregion

    #region 选中节点
    void OnSelect()                                             //选中节点
    {
        // Only nodes linked to the hero's current station, or that station itself, can be
        // selected.
        if (!CrossServerBattleMap.Current.HeroStation.LinkWith(this))
        {
            return;
        }
        // Faction "1" cannot select station "21", and faction "2" cannot select station "1".
        if ((UserData.Instance.MyCrossServerFaction == "1" && ID == "21")
            || (UserData.Instance.MyCrossServerFaction == "2" && ID == "1"))
        {
            return;
        }
        if (SelectedStation != null)
        {
            // Only the previous node's flag is cleared here. The pointer is moved to this node
            // next.
            SelectedStation.isSelected = false;
        }
        CrossServerBattleMap.Current.m_pobjPointer.MoveTo(this);
        isSelected = true;
        SelectedStation = this;
    }
    #endregion

}
