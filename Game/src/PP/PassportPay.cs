/*
 * Builds passport requests for in-app payment flows. Most methods fill a callPara object with game
 * name, locale, client type, role id and server id plus fields for their own flow, name the
 * service in serviceName, and start PassportServer.Request on the GameClient coroutine runner,
 * which posts to httpService.do and later calls cb once. requestKongregateItemToPassport posts to
 * its own endpoint instead, WebPay opens a web view, and getXiao7Sign fetches a sign by GET and
 * then starts the platform recharge. Every field is read from static or singleton state at call
 * time, so PassportServer.Init and the user data must already be set.
 */
using LitJson;
using Protocol;
using System;
using UnityEngine;

namespace PP
{
    public static class PassportPay
    {
        /// <summary>
        /// The identifier argument is sent as the token field, next to currency, productId,
        /// userName and gameRoleId.
        /// </summary>
        public static void sendAppleIapToPassport(string identifier, string currency, string productId, PassportCallback cb) 
        {   
            JsonData data = new JsonData();
            data["callPara"] = new JsonData();
            data["callPara"]["userName"] = (UserData.Instance.Info.UserName);

            data["callPara"]["gameName"] = (PassportServer.GameName);
            data["callPara"]["locale"] = (PassportServer.Locale);
            data["callPara"]["clientType"] = (PassportServer.ClientType);
            data["callPara"]["token"] = (identifier);
            data["callPara"]["currency"] = (currency);
            data["callPara"]["productId"] = (productId);
            data["callPara"]["gameRoleId"] = (UserData.Instance.Info.UID);

            // Without a Facebook platform, regtype, identifier and udid are added; with one, those
            // three fields are left out of callPara.
            if (!GameClient.Instance.hasPlatform(GameClient.AuthPlatform.Facebook))
            {
                data["callPara"]["regtype"] = (UserPassportData.PP_Login_Type);
                data["callPara"]["identifier"] = (UserPassportData.User_Identifier);
                data["callPara"]["udid"] = (PassportServer.UDID);
            }

            data["callPara"]["selGsId"] = UserPassportData.GameServerID;         
            data["serviceName"] = ("inAppPurchaseJson");
            GameClient.Instance.StartCoroutine(PassportServer.Request(data, cb));
        }

		/// <summary>
		/// Unlike sendAppleIapToPassport, regtype and identifier are sent without any platform
		/// check, and udid comes from PassportServer.UDID.
		/// </summary>
		public static void requestAlipayToPassport (string productId, PassportCallback cb)
		{
			JsonData data = new JsonData();
			data ["callPara"] = new JsonData ();
            data["callPara"]["userName"] = UserData.Instance.Info.UserName;

            data["callPara"]["udid"] = (PassportServer.UDID);
			data ["callPara"] ["gameName"] = (PassportServer.GameName);
			data ["callPara"] ["locale"] = (PassportServer.Locale);
			data ["callPara"] ["clientType"] = (PassportServer.ClientType);
			data ["callPara"] ["productId"] = (productId);
			data ["callPara"] ["gameRoleId"] = (UserData.Instance.Info.UID);
			data ["callPara"] ["sandbox"] = (UserData.Instance.Info.UID);
            data ["callPara"] ["regtype"] = (UserPassportData.PP_Login_Type);
            data ["callPara"] ["identifier"] = (UserPassportData.User_Identifier);
            data["callPara"]["selGsId"] = UserPassportData.GameServerID;
            data ["serviceName"] = ("alipaySecureJson");
			GameClient.Instance.StartCoroutine (PassportServer.Request (data, cb));
		}

