/*
 * Lets the player spend anger on one of three buffs fetched from the server, and clear a buff
 * cooldown for cash. OnLoad and OnClickRefresh ask for the buff list, and OnGetBuffer fills the
 * labels, icons and button states from it. It keeps the response in m_JsData, which the exchange
 * and clear handlers read later. SetT starts a countdown in seconds, and Update recomputes what
 * remains each frame from real time. Each server action starts the loading overlay, and its
 * response handler ends it. A refresh during a cooldown first goes through the clear dialog, and
 * m_bRefresh makes OnAckClear refresh once the clear succeeds.
 */
using UnityEngine;
using LitJson;

public class AngerMain : UILayer
{
    public StringIDLabel m_labelContent1;
    public StringIDLabel m_labelContent2;
    public StringIDLabel m_labelContent3;
    public UILabel m_labelCount1;
    public UILabel m_labelCount2;
    public UILabel m_labelCount3;
    public UISprite m_spriteBtn1;
    public UISprite m_spriteBtn2;
    public UISprite m_spriteBtn3;
    public UITexture m_texBuff1;
    public UITexture m_texBuff2;
    public UITexture m_texBuff3;
    public UILabel m_labelAnger;
    public GameObject m_objBtnTimeAdd;
    public UITexture m_TexBuff;
    /// <summary>
    /// Real time at which the current countdown began.
    /// </summary>
    private float m_fSTime;
    /// <summary>
    /// Seconds left, recomputed every frame by Update from m_n32Total and m_fSTime.
    /// </summary>
    private int m_n32Time;
    /// <summary>
    /// Seconds the countdown had when SetT started it; Update subtracts the elapsed time from this.
    /// </summary>
    private int m_n32Total=0;
    public UILabel m_labelTime;
    /// <summary>
    /// Last buff-list response, assigned only in OnGetBuffer; the exchange buttons and the clear
    /// price read slots 0 to 2 of its Buffers.
    /// </summary>
    JsonData m_JsData;
    /// <summary>
    /// Set by OnClickRefresh when a cooldown is running; OnAckClear reads it and clears it.
    /// </summary>
    bool m_bRefresh = false;
    /// <summary>
    /// Tip text of the buff the player holds, set by SetBuffShow and shown by OnClickBuffShow.
    /// </summary>
    private string m_strBuffTip=string.Empty;
    protected override void OnLoad(UISystem.Navigation op)
    {
        // Keeps the loading overlay up until OnGetBuffer calls OnLoadOK.
        op.startLoading = true;
        GameServer.Instance.Request("dungeon.php?do=Buffer", null, OnGetBuffer);
    }

