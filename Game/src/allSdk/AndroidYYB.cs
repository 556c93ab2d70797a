/*
 * Adapts the game's generic platform interface to an Android app-store SDK by forwarding each
 * action, by function name, through the shared AllSdkPlatform bridge. Feature flags gate most of
 * the forwarding methods, so calls for unsupported features return before reaching Java. Login
 * data returned from Java is parsed in responseLoginYYB and stored on PlatformController.userData,
 * which the static getYYBBalance and requestYYBToPassport later read to build passport-server
 * query strings. Balance results leave the class through the static respBalance delegate, which
 * must be assigned for a balance response to be acted on.
 */
using UnityEngine;
using LitJson;
using PP;

namespace allSdk
{
    public class AndroidYYB : allSdk.IPlatform
    {
        public static LitJson.JsonData userData = null;

        public string appId;
        public string appKey;
        public string serial;
        public string productName;
        /// <summary>
        /// Of the pay fields, only count is read, by pay(); the literal string "null", not a null
        /// reference, selects the default amount there.
        /// </summary>
        public string count;
        public string userGuid;
        public string userBalance;
        public string userVip;
        public string userLv;
        public string userPartyName;
        public string userRoleName;
        public string userRoleID;
        public string userServerName;
        /// <summary>
        /// Shared by both URL builders, where it becomes the isSandbox query value "1" or "0".
        /// </summary>
        public static bool isSandbox;

        /// <summary>
        /// The balance and payment URL builders use their own local appId instead of these stored
        /// values.
        /// </summary>
        public void setInitParameter(string appId, string appKey)
        {
            this.appId = appId;
            this.appKey = appKey;
        }

        public void setPayParameter(
            string count,
            string userBalance, string userVip,
            string userLv, string userPartyName, string userRoleName,
            string userRoleID, string userServerName, string userGuid)
        {
            this.count = count;
            this.userBalance = userBalance;
            this.userVip = userVip;
            this.userLv = userLv;
            this.userPartyName = userPartyName;
            this.userRoleName = userRoleName;
            this.userRoleID = userRoleID;
            this.userServerName = userServerName;
            this.userGuid = userGuid;
        }

        public string type
        {
            get { return GameClient.AuthPlatform.ANDROID_YYB.ToString(); }
        }

        /// <summary>
        /// Only init and logout are enabled; every other forwarding method below checks its flag
        /// and returns early, so flipping a flag to true is what lets that call reach the SDK.
        /// </summary>
        public bool isSupportInit
        {
            get { return true; }
        }

        public bool isSupportLogout
        {
            get { return true; }
        }

        public bool isSupportUserCenter
        {
            get { return false; }
        }

        public bool isSupportShowToolbar
        {
            get { return false; }
        }

        public bool isSupportHideToolbar
        {
            get { return false; }
        }

        public bool isSupportQuit
        {
            get { return false; }
        }

        public bool isSupportSendMessageToSdk
        {
            get { return false; }
        }

        public bool isSupportAntiAddictionQuery
        {
            get { return false; }
        }

        public bool isSupportRealNameRegister
        {
            get { return false; }
        }

        /// <summary>
        /// Sends setDebugMode with argument 0 as the only setup step.
        /// </summary>
        public void init()
        {
            if (!isSupportInit) return;

            AllSdkPlatform.instance().callAndroidSdkFunction("setDebugMode",
                    new object[] { 0 }, string.Empty);
        }

        /// <summary>
        /// Asks Java through letUserLogin whether login can proceed without the choice dialog; a
        /// result of "1" ends here, otherwise LoginMsg_YYB is shown and the chosen id is forwarded
        /// to the SDK login function.
        /// </summary>
        public void login()
        {
        	string result=AllSdkPlatform.instance ().callAndroidSdkFunctionWithReturn("letUserLogin", new object[] { 0 }, string.Empty);
        	Debug.Log("result:"+result);
        	
            if(result.Equals("1"))
            {
            	return;
            }
        	
            LoginMsg_YYB.Show(delegate(int id)
            {
                AllSdkPlatform.instance().callAndroidSdkFunction(SDKFunctionNameEnum.login.ToString(),
                    new object[] { id }, string.Empty);
            });
        }

