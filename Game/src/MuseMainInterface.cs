/*
 * Runs the meditation screen. It loads the player's unlocked NPCs and current award slots, then
 * sends one request per meditation, or chains several for card users with the batch switch on, to
 * fill up to 10 slots. A deal request converts the filled slots into a result box. Each server
 * response passes through `RefreshShow`, which updates coins and moves the selection to the
 * highest unlocked NPC. When the guide system has paused `m_objWrapper`, the muse and handle
 * buttons play a fixed local sequence instead of calling the server.
 */
using UnityEngine;
using LitJson;

public class MuseMainInterface : UILayer
{
    public MuseIUIWrapper m_objWrapper = new MuseIUIWrapper();
    /// <summary>
    /// `m_objNpc` and `m_objNpc1` are paired per NPC slot: unlisted NPCs show the first, NPCs
    /// listed in `NpcList` show the second.
    /// </summary>
    public UITexture[] m_objNpc = new UITexture[4];
    public UITexture[] m_objNpc1 = new UITexture[4];
    public UIGrid m_objPiecesGrid;
    public UILabel m_labelCoins;
    /// <summary>
    /// Award slots filled in order; `m_n32AwardItemCnt` is the index of the next free one.
    /// </summary>
    public GameObject[] m_objPieces = new GameObject[10];
    public GameObject m_objPiecesBackground;
    public UIGrid m_objPieceGrids;
    public GameObject m_objShowHandleRusultPrefab;
    public GameObject m_objPiecePrefab;

    GameObject m_objLastNPCHighlight;
    /// <summary>
    /// Zero-based selected NPC; the server receives it plus 1 as `NpcId`.
    /// </summary>
    int m_n32SelectNpcIndex = -1;
    public GameObject m_objSwitch;
    //Single muse count
    private int museCount;

    protected override void OnLoad(UISystem.Navigation op)
    {
        op.startLoading = true;
        GameServer.Instance.Request("meditation.php?do=Info", null, OnAckGetMuseInfo);

        // The batch switch is shown only to card users; `OnClickMuse` checks both the switch and
        // the flag.
        if (UserData.Instance.Info.isCardUser) 
        {
            m_objSwitch.SetActive(true);
        }
        else
        {
            m_objSwitch.SetActive(false);
        }
    }

    /// <summary>
    /// Ends the loading state, refreshes the NPCs and coins, and refills the slots from
    /// `AwardList`. The list's length becomes the next free slot index.
    /// </summary>
    void OnAckGetMuseInfo(GameServer.Response res)
    {
        UISystem.Instance.OnLoadOK(gameObject);
        if (res.NetError || !res.Success)
        {
            UISystem.Instance.Backward(gameObject);
            return;
        }
        RefreshShow(res);
        for (int i = 0; i < res.Data["AwardList"].Count; ++i)
        {
            m_objPieces[i].GetComponent<piecePrefab>().Init(res.Data["AwardList"][i],this);
        }
        m_n32AwardItemCnt = res.Data["AwardList"].Count;
        m_objPiecesGrid.Reposition();

        Singleton<GuideSystem>.Instance.OnEvent(GuideEvent.EnterMuse, m_objWrapper);
    }

    /// <summary>
    /// `NpcList` holds 1-based ids. For example, [1, 3] swaps slots 0 and 2 to `m_objNpc1` and
    /// selects index 2, so later requests send `NpcId` 3. An empty list leaves the selection and
    /// highlight unchanged.
    /// </summary>
    void RefreshShow( GameServer.Response res)
    {
        m_labelCoins.text = res.Data["Coins"].ToString();

        // The coin total from the server is parsed back from the label text into `UserData`.
        UserData.Instance.Info.Coins = System.Int64.Parse(m_labelCoins.text);
        int maxNpcLevel = -1;
        // Every slot is reset first, so NPCs missing from this response show `m_objNpc` again.
        for (int i = 0; i < 4; ++i)
        {
            m_objNpc[i].gameObject.SetActive(true);
            m_objNpc1[i].gameObject.SetActive(false);
        }

        for (int i = 0; i < res.Data["NpcList"].Count; ++i)
        {
            int npcIndex = int.Parse(res.Data["NpcList"][i].ToString()) - 1;
            m_objNpc[npcIndex].gameObject.SetActive(false);
            m_objNpc1[npcIndex].gameObject.SetActive(true);
            if (npcIndex > maxNpcLevel)
            {
                maxNpcLevel = npcIndex;
            }
        }
        if (maxNpcLevel != -1)
        {
			m_n32SelectNpcIndex = maxNpcLevel;
			if(m_objLastNPCHighlight)
			{
				m_objLastNPCHighlight.SetActive(false);
			}
            // The highlight is a child named "Highlight" under the NPC texture's parent; the
            // previous one is hidden before the new one is found.
            m_objLastNPCHighlight = m_objNpc[maxNpcLevel].transform.parent.Find("Highlight").gameObject;
            if (m_objLastNPCHighlight)
            {
                m_objLastNPCHighlight.SetActive(true);
            }
        }
    }

