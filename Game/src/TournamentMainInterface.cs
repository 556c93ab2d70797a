/*
 * Drives the tournament screen with two parallel panels, "coins" (type "1") and "cash" (type "2"),
 * filled from one GetInfo request made on load. Each section's isApply value picks a status
 * sprite, a button sprite and, for values 1 and 2, a winner block with a countdown that ticks once
 * a second. The red button's sprite name then acts as the panel's state: clicks branch on it to
 * fetch a record, open the player's card group, or run a level check and confirm box that sends an
 * apply request. A successful apply deducts the fee shown in the label, switches the button sprite
 * and opens ChangeCardsInterface. The chosen type and status are written to the shared
 * TournamentLogicData for the windows opened next.
 */
using UnityEngine;
using System;
using LitJson;
public class TournamentMainInterface : UILayer {
    public UISprite m_uiSpriteStatusCoin;
    public UISprite m_uiSpriteStatusCash;
    public UILabel m_labelCoins;
    public UILabel m_labelCash;
    public UISprite m_uiSpriteRedButtonCoin;
    public UISprite m_uiSpriteRedButtonCash;
    public GameObject m_objWinnerCoin;
    public GameObject m_objWinnerCash;
    public UILabel m_labelNameCoin;
    public UILabel m_labelNameCash;
    public UISprite m_uiSpritePicCoin;
    public UISprite m_uiSpritePicCash;
    public UITexture m_uiTexturePicCoin;
    public UITexture m_uiTexturePicCash;
    public UILabel m_labelWinnerCoin;
    public UILabel m_labelWinnerCash;
    public UILabel m_labelCountDownCoin;
    public UILabel m_labelCountDownCash;
    /// <summary>
    /// Remaining seconds for each countdown, seeded from the "CountDown" field and decremented once
    /// a second by RefreshCoinTime and RefreshCashTime.
    /// </summary>
    int m_n32CountDownCoin;
    int m_n32CountDownCash;
    /// <summary>
    /// Details text of each tournament, passed to EventDetailInterface by the detail buttons.
    /// </summary>
    string m_strContentCoin;
    string m_strContentCash;

    /// <summary>
    /// The whole GetInfo reply is kept so that the click handlers can check isApply again later.
    /// </summary>
    JsonData m_JsData;

    protected override void OnLoad (UISystem.Navigation op)
    {
        // startLoading keeps the loading state up until OnAckMeleeInfo calls OnLoadOK.
        op.startLoading = true;

        GameServer.Instance.Request ("melee.php?do=GetInfo", null, OnAckMeleeInfo);
    }
    