        /// <summary>
        /// requestXiaoMiToPassport, requestYYBToPassport, requestGuaiMaoToPassport and
        /// requestXiao7ToPassport build the same callPara and differ only in serviceName; udid is
        /// taken from PlatformController.UDID_FOR_PP, and no userName, regtype or identifier is
        /// sent.
        /// </summary>
        public static void requestXiaoMiToPassport(string productId, PassportCallback cb)
        {
            JsonData data = new JsonData();
            data["callPara"] = new JsonData();
            data["callPara"]["udid"] = PlatformController.Instance().UDID_FOR_PP;
            data["callPara"]["gameName"] = (PassportServer.GameName);
            data["callPara"]["locale"] = (PassportServer.Locale);
            data["callPara"]["clientType"] = (PassportServer.ClientType);
            data["callPara"]["productId"] = (productId);
            data["callPara"]["gameRoleId"] = (UserData.Instance.Info.UID);
            data["callPara"]["sandbox"] = (UserData.Instance.Info.UID);
            data["callPara"]["selGsId"] = UserPassportData.GameServerID;
            data["serviceName"] = ("xiaomiPurchaseJson");
            GameClient.Instance.StartCoroutine(PassportServer.Request(data, cb));
        }
        public static void requestYYBToPassport(string productId, PassportCallback cb)
        {
            JsonData data = new JsonData();
            data["callPara"] = new JsonData();
            data["callPara"]["udid"] = PlatformController.Instance().UDID_FOR_PP;
            data["callPara"]["gameName"] = (PassportServer.GameName);
            data["callPara"]["locale"] = (PassportServer.Locale);
            data["callPara"]["clientType"] = (PassportServer.ClientType);
            data["callPara"]["productId"] = (productId);
            data["callPara"]["gameRoleId"] = (UserData.Instance.Info.UID);
            data["callPara"]["sandbox"] = (UserData.Instance.Info.UID);
            data["callPara"]["selGsId"] = UserPassportData.GameServerID;
            data["serviceName"] = ("yybPurchaseJson");
            GameClient.Instance.StartCoroutine(PassportServer.Request(data, cb));
        }

        public static void requestGuaiMaoToPassport(string productId, PassportCallback cb)
        {
            JsonData data = new JsonData();
            data["callPara"] = new JsonData();
            data["callPara"]["udid"] = PlatformController.Instance().UDID_FOR_PP;
            data["callPara"]["gameName"] = (PassportServer.GameName);
            data["callPara"]["locale"] = (PassportServer.Locale);
            data["callPara"]["clientType"] = (PassportServer.ClientType);
            data["callPara"]["productId"] = (productId);
            data["callPara"]["gameRoleId"] = (UserData.Instance.Info.UID);
            data["callPara"]["sandbox"] = (UserData.Instance.Info.UID);
            data["callPara"]["selGsId"] = UserPassportData.GameServerID;
            data["serviceName"] = ("guaimaoPurchaseJson");
            GameClient.Instance.StartCoroutine(PassportServer.Request(data, cb));
        }

        public static void requestXiao7ToPassport(string productId, PassportCallback cb)
        {
            JsonData data = new JsonData();
            data["callPara"] = new JsonData();
            data["callPara"]["udid"] = PlatformController.Instance().UDID_FOR_PP;
            data["callPara"]["gameName"] = (PassportServer.GameName);
            data["callPara"]["locale"] = (PassportServer.Locale);
            data["callPara"]["clientType"] = (PassportServer.ClientType);
            data["callPara"]["productId"] = (productId);
            data["callPara"]["gameRoleId"] = (UserData.Instance.Info.UID);
            data["callPara"]["sandbox"] = (UserData.Instance.Info.UID);
            data["callPara"]["selGsId"] = UserPassportData.GameServerID;
            data["serviceName"] = ("xiao7PurchaseJson");
            GameClient.Instance.StartCoroutine(PassportServer.Request(data, cb));
        }

        public static void requestHuaWeiENToPassport(string productId, PassportCallback cb)
        {
            JsonData data = new JsonData();
            data["callPara"] = new JsonData();
            // The platform udid takes precedence; the copy kept in UserPassportData is used only
            // when the platform value is null or empty.
            if (string.IsNullOrEmpty(PlatformController.Instance().UDID_FOR_PP))
            {
                data["callPara"]["udid"] = UserPassportData.UDID_FOR_PP;
            }
            else
            {
                data["callPara"]["udid"] = PlatformController.Instance().UDID_FOR_PP;
            }
            data["callPara"]["gameName"] = (PassportServer.GameName);
            data["callPara"]["locale"] = (PassportServer.Locale);
            data["callPara"]["clientType"] = (PassportServer.ClientType);
            data["callPara"]["productId"] = (productId);
            data["callPara"]["gameRoleId"] = (UserData.Instance.Info.UID);
            data["callPara"]["sandbox"] = (UserData.Instance.Info.UID);
            data["callPara"]["selGsId"] = UserPassportData.GameServerID;
            data["serviceName"] = ("hwPurchaseJson");
            GameClient.Instance.StartCoroutine(PassportServer.Request(data, cb));
        }