    /// <summary>
    /// Handles both the first load and every RefreshBuffer response, so it must rebuild all button
    /// state from scratch.
    /// </summary>
    void OnGetBuffer(GameServer.Response res)
    {
        // The overlay is closed before the failure check, so it also closes on error; a failed
        // response closes the window.
        UISystem.Instance.OnLoadOK(gameObject);
        if (res.NetError == true || res.Success == false)
        {
            UISystem.Instance.Backward(gameObject);
            return;
        }

        m_JsData = res.Data;
        // Expects Buffers to have at least three entries, each with Content, Anger and BuffId.
        m_labelContent1.text = m_JsData["Buffers"][0]["Content"].ToString();
        m_labelCount1.text = m_JsData["Buffers"][0]["Anger"].ToString();
        m_labelContent2.text = m_JsData["Buffers"][1]["Content"].ToString();
        m_labelCount2.text = m_JsData["Buffers"][1]["Anger"].ToString();
        m_labelContent3.text = m_JsData["Buffers"][2]["Content"].ToString();
        m_labelCount3.text = m_JsData["Buffers"][2]["Anger"].ToString();
        // Icons load from Imgs/anger/<BuffId>; if none is found, that icon object is hidden and
        // the id is logged.
        ResourceSystem.LoadAsync("Imgs/anger/" + m_JsData["Buffers"][0]["BuffId"].ToString(),
            (Object texture) =>
            {
                m_texBuff1.mainTexture = texture as Texture;
                if (m_texBuff1.mainTexture == null)
                {
                    m_texBuff1.gameObject.SetActive(false);
                    DebugLog.Log("header pic " + m_JsData["Buffers"][0]["BuffId"].ToString() + " is Null");
                }
            }
        );
        ResourceSystem.LoadAsync("Imgs/anger/" + m_JsData["Buffers"][1]["BuffId"].ToString(),
            (Object texture) =>
            {
                m_texBuff2.mainTexture = texture as Texture;
                if (m_texBuff2.mainTexture == null)
                {
                    m_texBuff2.gameObject.SetActive(false);
                    DebugLog.Log("header pic " + m_JsData["Buffers"][1]["BuffId"].ToString() + " is Null");
                }
            }
        );
        ResourceSystem.LoadAsync("Imgs/anger/" + m_JsData["Buffers"][2]["BuffId"].ToString(),
            (Object texture) =>
            {
                m_texBuff3.mainTexture = texture as Texture;
                if (m_texBuff3.mainTexture == null)
                {
                    m_texBuff3.gameObject.SetActive(false);
                    DebugLog.Log("header pic " + m_JsData["Buffers"][2]["BuffId"].ToString() + " is Null");
                }
            }
        );

        // BufferCd is the cooldown in seconds. At zero or less, the label is not set here, but the
        // next Update frame writes 00:00:00 because the total is 0.
        if (int.Parse(m_JsData["BufferCd"].ToString()) <= 0)
        {
            m_n32Total = 0;
            m_n32Time = 0;
            m_objBtnTimeAdd.SetActive(false);
        }
        else
        {
            SetT(int.Parse(m_JsData["BufferCd"].ToString()));
        }
        
        // All three buttons are reset to the enabled red state first, since an earlier load or
        // exchange may have grayed or blackened them.
        m_spriteBtn1.spriteName = "button_rect_red";
        m_spriteBtn2.spriteName = "button_rect_red";
        m_spriteBtn3.spriteName = "button_rect_red";
        m_spriteBtn1.gameObject.transform.parent.GetComponent<BoxCollider>().enabled = true;
        m_spriteBtn2.gameObject.transform.parent.GetComponent<BoxCollider>().enabled = true;
        m_spriteBtn3.gameObject.transform.parent.GetComponent<BoxCollider>().enabled = true;
        Common.setGrayColor(m_spriteBtn1.gameObject, false);
        Common.setGrayColor(m_spriteBtn2.gameObject, false);
        Common.setGrayColor(m_spriteBtn3.gameObject, false);
        // Each DisableBuff id is matched against the three slot ids. A match grays that button and
        // disables the collider on its parent, which is what takes the click.
        for (int a = 0; a < m_JsData["DisableBuff"].Count; a++)
        {
            if (m_JsData["DisableBuff"][a].ToString() == m_JsData["Buffers"][0]["BuffId"].ToString())
            {                
                Common.setGrayColor(m_spriteBtn1.gameObject, true);
                m_spriteBtn1.gameObject.transform.parent.GetComponent<BoxCollider>().enabled = false;
            }
            else if (m_JsData["DisableBuff"][a].ToString() == m_JsData["Buffers"][1]["BuffId"].ToString())
            {
                Common.setGrayColor(m_spriteBtn2.gameObject, true);
                m_spriteBtn2.gameObject.transform.parent.GetComponent<BoxCollider>().enabled = false;
            }
            else if (m_JsData["DisableBuff"][a].ToString() == m_JsData["Buffers"][2]["BuffId"].ToString())
            {
                Common.setGrayColor(m_spriteBtn3.gameObject, true);
                m_spriteBtn3.gameObject.transform.parent.GetComponent<BoxCollider>().enabled = false;
            }
            else { }
        }       
        // Without a held-buff texture, or when it is the texture with this name, the held-buff
        // collider is turned off so the tip cannot be opened.
        if (m_TexBuff.mainTexture == null || m_TexBuff.mainTexture.name == "round_dangqianwujiacheng")
        {
            m_TexBuff.transform.parent.gameObject.GetComponent<BoxCollider>().enabled = false;
        }
    }
    /// <summary>
    /// Both m_n32Total and m_fSTime are reset together, because Update derives the remaining time
    /// from the pair.
    /// </summary>
    void SetT(int t)
    {
        m_n32Time = t;
        m_n32Total = t;
        m_fSTime = Time.realtimeSinceStartup;
        if (t > 0)
        {
            m_objBtnTimeAdd.SetActive(true);
            m_labelTime.text = ShowTime(t);
        }
        else
        {
            m_objBtnTimeAdd.SetActive(false);
            m_labelTime.text = "00:00:00";
        }
    }
    /// <summary>
    /// Formats seconds as HH:MM:SS and drops the hour part when it is zero. For example, 3725 gives
    /// 01:02:05 and 125 gives 02:05. When hours are 0, str stays null, and C# concatenation treats
    /// null as an empty string.
    /// </summary>
    private string ShowTime(int t)
    {
        string str = null;
        string hour = (t / 3600).ToString();
        string min = (t % 3600 / 60).ToString();
        string sec = (t % 3600 % 60).ToString();
        // Hours with two or more digits are used as they are, so 360000 gives 100:00:00.
        if (hour.Length >= 2)
        {
            str = hour + ":";
        }
        else
        {
            if (hour != "0" && hour.Length == 1)
            {
                str = "0" + hour + ":";
            }
        }
        if (min.Length == 2)
        {
            str = str + min + ":";
        }
        else
        {
            str = str + "0" + min + ":";
        }
        if (sec.Length == 2)
        {
            str += sec;
        }
        else
        {
            str = str + "0" + sec;
        }
        return str;
    }
    /// <summary>
    /// Truncation of the float result counts down in whole seconds. For example, a total of 90 with
    /// 30.6 s elapsed gives (int)59.4 = 59, shown as 00:59.
    /// </summary>
    void Update()
    {
        m_n32Time = (int)(m_n32Total - (Time.realtimeSinceStartup - m_fSTime));
        if (m_n32Time > 0)
        {            
            m_labelTime.text = ShowTime(m_n32Time);
        }
        else
        {
            // Once expired, the total stays 0, so later frames keep showing zeros and keep the add
            // button hidden.
            m_n32Total = 0;
            m_n32Time = 0;
            m_objBtnTimeAdd.SetActive(false);
            m_labelTime.text = "00:00:00";
        }
    }
    /// <summary>
    /// Called by DungeonBattle when it opens this window, and by OnExchange after a purchase. A
    /// null buffid only clears the texture and leaves the collider and tip as they were.
    /// </summary>
    public void SetBuffShow(string buffid, string tip)
    {
        if (buffid == null)
        {
            m_TexBuff.mainTexture = null;
        }
        else
        {
            m_TexBuff.gameObject.transform.parent.gameObject.GetComponent<BoxCollider>().enabled = true;
            m_strBuffTip = tip;
            ResourceSystem.LoadAsync("Imgs/anger/" + buffid, (Object texture) =>
            {
                m_TexBuff.mainTexture = texture as Texture;

                if (m_TexBuff.mainTexture == null)
                {
                    DebugLog.Log("header pic " + buffid + " is Null");
                }
            });
        }
    }