        /// <summary>
        /// The string "null" in count switches to a default: count "30" gives amount "30" and flag
        /// 0, while count "null" gives amount "6" and flag 1; the last argument is always an empty
        /// byte array.
        /// </summary>
        public void pay()
        {
            object[] payArgs = new object[] {
                    isSandbox ? "1" : "1",
                    count == "null" ? "6" : count,
                    count == "null" ? 1 : 0,
                    new byte[]{},
            };

            AllSdkPlatform.instance().callAndroidSdkFunction(SDKFunctionNameEnum.pay.ToString(),
                payArgs, string.Empty);
        }

        /// <summary>
        /// Passes null arguments, so the SDK logout takes no parameters from this side.
        /// </summary>
        public void logout()
        {
            if (!isSupportLogout) return;

            DebugLog.Log("AndroidYYB logout");

            AllSdkPlatform.instance().callAndroidSdkFunction(SDKFunctionNameEnum.logout.ToString(),
                null, string.Empty);
        }

        public void userCenter()
        {
            if (!isSupportUserCenter) return;

            AllSdkPlatform.instance().callAndroidSdkFunction(SDKFunctionNameEnum.userCenter.ToString(),
                null, string.Empty);
        }

        public void showToolBar()
        {
            if (!isSupportShowToolbar) return;

            AllSdkPlatform.instance().callAndroidSdkFunction(SDKFunctionNameEnum.showToolBar.ToString(),
                null, string.Empty);
        }

        public void hideToolBar()
        {
            if (!isSupportHideToolbar) return;

            AllSdkPlatform.instance().callAndroidSdkFunction(SDKFunctionNameEnum.hideToolBar.ToString(),
                null, string.Empty);
        }

        public void quit()
        {
            if (!isSupportQuit) return;

            DebugLog.Log("AndroidYYB quit");
            AllSdkPlatform.instance().callAndroidSdkFunction(SDKFunctionNameEnum.quit.ToString(),
                null, string.Empty);
        }

        public void sendMessageToSDK()
        {
            if (!isSupportSendMessageToSdk) return;

            AllSdkPlatform.instance().callAndroidSdkFunction(SDKFunctionNameEnum.sendMessageToSDK.ToString(),
                null, string.Empty);
        }

        public void antiAddictionQuery()
        {
            if (!isSupportAntiAddictionQuery) return;

            AllSdkPlatform.instance().callAndroidSdkFunction(SDKFunctionNameEnum.antiAddictionQuery.ToString(),
                null, string.Empty);
        }

        public void realNameRegister()
        {
            if (!isSupportRealNameRegister) return;

            AllSdkPlatform.instance().callAndroidSdkFunction(SDKFunctionNameEnum.realNameRegister.ToString(),
                null, string.Empty);
        }

        /// <summary>
        /// The three update hooks do nothing on this platform.
        /// </summary>
        public void checkNeedUpdate()
        {
        }

        public void startSaveUpdate()
        {
        }

        public void startCommonUpdate()
        {
        }
        /// <summary>
        /// Receives the balance string from a successful balance query and from setBalance.
        /// </summary>
        public static System.Action<string> respBalance;
        private static System.Action<int> balanceCallback;

