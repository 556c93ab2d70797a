/*
 * Runs the recharge screen. On load it picks one of three backends from the GameClient mode flags
 * (isPassport, isMaster, isSpp) and requests that backend's pay channels. Each channel becomes a
 * menu tab in m_ExUIMenuGroups, and the goods for the selected tab are then filled in.
 * m_dicPayChannel maps each tab's pay ID to its channel type string, and the buy methods look that
 * type up to choose a payment route. Loading overlays are opened by OnLoad or StartLoading, and
 * the async callbacks close them with UISystem.Instance.OnLoadOK.
 */
using UnityEngine;
using PP;
using LitJson;
using System.Collections.Generic;
using System;
using allSdk;

/// <summary>
/// UI layer for buying currency. It holds the channel tabs, the goods list, the card-payment form
/// and the platform balance panels.
/// </summary>
public class Recharge : UILayer
{
    /// <summary>
    /// Holds the channel tabs, each tab's pay ID, the goods list and the current selection. The
    /// code treats SelectMenu == -1 as "no tab selected".
    /// </summary>
    public ExUIMenuGroups m_ExUIMenuGroups;
    /// <summary>
    /// Shows UserData.Instance.Info.Cash. It is refreshed on load, after a successful TencentPay
    /// purchase and in OnGetUserInfo.
    /// </summary>
    public UILabel m_CashNum;
    /// <summary>
    /// Receives text from SetJingQuanBalance. Its parent object is made visible only in passport
    /// mode with the ANDROID_YYB platform.
    /// </summary>
    public UILabel m_YYBBalance;
    /// <summary>
    /// Optional object. It is hidden at the start of OnLoad and shown again in the ANDROID_YYB
    /// branch.
    /// </summary>
    public GameObject m_ObjJinquan;

    /// <summary>
    /// Button shown only in passport mode with the ANDROID_YYB platform.
    /// </summary>
    public GameObject m_BtnYYBCharge;
    /// <summary>
    /// Card-payment form. OnBuy opens it when IsYiBaoPay() is true, Update moves it each frame, and
    /// OnYiBaoPayCancel hides it.
    /// </summary>
    public GameObject m_yiBaoUI;
    /// <summary>
    /// Amount field of the card form. It must hold an integer before OnYiBaoPayOk sends anything.
    /// </summary>
    public UIInput m_InputValue;
    /// <summary>
    /// Card number field. When it is empty, OnYiBaoPayOk writes its prompt into defaultText.
    /// </summary>
    public UIInput m_InputAcc;
    /// <summary>
    /// Card password field. When it is empty, OnYiBaoPayOk writes its prompt into defaultText.
    /// </summary>
    public UIInput m_InputPwd;
    /// <summary>
    /// Balance panel. Its first child UILabel shows the balance, and its child "cashIcon" supplies
    /// the icon that is turned into tencentPayCashIcon.
    /// </summary>
    public GameObject m_objTencentPay;
    /// <summary>
    /// Hidden when the client language is "en".
    /// </summary>
    public GameObject m_Obj;

    /// <summary>
    /// The "PayInfos" array from the master server. Tab pay IDs in master mode are index strings
    /// into this array, so GetMasterProducts can read the products without another request.
    /// </summary>
    private JsonData m_MasterProducts = null;
    /// <summary>
    /// The spp counterpart of m_MasterProducts, filled by GetPayChannelsFromGameServer and indexed
    /// by GetProductsFromGameServer.
    /// </summary>
    private JsonData m_GameServerProducts = null;

    /// <summary>
    /// Base y offset that Update uses to lift the card form. The account field adds 100 to it and
    /// the password field adds 200.
    /// </summary>
    public float m_fInputHeight = 78f;


    /// <summary>
    /// Response data of the last successful PayGoodsInfo request. It is static, so it outlives this
    /// layer, and a failed request leaves the previous value in place.
    /// </summary>
    public static JsonData GoodsInfo;
    /// <summary>
    /// PNG bytes of the cash icon. They are built once per process, the first time a master-mode
    /// Tencent_MSDK load runs, and then handed to TencentSDK.Pay.
    /// </summary>
    private static byte[] tencentPayCashIcon = null;

    /// <summary>
    /// Maps pay ID to channel type. In passport mode the key is the channel's pcId; in master and
    /// spp modes it is the PayInfos index as a string. Dictionary.Add throws ArgumentException if a
    /// key is added twice.
    /// </summary>
    private Dictionary<string, string> m_dicPayChannel = new Dictionary<string, string>();

    /// <summary>
    /// Sets up the screen for the active mode. In each mode branch, startLoading is set so the
    /// layer opens behind a loading overlay, and the channel-request callbacks later end it with
    /// OnLoadOK.
    /// </summary>
    protected override void OnLoad(UISystem.Navigation op)
    {
        // Hidden by default; only the master-mode Tencent_MSDK branch below shows it again.
        m_objTencentPay.SetActive(false);
        if(m_ObjJinquan != null)
        {
            m_ObjJinquan.SetActive(false);
        }


        if(GameClient.Instance.isPassport)
        {
            // Keeps the overlay up until GetPassportPayChannels reaches OnLoadOK, either on
            // failure, when no tab is selected, or through GetGoodsInfo.
            op.startLoading = true;
            GetPassportPayChannels();

            if (GameClient.Instance.hasPlatform(GameClient.AuthPlatform.ANDROID_YYB))
            {
                m_YYBBalance.transform.parent.gameObject.SetActive(true);
                m_BtnYYBCharge.SetActive(true);
                m_ObjJinquan.SetActive(true);
                // The callback is assigned before getYYBBalance so the reply lands in
                // m_YYBBalance. OnUnload clears it again.
                AndroidYYB.respBalance = SetJingQuanBalance;
                AndroidYYB.getYYBBalance();
            }
        }
        else if (GameClient.Instance.isMaster)
        {
            op.startLoading = true;
            GetMasterPayChannels();

            if (GameClient.Instance.hasPlatform(GameClient.AuthPlatform.Tencent_MSDK))
            {
                m_objTencentPay.SetActive(true);
                // Shows "0" until the GetBalance reply arrives. Passing false tells
                // GetTencentBalance not to call OnLoadOK itself.
                m_objTencentPay.GetComponentInChildren<UILabel>().text = "0";
                GetTencentBalance(false);

                // The source texture's pixels are copied into a new uncompressed ARGB32 texture
                // without mipmaps before EncodeToPNG, so the encode does not depend on the format
                // of the texture assigned to cashIcon. The null check keeps this work to one run
                // per process.
                if (tencentPayCashIcon == null)
                {
                    UITexture cashIcon = m_objTencentPay.transform.Find("cashIcon").GetComponent<UITexture>();
                    Texture2D texture2D = cashIcon.mainTexture as Texture2D;
                    Color[] cols = texture2D.GetPixels();
                    texture2D = new Texture2D(texture2D.width, texture2D.height, TextureFormat.ARGB32, false);
                    texture2D.SetPixels(cols);
                    tencentPayCashIcon = texture2D.EncodeToPNG();

                }
            }
        }
        else if (GameClient.Instance.isSpp)
        {
            op.startLoading = true;
            GetPayChannelsFromGameServer();
        }

        // The card form always starts hidden; only OnBuy opens it.
        m_yiBaoUI.gameObject.SetActive(false);
        // Shows the cached cash value immediately, before any network reply arrives.
        m_CashNum.text = UserData.Instance.Info.Cash.ToString();

        if (GameClient.Instance.m_strLanguage == "en")
        {
            m_Obj.SetActive(false);
        }
    }

