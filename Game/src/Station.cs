/*
 * A node on the faction battle map, built from a JSON record. Init caches the child texture and
 * label, loads a status texture and routes clicks on the texture to OnClick. OnChange later
 * refreshes the status and the user count. The static SelectedStation holds at most one selected
 * node. A first click selects a node linked to the hero's node, and a second click on a selected
 * node other than the hero's asks the server to move or fight there.
 */
using UnityEngine;
using LitJson;

public class Station : MonoBehaviour
{
    public string ID { get; set; }

    public int Index { get; set; }

    /// <summary>
    /// Type, Production and Capacity read this record on every access, so they need Init to have
    /// run first.
    /// </summary>
    public JsonData Data { get; protected set; }

    public static Station SelectedStation { get; protected set; }

    public bool isSelected { get; protected set; }

    public int UserCount { get; protected set; }

    public string Status { get; protected set; }

    public string Type { get { return Data["type"].ToString(); } }

    public string Production { get { return Data["production"].ToString(); } }

    public string Capacity { get { return Data["bestUserCnt"].ToString(); } }

    private UITexture m_pobjTexture;
    private UILabel m_pobjName;

    public bool isInited { get; protected set; }

    public void Init(JsonData data)
    {
        Data = data;

        m_pobjTexture = GetComponentInChildren<UITexture>();
        m_pobjName = GetComponentInChildren<UILabel>();

        Vector3 pos = m_pobjName.transform.localPosition;
        pos.z = -5f;
        m_pobjName.transform.localPosition = pos;

        Status = data["status"].ToString();
        // UpdateStatus builds its path from the current texture's name, so the texture must be
        // cached before this call.
        UpdateStatus();

        UserCount = int.Parse(data["userCnt"].ToString());

        m_pobjName.text = data["name"].ToString();

        // The collider lets the texture receive clicks, and the drag contents let it drag its
        // panel. The button message then forwards each click to this object's OnClick.
        NGUITools.AddWidgetCollider(m_pobjTexture.gameObject);

        m_pobjTexture.gameObject.AddComponent<UIDragPanelContents>();

        UIButtonMessage buttonMessage = m_pobjTexture.gameObject.GetComponent<UIButtonMessage>();
        if (buttonMessage == null)
        {
            buttonMessage = m_pobjTexture.gameObject.AddComponent<UIButtonMessage>();
        }
        buttonMessage.target = gameObject;

        buttonMessage.trigger = UIButtonMessage.Trigger.OnClick;
        buttonMessage.functionName = "OnClick";

        isSelected = false;

        isInited = true;
    }

    public void AddCount()
    {
        // Keeps the text before the first '(' and appends the count: "Gate (3)" with UserCount 5
        // becomes "Gate (5)". A name with no bracket just gains the suffix.
        string[] name = m_pobjName.text.Split('(');

        m_pobjName.text = name[0] + "(" + UserCount.ToString() + ")";
    }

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

    public bool LinkWith(Station oth)
    {
        // A node counts as linked to itself, so the hero's own node passes the link check in
        // OnSelect.
        if (oth == this)
        {
            return true;
        }
        // Links are read only from this node's record and compared as strings with the other
        // node's ID.
        for (int i = 0; i < Data["linkedPoint"].Count; i++)
        {
            if (Data["linkedPoint"][i].ToString() == oth.ID)
            {
                return true;
            }
        }
        return false;
    }

    public static void UnSelected()
    {
        if (SelectedStation != null)
        {
            SelectedStation.isSelected = false;
            SelectedStation = null;

            // This also hides the map's selection pointer; with no selection, nothing happens.
            MapInterface.Current.m_pobjPointer.gameObject.SetActive(false);
        }
    }

    private void UpdateStatus()
    {
        if (Type == "1")
        {
            return;
        }
        // The new path keeps the current texture name up to its first underscore and appends the
        // status, so "city3_1" with status 2 loads "Imgs/powerBattle/city/city3_2".
        ResourceSystem.LoadAsync("Imgs/powerBattle/city/" + m_pobjTexture.mainTexture.name.Split('_')[0] + "_" + Status, delegate(Object res)
        {
            m_pobjTexture.mainTexture = res as Texture;
        });
    }

