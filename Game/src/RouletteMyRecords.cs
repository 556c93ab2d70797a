/*
 * Shows the player's own roulette history one record at a time. OnLoad asks the server for a list
 * of 5 records of type 0. OnAckGetHistory leaves the layer if the request fails or the list is
 * empty; otherwise it stores the records and draws the first one. Drawing a record fills the bet
 * table from its antes, lights the winning roller slot and each bet panel entry in its prize list,
 * and sets the prize labels and the page hint. OnClickRight and OnClickLeft redraw from the stored
 * JSON, keeping m_n32CurID between 1 and m_n32IDMax.
 */
using UnityEngine;

public class RouletteMyRecords : RouletteInterface
{
    public StringIDLabel m_strLabelLeft;
    public StringIDLabel m_strLabelRight;
    public StringIDLabel m_strlabelHint;

    /// <summary>
    /// One-based position of the record on screen. Read as a zero-based index into m_JsData, it
    /// names the next record, which OnClickRight relies on.
    /// </summary>
    private int m_n32CurID;
    /// <summary>
    /// Number of records received, and the upper bound for m_n32CurID.
    /// </summary>
    private int m_n32IDMax;
    private LitJson.JsonData m_JsData;

    /// <summary>
    /// Starts the loading state, sends the record request and shows the current token count. The
    /// loading state is closed in OnAckGetHistory on every path.
    /// </summary>
    protected override void OnLoad(UISystem.Navigation op)
    {
        Init();
        op.startLoading = true;
        WWWForm form = new WWWForm();
        form.AddField("type", "0");
        form.AddField("suid", Singleton<PlayGroundData>.Instance.m_strSuid);
        form.AddField("listnum", "5");
        form.AddField("page", "1");
        PlayGroundServer.Instance.Request2("roulette.php?do=getRecords", form, OnAckGetHistory);
        m_dictBetTable.Clear();
        m_pobjTokens.text = Singleton<PlayGroundData>.Instance.m_n32Tokens.ToString();
        Panel.Lock();
    }

    void OnAckGetHistory(PlayGroundServer.Response res)
    {
        // Closes the loading state before going back, as every exit from this callback does.
        if (!res.Success)
        {
            UISystem.Instance.OnLoadOK(gameObject);
            UISystem.Instance.Backward(gameObject);
            return;
        }
        Clear(false);

        // With no records the player gets a message box and the layer goes back instead of showing
        // an empty page.
        if (res.Data["records"].Count <= 0)
        {
            UISystem.Instance.OnLoadOK(gameObject);
            UISystem.Instance.CreateMessageBox("GUI/CommonWindows/Alpha_MsgBox", delegate(UIMessageBox layer)
            {
                Alpha_MsgBox info = layer.GetComponent<Alpha_MsgBox>();
                info.Init("arcade_g1_no_record", "dialog_sclose");               
            });
            UISystem.Instance.Backward(gameObject);
            return;
        }

        m_JsData = res.Data["records"];

        m_dictBetTable.Clear();
        // Each ante entry gives a bet id and a token amount, both parsed from their string form
        // into the bet table.
        for (int i = 0; i < res.Data["records"][0]["antes"].Count; i++)
        {
            SetBetTable(int.Parse(res.Data["records"][0]["antes"][i]["id"].ToString()), int.Parse(res.Data["records"][0]["antes"][i]["token"].ToString()));
        }
        // Lets any component on this object or its children that handles OnRefreshTokens redraw
        // from the table just filled.
        BroadcastMessage("OnRefreshTokens", SendMessageOptions.DontRequireReceiver);
        UISystem.Instance.OnLoadOK(gameObject);
        // The first record is shown, so the hint is formatted with 1 and the record count, for
        // example 1 and 5.
        m_n32CurID = 1;
        m_n32IDMax = res.Data["records"].Count;
        string[] param = new string[2];
        param[0] = m_n32CurID.ToString();
        param[1] = m_n32IDMax.ToString();
        m_strlabelHint.Format(param);

        param = new string[1];
        param[0] = res.Data["records"][0]["prize"]["token"].ToString();
        m_strLabelRight.Format(param);
        // A bigPrize of -1 marks a record without a big prize, so the left label is hidden.
        if ((int)res.Data["records"][0]["prize"]["bigPrize"] == -1)
        {
            m_strLabelLeft.gameObject.SetActive(false);
        }
        else
        {
            m_strLabelLeft.gameObject.SetActive(true);
            param = new string[1];
            param[0] = res.Data["records"][0]["prize"]["bigPrize"].ToString();
            m_strLabelLeft.Format(param);
        }
        // Lights the roller slot whose bet ID equals the prize id.
        m_pobjRoller.LightUP(int.Parse(res.Data["records"][0]["prize"]["id"].ToString()));   
        
    	// prizeList is a comma-separated list of ids. Each part is parsed and lit on the bet
    	// panel.
    	string sstr = res.Data["records"][0]["prize"]["prizeList"].ToString();
        string[] sArray = sstr.Split(',');
        for (int i = 0; i <sArray.Length; i++)
        {
            m_pobjBetPanel.LightUP(int.Parse(sArray[i].ToString()));
        }    
                
    }

    /// <summary>
    /// Refreshes the token label from the shared player data every frame, so a count changed
    /// elsewhere shows up here.
    /// </summary>
    void Update()
    {
        m_pobjTokens.text = Singleton<PlayGroundData>.Instance.m_n32Tokens.ToString();
    }