    /// <summary>
    /// Runs every frame and sets only the y coordinate of the card form, keeping x and z. The first
    /// selected field wins, in the order amount, account, password. With the default m_fInputHeight
    /// of 78 this gives y = 78, 178 or 278, and y returns to 0 when no field is selected.
    /// </summary>
    void Update()
    {
        Vector3 pos = m_yiBaoUI.transform.localPosition;

        if (m_InputValue.selected == true)
        {
            pos.y = m_fInputHeight;
        }
        else if (m_InputAcc.selected == true)
        {
            pos.y = m_fInputHeight + 100f;
        }
        else if (m_InputPwd.selected == true)
        {
            pos.y = m_fInputHeight + 200f;
        }
        else
        {
            pos.y = 0f;
        }

        m_yiBaoUI.transform.localPosition = pos;
    }

    /// <summary>
    /// Asks the passport service for channels. It adds one tab per channel, then loads the products
    /// of whichever tab is selected, which chains into GetPassportProducts and then GetGoodsInfo.
    /// </summary>
    private void GetPassportPayChannels()
    {
        PP.PassportPay.GetPayChannels(result =>
        {
            Debug.Log(result.body);

            // Reset before any tab is activated, so the -1 check after Reposition shows whether
            // any tab ended up selected.
            m_ExUIMenuGroups.SelectMenu = -1;

            // On failure the error is shown under the key "passport_" plus the return code, and
            // the loading overlay is closed.
            if (!result.Success)
            {
                PassportServer.ShowPassportError("passport_" + result.ReturnCode);
                UISystem.Instance.OnLoadOK(this.gameObject);
                return;
            }

            // PAY_CHANNEL can arrive either as a JSON array or as a string that contains JSON. The
            // string form is parsed so the loop below can index it.
            var returnObj = result.data["returnObjs"]["PAY_CHANNEL"];
            if(returnObj.IsString)
                returnObj =  JsonMapper.ToObject(returnObj.ToString());
                
            for (int i = 0; i < returnObj.Count; i++)
            {
                // APPLE_IAP entries get neither a tab nor a dictionary entry here.
                if (returnObj[i]["payChannel"].ToString() == "APPLE_IAP")
                    continue;
                // The channel's pcId is used both as the dictionary key and as the tab's pay ID.
                m_dicPayChannel.Add(returnObj[i]["pcId"].ToString(), returnObj[i]["payChannel"].ToString());
                m_ExUIMenuGroups.ActivateMenu(returnObj[i]["payChannel"].ToString(), returnObj[i]["pcId"].ToString());
            }

            m_ExUIMenuGroups.Reposition();
            // No tab selected means no products to fetch, so only the overlay is closed.
            if (m_ExUIMenuGroups.SelectMenu == -1)
            {
                UISystem.Instance.OnLoadOK(this.gameObject);
                return;
            }
                

            string id = m_ExUIMenuGroups.GetMenuPayID(m_ExUIMenuGroups.SelectMenu);
            GetPassportProducts(id);
        });
    }

    /// <summary>
    /// Pid is the "_"-joined product ID list built by GetPassportProducts, for example "101_102".
    /// In "en" mode no request is made and the goods are shown with whatever GoodsInfo already
    /// holds.
    /// </summary>
    private void GetGoodsInfo(string Pid)
    {
        if (GameClient.Instance.m_strLanguage == "en")
        {
            UISystem.Instance.OnLoadOK(this.gameObject);
            m_ExUIMenuGroups.ShowNowPageGoods();
            return;
        }
        WWWForm wwwForm = new WWWForm();
        wwwForm.AddField("idstr", Pid);
        Debug.Log("Recharge Info:" + Pid);

        // The joined IDs are sent as the form field idstr, and GetGoodsInfoRes handles the reply.
        GameServer.Instance.Request("nbapi.php?do=PayGoodsInfo", wwwForm, this.GetGoodsInfoRes);
    }

    /// <summary>
    /// Closes the overlay and shows the goods page whether or not the request succeeded. Only a
    /// successful response replaces GoodsInfo.
    /// </summary>
    private void GetGoodsInfoRes( GameServer.Response res)
    {
        UISystem.Instance.OnLoadOK(this.gameObject);
        if (res.Success)
        {
            GoodsInfo = res.Data;
        }
        m_ExUIMenuGroups.ShowNowPageGoods();
    }

    /// <summary>
    /// Requests the products of one passport channel. Each product becomes a GoodsData built with
    /// false, tagged with payID and added to the menu. All product IDs are then joined and passed
    /// to GetGoodsInfo. On failure the error is shown and the method returns before GetGoodsInfo.
    /// </summary>
    private void GetPassportProducts(string payID)
    {
        PP.PassportPay.GetProductsForChannel(payID, result =>
        {
            Debug.Log(result.body);

            if (!result.Success)
            {
                PassportServer.ShowPassportError("passport_" + result.ReturnCode);
                return;
            }

            var returnObj = result.data["returnObjs"]["PRODUCTS"];
            // Products can also arrive as a JSON string, which is parsed the same way as
            // PAY_CHANNEL.
            if (returnObj.IsString)
                returnObj = JsonMapper.ToObject(returnObj.ToString());
            // Joins the product IDs with "_". For IDs 101, 102 and 103 the result is
            // "101_102_103"; with no products it stays empty.
            string Pids = string.Empty;
            for (int i = 0; i < returnObj.Count; i++)
            {
                GoodsData goods = new GoodsData(returnObj[i], false);
                // Tagging each goods with its channel's pay ID lets the pay methods find the
                // channel type through m_dicPayChannel.
                goods.payID = payID;
                if(i == 0)
                {
                    Pids = goods.productId;
                    
                }
                else
                {
                    Pids += "_" + goods.productId;
                }
                m_ExUIMenuGroups.AddGoods(goods);
            }

            GetGoodsInfo(Pids);
        });
    }