    void OnClickBuffShow()
    {
       // Shows the held buff's tip in a closable message box.
       UISystem.Instance.CreateMessageBox("GUI/CommonWindows/Alpha_MsgBox", (UIMessageBox layer) =>
        {
            Alpha_MsgBox msg_box = layer.GetComponent<Alpha_MsgBox>();

            msg_box.setInfoText(m_strBuffTip);
            msg_box.setHintsID("dialog_sclose");
        });
    }

    void OnClickBack()
    {
        UISystem.Instance.Backward(gameObject);
    }
    void OnClickAdd()
    {
        // Asks for confirmation; OnBuy receives the dialog result, and only 1 sends the purchase.
        UISystem.Instance.CreateMessageBox("GUI/CommonWindows/Agree_Cancel_Buy_MsgBox", (UIMessageBox layer) =>
        {
            Agree_Cancel_Buy_MsgBox win = layer.GetComponent<Agree_Cancel_Buy_MsgBox>();
            win.Init("buyAngerTips");
            win.SetCallback(OnBuy);
        });
    }
    void OnBuy(int ret)
    {
        if (ret ==1)
        {
            GameServer.Instance.Request("dungeon.php?do=BuyAnger", null, OnAckBuy);
            UISystem.Instance.StartLoading(gameObject);
        }
    }
    void OnAckBuy(GameServer.Response res)
    {
        UISystem.Instance.OnLoadOK(gameObject);
        if (res.NetError == true || res.Success == false)
        {
            return;
        }
        // The response Cash is the amount spent and is subtracted from the local balance; Anger is
        // the new total to display.
        UserData.Instance.Info.Cash -= int.Parse(res.Data["Cash"].ToString());
        m_labelAnger.text = res.Data["Anger"].ToString();
    }