    void Update()
    {
        base.Update();
        
        // Recomputed every frame from the background's scale: x = -scaleX/2 + 100 and `cellWidth`
        // = -x/2. For example, scale 1000 gives x = -400 and cells 200 wide.
        m_objPieceGrids.transform.localPosition = new Vector3(-m_objPiecesBackground.transform.localScale.x/2+100f
                                                            ,m_objPieceGrids.transform.localPosition.y,
                                                            m_objPieceGrids.transform.localPosition.z);
        m_objPieceGrids.cellWidth = -m_objPieceGrids.transform.localPosition.x * 2f / 4f;
        m_objPieceGrids.Reposition();
    }
    
    void OnClickMuse()
    {
        // The guide event is raised before the pause check, so the guide can pause the wrapper for
        // this very click.
        Singleton<GuideSystem>.Instance.OnEvent(GuideEvent.GetMuseResult, m_objWrapper);
        if (m_objWrapper.IsPaused())
        {
            // In guided mode `m_JsFresh1` and `m_JsFresh2` record progress. The first click adds a
            // fixed piece; the second adds another and selects NPC index 1; further clicks do
            // nothing.
            if (m_JsFresh1 == null && m_JsFresh2 == null)
            {
                m_JsFresh1 = new JsonData();
                m_JsFresh1["Type"] = "3";
                m_JsFresh1["Value"] = "1";
                m_objPieces[m_n32AwardItemCnt].GetComponent<piecePrefab>().Init(m_JsFresh1,this);
                m_n32AwardItemCnt++;
            }
            else if (m_JsFresh1 != null && m_JsFresh2 == null)
            {
                m_JsFresh2 = new JsonData();
                m_JsFresh2["Type"] = "2";
                m_JsFresh2["Value"] = "3";
                m_objPieces[m_n32AwardItemCnt].GetComponent<piecePrefab>().Init(m_JsFresh2, this);
                m_n32AwardItemCnt++;
                m_n32SelectNpcIndex = 1;
                if (m_objLastNPCHighlight)
                {
                    m_objLastNPCHighlight.SetActive(false);
                }
                m_objLastNPCHighlight = m_objNpc[m_n32SelectNpcIndex].transform.parent.Find("Highlight").gameObject;
                if (m_objLastNPCHighlight)
                {
                    m_objLastNPCHighlight.SetActive(true);
                }
            }

            return;
        }
        UISystem.Instance.StartLoading(gameObject);
        // In batch mode one request is chained per empty slot. For example, with 3 slots filled, 7
        // requests fill slots 3 to 9.
        if (m_objSwitch.GetComponent<UICheckbox>().isChecked && UserData.Instance.Info.isCardUser)
        {
            museCount = 10 - m_n32AwardItemCnt;
        }
        else
        {
            museCount = 1;
        }
        WWWForm from = new WWWForm();
        from.AddField("NpcId", (m_n32SelectNpcIndex + 1).ToString());
        GameServer.Instance.Request("meditation.php?do=Npc", from, OnAckMuse);
    }

    /// <summary>
    /// The countdown runs before the error check, and a failed response ends loading and stops the
    /// chain. Each success fills the next slot and sends the next request while the count is above
    /// zero.
    /// </summary>
    void OnAckMuse(GameServer.Response res)
    {
        museCount--;
        if (museCount <= 0)
        {
            UISystem.Instance.OnLoadOK(gameObject);
            museCount = 0;
        }
        if( res.NetError || !res.Success )
        {
            UISystem.Instance.OnLoadOK(gameObject);
            return;
        }
        // `RefreshShow` may move the selection to a newly unlocked NPC, and the chained request
        // below then uses it.
        RefreshShow(res);
		m_objPieces[m_n32AwardItemCnt].GetComponent<piecePrefab>().Init(res.Data["AwardItem"],this);
		m_n32AwardItemCnt++;
        if (museCount > 0)
        {
            WWWForm from = new WWWForm();
            from.AddField("NpcId", (m_n32SelectNpcIndex + 1).ToString());
            GameServer.Instance.Request("meditation.php?do=Npc", from, OnAckMuse);
        }
    }