    /// <summary>
    /// Fetches the master server's pay list in one request and caches the whole array. Tabs are
    /// then filled from the cache without further requests. A failed request closes the layer
    /// through Backward.
    /// </summary>
    private void GetMasterPayChannels()
    {
        GameServer.Instance.Request("deposit.php?do=GetPayInfo", null, (GameServer.Response ret) =>
        {
            // The overlay is closed before the success check, so both outcomes clear it.
            UISystem.Instance.OnLoadOK(this.gameObject);
            if (!ret.Success)
            {
                UISystem.Instance.Backward(this.gameObject);
                return;

            }
            m_MasterProducts = ret.Body["PayInfos"];

            for (int i = 0; i < ret.Body["PayInfos"].Count; i++)
            {
                string payType = string.Empty;
                // Only Type "9" is mapped, to "TencentPay". Any other type still gets a tab, with
                // an empty type string.
                switch (ret.Body["PayInfos"][i]["Type"].ToString())
                {
                    case "9": // 腾讯App支付
                        payType = "TencentPay";
                        break;
                }

                // The pay ID is the array index. For example, the third PayInfos entry gets pay ID
                // "2", which GetMasterProducts parses back into an index.
                m_ExUIMenuGroups.ActivateMenu(payType, i.ToString());
                m_dicPayChannel.Add(i.ToString(), payType);
            }

            m_ExUIMenuGroups.Reposition();
            // Products are loaded for the selected tab; if no tab is selected, the goods list
            // stays empty.
            if (m_ExUIMenuGroups.SelectMenu != -1)
            {
                string payID = m_ExUIMenuGroups.GetMenuPayID(m_ExUIMenuGroups.SelectMenu);
                GetMasterProducts(payID);
            }
        });
    }

    /// <summary>
    /// Reads the "Products" of the cached entry at index int.Parse(payID), with no network call.
    /// Each product becomes a GoodsData built with true and tagged with payID, then the page is
    /// shown. payID must be an index string created by GetMasterPayChannels.
    /// </summary>
    private void GetMasterProducts(string payID)
    {
        JsonData data = m_MasterProducts[int.Parse(payID)]["Products"];

        for (int i = 0; i < data.Count; i++)
        {
            GoodsData goods = new GoodsData(data[i], true);
            goods.payID = payID;
            m_ExUIMenuGroups.AddGoods(goods);
        }

        m_ExUIMenuGroups.ShowNowPageGoods();
    }

    /// <summary>
    /// The spp version of GetMasterPayChannels. It fetches through requestPayList, caches
    /// "PayInfos" and maps Type "2" to "PAYPAL", "5" to "GOOGLE" and "9" to "TencentPay".
    /// </summary>
    private void GetPayChannelsFromGameServer()
    {
        GameServer.Instance.requestPayList((GameServer.Response ret) =>
        {
            UISystem.Instance.OnLoadOK(this.gameObject);
            if (!ret.Success)
            {
                UISystem.Instance.Backward(this.gameObject);
                return;
            }
            m_GameServerProducts = ret.Body["PayInfos"];

            for (int i = 0; i < ret.Body["PayInfos"].Count; i++)
            {
                string payType = string.Empty;
                switch (ret.Body["PayInfos"][i]["Type"].ToString())
                {
                    case "2":
                        payType = "PAYPAL";
                        break;
                    case "5":
                        payType = "GOOGLE";
                        break;
                    case "9": // 腾讯App支付
                        payType = "TencentPay";
                        break;
                }

                // GOOGLE entries get no tab, but they still take up an index. For entries [PAYPAL,
                // GOOGLE, TencentPay], tabs get pay IDs "0" and "2", which still point at the
                // right cached entries.
                if (payType.Equals("GOOGLE"))
                {
                    continue;
                }
                m_ExUIMenuGroups.ActivateMenu(payType, i.ToString());
                m_dicPayChannel.Add(i.ToString(), payType);
            }

            m_ExUIMenuGroups.Reposition();
            if (m_ExUIMenuGroups.SelectMenu != -1)
            {
                string payID = m_ExUIMenuGroups.GetMenuPayID(m_ExUIMenuGroups.SelectMenu);
                GetProductsFromGameServer(payID);
            }
        });
    }

    /// <summary>
    /// Same as GetMasterProducts but reads m_GameServerProducts. The index comes from the tab's pay
    /// ID, so gaps left by skipped GOOGLE entries do no harm.
    /// </summary>
    private void GetProductsFromGameServer(string payID)
    {
        JsonData data = m_GameServerProducts[int.Parse(payID)]["Products"];

        for (int i = 0; i < data.Count; i++)
        {
            GoodsData goods = new GoodsData(data[i], true);
            goods.payID = payID;
            m_ExUIMenuGroups.AddGoods(goods);

            Debug.Log(i + ":" + goods.productId);
        }

        m_ExUIMenuGroups.ShowNowPageGoods();
    }

    /// <summary>
    /// Posts the user's platform credentials to GetBalance and writes the returned balance into the
    /// panel label. StartLoading is always called. When single is true, the callback itself closes
    /// the overlay; OnLoad passes false because its own channel callback calls OnLoadOK.
    /// </summary>
    private void GetTencentBalance(bool single)
    {
        UISystem.Instance.StartLoading(this.gameObject);
        WWWForm wwwForm = new WWWForm();

        // openid, pf and pfkey are always sent. plat, the tokens and pay_token are sent only when
        // the platform is "qq" or "wx".
        wwwForm.AddField("openid", TencentSDK.Instance.openid);

        if (TencentSDK.Instance.platform == "qq")
        {
            wwwForm.AddField("plat", MasterServer.Instance.Plat);
            wwwForm.AddField("openkey", TencentSDK.Instance.qqToken);
            wwwForm.AddField("pay_token", TencentSDK.Instance.payToken);
        }
        else if (TencentSDK.Instance.platform == "wx")
        {
            wwwForm.AddField("plat", MasterServer.Instance.Plat);
            wwwForm.AddField("openkey", TencentSDK.Instance.wxToken);
            // For "wx", the same wxToken is sent as both openkey and accessToken, together with
            // the refresh token.
            wwwForm.AddField("accessToken", TencentSDK.Instance.wxToken);
            wwwForm.AddField("refreshToken", TencentSDK.Instance.wxRefreshToken);
            wwwForm.AddField("pay_token", TencentSDK.Instance.payToken);
        }

        wwwForm.AddField("pf", TencentSDK.Instance.pf);
        wwwForm.AddField("pfkey", TencentSDK.Instance.pf_key);

        GameServer.Instance.RequestNoFilter("deposit_jinzhan.php?do=GetBalance", wwwForm, (GameServer.Response ret) =>
        {
            if (single)
            {
                UISystem.Instance.OnLoadOK(this.gameObject);
            }
            if (!ret.Success)
            {
                // Any error message that contains "token" starts a platform re-login instead of
                // showing a box. The Pay callback in MasterPay instead tests StartsWith.
                if (ret.ErrorMessage.Contains("token"))
                {
                    // Token 过期 重新登录
                    TencentSDK.Instance.Login(TencentSDK.Instance.platform, null);
                }
                else
                {
                    UISystem.Instance.CreateMessageBox("GUI/CommonWindows/Alpha_MsgBox", (layer) =>
                    {
                        Alpha_MsgBox mb = layer.GetComponent<Alpha_MsgBox>();
                        // The empty Init is replaced with "http_io" for network errors; otherwise
                        // the server's message is shown as the box text.
                        mb.Init(string.Empty, "dialog_sclose");
                        if (ret.NetError)
                        {
                            mb.Init("http_io", "dialog_sclose");
                        }
                        else
                        {
                            mb.setInfoText(ret.ErrorMessage);
                        }
                    });
                }
                return;
            }

            // Reached only on success. A body without "balance" would make this indexer throw.
            m_objTencentPay.GetComponentInChildren<UILabel>().text = ret.Body["balance"].ToString();
        });
    }