        /// <summary>
        /// Goes through RequestCustom, so the body is posted to Url plus getKongregateItems.do
        /// rather than httpService.do, and no productId is sent.
        /// </summary>
        public static void requestKongregateItemToPassport(PassportCallback cb)
        {
            JsonData data = new JsonData();
            data["callPara"] = new JsonData();
            // The udid is the user id behind a fixed prefix; for example, user id 42 gives
            // KONGREGATE_42.
            data["callPara"]["udid"] = "KONGREGATE_"+ KongregateAPIBehaviour.Instance.Kongregate_UserId;
            data["callPara"]["gameName"] = (PassportServer.GameName);
            data["callPara"]["locale"] = (PassportServer.Locale);
            data["callPara"]["clientType"] = (PassportServer.ClientType);
            data["callPara"]["gameRoleId"] = (UserData.Instance.Info.UID);
            data["callPara"]["sandbox"] = (UserData.Instance.Info.UID);
            data["callPara"]["selGsId"] = UserPassportData.GameServerID;
            data["callPara"]["api_key"] = (KongregateAPIBehaviour.Instance.Kongregate_Api_key);
            data["callPara"]["user_id"] = (KongregateAPIBehaviour.Instance.Kongregate_UserId);
            data["callPara"]["game_auth_token"] = (KongregateAPIBehaviour.Instance.Kongregate_AuthToken);
            data["serviceName"] = ("getKongregateItems");
            GameClient.Instance.StartCoroutine(PassportServer.RequestCustom(data, cb, "getKongregateItems.do"));
        }

        /// <summary>
        /// Sends the same identity and key fields as requestKongregateItemToPassport, plus
        /// productId and the item id under id, but through the default httpService.do endpoint.
        /// </summary>
        public static void requestKongregateToPassport(string productId,string kongregate_Itemid,PassportCallback cb)
        {
            Debug.Log("PassportPay requestKongregateToPassport  productId==="+productId+ "kongregate_Itemid==="+ kongregate_Itemid);
            JsonData data = new JsonData();
            data["callPara"] = new JsonData();
            data["callPara"]["udid"] = "KONGREGATE_" + KongregateAPIBehaviour.Instance.Kongregate_UserId;
            data["callPara"]["gameName"] = (PassportServer.GameName);
            data["callPara"]["locale"] = (PassportServer.Locale);
            data["callPara"]["clientType"] = (PassportServer.ClientType);
            data["callPara"]["productId"] = (productId);
            data["callPara"]["gameRoleId"] = (UserData.Instance.Info.UID);
            data["callPara"]["sandbox"] = (UserData.Instance.Info.UID);
            data["callPara"]["selGsId"] = UserPassportData.GameServerID;
            data["callPara"]["api_key"] = (KongregateAPIBehaviour.Instance.Kongregate_Api_key);
            data["callPara"]["user_id"] = (KongregateAPIBehaviour.Instance.Kongregate_UserId);
            data["callPara"]["game_auth_token"] = (KongregateAPIBehaviour.Instance.Kongregate_AuthToken);
            data["callPara"]["id"] = (kongregate_Itemid);
            data["serviceName"] = ("kongregatePurchaseJson");
            GameClient.Instance.StartCoroutine(PassportServer.Request(data, cb));
        }