    void OnAckMeleeInfo(GameServer.Response res)
    {        
        UISystem.Instance.OnLoadOK (gameObject);
        // A failed or network-errored request closes the layer, so none of the parsing below runs.
        if (!res.Success || res.NetError) {
            UISystem.Instance.Backward (gameObject);
            return;       
        }
        m_JsData = res.Data;
        // Each section is optional. When one is missing, its widgets keep their prefab state and
        // its fee label and details text are left as they were.
        if (res.Data.Contains("coins")) {
            m_strContentCoin = res.Data["coins"]["Details"].ToString ();
            // isApply picks the panel state: 0, 3 and 4 show a status sprite and the
            // "rect_liaojiesaikuang" button; 1 and 2 show the winner block with a countdown and
            // set a button sprite of their own; 5 shows a status sprite and leaves the button
            // unchanged; any other value changes neither.
            if(res.Data["coins"]["isApply"].ToString() == "0"){
                m_uiSpriteStatusCoin.spriteName = "bisaireliejinxingzhong";
                m_uiSpriteStatusCoin.gameObject.SetActive(true);
                m_uiSpriteRedButtonCoin.spriteName = "rect_liaojiesaikuang";
            }
            else if(res.Data["coins"]["isApply"].ToString() == "1"){
                // CountDown must be an integer string, because int.Parse throws on anything else.
                // It is stored before ShowResultCoin runs, since that method formats this field.
                m_n32CountDownCoin = int.Parse(res.Data["coins"]["CountDown"].ToString());
                ShowResultCoin(res.Data["coins"]["Winner"].ToString(),res.Data["coins"]["Avatar"].ToString(),res.Data["coins"]["Sex"].ToString(),res.Data["coins"]["Bonus"].ToString(),res.Data["coins"]["CountDown"].ToString());
                m_uiSpriteRedButtonCoin.spriteName = "rect_mashangbaoming";
            }
            else if(res.Data["coins"]["isApply"].ToString() == "2"){
                m_n32CountDownCoin = int.Parse(res.Data["coins"]["CountDown"].ToString());
                ShowResultCoin(res.Data["coins"]["Winner"].ToString(),res.Data["coins"]["Avatar"].ToString(),res.Data["coins"]["Sex"].ToString(),res.Data["coins"]["Bonus"].ToString(),res.Data["coins"]["CountDown"].ToString());
                m_uiSpriteRedButtonCoin.spriteName = "rect_chakancansaikazu";
            }
            else if(res.Data["coins"]["isApply"].ToString() == "3"){
                m_uiSpriteStatusCoin.spriteName = "bisaiyijieshu";
                m_uiSpriteStatusCoin.gameObject.SetActive(true);
                m_uiSpriteRedButtonCoin.spriteName = "rect_liaojiesaikuang";
            }
            else if(res.Data["coins"]["isApply"].ToString() == "4"){
                m_uiSpriteStatusCoin.spriteName = "bisaiweikaiqi";
                m_uiSpriteStatusCoin.gameObject.SetActive(true);
                m_uiSpriteRedButtonCoin.spriteName = "rect_liaojiesaikuang";
            }
            else if(res.Data["coins"]["isApply"].ToString() == "5"){
                m_uiSpriteStatusCoin.spriteName = "bisaiweikaiqi";
                m_uiSpriteStatusCoin.gameObject.SetActive(true);
            }
            // OnAckApplyCoin reads the fee back from this label, so EntryFee must be an integer
            // string.
            m_labelCoins.text = res.Data["coins"]["EntryFee"].ToString();
        }
        // Does the same as the coins branch, using the cash widgets and fields.
        if (res.Data.Contains("cash")) {
            m_strContentCash = res.Data["cash"]["Details"].ToString ();
            if(res.Data["cash"]["isApply"].ToString() == "0"){
                m_uiSpriteStatusCash.spriteName = "bisaireliejinxingzhong";
                m_uiSpriteStatusCash.gameObject.SetActive(true);
                m_uiSpriteRedButtonCash.spriteName = "rect_liaojiesaikuang";
            }
            else if(res.Data["cash"]["isApply"].ToString() == "1"){
                m_n32CountDownCash = int.Parse(res.Data["cash"]["CountDown"].ToString());
                ShowResultCash(res.Data["cash"]["Winner"].ToString(),res.Data["cash"]["Avatar"].ToString(),res.Data["cash"]["Sex"].ToString(),res.Data["cash"]["Bonus"].ToString(),res.Data["cash"]["CountDown"].ToString());
                m_uiSpriteRedButtonCash.spriteName = "rect_mashangbaoming";
            }
            else if(res.Data["cash"]["isApply"].ToString() == "2"){
                m_n32CountDownCash = int.Parse(res.Data["cash"]["CountDown"].ToString());
                ShowResultCash(res.Data["cash"]["Winner"].ToString(),res.Data["cash"]["Avatar"].ToString(),res.Data["cash"]["Sex"].ToString(),res.Data["cash"]["Bonus"].ToString(),res.Data["cash"]["CountDown"].ToString());
                m_uiSpriteRedButtonCash.spriteName = "rect_chakancansaikazu";
            }
            else if(res.Data["cash"]["isApply"].ToString() == "3"){
                m_uiSpriteStatusCash.spriteName = "bisaiyijieshu";
                m_uiSpriteStatusCash.gameObject.SetActive(true);
                m_uiSpriteRedButtonCash.spriteName = "rect_liaojiesaikuang";
            }
            else if(res.Data["cash"]["isApply"].ToString() == "4"){
                m_uiSpriteStatusCash.spriteName = "bisaiweikaiqi";
                m_uiSpriteStatusCash.gameObject.SetActive(true);
                m_uiSpriteRedButtonCash.spriteName = "rect_liaojiesaikuang";
            }
            else if(res.Data["cash"]["isApply"].ToString() == "5"){
                m_uiSpriteStatusCash.spriteName = "bisaiweikaiqi";
                m_uiSpriteStatusCash.gameObject.SetActive(true);
            }
            m_labelCash.text = res.Data["cash"]["EntryFee"].ToString();
        }
    }
    /// <summary>
    /// Shows the winner block, writes the current countdown and starts the repeating refresh. An
    /// empty winner name clears the name and hides the texture. Otherwise the placeholder sprite is
    /// hidden and the head texture loads asynchronously from the path that Common.GetCardHeadPath
    /// builds from avatar and sex.
    /// </summary>
    private void ShowResultCoin(string name,string avatar,string sex,string bonus,string countdown){
        m_objWinnerCoin.SetActive(true);
        m_labelWinnerCoin.text = bonus;
        m_labelCountDownCoin.text = ShowTime(m_n32CountDownCoin);
        // The first tick comes after one second and then one every second, until RefreshCoinTime
        // cancels itself at zero.
        InvokeRepeating ("RefreshCoinTime", 1.0f, 1.0f);//更新界面时间
        if (string.IsNullOrEmpty (name)){
            m_labelNameCoin.text = string.Empty;
            m_uiTexturePicCoin.gameObject.SetActive(false);
        }
        else{
            m_labelNameCoin.text = name;
            m_uiSpritePicCoin.gameObject.SetActive(false);
            // The texture is set only when the load completes, so the name can appear before the
            // picture.
            ResourceSystem.LoadAsync(Common.GetCardHeadPath (avatar, sex), (asset) => 
                                    {
                m_uiTexturePicCoin.mainTexture = asset as Texture;
            }); 
        }
    }
    /// <summary>
    /// Does the same as ShowResultCoin for the cash panel, with its own timer method.
    /// </summary>
    private void ShowResultCash(string name,string avatar,string sex,string bonus,string countdown){
        m_objWinnerCash.SetActive(true);
        m_labelWinnerCash.text = bonus;
        m_labelCountDownCash.text = ShowTime(m_n32CountDownCash);
        InvokeRepeating ("RefreshCashTime", 1.0f, 1.0f);//更新界面时间
        if (string.IsNullOrEmpty (name)){
            m_labelNameCash.text = string.Empty;
            m_uiTexturePicCash.gameObject.SetActive(false);
        }
        else{
            m_labelNameCash.text = name;
            m_uiSpritePicCash.gameObject.SetActive(false);
            ResourceSystem.LoadAsync(Common.GetCardHeadPath (avatar, sex), (asset) => 
                                    {
                m_uiTexturePicCash.mainTexture = asset as Texture;
            }); 
        }
    }