    /// <summary>
    /// Buy button handler. It requires a selected goods with a product ID, then applies
    /// CheckMonthCard. It then either opens the card form, when the tab is a card channel, or hands
    /// off to the pay method for the current mode.
    /// </summary>
    public void OnBuy()
    {
        if (m_ExUIMenuGroups.GetSelectGoods() == null || string.IsNullOrEmpty(m_ExUIMenuGroups.GetSelectGoods().productId))
        {
            GameClient.Instance.PopGeneralMessageBox("请先选择商品");
            return;
        }

        if (!CheckMonthCard())
        {
            return;
        }

        // defaultText is cleared too, because OnYiBaoPayOk writes validation prompts into it, and
        // those would otherwise reappear the next time the form opens.
        if (m_ExUIMenuGroups.IsYiBaoPay())
        {
            //  易宝支付UI
            m_InputValue.defaultText = string.Empty;
            m_InputAcc.defaultText = string.Empty;
            m_InputPwd.defaultText = string.Empty;
            m_InputValue.text = string.Empty;
            m_InputAcc.text = string.Empty;
            m_InputPwd.text = string.Empty;
            m_yiBaoUI.SetActive(true);
            return;
        }

        if (GameClient.Instance.isPassport)
        {
            PassportPay();
        }
        else if (GameClient.Instance.isMaster)
        {
            MasterPay();
        }
        else if (GameClient.Instance.isSpp)
        {
            SppPay();
        }
    }

    /// <summary>
    /// Assumes OnBuy has already confirmed a goods is selected. It returns true in every case, so
    /// OnBuy always continues past this call.
    /// </summary>
    private bool CheckMonthCard()
    {
        GoodsData goods = m_ExUIMenuGroups.GetSelectGoods();
        if (goods.isMonthCard)
        {
            int remainingDay = 0;
            if (UserData.Instance.Info.CardExpire > UserData.Instance.Now)
            {
                remainingDay = (int)(UserData.Instance.Info.CardExpire - UserData.Instance.Now).Days;
            }
        }
        return true;
    }
    /// <summary>
    /// Looks up the channel type through the selected goods' payID. Only GOOGLE and PAYPAL start a
    /// purchase; any other type does nothing after StartLoading.
    /// </summary>
    private void SppPay()
    {
        UISystem.Instance.StartLoading(this.gameObject);
        string payType = m_dicPayChannel[m_ExUIMenuGroups.GetSelectGoods().payID];
        string m_productId = m_ExUIMenuGroups.GetSelectGoods().productId;
        switch (payType)
        {
            case "GOOGLE":
                {
                    GooglePayPlugin.Recharge(m_productId);
                }
                break;
            case "PAYPAL":
                PP.PassportPay.WebPay(payType, m_productId);
                break;
        }
    }

    /// <summary>
    /// Master-mode purchase routed by the selected goods' channel type. ECOPAY and ALIPAY ask the
    /// game server for an order and pass it to a native plugin. TencentPay posts a pay request,
    /// then refreshes the balance and the cash display. GOOGLE goes straight to GooglePayPlugin.
    /// </summary>
    private void MasterPay()
    {
        UISystem.Instance.StartLoading(this.gameObject);
        string payType = m_dicPayChannel[m_ExUIMenuGroups.GetSelectGoods().payID];
        string m_productId = m_ExUIMenuGroups.GetSelectGoods().productId;
        switch (payType)
        {
            case "GOOGLE":
                GooglePayPlugin.Recharge(m_productId);
                break;
            case "ECOPAY":
                WWWForm wwwForm2 = new WWWForm();
                wwwForm2.AddField("productId", m_productId);
                wwwForm2.AddField("orderDesc", string.Empty);
                // On success, the server's "payXml" string is passed unchanged to PayEcoPlugins.
                // On failure the overlay is closed and only a log line is written.
                GameServer.Instance.Request("multipay.php?do=GetEcoOrder", wwwForm2, (ret) =>
                {
                    UISystem.Instance.OnLoadOK(this.gameObject);
                    if (!ret.Success)
                    {
                        Debug.Log("GetEcoOrder   failure");
                        return;
                    }
                    Debug.Log("upPay: " + ret.Data.ToJson());
                    PayEcoPlugins.Instance.payByEco(ret.Data["payXml"].ToString());
                });
                break;
            case "ALIPAY":
                UISystem.Instance.CreateMessageBox("GUI/CommonWindows/alipaypayMode", (layer) => {
                    alipaypayMode alipaymode_mb = layer.GetComponent<alipaypayMode>();
                    // A mode-box result of 1 opens a web page with productId and Uid as query
                    // parameters. A result of 0 fetches an order string for the native plugin. Any
                    // other value does nothing.
                    alipaymode_mb.SetCallback((ret) => {
                        if (ret == 1)
                        {
                            string url = GameClient.Instance.m_strHost + "alipayapi.php?productId=" + m_productId + "&Uid=" + UserData.Instance.Info.UID;
                            WebPlugin.OpenWebView(url);
                        }
                        else if (ret == 0)
                        {
                            WWWForm wwwForm1 = new WWWForm();
                            wwwForm1.AddField("productId", m_productId);
                            UISystem.Instance.StartLoading(this.gameObject);
                            // The callback closes the loading overlay started just above, before
                            // checking the result.
                            GameServer.Instance.Request("multipayali.php?do=GetAliOrder", wwwForm1, (res) => {
                                UISystem.Instance.OnLoadOK(this.gameObject);
                                if (!res.Success)
                                {
                                    Debug.Log("GetAlipayOrder   failure");
                                    return;
                                }
                                Debug.Log("alipay: " + res.Data.ToJson());
                                AlipayPlugin.Instance.payByAlipay(res.Data["orderStr"].ToString());
                            });
                        }
                    });
                });
                break;
            case "TencentPay":
                WWWForm wwwForm22 = new WWWForm();
                wwwForm22.AddField("productId", m_productId);

                // Unlike GetTencentBalance, for "wx" this sends only plat and openkey, with no
                // pay_token or refresh token.
                wwwForm22.AddField("openid", TencentSDK.Instance.openid);

                if (TencentSDK.Instance.platform == "qq")
                {
                    wwwForm22.AddField("plat", MasterServer.Instance.Plat);
                    wwwForm22.AddField("openkey", TencentSDK.Instance.qqToken);
                    wwwForm22.AddField("pay_token", TencentSDK.Instance.payToken);
                }
                else if (TencentSDK.Instance.platform == "wx")
                {
                    wwwForm22.AddField("plat", MasterServer.Instance.Plat);
                    wwwForm22.AddField("openkey", TencentSDK.Instance.wxToken);
                }

                wwwForm22.AddField("pf", TencentSDK.Instance.pf);
                wwwForm22.AddField("pfkey", TencentSDK.Instance.pf_key);

                UISystem.Instance.StartLoading(this.gameObject);
                GameServer.Instance.RequestNoFilter("deposit_jinzhan.php?do=Pay", wwwForm22, (ret) => {
                    if (!ret.Success)
                    {
                        UISystem.Instance.OnLoadOK(this.gameObject);
                        // A failure whose message starts with "token" triggers a re-login; other
                        // failures show the same box logic as GetTencentBalance.
                        if (ret.ErrorMessage.StartsWith("token"))
                        {
                            // Token 过期 重新登录
                            TencentSDK.Instance.Login(TencentSDK.Instance.platform, null);
                        }
                        else
                        {
                            UISystem.Instance.CreateMessageBox("GUI/CommonWindows/Alpha_MsgBox", (layer) =>
                            {
                                Alpha_MsgBox mb = layer.GetComponent<Alpha_MsgBox>();
                                mb.Init(string.Empty, "dialog_sclose");
                                if (ret.NetError)
                                {
                                    mb.Init("http_io", "dialog_sclose");
                                }
                                else
                                {
                                    mb.setInfoText(ret.ErrorMessage);
                                }
                            });
                        }
                    }
                    else
                    {
                        // This success path never calls OnLoadOK itself; GetTencentBalance(true)
                        // below closes the overlay when its own reply arrives.
                        UISystem.Instance.CreateMessageBox("GUI/CommonWindows/Alpha_MsgBox", (layer) =>
                        {
                            Alpha_MsgBox mb = layer.GetComponent<Alpha_MsgBox>();
                            mb.Init("Pay_success", "dialog_sclose");
                        });

                        GetTencentBalance(true);

                        if (ret.Body.Contains("cash"))
                        {
                            // Cash is updated only when the body carries "cash", parsed with
                            // int.Parse. The label is refreshed either way.
                            UserData.Instance.Info.Cash = int.Parse(ret.Body["cash"].ToString());
                        }

                        m_CashNum.text = UserData.Instance.Info.Cash.ToString();
                    }
                });
                break;
        }
    }