        public static void requestDownJoyToPassport(string productId, PassportCallback cb)
        {
            JsonData data = new JsonData();
            data["callPara"] = new JsonData();
            // The udid gets a dangle_ prefix, so platform udid abc becomes dangle_abc, and the
            // platform TOKEN goes along as accessToken.
            data["callPara"]["udid"] = ("dangle_" + PlatformController.Instance().UDID_FOR_PP);
            data["callPara"]["accessToken"] = (PlatformController.Instance().TOKEN);
            data["callPara"]["gameName"] = (PassportServer.GameName);
            data["callPara"]["locale"] = (PassportServer.Locale);
            data["callPara"]["clientType"] = (PassportServer.ClientType);
            data["callPara"]["productId"] = (productId);
            data["callPara"]["gameRoleId"] = (UserData.Instance.Info.UID);
            data["callPara"]["sandbox"] = (UserData.Instance.Info.UID);
            data["callPara"]["selGsId"] = UserPassportData.GameServerID;
            data["serviceName"] = ("danglePurchaseJson");
            GameClient.Instance.StartCoroutine(PassportServer.Request(data, cb));
        }
        /// <summary>
        /// Does not use PassportServer.Request. It builds a GET query to getXiao7Sign.do, stores
        /// the response text as PlatformController.SIGN and only then calls Recharge, so Recharge
        /// sees the fresh sign.
        /// </summary>
        public static void getXiao7Sign(PassportCallback cb, string payid,GoodsData goods)
        {
            UserInfo info = UserData.Instance.Info;
            GameServerItem server = PluginConnect.Instance.m_currentServer;
            // paraName and paraValue are paired by index and must keep the same length and order;
            // the query lists the pairs in this order.
            string[] paraName = new string[] { "extends_info_data", "game_area", "game_guid", "game_level", "game_orderid", "game_price", "game_role_id", "game_role_name", "notify_id", "subject" };
            // game_guid drops the first six characters of UDID_FOR_PP, so that value must be at
            // least six characters long or Substring throws; game_role_id and game_role_name both
            // carry the UID.
            string[] paraValue = new string[] { "ext", "" + server.gsId, PlatformController.Instance().UDID_FOR_PP.Substring(6),
                 info.Level + "", payid, goods.productDefaultPrice, info.UID,
                info.UID, "-1",goods.productPoint + "晶钻"};
            string url = PassportServer.Url + "getXiao7Sign.do?";
            for (int i = 0; i < paraName.Length; i++)
            {
                // Each value is escaped and followed by &, and the trailing & is trimmed
                // afterwards, so a=1&b=2& becomes a=1&b=2.
                url += (paraName[i] + "=" + WWW.EscapeURL(paraValue[i]) + "&");
            }
            url = url.TrimEnd(new char[] { '&' });
            DebugLog.Log("before url:" + url);
            WebRequest.GetUrl(url, ret =>
            {
                PlatformController.Instance().SIGN = ret.text;
                PlatformController.Instance().Recharge(goods, payid, null);
                DebugLog.Log("1234"+ret.text);
            });
        }
        /// <summary>
        /// Asks for the pay channels of this release channel under serviceName getPayChannel.
        /// </summary>
        public static void GetPayChannels(PassportCallback cb)
        {
            JsonData data = new JsonData();
            data["callPara"] = new JsonData();
            data["callPara"]["gameName"] = (PassportServer.GameName);
            data["callPara"]["udid"] = (PassportServer.UDID);
            data["callPara"]["gameName"] = (PassportServer.GameName);
            data["callPara"]["locale"] = (PassportServer.Locale);
            data["callPara"]["clientType"] = (PassportServer.ClientType);
            data["callPara"]["releaseChannel"] = (PassportServer.ReleaseChannel);

            data["serviceName"] = ("getPayChannel");
            GameClient.Instance.StartCoroutine(PassportServer.Request(data, cb));
        }

        /// <summary>
        /// Asks for the products of one channel; pcId is forwarded unchanged.
        /// </summary>
        public static void GetProductsForChannel(string pcId, PassportCallback cb)
        {
            JsonData data = new JsonData();
            data["callPara"] = new JsonData();
            data["callPara"]["gameName"] = (PassportServer.GameName);
            data["callPara"]["udid"] = (PassportServer.UDID);
            data["callPara"]["locale"] = (PassportServer.Locale);
            data["callPara"]["clientType"] = (PassportServer.ClientType);
            data["callPara"]["releaseChannel"] = (PassportServer.ReleaseChannel);
            data["callPara"]["pcId"] = (pcId);
            data["serviceName"] = ("getPayChannelProduct");
            GameClient.Instance.StartCoroutine(PassportServer.Request(data, cb));
        }
		/// <summary>
		/// Maps a channel name to the payment_channel value that pay.do receives; for example,
		/// PAYPAL_EC gives Paypal, and any unlisted name is returned unchanged.
		/// </summary>
		private static string GetWebPayType(string channelName)
		{
			switch (channelName)
			{
				case "ALIPAY_WEB":
					return "Alipay";
				case "PAYPAL_EC":
					return "Paypal";
				case "MOL":
					return "Mol";
    			case "XSOLLA_WEB":
    				return "XSOLLA_WEB";
    			case "PAYMENTWALL":
    				return "PAYMENTWALL";
    			case "ONECARD":
    				return "Onecard";
    			case "TENPAY_WEB":
    				return "Tenpay";
                case "YEEFAST":
                    return "Yeefast";
    			case "CASHU":
    				return "CASHU";
                case "UNIONWEB":
                    return "UnionWeb";
			    default:
				    return channelName;
			}
		}

        /// <summary>
        /// Builds a GET URL to pay.do and opens it in a web view; it takes no callback, so the
        /// payment result is not reported back through this method.
        /// </summary>
        public static void WebPay(string channelName, string productId)
        {
            string dataStr = PassportServer.Url + "pay.do";
            dataStr += ("?udid=" + PassportServer.UDID);
            dataStr += ("&gameRoleId=" + UserData.Instance.Info.UID);
            dataStr += ("&userName=" + UserData.Instance.Info.UserName);
            dataStr += ("&gameName=" + PassportServer.GameName);
            dataStr += ("&productId=" + productId);
            dataStr += ("&payment_channel=" + GetWebPayType(channelName));
            dataStr += ("&clientType=" + PassportServer.ClientType);
            dataStr += ("&releaseChannel=" + PassportServer.ReleaseChannel);
            dataStr += ("&locale=" + PassportServer.Locale);
            dataStr += ("&regtype=" + UserPassportData.PP_Login_Type);
            dataStr += ("&identifier=" + UserPassportData.User_Identifier);
            dataStr += ("&selGsId=" + UserPassportData.GameServerID);
            WebPlugin.OpenWebView(dataStr);
        }
		