    void OnClick()
    {
        if (!isSelected)
        {
            OnSelect();
            return;
        }
        // A second click on the selected node does nothing when it is the hero's own node.
        if (SelectedStation == MapInterface.Current.HeroStation)
        {
            return;
        }
        OnEnter();
    }

    void OnEnter()
    {
        // Loading starts before the request, and the callback ends it first, whatever the result.
        UISystem.Instance.StartLoading(gameObject);
        WWWForm form = new WWWForm();
        form.AddField("point", ID);
        GameServer.Instance.Request("forceBattle.php?do=ForceFight", form, delegate(GameServer.Response ret)
        {
            UISystem.Instance.OnLoadOK(gameObject);
            if (!ret.Success)
            {
                return;
            }
            // Response codes: 4 does nothing, 1 moves the hero here, 2 runs a battle and moves
            // only on a win, and 3 offers to pay to clear the cooldown.
            if (ret.Data["code"].ToString() == "4")
            {
            }
            else if (ret.Data["code"].ToString() == "1")
            {
                MapInterface.Current.m_pobjHero.MoveTo(this);
            }
            else if (ret.Data["code"].ToString() == "2")
            {
                MapInterface.Current.m_pobjHero.Battle(delegate(bool win)
                {
                    if (win)
                    {
                        MapInterface.Current.m_pobjHero.MoveTo(this);
                    }
                });
            }
            else if (ret.Data["code"].ToString() == "3")
            {
                UISystem.Instance.CreateMessageBox("GUI/CommonWindows/Agree_Cancel_MsgBox", delegate(UIMessageBox layer)
                {
                    Agree_Cancel_MsgBox messageBox = layer.GetComponent<Agree_Cancel_MsgBox>();
                    messageBox.Init("clearCdTime");
                    messageBox.Format(new string[1] { ret.Data["Cash"].ToString() });
                    messageBox.SetCallback(delegate(int btn)
                    {
                        if (btn == 1)
                        {
                            UISystem.Instance.StartLoading(gameObject);
                            // The same form gains a Type field and is posted to BuyCD. On success
                            // the cooldown is zeroed, the cash is updated and OnEnter retries with
                            // a fresh form.
                            form.AddField("Type", 1);
                            GameServer.Instance.Request("forceBattle.php?do=BuyCD", form, delegate(GameServer.Response ret2)
                            {
                                UISystem.Instance.OnLoadOK(gameObject);
                                if (!ret2.Success)
                                {
                                    return;
                                }
                                MapInterface.Current.m_pobjHero.CD = 0;
                                UserData.Instance.Info.Cash = int.Parse(ret2.Data["Cash"].ToString());
                                OnEnter();
                            });
                        }
                    });
                });
            }

            // These fields are applied for every response code, after the branch above has run.
            if (ret.Data.Contains("moveCD"))
            {
                MapInterface.Current.m_pobjHero.CD = int.Parse(ret.Data["moveCD"].ToString());
            }
            if (ret.Data.Contains("userHpRatio"))
            {
                MapInterface.Current.m_pobjHero.SetHP(float.Parse(ret.Data["userHpRatio"].ToString()), float.Parse(ret.Data["cardHpRatio"].ToString()));
            }
        });
    }

    void OnSelect()
    {
        if (!MapInterface.Current.HeroStation.LinkWith(this))
        {
            return;
        }
        if (UserData.Instance.MyFaction == "1" && ID == "21" || UserData.Instance.MyFaction == "2" && ID == "1")
        {
            return;
        }
        if (SelectedStation != null)
        {
            SelectedStation.isSelected = false;
        }
        MapInterface.Current.m_pobjPointer.MoveTo(this);
        isSelected = true;

        SelectedStation = this;
    }
}