    /// <summary>
    /// Passport-mode purchase. Unlike the other modes, it looks up the channel type from the
    /// selected tab's pay ID rather than from the goods. Because OnClickMenu clears the menu and
    /// reloads goods with that tab's ID, the two IDs match.
    /// </summary>
    private void PassportPay()
    {
        {
            string payID = m_ExUIMenuGroups.GetMenuPayID(m_ExUIMenuGroups.SelectMenu);
            string payType = m_dicPayChannel[payID];
            string m_productId = m_ExUIMenuGroups.GetSelectGoods().productId;
            switch (payType)
            {
                // APPLE_IAP only logs the selected goods' fields and starts no payment.
                case "APPLE_IAP":
                    GoodsData goods = m_ExUIMenuGroups.GetSelectGoods();
                    Debug.Log("----------------------------------------------APPLE_IAP--------------------------------------------------");
                    Debug.Log("payID:" + goods.payID + "   productId:" + goods.productId + "   productName:" + goods.productName + "   productPoint:" + goods.productPoint + "   productDefaultCurrency:" + goods.productDefaultCurrency + "   productDefaultPrice:" + goods.productDefaultPrice);
                    Debug.Log("---------------------------------------------------------------------------------------------------------");
                    

                    break;
                case "ALIPAY_WEB":
                // ALIPAY_WEB and ALIPAY share one path: only the product ID goes to
                // AlipayPlugin.payment.
                case "ALIPAY":
                    Debug.Log("request Alipay " + "productId:" + m_productId);
                    AlipayPlugin.Instance.payment(m_productId);
                    break;
                case "QIHOO360":
                    Debug.Log("request 360 " + "productId:" + m_productId);
                    GoodsData goodsdata = m_ExUIMenuGroups.GetSelectGoods();
                    // A new GUID is created for every attempt, so repeated clicks produce
                    // different trade numbers.
                    string out_trade_no = System.Guid.NewGuid().ToString();
                    
                    // The price string is scaled by 100 as a float, so "6.00" becomes 600. The
                    // success, failure and cancel callbacks map to an OK box, a failure box and a
                    // log line.
                    Qihoo360SDK.Instance.paymentBy360Sdk(out_trade_no, float.Parse(goodsdata.productDefaultPrice) * 100, goodsdata.productName, goodsdata.productId, sucInfo =>
                    {
                        UISystem.Instance.CreateMessageBox("GUI/CommonWindows/Alpha_MsgBox", (layer) =>
                        {
                            Alpha_MsgBox mb = layer.GetComponent<Alpha_MsgBox>();
                            mb.setInfoText(LanguageSystem.Instance.IDTable.GetUIString("ui_devilTrials_devilTrialsBuyOk"));
                            mb.setHintsID("dialog_sclose");
                        });
                         
                    }
                    , failInfo =>
                    {
                        UISystem.Instance.CreateMessageBox("GUI/CommonWindows/Alpha_MsgBox", (layer) =>
                        {
                            Alpha_MsgBox mb = layer.GetComponent<Alpha_MsgBox>();
                            mb.setInfoText(LanguageSystem.Instance.IDTable.GetUIString("ui_buyFailure"));
                            mb.setHintsID("dialog_sclose");
                        });
                    }, cancelInfo =>
                    {
                        Debug.Log("取消购买!");
                    });

                    break;
                case "HUAWEI":
                    Debug.Log("request HuaWeiEN " + "productId:" + m_productId);
                    GoodsData goodsdata1 = m_ExUIMenuGroups.GetSelectGoods();
                    // The passport service is asked for a payid first. Only a successful response
                    // with returnCode "0" and a non-empty "payid" starts the native pay. Every
                    // other result shows the failure box. OnLoadOK runs after either branch.
                    PP.PassportPay.requestHuaWeiENToPassport(m_productId, res =>
                    {
                        Debug.Log("OnResponseHuaWeiEN PassportPayment~~~~~~~~~~~");
                        if (res.Success)
                        {
                            Debug.Log("OnResponsePassportPayment:" + res.data["returnCode"].ToString());
                            if (res.data["returnCode"].ToString() == "0" && res.data["returnObjs"].Contains("payid") && !String.IsNullOrEmpty(res.data["returnObjs"]["payid"].ToString()))
                            {
                                string totalCount = goodsdata1.productDefaultPrice;
                                string payid = res.data["returnObjs"]["payid"].ToString();
                                string productid = goodsdata1.productId;
                                Debug.Log("HuaWeiPay StartPay totalCount="+totalCount+"    payid="+payid);
                                HuaWeiENSDK.Instance.payFromHuaWei(productid,goodsdata1.productName,goodsdata1.productName,payid
                                , sucInfo =>
                                {
                                    UISystem.Instance.CreateMessageBox("GUI/CommonWindows/Alpha_MsgBox", (layer) =>
                                    {
                                        Alpha_MsgBox mb = layer.GetComponent<Alpha_MsgBox>();
                                        mb.setInfoText(LanguageSystem.Instance.IDTable.GetUIString("ui_devilTrials_devilTrialsBuyOk"));
                                        mb.setHintsID("dialog_sclose");
                                    }); 
                                }, failInfo =>
                                {
                                    UISystem.Instance.CreateMessageBox("GUI/CommonWindows/Alpha_MsgBox", (layer) =>
                                    {
                                        Alpha_MsgBox mb = layer.GetComponent<Alpha_MsgBox>();
                                        mb.setInfoText(LanguageSystem.Instance.IDTable.GetUIString("ui_buyFailure"));
                                        mb.setHintsID("dialog_sclose");
                                    }); 
                                }, cancelInfo =>
                                {
                                    Debug.Log("取消购买!");
                                });
                            }
                            else
                            {
                                UISystem.Instance.CreateMessageBox("GUI/CommonWindows/Alpha_MsgBox", (layer) =>
                                {
                                    Alpha_MsgBox mb = layer.GetComponent<Alpha_MsgBox>();
                                    mb.setInfoText(LanguageSystem.Instance.IDTable.GetUIString("ui_buyFailure"));
                                    mb.setHintsID("dialog_sclose");
                                });
                            }
                        }
                        else
                        {
                            UISystem.Instance.CreateMessageBox("GUI/CommonWindows/Alpha_MsgBox", (layer) =>
                            {
                                Alpha_MsgBox mb = layer.GetComponent<Alpha_MsgBox>();
                                mb.setInfoText(LanguageSystem.Instance.IDTable.GetUIString("ui_buyFailure"));
                                mb.setHintsID("dialog_sclose");
                            });
                        }
                        UISystem.Instance.OnLoadOK(this.gameObject);
                    });
                    break;
                case "YINGHE":
                    Debug.Log("request YINGHE " + "productId:" + m_productId);
                    GoodsData goodsData2 = m_ExUIMenuGroups.GetSelectGoods();
                    // Amount in hundredths as an int: "6.00" becomes 600. The cast truncates
                    // toward zero.
                    int Money = (int)(float.Parse(goodsData2.productDefaultPrice) * 100);
                    Debug.Log("YINGHE Money="+Money);
                    APaymentHelperSDK.Instance.PayByYIjie(Money,goodsData2.productName,1, goodsData2.productId);
                    break;
                case "SOHU":
                    Debug.Log("request UC " + "productId:" + m_productId);
                    GoodsData goodsData3 = m_ExUIMenuGroups.GetSelectGoods();
                    WWWForm wwwForm3 = new WWWForm();
                    wwwForm3.AddField("ProductId", goodsData3.productId);
                    // The server returns a signed order. Its seven fields are passed to
                    // UCGameSdk.pay in order. A failed request returns without a message.
                    GameServer.Instance.Request("deposit_AliGame.php?do=GetOrder", wwwForm3, (ret) => {
                        if (!ret.Success)
                        {
                            return;
                        }
                        UCGameSdk.Instance.pay(ret.Data["accountId"].ToString(), ret.Data["cpOrderId"].ToString(), ret.Data["amount"].ToString(), 
                            ret.Data["callbackInfo"].ToString(), ret.Data["notifyUrl"].ToString(), ret.Data["signType"].ToString(), ret.Data["sign"].ToString(), sucInfo =>
                        {
                            GameClient.Instance.PopGeneralMessageBox("ui_devilTrials_devilTrialsBuyOk");
                        }, failInfo =>
                        {
                            GameClient.Instance.PopGeneralMessageBox("ui_buyFailure");
                        }, cancelInfo =>
                        {
                            Debug.Log("取消购买!");
                        });
                    });

                    break;
                case "XIAOMI":
                    {
                        Debug.Log("request XIAOMI " + "productId:" + m_productId);
                        // Same payid check as the HUAWEI case, but a valid payid goes to
                        // PlatformController.Recharge with the selected goods.
                        PP.PassportPay.requestXiaoMiToPassport(m_productId, res =>
                        {
                            Debug.Log("OnResponseAlipayPassportPayment~~~~~~~~~~~");
                            if (res.Success)
                            {
                                Debug.Log("OnResponsePassportPayment:" + res.data["returnCode"].ToString());
                                if (res.data["returnCode"].ToString() == "0" && res.data["returnObjs"].Contains("payid") && !String.IsNullOrEmpty(res.data["returnObjs"]["payid"].ToString()))
                                {
                                    UserInfo user = UserData.Instance.Info;
                                    PlatformController.Instance().Recharge(m_ExUIMenuGroups.GetSelectGoods(), res.data["returnObjs"]["payid"].ToString());
                                }
                                else
                                {
                                    UISystem.Instance.CreateMessageBox("GUI/CommonWindows/Alpha_MsgBox", (layer) =>
                                    {
                                        Alpha_MsgBox mb = layer.GetComponent<Alpha_MsgBox>();
                                        mb.setInfoText(LanguageSystem.Instance.IDTable.GetUIString("ui_buyFailure"));
                                        mb.setHintsID("dialog_sclose");
                                    });
                                }
                            }
                            else
                            {
                                UISystem.Instance.CreateMessageBox("GUI/CommonWindows/Alpha_MsgBox", (layer) =>
                                {
                                    Alpha_MsgBox mb = layer.GetComponent<Alpha_MsgBox>();
                                    mb.setInfoText(LanguageSystem.Instance.IDTable.GetUIString("ui_buyFailure"));
                                    mb.setHintsID("dialog_sclose");
                                });
                            }
                            UISystem.Instance.OnLoadOK(this.gameObject);
                        });
                    }
                    break;
                case "YINGYONGBAO":
                    {
                        Debug.Log("request YYB " + "productId:" + m_productId);

                        // Reads the current balance and compares it with productDefaultPrice
                        // parsed as an int. For balance 50 and price 60, the platform recharge
                        // flow opens and its callback refreshes the balance. Otherwise the
                        // purchase request goes out.
                        AndroidYYB.getYYBBalance((int balance) =>
                        {
                            int needBalance = int.Parse(m_ExUIMenuGroups.GetSelectGoods().productDefaultPrice);
                            if (balance < needBalance)
                            {
                                PlatformController.Instance().Recharge(m_ExUIMenuGroups.GetSelectGoods(), null, (string param) =>
                                {
                                    AndroidYYB.getYYBBalance();
                                });
                            }
                            else
                            {
                                AndroidYYB.requestYYBToPassport(this.gameObject, m_ExUIMenuGroups.GetSelectGoods(), ret =>
                                {
                                    Debug.Log("OnResponseYYBPassportPayment:" + ret.text);
                                    JsonData yybRespData = JsonMapper.ToObject<JsonData>(ret.text);
                                    // A ret of "0" shows success and updates the balance label.
                                    // One specific ret/err_code pair sends the user to the
                                    // recharge flow. Anything else shows a failure box that
                                    // includes the raw response text.
                                    if (yybRespData["ret"].ToString().Equals("0"))
                                    {
                                        UISystem.Instance.CreateMessageBox("GUI/CommonWindows/Alpha_MsgBox", (layer) =>
                                        {
                                            Alpha_MsgBox mb = layer.GetComponent<Alpha_MsgBox>();
                                            mb.setInfoText(LanguageSystem.Instance.IDTable.GetUIString("ui_devilTrials_devilTrialsBuyOk"));
                                            mb.setHintsID("dialog_sclose");
                                        });
                                        SetJingQuanBalance(yybRespData["balance"].ToString());
                                    }
                                    else if (yybRespData["ret"].ToString().Equals("1004") && yybRespData["err_code"].ToString().Equals("1034-131-0"))
                                    {
                                        PlatformController.Instance().Recharge(m_ExUIMenuGroups.GetSelectGoods(), null, (string param) =>
                                        {
                                            AndroidYYB.getYYBBalance();
                                        });
                                    }
                                    else
                                    {
                                        UISystem.Instance.CreateMessageBox("GUI/CommonWindows/Alpha_MsgBox", (layer) =>
                                        {
                                            Alpha_MsgBox mb = layer.GetComponent<Alpha_MsgBox>();
                                            mb.setInfoText(LanguageSystem.Instance.IDTable.GetUIString("ui_buyFailure") + " -- " + ret.text);
                                            mb.setHintsID("dialog_sclose");
                                        });
                                   }
                                   UISystem.Instance.OnLoadOK(this.gameObject);
                                });
                            }
                        });
                    }
                    break;
                case "GUAIMAO":
                    {
                        Debug.Log("request GUAIMAO " + "productId:" + m_productId);
                        // Same payid pattern as XIAOMI, through requestGuaiMaoToPassport.
                        PP.PassportPay.requestGuaiMaoToPassport(m_productId, res =>
                        {
                            Debug.Log("OnResponseAlipayPassportPayment~~~~~~~~~~~");
                            if (res.Success)
                            {
                                Debug.Log("OnResponsePassportPayment:" + res.data["returnCode"].ToString());
                                if (res.data["returnCode"].ToString() == "0" && res.data["returnObjs"].Contains("payid") && !String.IsNullOrEmpty(res.data["returnObjs"]["payid"].ToString()))
                                {
                                    UserInfo user = UserData.Instance.Info;
                                    PlatformController.Instance().Recharge(m_ExUIMenuGroups.GetSelectGoods(), res.data["returnObjs"]["payid"].ToString());
                                }
                                else
                                {
                                    UISystem.Instance.CreateMessageBox("GUI/CommonWindows/Alpha_MsgBox", (layer) =>
                                    {
                                        Alpha_MsgBox mb = layer.GetComponent<Alpha_MsgBox>();
                                        mb.setInfoText(LanguageSystem.Instance.IDTable.GetUIString("ui_buyFailure"));
                                        mb.setHintsID("dialog_sclose");
                                    });
                                }
                            }
                            else
                            {
                                UISystem.Instance.CreateMessageBox("GUI/CommonWindows/Alpha_MsgBox", (layer) =>
                                {
                                    Alpha_MsgBox mb = layer.GetComponent<Alpha_MsgBox>();
                                    mb.setInfoText(LanguageSystem.Instance.IDTable.GetUIString("ui_buyFailure"));
                                    mb.setHintsID("dialog_sclose");
                                });
                            }
                            UISystem.Instance.OnLoadOK(this.gameObject);
                        });
                    }
                    break;
                case "XIAO7":
                    {
                        Debug.Log("request XIAO7 " + "productId:" + m_productId);
                        // After a valid payid, this case calls getXiao7Sign with the payid and
                        // selected goods. Its own callback does nothing.
                        PP.PassportPay.requestXiao7ToPassport(m_productId, res =>
                        {
                            Debug.Log("OnResponseAlipayPassportPayment~~~~~~~~~~~");
                            if (res.Success)
                            {
                                Debug.Log("OnResponsePassportPayment:" + res.data["returnCode"].ToString());
                                if (res.data["returnCode"].ToString() == "0" && res.data["returnObjs"].Contains("payid") && !String.IsNullOrEmpty(res.data["returnObjs"]["payid"].ToString()))
                                {
                                    UserInfo user = UserData.Instance.Info;
                                    PP.PassportPay.getXiao7Sign(res1 =>
                                    {

                                    }, res.data["returnObjs"]["payid"].ToString(), m_ExUIMenuGroups.GetSelectGoods());
                                }
                                else
                                {
                                    UISystem.Instance.CreateMessageBox("GUI/CommonWindows/Alpha_MsgBox", (layer) =>
                                    {
                                        Alpha_MsgBox mb = layer.GetComponent<Alpha_MsgBox>();
                                        mb.setInfoText(LanguageSystem.Instance.IDTable.GetUIString("ui_buyFailure"));
                                        mb.setHintsID("dialog_sclose");
                                    });
                                }
                            }
                            else
                            {
                                UISystem.Instance.CreateMessageBox("GUI/CommonWindows/Alpha_MsgBox", (layer) =>
                                {
                                    Alpha_MsgBox mb = layer.GetComponent<Alpha_MsgBox>();
                                    mb.setInfoText(LanguageSystem.Instance.IDTable.GetUIString("ui_buyFailure"));
                                    mb.setHintsID("dialog_sclose");
                                });
                            }
                            UISystem.Instance.OnLoadOK(this.gameObject);
                        });
                    }
                    break;
                case "DANGLE":
                    {
                        Debug.Log("request DANGLE " + "productId:" + m_productId);
                        // Same payid pattern as XIAOMI, through requestDownJoyToPassport.
                        PP.PassportPay.requestDownJoyToPassport(m_productId, res =>
                        {
                            Debug.Log("OnResponseDanglePassportPayment~~~~~~~~~~~");
                            if (res.Success)
                            {
                                Debug.Log("OnResponsePassportPayment:" + res.data["returnCode"].ToString());
                                if (res.data["returnCode"].ToString() == "0" && res.data["returnObjs"].Contains("payid") && !String.IsNullOrEmpty(res.data["returnObjs"]["payid"].ToString()))
                                {
                                    UserInfo user = UserData.Instance.Info;
                                    PlatformController.Instance().Recharge(m_ExUIMenuGroups.GetSelectGoods(), res.data["returnObjs"]["payid"].ToString());
                                }
                                else
                                {
                                    UISystem.Instance.CreateMessageBox("GUI/CommonWindows/Alpha_MsgBox", (layer) =>
                                    {
                                        Alpha_MsgBox mb = layer.GetComponent<Alpha_MsgBox>();
                                        mb.setInfoText(LanguageSystem.Instance.IDTable.GetUIString("ui_buyFailure"));
                                        mb.setHintsID("dialog_sclose");
                                    });
                                }
                            }
                            else
                            {
                                UISystem.Instance.CreateMessageBox("GUI/CommonWindows/Alpha_MsgBox", (layer) =>
                                {
                                    Alpha_MsgBox mb = layer.GetComponent<Alpha_MsgBox>();
                                    mb.setInfoText(LanguageSystem.Instance.IDTable.GetUIString("ui_buyFailure"));
                                    mb.setHintsID("dialog_sclose");
                                });
                            }
                            UISystem.Instance.OnLoadOK(this.gameObject);
                        });
                    }
                    break;
                // WINPHONE and YEEPAY_WEB take no action. A channel type not listed in this switch
                // also does nothing.
                case "WINPHONE":
                    break;
                case "PAYPAL_EC":
                case "MYCARD_WEB":
                case "TENPAY_WEB":
                case "XSOLLA_WEB":
                case "MOL":
                case "PAYMENTWALL":
                case "ONECARD":
                case "YEEFAST":
                case "CASHU":
                case "UNIONWEB":
                    // All web channels above share one call that passes the channel type and the
                    // product ID.
                    PP.PassportPay.WebPay(payType, m_productId);
                    break;
                case "YEEPAY_WEB":
                    break;
                case "GOOGLE_IAP":
                    GooglePayPlugin.Recharge(m_productId);
                    break;
                case "XSOLLA":
                    // XSOLLA only logs an error; no purchase starts.
                    UnityEngine.Debug.LogError("目前暂不支持 Xsolla 支付");
                    break;

            }
        }

    }