        /// <summary>
        /// Reads the identity stored by responseLoginYYB, so it only works after a login has set
        /// PlatformController.userData; the optional cb gets the balance as an int.
        /// </summary>
        public static void getYYBBalance(System.Action<int> cb = null)
        {
        	UserInfo info = UserData.Instance.Info;
            GameServerItem CurrentServer = PluginConnect.Instance.m_currentServer;
            JsonData user = PlatformController.Instance().userData;
        	string[] paramNames={"openid", "openkey", "appid", 
        						"pf", "pfkey", "loginType",
        						"isSandbox"};

        	string platform=user["platform"].ToString();
        	
        	string UDID_FOR_PP = platform=="0"?string.Empty:(platform=="1"?"qq_"+user["openid"].ToString():"wx_"+user["openid"].ToString());
        	// The pay token depends on the platform code: "0" sends an empty value, "1" uses
        	// payToken, any other code uses accessToken.
        	string payToken = platform=="0"?string.Empty:(platform=="1"?user["payToken"].ToString():user["accessToken"].ToString());
        	string appId="YOUR_YYB_APP_ID";
        	
        	// Overwrites platform with its name only after the token lookups above have used the
        	// numeric code, e.g. "2" becomes "wx".
        	platform=platform=="0"?"guest":(platform=="1"?"qq":"wx");
        	string[] paramValues={user["openid"].ToString(), payToken, 
                                appId, user["pf"].ToString(), user["pf_key"].ToString(),
        						platform, isSandbox ? "1" : "0"
		    						};
        	
        	string url = PP.PassportServer.Url + "getYybBalance.do?";
        	
        	// paramNames and paramValues are parallel arrays, so a new parameter must be added at
        	// the same index in both; each value is URL-escaped and followed by '&', and the final
        	// '&' is trimmed.
        	for(int i=0;i<paramNames.Length;++i)
        	{
        		url+=paramNames[i]+"="+WWW.EscapeURL(paramValues[i])+"&";
        	}
        	url = url.TrimEnd('&');
        	// Logs only the endpoint, without the query string that carries the tokens.
        	DebugLog.Log("before url:"+PP.PassportServer.Url + "getYybBalance.do");
            WebRequest.GetUrl(url, delegate(WWW ret)
            {
            	// When respBalance is unset the response is only logged; a "ret" of "0" counts as
            	// success, and any other value shows the raw response text in a message box.
            	if(respBalance!=null)
            	{
            		JsonData resultData = JsonMapper.ToObject<JsonData>(ret.text);
            		if(resultData["ret"].ToString().Equals("0"))
            		{
            			respBalance(resultData["balance"].ToString());
            			if(cb!=null)
            			{
            				// The balance must be an integer string here, because int.Parse
            				// converts it for cb.
            				cb(int.Parse(resultData["balance"].ToString()));
            			}
            		}
            		else
            		{
            			GameClient.Instance.PopGeneralMessageBox(string.Empty, ret.text);
            		}
            	}
            	DebugLog.Log("YYB balance:" + ret.text);
            });
        }

        /// <summary>
        /// Lets the SDK side push a balance directly to the same listener that getYYBBalance uses.
        /// </summary>
        public void setBalance(string balance)
        {
            if (respBalance != null)
                respBalance(balance);
        }

        /// <summary>
        /// Builds the payment request from the stored login identity plus game name, game-server
        /// id, player UID, product id, prefixed openid and the product's default price; callback
        /// must be non-null because it is invoked unconditionally.
        /// </summary>
        public static void requestYYBToPassport(GameObject go, GoodsData good, System.Action<WWW> callback)
        {
            UserInfo info = UserData.Instance.Info;
            GameServerItem CurrentServer = PluginConnect.Instance.m_currentServer;
            JsonData user = PlatformController.Instance().userData;
            string[] paramNames = {"openid", "openkey", "appid", 
        						"pf", "pfkey", "loginType",
        						"isSandbox","gameName","selGsId","gameRoleId","productId","userName","amt"
        							};
        	string platform=user["platform"].ToString();
        	
        	// Sent as userName: empty for platform "0", "qq_" plus openid for "1", and "wx_" plus
        	// openid for any other code.
        	string UDID_FOR_PP = platform=="0"?string.Empty:(platform=="1"?"qq_"+user["openid"].ToString():"wx_"+user["openid"].ToString());
        	string payToken = platform=="0"?string.Empty:(platform=="1"?user["payToken"].ToString():user["accessToken"].ToString());
        	string appId="YOUR_YYB_APP_ID";
        	
        	platform=platform=="0"?"guest":(platform=="1"?"qq":"wx");
        	string[] paramValues = {
        		user["openid"].ToString(),payToken,
                                appId, user["pf"].ToString(), user["pf_key"].ToString(),
        						platform, isSandbox ? "1" : "0",
				            	PP.PassportServer.GameName, 
				            	UserPassportData.GameServerID,
				            	UserData.Instance.Info.UID,
				            	good.productId,
				            	UDID_FOR_PP,
				            	good.productDefaultPrice
		    						};
	
        	string url = PP.PassportServer.Url + "yybPay.do?";
        	
        	for (int i = 0; i < paramNames.Length; ++i)
        	{
        		url += paramNames[i] + "=" + WWW.EscapeURL(paramValues[i]) + "&";
        	}
        	url = url.TrimEnd('&');
        	DebugLog.Log("before url:"+PP.PassportServer.Url + "yybPay.do");
        	// The loading indicator on go stays up until the response arrives, and it is cleared
        	// only after callback has run.
        	UISystem.Instance.StartLoading(go);
            WebRequest.GetUrl(url, delegate(WWW ret)
            {
            	callback(ret);
            	UISystem.Instance.OnLoadOK(go);
            });
        }
		
