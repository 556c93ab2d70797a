/*
 * Runs the screens of a layered trial mode: a main interface with layer, boss HP, coin balances,
 * team icons and the active buff; a buff screen whose entries can be bought and rerolled behind a
 * cooldown; shop card entries paid with trial coins; and a screen that edits per-group card and
 * rune id lists. Each screen asks the server through GameServer.Instance.Request and clears its
 * loading state with OnLoadOK in the callback. Purchases patch the JsonData held by other open
 * screens, found with GetComponentInParent or FindObjectOfType, so balances and the current buff
 * change without a reload. The interface hands its card and rune list arrays to the configure
 * screen, and that screen sets the interface's Changed flag so its OnRefresh fetches fresh data.
 * Fights run one battle window at a time from the fight response array, and each result schedules
 * the next on the following tick.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;
using System;

/// <summary>
/// Buff list screen. Its public data holds the last server response, which child
/// DevilTrialsBuffItem objects read for CurrentGain and change for Cash.
/// </summary>
public class DevilTrialsBuff : UILayer
{
    public UIButton btn_refresh = null;
    public UIButton btn_buff = null;
    public UIButton btn_return = null;
    public UIButton btn_clearCD = null;
    public UILabel cash = null;
    /// <summary>
    /// Shows the remaining refresh cooldown held in clearTime.
    /// </summary>
    public TimeCountdown count = null;
    /// <summary>
    /// Fixed pool of item objects: only the first UserGain.Count of them are filled and shown.
    /// </summary>
    public GameObject[] buffs = null;
    public UIGrid grid = null;
    public UISprite frame = null;
    /// <summary>
    /// Remaining cooldown parsed from RefreshTime. At zero or below, a refresh request is sent
    /// straight away.
    /// </summary>
    private int clearTime = 0;
    /// <summary>
    /// Set when refresh is pressed during a cooldown, so the refresh goes on once the cooldown has
    /// been cleared.
    /// </summary>
    private bool ifContinueRefreshBuffs = false;
    public GameObject bg = null;
    public JsonData data = null;

    /// <summary>
    /// When true, OnRefresh fetches the data again and resets the flag.
    /// </summary>
    public bool Changed { get; set; }

    protected override void OnLoad(UISystem.Navigation op)
    {
        // Keeps the loading state up until OnGetDevilTrialsBuffList calls OnLoadOK.
        op.startLoading = true;
        Changed = false;
        // Plain request with no form. OnRefreshButton sends the same endpoint with Type=Refresh to
        // reroll the list.
        GameServer.Instance.Request(DevilTrialsUrl.DEVILTRIALS_GET_GAIN, null, OnGetDevilTrialsBuffList);
    }

    protected override void OnRefresh(UISystem.Navigation op)
    {
        if (Changed)
        {
            UISystem.Instance.StartLoading(this.gameObject);
            GameServer.Instance.Request(DevilTrialsUrl.DEVILTRIALS_DEFAULT, null, OnGetDevilTrialsBuffList);
            Changed = false;
        }
    }

    public void updateCDTime()
    {
        count.setTime(clearTime);
    }

    /// <summary>
    /// Writes the value back into data before showing it, so later subtractions start from the new
    /// balance.
    /// </summary>
    public void setCash(JsonData value)
    {
        data["Cash"] = value;
        cash.text = data["Cash"].ToString();
    }

    /// <summary>
    /// Stores d in data, then shows either the nobuff placeholder or the buff icon. The placeholder
    /// is the default, and the icon appears only when a GainId is present. The texture loads
    /// asynchronously, so the icon is active before its texture arrives.
    /// </summary>
    public void setCurrentBuff(JsonData d)
    {
        data["CurrentGain"] = d;
        UITexture currentBuffIcon = btn_buff.transform.Find("bg").GetComponent<UITexture>();
        GameObject nobuff = btn_buff.transform.Find("nobuff").gameObject;
        nobuff.SetActive(true);
        currentBuffIcon.gameObject.SetActive(false);

        if (data["CurrentGain"] != null && data["CurrentGain"]["GainId"] != null)
        {
            nobuff.SetActive(false);
            currentBuffIcon.gameObject.SetActive(true);
            // Icon path is the GainId under Imgs/anger/, the same folder the buff items use.
            string path = "Imgs/anger/" + data["CurrentGain"]["GainId"].ToString();

            ResourceSystem.LoadAsync(path, delegate (UnityEngine.Object texture)
            {
                currentBuffIcon.mainTexture = texture as Texture;

            });
        }

    }

    /// <summary>
    /// Shared callback for the first load and for refreshes. OnLoadOK comes first so the loading
    /// state clears even when the request failed.
    /// </summary>
    private void OnGetDevilTrialsBuffList(GameServer.Response res)
    {

        UISystem.Instance.OnLoadOK(this.gameObject);

        if (!res.Success)
        {
            return;
        }

        data = res.Data;
        cash.text = data["Cash"].ToString();
        // RefreshTime must parse as an integer; text that isn't numeric throws a FormatException
        // here.
        clearTime = int.Parse(data["RefreshTime"].ToString());
        updateCDTime();

        for (int i = 0; i < buffs.Length; i++)
        {

            DevilTrialsBuffItem devilTrialsBuffItem = buffs[i].GetComponent<DevilTrialsBuffItem>();
            // For example, 3 item objects and 2 gains fill items 0 and 1 and hide item 2. Gains
            // beyond buffs.Length are never shown.
            if (i < data["UserGain"].Count)
            {
                devilTrialsBuffItem.setData(data["UserGain"][i]);
                devilTrialsBuffItem.updateData();
                buffs[i].SetActive(true);
            }
            else
            {
                buffs[i].SetActive(false);
            }
        }
        setCurrentBuff(data["CurrentGain"]);
        // The grid cell is a third of the frame's x scale. For a frame of 900: width 300, and
        // pos.x = -450 + 120 + (300 - 240) / 2 = -300.
        float width = (frame.transform.localScale.x / 3);
        grid.cellWidth = width;
        Vector3 pos = grid.transform.localPosition;
        pos.x = -frame.transform.localScale.x / 2 + 120 + (width - 240) / 2;
        grid.transform.localPosition = pos;
        // Applies the new cell width and position to the grid's children.
        grid.Reposition();

    }

    /// <summary>
    /// The response's Cash is treated as the amount spent and subtracted from the local balance
    /// (e.g. 500 - 50 = 450). The cooldown is then forced to zero.
    /// </summary>
    private void OnClearDevilTrialsCD(GameServer.Response res)
    {
        if (res.Success)
        {
            data["Cash"] = int.Parse(data["Cash"].ToString()) - int.Parse(res.Data["Cash"].ToString());
            data["RefreshTime"] = "0";
            cash.text = data["Cash"].ToString();
            clearTime = int.Parse(data["RefreshTime"].ToString());
            updateCDTime();

            // When the clear came from a refresh press, clearTime is now 0, so OnRefreshButton
            // takes its request branch. The flag is reset afterwards.
            if (this.ifContinueRefreshBuffs)
            {
                OnRefreshButton();
                this.ifContinueRefreshBuffs = false;
            }
            // Keeps the global user cash equal to this screen's balance.
            UserData.Instance.Info.Cash = int.Parse(data["Cash"].ToString());
        }
        UISystem.Instance.OnLoadOK(this.gameObject);
    }

    /// <summary>
    /// A refresh is sent only with no cooldown left. Otherwise it goes through the paid
    /// clear-cooldown confirmation and resumes in OnClearDevilTrialsCD.
    /// </summary>
    private void OnRefreshButton()
    {
        if (clearTime <= 0)
        {
            UISystem.Instance.StartLoading(this.gameObject);
            var postData = new WWWForm();
            postData.AddField("Type", "Refresh");
            GameServer.Instance.Request(DevilTrialsUrl.DEVILTRIALS_GET_GAIN, postData, OnGetDevilTrialsBuffList);
        }
        else
        {
            ifContinueRefreshBuffs = true;
            OnClearCDButton();

        }
    }

    /// <summary>
    /// Message box callback: only the value 1 sends the clear-cooldown request.
    /// </summary>
    private void OnBuy(int value)
    {
        if (value == 1)
        {
            UISystem.Instance.StartLoading(this.gameObject);
            GameServer.Instance.Request(DevilTrialsUrl.DEVILTRIALS_CLEAR_CD, null, OnClearDevilTrialsCD);
        }
    }

    /// <summary>
    /// Opens the purchase box only while a cooldown is active, showing data["RefreshCost"] as the
    /// price.
    /// </summary>
    private void OnClearCDButton()
    {

        if (clearTime > 0)
        {
            UISystem.Instance.CreateMessageBox("GUI/CommonWindows/Agree_Cancel_Buy_MsgBox", delegate (UIMessageBox layer)
            {

                Agree_Cancel_Buy_MsgBox box = layer.GetComponent<Agree_Cancel_Buy_MsgBox>();
                box.Init("clearCoolTime",
                new string[] { data["RefreshCost"].ToString() });

                box.SetCallback(this.OnBuy);
            }
          );
        }
    }


    private void OnReturnButton()
    {
        UISystem.Instance.Backward(this.gameObject);
    }
}

/// <summary>
/// One buyable buff entry. setData must run before updateData, because every other method reads the
/// stored data.
/// </summary>
public class DevilTrialsBuffItem : MonoBehaviour
{

    public UITexture image = null;
    public UILabel price = null;
    public UILabel des = null;

    public UIButton exchange = null;

    private JsonData data;

    public void setData(JsonData data)
    {
        this.data = data;
    }

    private void setPrice(string price)
    {
        this.price.text = price;
    }

    private void setDescription(string des)
    {
        this.des.text = des;
    }
    private void setBuffIcon(string buffId)
    {
        string path = "Imgs/anger/" + buffId;

        ResourceSystem.LoadAsync(path, delegate (UnityEngine.Object texture)
        {
            image.mainTexture = texture as Texture;
            this.image.gameObject.SetActive(true);
        });
    }

    /// <summary>
    /// Needs GainName, Price, GainId and IsBuy in data. The exchange button is grayed when IsBuy is
    /// 1.
    /// </summary>
    public void updateData()
    {

        setDescription(data["GainName"].ToString());
        setPrice(data["Price"].ToString());
        setBuffIcon(data["GainId"].ToString());

        // Finds the button through the child named btnExchange, so the prefab must contain that
        // child.
        UIButton btn = transform.Find("btnExchange").GetComponent<UIButton>();

        Common.setGrayColor(btn.gameObject, int.Parse(data["IsBuy"].ToString()) == 1);
    }

    /// <summary>
    /// Only unbought entries (IsBuy 0) open the purchase box; bought entries do nothing.
    /// </summary>
    private void OnExchangeItem()
    {
        if (int.Parse(data["IsBuy"].ToString()) == 0)
        {
            UISystem.Instance.CreateMessageBox("GUI/CommonWindows/Agree_Cancel_Buy_MsgBox", delegate (UIMessageBox layer)
            {

                Agree_Cancel_Buy_MsgBox box = layer.GetComponent<Agree_Cancel_Buy_MsgBox>();
                box.Init("buyBuffAsk",
                new string[] { data["Price"].ToString() });

                box.SetCallback(this.OnBuy);
            }
          );
        }

    }

    /// <summary>
    /// On confirm, if the parent screen already has a CurrentGain, a second buyBuffPrompt
    /// confirmation comes before the request. Otherwise requestBuyBuff gets 1, the confirm value,
    /// directly.
    /// </summary>
    private void OnBuy(int value)
    {
        if (value == 1)
        {
           
            // The item must sit under a DevilTrialsBuff in the hierarchy.
            DevilTrialsBuff devilTrialsBuff = GetComponentInParent<DevilTrialsBuff>();
            if (devilTrialsBuff.data["CurrentGain"] != null)
            {

                UISystem.Instance.CreateMessageBox("GUI/CommonWindows/Agree_Cancel_Buy_MsgBox", delegate (UIMessageBox layer)
                {
                    Agree_Cancel_Buy_MsgBox box = layer.GetComponent<Agree_Cancel_Buy_MsgBox>();
                    box.Init("buyBuffPrompt");
                    box.SetCallback(this.requestBuyBuff);
                });
            }
            else
            {

                requestBuyBuff(1);
            }
        }
    }

    /// <summary>
    /// Sends this entry's GainId in the form field GianId.
    /// </summary>
    private void requestBuyBuff(int value)
    {
        if (value == 1)
        {
            UISystem.Instance.StartLoading(this.gameObject);
            WWWForm postData = new WWWForm();
            postData.AddField("GianId", data["GainId"].ToString());
            GameServer.Instance.Request(DevilTrialsUrl.DEVILTRIALS_EXCHANGE_GAIN, postData, responseBuyBuffItem);

        }
    }

    /// <summary>
    /// On success the entry is marked bought and redrawn. The parent's current buff and cash are
    /// updated, the main interface's buff icon follows, and the global cash is synced. OnLoadOK
    /// runs whether or not the request succeeded.
    /// </summary>
    private void responseBuyBuffItem(GameServer.Response res)
    {
        if (res.Success == true)
        {
            data["IsBuy"] = "1";
            updateData();
            DevilTrialsBuff devilTrialsBuff = GetComponentInParent<DevilTrialsBuff>();
            devilTrialsBuff.setCurrentBuff(res.Data["CurrentGain"]);
            // Response Cash is the amount spent, e.g. 1000 - 200 = 800. setCash then shows the
            // stored value.
            devilTrialsBuff.data["Cash"] = int.Parse(devilTrialsBuff.data["Cash"].ToString()) - int.Parse(res.Data["Cash"].ToString());
            devilTrialsBuff.setCash(devilTrialsBuff.data["Cash"]);
            // Requires a DevilTrialsInterface in the scene; FindObjectOfType returns null when
            // there is none.
            DevilTrialsInterface dti = FindObjectOfType<DevilTrialsInterface>();
            dti.setCurrentBuff(res.Data["CurrentGain"]);


            UserData.Instance.Info.Cash =  int.Parse(devilTrialsBuff.data["Cash"].ToString());
        }
        UISystem.Instance.OnLoadOK(this.gameObject);
    }

   
}

/// <summary>
/// Shop entry for a card or chip, paid with trial coins.
/// </summary>
public class DevilTrialsCardItem : MonoBehaviour
{
  
    public UILabel price = null;

    public UIButton exchange = null;

    private JsonData data;

    public void setData(JsonData data)
    {
        this.data = data;
    }

    private void setPrice(string price)
    {
        this.price.text = price;
    }

    private void setCardImage(string cardId,bool isChip)
    {
            
        // Requires a child named card that carries UISingleCardElement.
        UISingleCardElement image =transform.Find("card").GetComponent<UISingleCardElement>();
        image.setCardID(cardId, isChip);
           
    }

    /// <summary>
    /// Type "1" marks the item as a chip; any other value shows a whole card.
    /// </summary>
    public void updateData()
    {

        setPrice(data["Price"].ToString());
        bool isChip = false;
        if (data["Type"].ToString() == "1")
        {
            isChip = true;
        }
        setCardImage(data["CardId"].ToString(), isChip);


    }

    /// <summary>
    /// The confirmation box shows the price label's current text. A result of 1 buys with CardId as
    /// GoodsId and GoodsType 0; a result of 0 only logs.
    /// </summary>
    private void exchangeButton()
    {
        UISystem.Instance.CreateMessageBox("GUI/CommonWindows/Agree_Cancel_MsgBox", delegate (UIMessageBox layer)
        {
            Agree_Cancel_MsgBox box = layer.GetComponent<Agree_Cancel_MsgBox>();
            box.Init("confirmCostSlzz");
              box.Format(new string[] { price.text, null });
            box.SetCallback(delegate (int ret)
            {
                if (ret == 0)
                {

                    Debug.Log("click Cancel");
                }
                else if (ret == 1)
                {
                    UISystem.Instance.StartLoading(this.gameObject);
                    WWWForm postData = new WWWForm();
                    postData.AddField("GoodsId", data["CardId"].ToString());
                    postData.AddField("GoodsType", "0");

                    GameServer.Instance.Request(DevilTrialsUrl.DEVILTRIALS_BUY_ITEMS, postData, OnExchangeCardItem);

                }

            });

        });
    }


    /// <summary>
    /// The response TrialCoins is the amount spent. It is subtracted from both the shop's and the
    /// interface's copies, so both screens must exist. A success box is shown afterwards.
    /// </summary>
    private void OnExchangeCardItem(GameServer.Response res)
    {
        if (res.Success)
        {
           

           
            DevilTrialsShop ds = FindObjectOfType<DevilTrialsShop>();
            ds.data["TrialCoins"] = int.Parse(ds.data["TrialCoins"].ToString()) - int.Parse(res.Data["TrialCoins"].ToString());
            ds.setTrialCoins(ds.data["TrialCoins"]);

            DevilTrialsInterface di = FindObjectOfType<DevilTrialsInterface>();
            di.data["TrialCoins"] = int.Parse(di.data["TrialCoins"].ToString()) - int.Parse(res.Data["TrialCoins"].ToString());
            di.setTrialCoins(di.data["TrialCoins"]);



            UISystem.Instance.CreateMessageBox("GUI/CommonWindows/Alpha_MsgBox", 
                delegate (UIMessageBox layer)
                {
                        Alpha_MsgBox box = layer.GetComponent<Alpha_MsgBox>();

					box.setInfoText(LanguageSystem.Instance.IDTable.GetUIString("ui_devilTrials_devilTrialsBuyOk"));
					box.setHintsID("dialog_sclose");

                } );


        }
        UISystem.Instance.OnLoadOK(this.gameObject);

    }

}

/// <summary>
/// Team configuration screen. It edits card and rune user-id lists per group, indexed by group
/// number, and saves one group as underscore-joined ids.
/// </summary>
public class DevilTrialsConfigure : UILayer
{
    public UISprite[] teams = null;
    public Transform runes = null;
    public Transform cards = null;
    private int selectedTeam;
    /// <summary>
    /// Arrays are reference types, so these are the interface's own arrays and lists, and edits
    /// here change them as well.
    /// </summary>
    public List<string>[] peakCards { get; private set; }
    public List<string>[] peakRunes { get; private set; }
    public string[] m_groupId { get; private set; }

    private DevilTrialsInterface peakInterface;
    /// <summary>
    /// Last screen width seen. It starts at 0, so the first Update always applies the scale.
    /// </summary>
    private int m_nWidthRecord;

    protected override void OnLoad(UISystem.Navigation op)
    {
        selectedTeam = 0;
    }

    /// <summary>
    /// Stores the lists and the owning interface, then selects team 0, which fills the slots.
    /// </summary>
    public void Init(List<string>[] cards, List<string>[] runes, string[] groupId, DevilTrialsInterface script)
    {
        peakCards = cards;
        peakRunes = runes;
        m_groupId = groupId;
        this.peakInterface = script;
        SelectTeam(0);
    }

    /// <summary>
    /// Marks the interface for a reload and reruns Init with the stored interface, so Init must
    /// have run before.
    /// </summary>
    public void Refresh(List<string>[] cards, List<string>[] runes, string[] groupId)
    {
        this.peakInterface.Changed = true;
        Init(cards, runes, groupId, this.peakInterface);
    }

    /// <summary>
    /// Resets the previous tab (gray, Deactive child shown) only when the team changes, then
    /// highlights the new one. Each team sprite's parent needs children named Active and Deactive.
    /// </summary>
    private void SelectTeam(int num)
    {
        if (selectedTeam != num)
        {
            teams[selectedTeam].color = Color.gray;
            teams[selectedTeam].transform.parent.Find("Active").gameObject.SetActive(false);
            teams[selectedTeam].transform.parent.Find("Deactive").gameObject.SetActive(true);
        }
        selectedTeam = num;
        teams[selectedTeam].color = Color.white;
        teams[selectedTeam].transform.parent.Find("Active").gameObject.SetActive(true);
        teams[selectedTeam].transform.parent.Find("Deactive").gameObject.SetActive(false);
        SetTeam(selectedTeam);
    }

    /// <summary>
    /// Slot i gets the group's i-th id, or is set empty past the end of the list. For example, 8
    /// slots and 5 cards leave 3 empty. Null holes left by ChangeCard are passed on as a null id
    /// with the empty flag false.
    /// </summary>
    private void SetTeam(int num)
    {
        if (peakCards == null || peakCards[num] == null)
            return;

        int count = cards.childCount;
        for (int i = 0; i < count; i++)
        {
            DevilCheckItem item = cards.GetChild(i).GetComponent<DevilCheckItem>();
            if (i < peakCards[num].Count)
                item.Init(false, peakCards[num][i], num, this);
            else
                item.Init(true, null, num, this);
        }

        // Without rune lists the method stops after drawing the cards.
        if (peakRunes == null || peakRunes[num] == null)
            return;

        count = runes.childCount;
        for (int i = 0; i < count; i++)
        {
            DevilRuneCheckItem item = runes.GetChild(i).GetComponent<DevilRuneCheckItem>();
            if (i < peakRunes[num].Count)
                item.Init(false, peakRunes[num][i], num, this);
            else
                item.Init(true, null, num, this);
        }
    }

    /// <summary>
    /// Tab buttons ignore a press on the team that is already selected.
    /// </summary>
    private void OnBtnTeam1()
    {
        if (selectedTeam != 0)
            SelectTeam(0);
    }

    private void OnBtnTeam2()
    {
        if (selectedTeam != 1)
            SelectTeam(1);
    }

    private void OnBtnTeam3()
    {
        if (selectedTeam != 2)
            SelectTeam(2);
    }


    /// <summary>
    /// Opens the editor in card mode for the selected team, passing this screen and the interface's
    /// Race as an integer.
    /// </summary>
    private void OnBtnEditCard()
    {
        UISystem.Instance.CreateWindow("GUI/DevilTrials/DevilSetCardRune", delegate (UILayer layer)
        {
            layer.GetComponent<DevilSetCardRune>().Init(true, selectedTeam, this, int.Parse(peakInterface.data["Race"].ToString()));
        });
    }

    private void OnBtnEditRune()
    {
        UISystem.Instance.CreateWindow("GUI/DevilTrials/DevilSetCardRune", delegate (UILayer layer)
        {
            layer.GetComponent<DevilSetCardRune>().Init(false, selectedTeam, this, int.Parse(peakInterface.data["Race"].ToString()));
        });
    }

    private void OnBtnBack()
    {
        UISystem.Instance.Backward(this.gameObject);
    }

    /// <summary>
    /// Swaps oldUserId for newUserId in one group. The first match of the old id becomes null and
    /// its position is kept. The new id goes into that position, else into the first null hole,
    /// else onto the end. Examples: ["a","b"] with a→c gives ["c","b"]; ["a",null] with x→c gives
    /// ["a","c"]. A null new id only leaves a hole.
    /// </summary>
    public void ChangeCard(string oldUserId, string newUserId, int group)
    {
        int pos = -1;
        int count = peakCards[group].Count;

        if (oldUserId != null)
        {
            for (int i = 0; i < count; i++)
            {
                if (peakCards[group][i] == oldUserId)
                {
                    pos = i;
                    peakCards[group][pos] = null;
                    break;
                }
            }
        }

        if (newUserId != null)
        {
            if (pos > -1)
            {
                peakCards[group][pos] = newUserId;
            }
            else
            {
                bool replace = false;
                // Counted again because the loop above may have stopped early.
                count = peakCards[group].Count;
                for (int i = 0; i < count; i++)
                {
                    if (peakCards[group][i] == null)
                    {
                        peakCards[group][i] = newUserId;
                        replace = true;
                        break;
                    }
                }

                if (!replace)
                    peakCards[group].Add(newUserId);
            }
        }
    }

    /// <summary>
    /// Same replace, fill-hole or append steps as ChangeCard, applied to the rune lists.
    /// </summary>
    public void ChangeRune(string oldUserId, string newUserId, int group)
    {
        int pos = -1;
        int count = peakRunes[group].Count;

        if (oldUserId != null)
        {
            for (int i = 0; i < count; i++)
            {
                if (peakRunes[group][i] == oldUserId)
                {
                    pos = i;
                    peakRunes[group][pos] = null;
                    break;
                }
            }
        }

        if (newUserId != null)
        {
            if (pos > -1)
            {
                peakRunes[group][pos] = newUserId;
            }
            else
            {
                bool replace = false;
                count = peakRunes[group].Count;
                for (int i = 0; i < count; i++)
                {
                    if (peakRunes[group][i] == null)
                    {
                        peakRunes[group][i] = newUserId;
                        replace = true;
                        break;
                    }
                }

                if (!replace)
                    peakRunes[group].Add(newUserId);
            }
        }
    }

    /// <summary>
    /// Joins the group's ids, skipping null holes, with "_" and drops the leading separator. For
    /// example, ["a",null,"b"] gives "_a_b" and then "a_b". An empty group sends "".
    /// </summary>
    private void SaveChange(int group, bool isCard)
    {
        UISystem.Instance.StartLoading(this.gameObject);

        System.Text.StringBuilder cards = new System.Text.StringBuilder();
        for (int i = 0; i < peakCards[group].Count; i++)
        {
            if (peakCards[group][i] != null)
                cards.Append("_" + peakCards[group][i]);
        }
        if (cards.Length > 0)
            cards.Remove(0, 1);


        System.Text.StringBuilder runes = new System.Text.StringBuilder();
        for (int i = 0; i < peakRunes[group].Count; i++)
        {
            if (peakRunes[group][i] != null)
                runes.Append("_" + peakRunes[group][i]);
        }
        if (runes.Length > 0)
            runes.Remove(0, 1);

        WWWForm postData = new WWWForm();
        // The group id string comes from the interface, which numbers groups "1", "2" and so on.
        postData.AddField("GroupId", m_groupId[group]);
        postData.AddField("CardIds", cards.ToString());
        postData.AddField("RuneIds", runes.ToString());

        GameServer.Instance.Request("peakarena.php?do=SaveUserCardGroup", postData, OnSaved);
    }

    /// <summary>
    /// Marks the interface for a reload whether or not the save worked. A failed save also closes
    /// this screen.
    /// </summary>
    private void OnSaved(GameServer.Response res)
    {
        UISystem.Instance.OnLoadOK(this.gameObject);

        this.peakInterface.Changed = true;

        if (!res.Success)
        {
            UISystem.Instance.Backward(this.gameObject);
            return;
        }
    }

    /// <summary>
    /// Rescales only when the width changes. A height/width ratio above 0.59375 uses 0.9: 1024x768
    /// (0.75) gives 0.9, and 1920x1080 (0.5625) gives 1.
    /// </summary>
    void Update()
    {
        base.Update();

        if (Screen.width == m_nWidthRecord)
            return;

        m_nWidthRecord = Screen.width;
        float ratio = (float)Screen.height / Screen.width;
        ratio = ratio > 0.59375f ? 0.9f : 1;
        Vector3 tempScale = new Vector3(ratio, ratio, 1);
        cards.localScale = tempScale;
        runes.localScale = tempScale;
        // Scales the container of the team tabs through the first tab's parent.
        teams[0].transform.parent.localScale = tempScale;
    }
}

/// <summary>
/// Main trial screen. It loads the layer, boss, coins, teams and buff, opens the sub-screens, and
/// plays fights one battle at a time.
/// </summary>
public class DevilTrialsInterface : UILayer
{

    public StringIDLabel txt_layerId = null;
    public UILabel txt_stoneNum = null;
    public StringIDLabel txt_limitRace= null;
    public UILabel txt_slzzNum = null;
    public UILabel txt_devilName = null;
    public UILabel txt_powerValue = null;

    public UIButton btn_exchange = null;
    public UIButton btn_rank = null;
    public UIButton btn_buff = null;
    public UIButton btn_return = null;
    public UIButton btn_rule = null;
    public UIButton btn_shop = null;
    public UIButton btn_lineUp = null;
    public UIButton btn_fight = null;

    public UITexture img_devilIcon = null;
    public UITexture img_teamIcon1 = null;
    public UITexture img_teamIcon2 = null;
    public UITexture img_teamIcon3 = null;
    public StringIDLabel[] m_strlabTeamNames = null;

    public UISprite img_hp = null;
    public UISprite img_hpBar = null;

    public GameObject ruleInfo = null;


    /// <summary>
    /// Public so other screens can read Race and TrialCoins and update CurrentGain.
    /// </summary>
    public JsonData data;
    /// <summary>
    /// Rebuilt from CardGroup on every load and handed to the configure screen.
    /// </summary>
    private List<string>[] peakCards;
    private List<string>[] peakRunes;
    private string[] groupId;
    /// <summary>
    /// Array of per-battle responses from the fight request. round is the index of the next battle.
    /// </summary>
    private JsonData fightData;
    private int round;

    public bool Changed { get; set; }

    /// <summary>
    /// Team name labels are formatted with 1-based numbers.
    /// </summary>
    protected override void OnLoad(UISystem.Navigation op)
    {
        op.startLoading = true;
        Changed = false;
        GameServer.Instance.Request(DevilTrialsUrl.DEVILTRIALS_DEFAULT, null, OnGetDevilTrialsData);

        for (int i = 0, c = m_strlabTeamNames.Length; i < c; ++i)
            m_strlabTeamNames[i].Format((i + 1).ToString());
    }

    protected override void OnRefresh(UISystem.Navigation op)
    {
        if (Changed)
        {
            UISystem.Instance.StartLoading(this.gameObject);
            GameServer.Instance.Request(DevilTrialsUrl.DEVILTRIALS_DEFAULT, null, OnGetDevilTrialsData);
            Changed = false;
        }
    }
 

    /// <summary>
    /// A failed load closes the screen. On success every label, icon and the group lists are
    /// rebuilt from the response.
    /// </summary>
    private void OnGetDevilTrialsData(GameServer.Response res)
    {

        UISystem.Instance.OnLoadOK(this.gameObject);

        if (!res.Success)
        {
            UISystem.Instance.Backward(this.gameObject);
            return;
        }
        ruleInfo.SetActive(false);
        data = res.Data;
        txt_layerId.Format(data["CurrentLayer"].ToString());
        txt_stoneNum.text = data["TrialStone"].ToString();
        txt_slzzNum.text = data["TrialCoins"].ToString();
        // Shows the layer until the boss lookup below replaces it with current/total HP.
        txt_powerValue.text = data["CurrentLayer"].ToString();

        string[] races = { "王国", "森林", "荒蛮", "地狱", "魔族" };

        // Race is 1-based: 3 selects index 2. Values outside 1 to 5 go past the races array and
        // throw.
        int i = int.Parse(data["Race"].ToString()) - 1;
        txt_limitRace.Format(LanguageSystem.Instance.IDTable.GetUIString(races[i]));

       
      string cardId = data["CurrentBoss"]["BossCardId"].ToString();
      CardData d = Singleton<CardDataBase>.Instance.GetCardForID(cardId);

        if (d != null)
        {
            txt_devilName.text = d.CardName;

            float currentHp = float.Parse(data["CurrentBoss"]["BossCurrentHp"].ToString());
            float bosshp = float.Parse(data["CurrentBoss"]["BossHp"].ToString());
            txt_powerValue.text = currentHp + "/" + bosshp;
            // Bar width is (bar x scale - 5) times the HP fraction. For example, bar 205 at 50/100
            // HP gives 100.
            img_hp.transform.localScale = new Vector3((img_hpBar.transform.localScale.x - 5) * currentHp / bosshp, img_hp.transform.localScale.y, img_hp.transform.localScale.z);
            

            string pa = Common.GetCardHeadPath(d.CardId, "0");
            // The icon stays hidden until its texture has loaded.
            img_devilIcon.gameObject.SetActive(false);
              ResourceSystem.LoadAsync(pa, delegate (UnityEngine.Object texture) {

                  img_devilIcon.mainTexture = texture as Texture;
                  img_devilIcon.gameObject.SetActive(true);
              });
        }
        else
        {
            Debug.LogError("Could not find Boss.");
        }

        // All three team icons are hidden first. Each one is shown with the head of its group's
        // first card once that texture loads.
        UITexture[] uits = { img_teamIcon1, img_teamIcon2, img_teamIcon3 };
        for (int j = 0, c = uits.Length; j < c; ++j)
        {
            uits[j].gameObject.SetActive(false);

            if (j < data["CardGroup"].Count)
            {
                JsonData group = data["CardGroup"][j];
                if (group["Cards"].Count > 0)
                {
                    JsonData d2 = group["Cards"][0];
                    string archetypeId = d2["CardId"].ToString();
                    string path = Common.GetCardHeadPath(archetypeId, "0");

                    // Copies j so each async callback uses its own iteration's index.
                    int index = j;
                    ResourceSystem.LoadAsync(path, delegate (UnityEngine.Object texture) {
                        if (index < uits.Length)
                        {
                            uits[index].mainTexture = texture as Texture;
                            uits[index].gameObject.SetActive(true);
                        }
                    });
                }
            }
        }

        // Groups are read by the string keys "1" to "n". Each list keeps the UserCardId or
        // UserRuneId values in response order.
        groupId = new string[data["CardGroup"].Count];
        peakCards = new List<string>[data["CardGroup"].Count];
        peakRunes = new List<string>[data["CardGroup"].Count];
        for (int i2 = 0; i2 < data["CardGroup"].Count; i2++)
        {
            string o = (i2 + 1).ToString();
            groupId[i2] = o;
            peakCards[i2] = new List<string>();
            int count = data["CardGroup"][o]["Cards"].Count;
            for (int j = 0; j < count; j++)
            {
                peakCards[i2].Add(data["CardGroup"][o]["Cards"][j]["UserCardId"].ToString());
            }

            peakRunes[i2] = new List<string>();
            count = data["CardGroup"][o]["Runes"].Count;
            for (int j = 0; j < count; j++)
            {
                peakRunes[i2].Add(data["CardGroup"][o]["Runes"][j]["UserRuneId"].ToString());
            }
        }

        setCurrentBuff(data["CurrentGain"]);

    }

    /// <summary>
    /// Shows the base card details of the current boss. The lookup can return null if the id is
    /// unknown.
    /// </summary>
    public void openDevilDetailInfo()
    {
        string cardId = data["CurrentBoss"]["BossCardId"].ToString();
        CardData d =  Singleton<CardDataBase>.Instance.GetCardForID(cardId);

        TiptopCardRuneDetails.ShowBaseCard(d);



    }

    /// <summary>
    /// Same steps as the buff screen's setCurrentBuff. Buff items call it after a purchase so this
    /// screen matches.
    /// </summary>
    public void setCurrentBuff(JsonData d)
    {
        data["CurrentGain"] = d;
        UITexture currentBuffIcon = btn_buff.transform.Find("bg").GetComponent<UITexture>();
        GameObject nobuff = btn_buff.transform.Find("nobuff").gameObject;
        nobuff.SetActive(true);
        currentBuffIcon.gameObject.SetActive(false);

        if (data["CurrentGain"] != null && data["CurrentGain"]["GainId"] != null)
        {
            nobuff.SetActive(false);
            currentBuffIcon.gameObject.SetActive(true);
            string path = "Imgs/anger/" + data["CurrentGain"]["GainId"].ToString();

            ResourceSystem.LoadAsync(path, delegate (UnityEngine.Object texture)
            {
                currentBuffIcon.mainTexture = texture as Texture;

            });
        }

    }

    /// <summary>
    /// Updates only the label; callers change data["TrialCoins"] themselves.
    /// </summary>
    public void setTrialCoins(JsonData d)
    {
        txt_slzzNum.text = d.ToString();
    }


   

    /// <summary>
    /// Passes the arrays themselves, so edits made in the configure screen appear here without a
    /// reload.
    /// </summary>
    private void OnUpdateGroupButton()
    {
        Debug.Log("OnUpdateGroupButton");
         UISystem.Instance.CreateWindow("GUI/DevilTrials/DevilTrialsConfigure", delegate (UILayer layer)
        {
            layer.GetComponent<DevilTrialsConfigure>().Init(peakCards, peakRunes, groupId, this);
        });
    }

    private void OnFightButton()
    {
        UISystem.Instance.StartLoading(this.gameObject);
        GameServer.Instance.Request(DevilTrialsUrl.DEVILTRIALS_FIGHT, null, startFight);
    }


    /// <summary>
    /// Stores the battle array and starts with round 0.
    /// </summary>
    private void startFight(GameServer.Response res)
    {
        UISystem.Instance.OnLoadOK(this.gameObject);
        if (!res.Success)
        {
            return;
        }
        round = 0;
        fightData = res.Data;
        OnDoingBattle();

    }

    /// <summary>
    /// Each call opens one battle window and advances round. Once round reaches fightData.Count,
    /// the screen data is fetched again and the fight state cleared. With 3 battles, the fourth
    /// call reloads.
    /// </summary>
    private void OnDoingBattle()
    {
        if (fightData == null)
            return;
        if(round >= fightData.Count)
        {
            UISystem.Instance.StartLoading(this.gameObject);
            GameServer.Instance.Request(DevilTrialsUrl.DEVILTRIALS_DEFAULT, null, OnGetDevilTrialsData);
            round = 0;
            fightData = null;
            return;
        }
        UISystem.Instance.CreateWindow("GUI/Battle/BattleGround", delegate (UILayer layer) {
            BattleGroundBase script = layer.GetComponent<BattleGroundBase>();
            GameServer.Response peakRes = new GameServer.Response();
            peakRes.Init(fightData[round]);
            script.StartDevilTrialsBattle(peakRes, OnBattleResult);
        });
        round++;
    }

    /// <summary>
    /// A null result returns without scheduling another battle, so the sequence stops there.
    /// </summary>
    private void OnBattleResult(bool bWin, JsonData result)
    {
        // 如果没有返回表示战斗非正常结束
        if (result == null)
        {
            
            return;
        }

        // 用户数据变化
        if (result.Contains("User") && result.Contains("Award"))
        {
            // A higher level triggers a full user info request; experience and coins are updated
            // locally.
            if (int.Parse(result["User"]["Level"].ToString()) > UserData.Instance.Info.Level)
            {
                UserData.Instance.RequestUserInfo();
            }
            UserData.Instance.Info.Exp = int.Parse(result["User"]["Exp"].ToString());
            UserData.Instance.Info.PrevExp = int.Parse(result["User"]["PrevExp"].ToString());
            int nextExp = 0;
            // TryParse leaves nextExp at 0 when NextExp isn't numeric.
            int.TryParse(result["User"]["NextExp"].ToString(), out nextExp);
            UserData.Instance.Info.NextExp = nextExp;
            UserData.Instance.Info.Coins += int.Parse(result["Award"]["Coins"].ToString());
        }



      


        // The next battle starts on the following tick, not inside this callback.
        GameClient.Instance.NextTick(delegate () {
            OnDoingBattle();
        });

    }

    private void OnExchangeButton()
    {
        UISystem.Instance.CreateWindow("GUI/DevilTrials/DevilTrialsShopInterface");
        

    }

    private void OnRankButton()
    {
        UISystem.Instance.CreateWindow("GUI/DevilTrials/DevilTrialsRanks");

    }

    private void OnBuffButton()
    {
        UISystem.Instance.CreateWindow("GUI/DevilTrials/BuffStatusInterface");
    }

    private void OnShopButton()
    {
        UISystem.Instance.CreateWindow("GUI/Store/UIStore");
    }

    

    /// <summary>
    /// The rule panel is shown here, hidden by its confirm button, and hidden on every data load.
    /// </summary>
    private void OnRuleButton()
    {
        ruleInfo.SetActive(true);
    }

    private void OnRuleInfoConfirmButton()
    {
        ruleInfo.SetActive(false);
    }

    private void OnBackButton()
    {
        UISystem.Instance.Backward(this.gameObject);
    }
}