    /// <summary>
    /// Closes this layer through the UI system's back navigation.
    /// </summary>
    private void OnReturn()
    {
        UISystem.Instance.Backward(this.gameObject);
    }

    /// <summary>
    /// Tab click handler. Clicking the selected tab again does nothing. The pay ID is looked up in
    /// m_dicPayChannel before the empty-ID check, so the ID must be a key there. In spp mode a
    /// PAYPAL tab opens a browser and the current selection stays as it is.
    /// </summary>
    private void OnClickMenu(int index)
    {
        if (m_ExUIMenuGroups.SelectMenu == index)
        {
            return;
        }

        string id = m_ExUIMenuGroups.GetMenuPayID(index);
        string payType = m_dicPayChannel[id];
        if (payType.Equals("PAYPAL") && GameClient.Instance.isSpp)
        {
            // Each placeholder from $0 to $5 is replaced in turn with the pay-center product name,
            // UID, user name, language, device ID and SPP login URL.
            string url = @"http://pay.paycenter.example/web/nav.php?product_id=$0&user_id=$1&user_name=$2&lng=$3&sdk_version=2&n_supports=1000001&navcode=$4&custom=$5/";
            url = url.Replace("$0", GameClient.Instance.m_productNameOfPaycenter);
            url = url.Replace("$1", UserData.Instance.Info.UID);
            url = url.Replace("$2", UserData.Instance.Info.UserName);
            url = url.Replace("$3", GameClient.Instance.m_strLanguage);
            url = url.Replace("$4", DevicePlugin.Instance.getDeviceUniqueId());
            url = url.Replace("$5", GameClient.Instance.m_strSppLoginURL);
            WebPlugin.OpenWebBrowser(url);


            return;
        }
        // Switching tabs clears the menu for the new ID before loading. Only passport mode goes to
        // the network and shows loading; master and spp modes read their cached arrays.
        if (!string.IsNullOrEmpty(id))
        {
            m_ExUIMenuGroups.SelectMenu = index;
            m_ExUIMenuGroups.ClearMenu(id);

            if (GameClient.Instance.isPassport)
            {
                UISystem.Instance.StartLoading(this.gameObject);
                GetPassportProducts(id);
            }
            else if (GameClient.Instance.isMaster)
            {
                GetMasterProducts(id);
            }
            else if (GameClient.Instance.isSpp)
            {
                GetProductsFromGameServer(id);
            }
        }
    }