    void OnClickExchange1()
    {
        // Each of the three exchange buttons buys the buff in its slot of the last loaded list, at
        // that slot's Anger price.
        OnExchange(m_JsData["Buffers"][0]["BuffId"].ToString(), m_JsData["Buffers"][0]["Content"].ToString(), int.Parse(m_JsData["Buffers"][0]["Anger"].ToString()));
    }
    void OnClickExchange2()
    {
        OnExchange(m_JsData["Buffers"][1]["BuffId"].ToString(), m_JsData["Buffers"][1]["Content"].ToString(), int.Parse(m_JsData["Buffers"][1]["Anger"].ToString()));
    }
    void OnClickExchange3()
    {
        OnExchange(m_JsData["Buffers"][2]["BuffId"].ToString(), m_JsData["Buffers"][2]["Content"].ToString(), int.Parse(m_JsData["Buffers"][2]["Anger"].ToString()));
    }
    /// <summary>
    /// On success, this blackens and disables the slots the server now lists as disabled, and shows
    /// the bought buff as held with its Content as tip. It then lowers the shown anger by the
    /// price; for example, 120 with a price of 30 becomes 90.
    /// </summary>
    void OnExchange(string id, string tip, int anger)
    {
        WWWForm form = new WWWForm();
        form.AddField("BuffId", id);
        GameServer.Instance.Request("dungeon.php?do=BuyBuffer", form, (GameServer.Response res) => {
            UISystem.Instance.OnLoadOK(gameObject);
            if (res.NetError == true || res.Success == false)
            {
                return;
            }
            for (int a = 0; a < res.Data["DisableBuff"].Count; a++)
            {
                if (res.Data["DisableBuff"][a].ToString() == m_JsData["Buffers"][0]["BuffId"].ToString())
                {
                    m_spriteBtn1.spriteName = "black";
                    m_spriteBtn1.gameObject.transform.parent.GetComponent<BoxCollider>().enabled = false;
                    Common.setGrayColor(m_spriteBtn1.gameObject, true);
                }
                else if (res.Data["DisableBuff"][a].ToString() == m_JsData["Buffers"][1]["BuffId"].ToString())
                {
                    m_spriteBtn2.spriteName = "black";
                    m_spriteBtn2.gameObject.transform.parent.GetComponent<BoxCollider>().enabled = false;
                    Common.setGrayColor(m_spriteBtn2.gameObject, true);
                }
                else if (res.Data["DisableBuff"][a].ToString() == m_JsData["Buffers"][2]["BuffId"].ToString())
                {
                    m_spriteBtn3.spriteName = "black";
                    m_spriteBtn3.gameObject.transform.parent.GetComponent<BoxCollider>().enabled = false;
                    Common.setGrayColor(m_spriteBtn3.gameObject, true);
                }
                else
                {

                }
            }
            SetBuffShow(id, tip);
            m_labelAnger.text = (int.Parse(m_labelAnger.text) - anger).ToString();
            });
        // The overlay starts after the request is sent; the response lambda ends it with OnLoadOK.
        UISystem.Instance.StartLoading(gameObject);
    }
    void OnClickClear()
    {
        UISystem.Instance.CreateMessageBox("GUI/CommonWindows/Agree_Cancel_Buy_MsgBox", (UIMessageBox layer) =>
        {
            Agree_Cancel_Buy_MsgBox win = layer.GetComponent<Agree_Cancel_Buy_MsgBox>();
            string[] para = new string[2];
            // The price is ceil(remaining seconds / CdTime) * CdCash, using m_n32Time at the time
            // of the click. For example, 250 s with a CdTime of 100 and a CdCash of 10 gives (2 +
            // 1) * 10 = 30.
            para[0] = ((m_n32Time / int.Parse(m_JsData["CdTime"].ToString()) + (m_n32Time % int.Parse(m_JsData["CdTime"].ToString()) == 0 ? 0 : 1)) * int.Parse(m_JsData["CdCash"].ToString())).ToString();
            win.Init("clearBufferCDDesc$0", para);
            win.SetCallback(OnClear);
        });
    }
    void OnClear(int ret)
    {
        if (ret == 1)
        {
            GameServer.Instance.Request("dungeon.php?do=ClearBufferCd", null, OnAckClear);
            UISystem.Instance.StartLoading(gameObject);
        }
    }
    void OnAckClear(GameServer.Response res)
    {
        UISystem.Instance.OnLoadOK(gameObject);
        if (res.NetError == true || res.Success == false)
        {
            return;
        }
        // Cash spent is subtracted locally and the countdown is set to zero.
        UserData.Instance.Info.Cash -= int.Parse(res.Data["Cash"].ToString());
        SetT(0);
        // A refresh waiting on this clear is sent now, and its response goes through OnGetBuffer
        // like a first load.
        if(m_bRefresh)
        {
            m_bRefresh = false;
            GameServer.Instance.Request("dungeon.php?do=RefreshBuffer", null, OnGetBuffer);
            UISystem.Instance.StartLoading(gameObject);
        }
    }

    void OnClickRefresh()
    {
        // The add-time button is active exactly while a cooldown runs, so that is when payment
        // must come first. If the clear dialog is cancelled, m_bRefresh stays set for the next
        // successful clear.
        if (m_objBtnTimeAdd.activeSelf)
        {
            m_bRefresh = true;
            OnClickClear();
        }
        else
        {
            GameServer.Instance.Request("dungeon.php?do=RefreshBuffer", null, OnGetBuffer);
            UISystem.Instance.StartLoading(gameObject);
        }
    }
}