    void RefreshCashTime()
    {
        // Decrements before formatting and stops at zero. From 2 the label shows "00:01" and then
        // "00:00", and the next tick cancels the repeat, so the value never goes negative.
        if (m_n32CountDownCash > 0) {
            m_labelCountDownCash.text = ShowTime (--m_n32CountDownCash);
        }
        else
            CancelInvoke ("RefreshCashTime");
    }
    void RefreshCoinTime()
    {
        if (m_n32CountDownCoin > 0) {
            m_labelCountDownCoin.text = ShowTime (--m_n32CountDownCoin);
        }
        else
            CancelInvoke ("RefreshCoinTime");
    }
    /// <summary>
    /// Formats seconds as HH:MM:SS. The hour part is left out when it is zero and padded to two
    /// digits when it has one digit. Example: 3725 gives hour 1, minute 2 and second 5, so
    /// "01:02:05"; 125 gives "02:05"; 0 gives "00:00". The string starts null, and concatenating
    /// onto null behaves like an empty string.
    /// </summary>
    private string ShowTime(int t){
        string timeStr = null;
        string hour = (t / 3600).ToString();
        string minute = (t % 3600 / 60).ToString();
        string second = (t % 3600 % 60).ToString();
        if (hour.Length >= 2) {
            timeStr = hour + ":";
        }
        else if (hour != "0" && hour.Length == 1) {
            timeStr = "0"+hour + ":";
        }
        if (minute.Length == 2) {
            timeStr += minute + ":";
        }
        else{
            timeStr += "0"+minute + ":";   
        }
        if (second.Length == 2) {
            timeStr += second;
        }
        else
            timeStr +=  "0"+second;
        return timeStr;
    }