    /// <summary>
    /// Response handler that ignores its argument and only re-reads the cached cash value into the
    /// label.
    /// </summary>
    private void OnGetUserInfo(GameServer.Response ret)
    {
        m_CashNum.text = UserData.Instance.Info.Cash.ToString();
    }

    /// <summary>
    /// Validates the card form in order: amount, then whether the amount is an integer, then
    /// account, then password. Each empty field gets a prompt in its defaultText and stops the
    /// flow. The original amount string, not the parsed int, is sent with the selected goods. The
    /// form stays open afterwards.
    /// </summary>
    private void OnYiBaoPayOk()
    {
        string value = m_InputValue.text;
        if (String.IsNullOrEmpty(value))
        {
            m_InputValue.defaultText = LanguageSystem.Instance.IDTable.GetUIString("yibaoDenominationNull");
            return;
        }
        int res = -1;
        if (!int.TryParse(value, out res))
        {
            PassportServer.ShowPassportError("yibao_7");
            return;
        }
        string acc = m_InputAcc.text;
        if (String.IsNullOrEmpty(acc))
        {
            m_InputAcc.defaultText = LanguageSystem.Instance.IDTable.GetUIString("yibaoCardNoNull");
            return;
        }
        string pwd = m_InputPwd.text;
        if (String.IsNullOrEmpty(pwd))
        {
            m_InputPwd.defaultText = LanguageSystem.Instance.IDTable.GetUIString("yibaoCardPassNull");
            return;
        }

        GoodsData goods = m_ExUIMenuGroups.GetSelectGoods();

        UISystem.Instance.StartLoading(this.gameObject);
        // Failures end silently after closing the overlay. Success shows the "iapSucceedTips"
        // message through ShowPassportError.
        PP.PassportPay.YiBaoPay(acc,pwd,value,goods.productId,goods.productName, callback => { 
            UISystem.Instance.OnLoadOK(this.gameObject);
            if (!callback.Success) return;
            PassportServer.ShowPassportError("iapSucceedTips");
        });
    }