		/// <summary>
		/// Re-runs the login handling against the currently selected server's gsId.
		/// </summary>
		public void reloginSuccess(string data)
		{
			responseLoginYYB(data, PluginConnect.Instance.m_currentServer.gsId);
		}
		
        /// <summary>
        /// 应用宝登陆成功请求
        /// </summary>
        /// <param name="ret"></param>
        /// <param name="serverId"></param>
        /// <param name="success"></param>
        /// <param name="fail"></param>
        public void responseLoginYYB(string ret, string serverId, System.Action success=null, System.Action fail=null)
        {
        	// Data beginning with "UserInfo:" is ignored rather than parsed as login JSON.
        	if(ret.StartsWith("UserInfo:")) return;
        	Debug.Log("responseLoginYYB");
        	JsonData userJson;
        	// In native-test mode a fixed JSON object replaces the data from Java.
        	if(PluginConnect.Instance.isNativeTest)
        	{
				userJson = JsonMapper.ToObject<JsonData>("{\"pf\":\"desktop_m_guest-00000000-android-00000000-ysdk-ysdkguestwater\",\"pf_key\":\"YOUR_PF_KEY\",\"flag\":\"0\",\"platform\":\"7\",\"login_type\":\"0\",\"payToken\":\"YOUR_PAY_TOKEN\", \"accessToken\":\"\", \"openid\":\"TEST_OPENID\"}");
        	}
        	else//解析java传回的结果
        	{
        		userJson = JsonMapper.ToObject<JsonData>(ret);
        	}
        	
        	// Stored before the passport call so that getYYBBalance and requestYYBToPassport can
        	// read the same identity later.
        	PlatformController.Instance().userData=userJson;
        	// Platform "1" gives "qq_" plus openid, "2" gives "wx_" plus openid, and anything else
        	// uses the bare openid, e.g. platform "2" with openid "abc" yields "wx_abc".
        	if(userJson["platform"].ToString()=="1")
        		PlatformController.Instance().UDID_FOR_PP = "qq_"+userJson["openid"];
        	else if(userJson["platform"].ToString()=="2")
	        	PlatformController.Instance().UDID_FOR_PP = "wx_"+userJson["openid"];
	        else
	        	PlatformController.Instance().UDID_FOR_PP = string.Empty+userJson["openid"];
            Debug.Log("YYB platform-"+userJson["platform"].ToString()+" login  UDID_FOR_PP:"+PlatformController.Instance().UDID_FOR_PP);
        	// The passport callback first clears the loading indicator, then calls fail on failure
        	// or success otherwise; both delegates are optional and are skipped when null.
        	PP.PassportAccount.LoginByYYB(new PassportCallback(delegate(CallbackData callback) { 
        		UISystem.Instance.OnLoadOK(null);
        		//微信登陆登陆passport失败的话 退出
        		if(!callback.Success)
        		{
        			if(fail!=null)
        			{
        				fail();
        			}
        			return;
        		}
        		//通过成功回调告知登陆成功
        		if(success!=null)
        		{
        			success();
        		}
        	}), PlatformController.Instance().UDID_FOR_PP,serverId,userJson["pf"].ToString(), userJson["pf_key"].ToString());
        }
    }
}