    bool JoinLimit() {
        // Players below level 15 get a rejection message box, and the caller returns without
        // applying.
        if (UserData.Instance.Info.Level < 15) {
            UISystem.Instance.CreateMessageBox("GUI/CommonWindows/Alpha_MsgBox", layer => {
                Alpha_MsgBox layerFriend = layer.GetComponent<Alpha_MsgBox>();
                layerFriend.Init ("cardfightLevelReject", "dialog_sclose");
            });
            return false;
        }
        return true;
    }

    void OnClickCheckInCoin()
    {
        // Type "1" marks the coin tournament in the shared TournamentLogicData before any window
        // opens.
        Singleton<TournamentLogicData>.Instance.type = "1";
        // The sprite set by OnAckMeleeInfo or OnAckApplyCoin is the state this branch reads.
        if (m_uiSpriteRedButtonCoin.spriteName == "rect_liaojiesaikuang") {
            // With isApply 4 a message box is shown instead of sending the record request.
            if(m_JsData["coins"]["isApply"].ToString() == "4"){
                UISystem.Instance.CreateMessageBox("GUI/CommonWindows/Alpha_MsgBox", layer => {
                    Alpha_MsgBox layerFriend = layer.GetComponent<Alpha_MsgBox>();
                    layerFriend.Init ("cardFightNotEnoughPeople", "dialog_sclose");
                });
                return;
            }

            // OnAckCheckInCoin either opens TournamentInfoInterface with the record or shows a
            // tip.
            WWWForm form = new WWWForm ();
            form.AddField("type", "1");
            GameServer.Instance.Request ("melee.php?do=GetRecord", form, OnAckCheckInCoin);
            UISystem.Instance.StartLoading (gameObject);
        }
        else if (m_uiSpriteRedButtonCoin.spriteName == "rect_chakancansaikazu") {
            // The card-group sprite opens the player's own card group for type "1" and sets the
            // status to COMPETETIVE.
            UISystem.Instance.CreateWindow ("GUI/Arena/Tournament/TournamentCardGroupInterface", obj => {
                obj.GetComponent<TournamentCardGroupInterface>().Init(UserData.Instance.Info.UID, "1", false);
                Singleton<TournamentLogicData>.Instance.status = TournamentMatchInfo.Status.COMPETETIVE;
            });
        }
        else {
            // Any other sprite, such as the sign-up one or the prefab default, leads to the level
            // check and then a confirm box whose result goes to OnClickSureCoin.
            if (!JoinLimit ())
                return;

            UISystem.Instance.CreateMessageBox("GUI/CommonWindows/Agree_Cancel_MsgBox", layer => {
                Agree_Cancel_MsgBox layerFriend = layer.GetComponent<Agree_Cancel_MsgBox>();
                layerFriend.Init ("goldCardFightApplyConfirm");
                layerFriend.SetCallback (OnClickSureCoin);
            });
        }
    }

    void OnClickSureCoin(int ret)
    {
        // Only a result of 1 sends the apply request; any other value does nothing.
        if (ret == 1) {
            WWWForm form = new WWWForm ();
            form.AddField("type", "1");
            GameServer.Instance.Request ("melee.php?do=Apply", form, OnAckApplyCoin);
            UISystem.Instance.StartLoading (gameObject);
        }
    }