    /// <summary>
    /// Hides the card form without clearing its fields; OnBuy clears them the next time it opens
    /// the form.
    /// </summary>
    private void OnYiBaoPayCancel()
    {
        m_yiBaoUI.SetActive(false);
    }

    /// <summary>
    /// Starts a platform pay with the cached icon bytes. A reply without a resultCode, or with a
    /// non-zero one, only closes the overlay. On success a new overlay starts, and
    /// GetTencentBalance(true) closes it once the new balance arrives.
    /// </summary>
    private void OnClickTencentPay()
    {
        TencentSDK.Instance.Pay(
            "1",
            30,
            tencentPayCashIcon,
            (ret) =>
            {
                if (!ret.Contains("resultCode") || (int)ret["resultCode"] != 0)
                {
                    UISystem.Instance.OnLoadOK(this.gameObject);
                    return;
                }

                UISystem.Instance.StartLoading(this.gameObject);
                GetTencentBalance(true);
                return;
            });
    }

    /// <summary>
    /// Balance callback. It is also stored in the static AndroidYYB.respBalance, so it can run
    /// after this layer has been destroyed.
    /// </summary>
    private void SetJingQuanBalance(string balance) {

        // 如果本对象被销毁 则会返回空
        if (!this)
        {
            return;
        }

        m_YYBBalance.text = balance;
    }

    /// <summary>
    /// Starts the platform recharge with no goods and no payid. Its callback asks for the balance
    /// again, and the reply reaches the label through respBalance.
    /// </summary>
    private void OnClickChargeJingQuan() {
        PlatformController.Instance().Recharge(null, null, (string param) =>
        {
            AndroidYYB.getYYBBalance();
        });
    }

    /// <summary>
    /// Detaches the static balance callback set in OnLoad, so later replies no longer point at this
    /// layer.
    /// </summary>
    protected override void OnUnload()
    {
        base.OnUnload();
        AndroidYYB.respBalance = null;
    }

}