        /// <summary>
        /// num fills both quantity and pa7CardAmt, while acc and pwd go out as pa8CardNo and
        /// pa9CardPwd under serviceName yeepayJson.
        /// </summary>
        public static void YiBaoPay(string acc, string pwd, string num, string productId, string payChannel, PassportCallback cb)
		{
			JsonData data = new JsonData();
			data["callPara"] = new JsonData();
			data["callPara"]["udid"] = (PassportServer.UDID);
			data["callPara"]["gameName"] = (PassportServer.GameName);
			data["callPara"]["quantity"] = (num);
            data["callPara"]["userName"] = (UserData.Instance.Info.UserName);
			data["callPara"]["gameRoleId"] = (UserData.Instance.Info.UID);
			data["callPara"]["pa8CardNo"] = (acc);
			data["callPara"]["pa9CardPwd"] = (pwd);
			data["callPara"]["pa7CardAmt"] = (num);
			data["callPara"]["productId"] = (productId);
			data["callPara"]["payChannel"] = (payChannel);
			data["serviceName"] = ("yeepayJson");
			GameClient.Instance.StartCoroutine(PassportServer.Request(data, cb));
		}

		/// <summary>
		/// Shows the inventory first, then posts to the inventory service at XboxDelegateAuthURL,
		/// passing the passport httpService.do URL under passportUrl.
		/// </summary>
		public static void OnXboxPurchased()
		{
			XBoxSDK.Instance.ShowInventory ();
            JsonData data = new JsonData();
            data["callPara"] = new JsonData();
            data["callPara"]["udid"] = (PassportServer.UDID);
	
			data["callPara"]["gameName"] = (PassportServer.GameName);

			if (XBoxSDK.Instance.CurrentUser != null)
			{
				data["callPara"]["userHash"] = (XBoxSDK.Instance.CurrentUser.OnlineHash);
			}
			data["callPara"]["xuid"] = (XBoxSDK.Instance.CurrentUser.UID);
			data["callPara"]["gamertag"] = (XBoxSDK.Instance.CurrentUser.GameDisplayName);
			data["callPara"]["gameRoleId"] = (UserData.Instance.Info.UID);
			data["callPara"]["locale"] = (GameClient.Instance.m_strLocale);
			data["callPara"]["releaseChannel"] = (GameClient.Instance.m_strReleaseChannel);
			data["callPara"]["version"] = (GameClient.Instance.m_strGameVersion);

			data["passportUrl"] = (PassportServer.Url + "httpService.do");

			// The * filter mutes every non-transport return code, so only a transport error raises
			// a message box; the callback ignores the result.
			GameClient.Instance.StartCoroutine (PassportServer.Request (GameClient.Instance.XboxDelegateAuthURL + "UserService.svc/Inventory", data, ret => {
				if (!ret.Success) {
					return;
				}
			}, "*"));
		}

		/// <summary>
		/// gameRoleId comes from purchaseInfo when present and otherwise from the current UID;
		/// productId is read without a Contains check, so purchaseInfo must carry it.
		/// </summary>
		public static void OnMSPayPurchased(JsonData purchaseInfo, PassportCallback cb)
		{
			JsonData data = new JsonData ();
			data ["callPara"] = new JsonData ();
			data ["callPara"] ["udid"] = PassportServer.UDID;

			data ["callPara"] ["gameName"] = PassportServer.GameName;
            data["callPara"]["userName"] = UserData.Instance.Info.UserName;
            if (purchaseInfo.Contains("gameRoleId"))
            {
                data["callPara"]["gameRoleId"] = purchaseInfo["gameRoleId"];
            }
            else
            {
                data["callPara"]["gameRoleId"] = (UserData.Instance.Info.UID);
            }
            data["callPara"]["productId"] = purchaseInfo["productId"];
			data ["callPara"] ["clientType"] = PassportServer.ClientType;
			data ["callPara"] ["releaseChannel"] = PassportServer.ReleaseChannel;
			data ["callPara"] ["locale"] = PassportServer.Locale;

			data ["serviceName"] = "InWpPayService";
			// Filter 92103 makes that return code count as success, so Success is true and no
			// passport error box appears for it.
			GameClient.Instance.StartCoroutine (PassportServer.Request (data, cb, "92103"));
		}
    }
}