    void OnAckApplyCoin(GameServer.Response res)
    {
        UISystem.Instance.OnLoadOK (gameObject);
        if (res.NetError || !res.Success)
            return; 

        // The fee is deducted locally from the number in m_labelCoins. Switching the button sprite
        // makes the next click open the card group, not the apply flow.
        UserData.Instance.Info.Coins -= int.Parse(m_labelCoins.text);
        m_uiSpriteRedButtonCoin.spriteName = "rect_chakancansaikazu";
        Singleton<TournamentLogicData>.Instance.status = TournamentMatchInfo.Status.SIGN_UP;

        JsonData d = res.Data;
        UISystem.Instance.CreateWindow ("GUI/Arena/Tournament/ChangeCardsInterface", layer => {
            ChangeCardsInterface layerFriend = layer.GetComponent<ChangeCardsInterface>();
            // The reply must contain CardAll, ResetTime and ResetPrice, and the last two are
            // parsed as ints.
            layerFriend.SetCards("1", d["CardAll"].ToString(),int.Parse(d["ResetTime"].ToString()),int.Parse(d["ResetPrice"].ToString()));
        });
    }

    void OnAckCheckInCoin(GameServer.Response res)
    {
        UISystem.Instance.OnLoadOK (gameObject);
        if (res.NetError || !res.Success)
            return; 

        // An empty record shows the "noCardFightTips" box only while the button still has the
        // "rect_liaojiesaikuang" sprite. In either case no window opens.
        if (res.Data.Count == 0) {
            if (m_uiSpriteRedButtonCoin.spriteName == "rect_liaojiesaikuang") {
                UISystem.Instance.CreateMessageBox("GUI/CommonWindows/Alpha_MsgBox", layer => {
                    Alpha_MsgBox layerFriend = layer.GetComponent<Alpha_MsgBox>();
                    layerFriend.Init ("noCardFightTips", "dialog_sclose");
                });
            }
            return;
        }
        // Status is set to 1 before the info window opens with the record and type "1".
        Singleton<TournamentLogicData>.Instance.status = 1;
        UISystem.Instance.CreateWindow("GUI/Arena/Tournament/TournamentInfoInterface", obj => {
            obj.GetComponent<TournamentInfoInterface>().Init(res.Data, "1");

        });
    }

    /// <summary>
    /// Does the same as OnClickCheckInCoin, using type "2", the "cash" section of the saved reply,
    /// the cash button and OnClickSureCash.
    /// </summary>
    void OnClickCheckInCash()
    {

        Singleton<TournamentLogicData>.Instance.type = "2";
        if (m_uiSpriteRedButtonCash.spriteName == "rect_liaojiesaikuang") {
            if(m_JsData["cash"]["isApply"].ToString() == "4"){
                UISystem.Instance.CreateMessageBox("GUI/CommonWindows/Alpha_MsgBox", layer => {
                    Alpha_MsgBox layerFriend = layer.GetComponent<Alpha_MsgBox>();
                    layerFriend.Init ("cardFightNotEnoughPeople", "dialog_sclose");
                });
                return;
            }
            WWWForm form = new WWWForm ();
            form.AddField("type", "2");
            GameServer.Instance.Request ("melee.php?do=GetRecord", form, OnAckCheckInCash);
            UISystem.Instance.StartLoading (gameObject);
        }
        else if (m_uiSpriteRedButtonCash.spriteName == "rect_chakancansaikazu") {
            UISystem.Instance.CreateWindow ("GUI/Arena/Tournament/TournamentCardGroupInterface", obj => {
                obj.GetComponent<TournamentCardGroupInterface>().Init(UserData.Instance.Info.UID, "2", false);
                Singleton<TournamentLogicData>.Instance.status = TournamentMatchInfo.Status.COMPETETIVE;
            });
        }
        else {
            if (!JoinLimit ())
                return;

            UISystem.Instance.CreateMessageBox("GUI/CommonWindows/Agree_Cancel_MsgBox", layer => {
                Agree_Cancel_MsgBox layerFriend = layer.GetComponent<Agree_Cancel_MsgBox>();
                layerFriend.Init ("cashCardFightApplyConfirm");
                layerFriend.SetCallback (OnClickSureCash);
            });
        }
    }