    void OnClickHandle()
    {
        Singleton<GuideSystem>.Instance.OnEvent(GuideEvent.ClickButtonMuseHandle, m_objWrapper);
        if (m_objWrapper.IsPaused())
        {
            // In guided mode the fake result sets `Coins` 1200 above the current total, so the
            // result box, which subtracts `UserData` coins, shows a gain of 1200. Afterwards
            // selection and slots are reset locally.
            string str = "{\"Coins\":" + (UserData.Instance.Info.Coins+1200) + ",\"Sells\":[{\"Type\":3,\"Value\":1,\"Num\":1}],\"Rewards\":[{\"Type\":2,\"Value\":3,\"Num\":1}]}";
            JsonData data = JsonMapper.ToObject(str);
            UISystem.Instance.CreateMessageBox("GUI/Muse/ShowHandleResult", (box) =>
            {
                box.GetComponent<ShowHandleRusult>().Init(data,this);
            });

            m_n32SelectNpcIndex = 0;
            m_n32AwardItemCnt = 0;
            if (m_objLastNPCHighlight)
            {
                m_objLastNPCHighlight.SetActive(false);
            }
            m_objLastNPCHighlight = m_objNpc[m_n32SelectNpcIndex].transform.parent.Find("Highlight").gameObject;
            if (m_objLastNPCHighlight)
            {
                m_objLastNPCHighlight.SetActive(true);
            }
            for (int i = 0; i < m_objPieces.Length; ++i)
            {
                m_objPieces[i].GetComponent<piecePrefab>().Clear();
            }
            return;
        }
        // A deal with no filled slots is not sent.
        if (m_n32AwardItemCnt == 0)
        {
            return;
        }
        GameServer.Instance.Request("meditation.php?do=Deal", null, OnAckHandle);
        UISystem.Instance.StartLoading(gameObject);
    }

    /// <summary>
    /// A failure ends loading here. A success clears the slots and re-requests info, and
    /// `OnAckGetMuseInfo` ends loading and refills the slots from the server.
    /// </summary>
    void OnAckHandle(GameServer.Response res)
    {
        if (res.NetError || !res.Success)
        {
            UISystem.Instance.OnLoadOK(gameObject);
            return;
        }
        UISystem.Instance.CreateMessageBox("GUI/Muse/ShowHandleResult", (box) =>
        {
            box.GetComponent<ShowHandleRusult>().Init(res.Data,this);
        });

        for (int i = 0; i < m_objPieces.Length; ++i)
        {
            m_objPieces[i].GetComponent<piecePrefab>().Clear();
        }
        GameServer.Instance.Request("meditation.php?do=Info", null, OnAckGetMuseInfo);
    }
    
    void OnClickNpc1()
    {
        ChangeSelect(0);
    }
    void OnClickNpc2()
    {
        ChangeSelect(1);
    }
    void OnClickNpc3()
    {
        ChangeSelect(2);
    }
    void OnClickNpc4()
    {
        ChangeSelect(3);
    }

	void ChangeSelect(int i)
	{
		// Only NPCs currently shown with `m_objNpc1`, i.e. listed in the last `NpcList`, can be
		// selected; reselecting the current one is ignored.
		if (m_objNpc1[i].gameObject.activeSelf && i != m_n32SelectNpcIndex)
		{
			m_n32SelectNpcIndex = i;
			if(m_objLastNPCHighlight)
			{
				m_objLastNPCHighlight.SetActive(false);
			}
            m_objLastNPCHighlight = m_objNpc[m_n32SelectNpcIndex].transform.parent.Find("Highlight").gameObject;
            if (m_objLastNPCHighlight)
            {
                m_objLastNPCHighlight.SetActive(true);
            }
		}
	}
    void OnClickExchange()
    {
        // While the guide has paused the wrapper, the exchange and back buttons are ignored.
        if (m_objWrapper.IsPaused())
        {
            return;
        }
        UISystem.Instance.CreateWindow("GUI/Muse/ExChange", new Color());
    }
    void OnClickBack()
    {
        if (m_objWrapper.IsPaused())
        {
            return;
        }
        UISystem.Instance.Backward(gameObject);
    }
    int m_n32AwardItemCnt;
	JsonData m_JsFresh1;
	JsonData m_JsFresh2;
	
    /// <summary>
    /// A flag holder: `Pause` and `Resume` set the flag that `IsPaused` reports; `Control` does
    /// nothing.
    /// </summary>
    public class MuseIUIWrapper : IUIWrapper
    {
        bool m_bStop;
        public void Pause()
        {
            m_bStop = true;
        }
        public void Resume()
        {
            m_bStop = false;
        }
        public bool IsPaused()
        {
            return m_bStop;
        }
        public void Control(string param)
        {
        }
    }
}