    void OnClickRight()
    {
        
        // Stops at the last record. With 5 records and m_n32CurID at 5, 6 exceeds 5 and nothing
        // changes.
        if (m_n32CurID + 1 > m_n32IDMax)
        {
            return;
        }
        // Clears the previous record's highlights before the new ones are lit.
        Clear(false);
        m_dictBetTable.Clear();
        // m_n32CurID still holds the old one-based position, so as an index it picks the next
        // record. From position 1 this reads m_JsData[1], the second record.
        for (int i = 0; i < m_JsData[m_n32CurID]["antes"].Count; i++)
        {
            SetBetTable(int.Parse(m_JsData[m_n32CurID]["antes"][i]["id"].ToString()), int.Parse(m_JsData[m_n32CurID]["antes"][i]["token"].ToString()));
        }
        BroadcastMessage("OnRefreshTokens", SendMessageOptions.DontRequireReceiver);
        string[] param = new string[1];
        param[0] = m_JsData[m_n32CurID]["prize"]["bigPrize"].ToString();
        m_strLabelLeft.Format(param);

        param[0] = m_JsData[m_n32CurID]["prize"]["token"].ToString();
        m_strLabelRight.Format(param);
        if ((int)m_JsData[m_n32CurID]["prize"]["bigPrize"] == -1)
        {
            m_strLabelLeft.gameObject.SetActive(false);
        }
        else
        {
            m_strLabelLeft.gameObject.SetActive(true);
            param = new string[1];
            param[0] = m_JsData[m_n32CurID]["prize"]["bigPrize"].ToString();
            m_strLabelLeft.Format(param);
        }

        m_pobjRoller.LightUP(int.Parse(m_JsData[m_n32CurID]["prize"]["id"].ToString()));
        string sstr = m_JsData[m_n32CurID]["prize"]["prizeList"].ToString();
        string[] sArray = sstr.Split(',');
        for (int i = 0; i < sArray.Length; i++)
        {
            m_pobjBetPanel.LightUP(int.Parse(sArray[i].ToString()));
        }

        // The position advances only after drawing, so the hint matches the record just drawn, for
        // example 2 of 5.
        m_n32CurID++;
        string[] param1 = new string[2];
        param1[0] = m_n32CurID.ToString();
        param1[1] = m_n32IDMax.ToString();
        m_strlabelHint.Format(param1);
    }

    void OnClickLeft()
    {
        
        // Stops at the first record, because position 1 would step to 0.
        if (m_n32CurID - 1 <= 0)
        {
            return;
        }
        Clear(false);
        // Decrementing first makes m_n32CurID - 1 the zero-based index of the record to show. From
        // position 2 this draws m_JsData[0].
        m_n32CurID--;
        m_dictBetTable.Clear();
        for (int i = 0; i < m_JsData[m_n32CurID - 1]["antes"].Count; i++)
        {
            SetBetTable(int.Parse(m_JsData[m_n32CurID - 1]["antes"][i]["id"].ToString()), int.Parse(m_JsData[m_n32CurID - 1]["antes"][i]["token"].ToString()));
        }
        BroadcastMessage("OnRefreshTokens", SendMessageOptions.DontRequireReceiver);
        string[] param = new string[1];
        param[0] = m_JsData[m_n32CurID - 1]["prize"]["bigPrize"].ToString();
        m_strLabelLeft.Format(param);

        param[0] = m_JsData[m_n32CurID - 1]["prize"]["token"].ToString();
        m_strLabelRight.Format(param);
        if ((int)m_JsData[m_n32CurID - 1]["prize"]["bigPrize"] == -1)
        {
            m_strLabelLeft.gameObject.SetActive(false);
        }
        else
        {
            m_strLabelLeft.gameObject.SetActive(true);
            param = new string[1];
            param[0] = m_JsData[m_n32CurID - 1]["prize"]["bigPrize"].ToString();
            m_strLabelLeft.Format(param);
        }

        m_pobjRoller.LightUP(int.Parse(m_JsData[m_n32CurID - 1]["prize"]["id"].ToString()));
        string sstr = m_JsData[m_n32CurID - 1]["prize"]["prizeList"].ToString();
        string[] sArray = sstr.Split(',');
        for (int i = 0; i < sArray.Length; i++)
        {
            m_pobjBetPanel.LightUP(int.Parse(sArray[i].ToString()));
        }

        
        string[] param1 = new string[2];
        param1[0] = m_n32CurID.ToString();
        param1[1] = m_n32IDMax.ToString();
        m_strlabelHint.Format(param1);
    }

    void OnClickQuit()
    {
        UISystem.Instance.Backward(this.gameObject);
    }

   /// <summary>
   /// Loads the add token window and parents it to this layer at unit scale and local z -50.
   /// </summary>
   private void OnAddToken()
    {      
        ResourceSystem.LoadAsync("GUI/PlayGround/AddTokenInterface", delegate(UnityEngine.Object prefab)
        {
            GameObject backObj = GameObject.Instantiate(prefab) as GameObject;
            backObj.transform.parent = gameObject.transform;
            backObj.transform.localScale = Vector3.one;
            backObj.transform.localPosition = new Vector3(0, 0, -50);
        });
    }
}