    /// <summary>
    /// Does the same as OnClickSureCoin, sending type "2" with OnAckApplyCash as the handler.
    /// </summary>
    void OnClickSureCash(int ret)
    {
        if (ret == 1) {
            WWWForm form = new WWWForm ();
            form.AddField("type", "2");
            GameServer.Instance.Request ("melee.php?do=Apply", form, OnAckApplyCash);
            UISystem.Instance.StartLoading (gameObject);
        }
    }

    void OnAckApplyCash(GameServer.Response res)
    {
        UISystem.Instance.OnLoadOK (gameObject);
        if (res.NetError || !res.Success)
            return; 

        // The entry fee in m_labelCash is subtracted from the local cash balance. The status and
        // button sprite then change as in OnAckApplyCoin.
        UserData.Instance.Info.Cash-= int.Parse(m_labelCash.text);

        Singleton<TournamentLogicData>.Instance.status = TournamentMatchInfo.Status.SIGN_UP;
        m_uiSpriteRedButtonCash.spriteName = "rect_chakancansaikazu";
        JsonData d = res.Data;
        UISystem.Instance.CreateWindow ("GUI/Arena/Tournament/ChangeCardsInterface", layer => {
            ChangeCardsInterface layerFriend = layer.GetComponent<ChangeCardsInterface>();
            layerFriend.SetCards("2", d["CardAll"].ToString(),int.Parse(d["ResetTime"].ToString()),int.Parse(d["ResetPrice"].ToString()));
        });
    }

    /// <summary>
    /// Does the same as OnAckCheckInCoin, using the cash button sprite and type "2".
    /// </summary>
    void OnAckCheckInCash(GameServer.Response res)
    {
        UISystem.Instance.OnLoadOK (gameObject);
        if (res.NetError || !res.Success)
            return; 

        if (res.Data.Count == 0) {
            if (m_uiSpriteRedButtonCash.spriteName == "rect_liaojiesaikuang") {
                UISystem.Instance.CreateMessageBox("GUI/CommonWindows/Alpha_MsgBox", layer => {
                    Alpha_MsgBox layerFriend = layer.GetComponent<Alpha_MsgBox>();
                    layerFriend.Init ("noCardFightTips", "dialog_sclose");
                });
            }
            return;
        }
        Singleton<TournamentLogicData>.Instance.status = 1;

        UISystem.Instance.CreateWindow("GUI/Arena/Tournament/TournamentInfoInterface", obj => {
            obj.GetComponent<TournamentInfoInterface>().Init(res.Data, "2");
        });
    }

    /// <summary>
    /// Loads the detail prefab asynchronously, parents it under this layer with unit scale at local
    /// z -50, and passes it the coin Details text.
    /// </summary>
    void OnClickDetailCoin()
    {
        ResourceSystem.LoadAsync("GUI/Arena/Tournament/EventDetailInterface", (prefab) => {
            GameObject detail = GameObject.Instantiate(prefab) as GameObject;
            detail.GetComponent<EventDetailInterface>().Init(m_strContentCoin);
            detail.transform.parent = gameObject.transform;
            detail.transform.localScale = Vector3.one;
            detail.transform.localPosition = new Vector3(0, 0, -50);
        });
    }

    /// <summary>
    /// Does the same as OnClickDetailCoin with the cash Details text.
    /// </summary>
    void OnClickDetailCash()
    {
        ResourceSystem.LoadAsync("GUI/Arena/Tournament/EventDetailInterface", (prefab) => {
            GameObject detail = GameObject.Instantiate(prefab) as GameObject;
            detail.GetComponent<EventDetailInterface>().Init(m_strContentCash);
            detail.transform.parent = gameObject.transform;
            detail.transform.localScale = Vector3.one;
            detail.transform.localPosition = new Vector3(0, 0, -50);
        });
    }

    /// <summary>
    /// Closes this layer through UISystem.
    /// </summary>
    void OnBackButton() {
        UISystem.Instance.Backward(gameObject);
    }
}
