/*
 * Builds passport-service requests and feeds their replies into the stored account state. Each
 * public method fills a JsonData with a callPara object and a serviceName, then starts
 * PassportServer.Request as a coroutine on GameClient.Instance. It either hands the caller's
 * PassportCallback straight through or wraps it. Login wrappers tag returnObjs with pp_login_type,
 * and most channel logins also copy m_DefaultServer's fields into it before WritePassPort stores
 * it. A successful reply without returnObjs makes a wrapper schedule another request after 3.0f
 * through NextTick and hold back the callback, so the caller hears back once, from a later reply.
 */
using System;
using UnityEngine;
using LitJson;

namespace PP
{
    /// <summary>
    /// 通行証アカウント
    /// </summary>
    public static class PassportAccount
    {
		/// <summary>
		/// Server whose chat and game endpoints the channel logins copy into returnObjs, and whose
		/// gsId they send when retrying. It starts as null, so it has to be assigned before any
		/// such login reply with returnObjs arrives or a retry fires, because those paths read its
		/// members directly.
		/// </summary>
		public static GameServerItem m_DefaultServer = null;

		/// <summary>
		/// 返って来たのは通行証のことを書き込む
		/// </summary>
        static void WritePassPort(CallbackData ret)
        {
            // Stores the reply only when returnObjs exists and is not JSON null. The object is
            // serialized back to a JSON string, so keys the callers added before this call, such
            // as pp_login_type or the GS_ fields, are part of what UserPassportData receives.
            // Without returnObjs nothing is written and no error is raised here.
            if (ret.data.Contains("returnObjs") && ret.data["returnObjs"] != null)
            {
                UserPassportData.writePassPort(ret.data["returnObjs"].ToJson());
            }
        }

        /// <summary>
        /// 用户名登陆
        /// </summary>
        public static void LoginByUserName(string username, string password, string serverId, PassportCallback cb)
        {
            // The account-name login payload carries clientType, releaseChannel and locale from
            // PassportServer, the same set ActiveUserWithGameServer sends, so the activation in
            // the "90204" branch reuses matching fields.
            JsonData j = new JsonData();
            j["callPara"] = new JsonData();
            j["callPara"]["userPassword"] = password;
            j["callPara"]["userName"] = username;
            j["callPara"]["gameName"] = PassportServer.GameName;
            j["callPara"]["udid"] = PassportServer.UDID;
            j["callPara"]["clientType"] = PassportServer.ClientType;
            j["callPara"]["releaseChannel"] = PassportServer.ReleaseChannel;
            j["callPara"]["locale"] = PassportServer.Locale;
            // selGsId is included only when the client language string is "en". For any other
            // language the server id is not sent with this request, though it is still forwarded
            // to the activation calls below.
            if (GameClient.Instance.m_strLanguage == "en")
            {
                j["callPara"]["selGsId"] = serverId;
            }
            // For this one game-name value an extra idfa field carries the device unique id in
            // lower case, so "AB12" becomes "ab12". The same check appears in LoginByUdid and
            // PhoneMessageLogin.
            if (GameClient.Instance.m_strGameName == "CARDNEW-ANDROID-CHS-TAPTAP")
            { // TapTapSDK用idfa登录
                j["callPara"]["idfa"] = DevicePlugin.Instance.getDeviceUniqueId().ToLower();
            }
            j["serviceName"] = "login";

            // Request is also given "90204", the same return code the callback checks first.
            GameClient.Instance.StartCoroutine(PassportServer.Request(j, new PassportCallback(ret =>
            {
                // On "90204" the login is handed to ActiveUserWithGameServer with no captcha
                // values and with the caller's callback. The early return keeps cb from running
                // here, so the caller is answered only when that activation chain finishes.
                if (ret.ReturnCode == "90204")
                {
                    ActiveUserWithGameServer(username, password, serverId, null, null, cb);
                    return;
                }

                if (ret.Success)
                {
                    // The tag is written into returnObjs before WritePassPort serializes it, so
                    // the stored passport records that this session used an account name.
                    ret.data["returnObjs"]["pp_login_type"] = "username";
                    WritePassPort(ret);

                    // activeGame is declared as null first so the lambda assigned next can refer
                    // to itself when it schedules a retry.
                    Action<int> activeGame = null;
                    activeGame = new Action<int>((retryCount) =>
                    {
                        // This is the retry budget. activeGame(5) allows at most five
                        // ActiveUserWithMultiGameServer calls, and each failure schedules the next
                        // with one fewer: 5, 4, 3, 2, 1. The call with 0 returns without a
                        // request, and a successful attempt schedules nothing further.
                        if (retryCount <= 0)
                            return;

                        // Activation uses the same credentials and server id with no captcha
                        // values. Its outcome never reaches cb, because cb(ret) below runs as soon
                        // as the first attempt is launched, not when it completes.
                        ActiveUserWithMultiGameServer(username, password, serverId, null, null, new PassportCallback(ret2 =>
                        {
                            if (ret2.Success == false)
                            {
                                // A failed activation schedules activeGame with retryCount - 1
                                // after a 1.0f delay. Execution then continues into the
                                // return-code checks below, which only log.
                                GameClient.Instance.NextTick(activeGame, retryCount - 1, 1.0f);

                            }
                            //用户 xxx 激活服务器 7966.36374.0 成功
                            if (ret2.ReturnCode == "0")
                            {
                                // Return codes "0" and "90102" only produce a warning log. Neither
                                // alters stored data or starts a retry.
                                DebugLog.LogWarning("用户 " + username + " 激活服务器 " + serverId + " 成功");
                            }

                            //用户 xxx 激活服务器 7968.36378.1 失败，已经激活过此服务器
                            if (ret2.ReturnCode == "90102")
                            {
                                DebugLog.LogWarning("用户 " + username + " 激活服务器 " + serverId + " 失败，已经激活过此服务器");
                            }
                        }));
                    });
                    // Starts the first activation attempt; NextTick drives later attempts from
                    // inside the lambda.
                    activeGame(5);
                }

                // Runs for every reply other than "90204", success or failure. On success the
                // passport is already stored and activation is in flight.
                cb(ret);
            }), "90204"));
        }


		/// <summary>
		/// 检查当前手机是否已经激活
		/// </summary>
		public static void CheckPhoneActivited(PassportCallback cb, string phone) {

			JsonData j = new JsonData();
			j["callPara"] = new JsonData();
			// The udid sent is the device UDID with the phone number appended. For example, UDID
			// "D1" and phone "138" give "D1138", so each phone on a device is checked under its
			// own id.
			j["callPara"]["udid"] = PassportServer.UDID + phone;
			j["callPara"]["gameName"] = PassportServer.GameName;
			j["serviceName"] = "checkUserActivedWithUdidJson";

            
			GameClient.Instance.StartCoroutine(PassportServer.Request(j, new PassportCallback(ret => {
				// Only a successful reply with non-null returnObjs is tagged as a phone login,
				// given the telephone and stored. cb runs in every case, so the caller inspects
				// ret itself for failures.
				if (ret.Success && ret.data.Contains("returnObjs") && ret.data["returnObjs"] != null)
				{
					ret.data["returnObjs"]["pp_login_type"] = "phone";
					ret.data["returnObjs"]["telephone"] = phone;
					WritePassPort(ret);
				}

				cb(ret);
			}), new string[] { }));
		}



		/// <summary>
		/// 设备号登陆
		/// </summary>
		public static void LoginByUdid(PassportCallback cb, string serverID)
		{
			JsonData j = new JsonData();
			j["callPara"] = new JsonData();
			// Device login sends the device UDID, game name and chosen server id to startGameJson.
			// The channel logins below share this reply handling, some through a channel-specific
			// service name instead.
			j["callPara"]["udid"] = PassportServer.UDID;
			j["callPara"]["gameName"] = PassportServer.GameName;
			j["callPara"]["selGsId"] = serverID;
			if (GameClient.Instance.m_strGameName == "CARDNEW-ANDROID-CHS-TAPTAP")
			{ // TapTapSDK用idfa登录
				j["callPara"]["idfa"] = DevicePlugin.Instance.getDeviceUniqueId().ToLower();
			}
			j["serviceName"] = "startGameJson";

			GameClient.Instance.StartCoroutine(PassportServer.Request(j, new PassportCallback(ret =>
			{
				// There are three outcomes. A success with returnObjs stores the passport and
				// answers cb. A success without returnObjs retries after 3.0f and holds cb back. A
				// failure reaches cb untouched.
				if (ret.Success)
				{
					if (ret.data.Contains("returnObjs") && ret.data["returnObjs"] != null)
					{
						ret.data["returnObjs"]["pp_login_type"] = "device";
                        // The GS_ keys are filled from m_DefaultServer, not from the reply, so the
                        // stored passport points at whatever server that field holds at reply
                        // time.
                        ret.data["returnObjs"]["GS_CHAT_PORT"] = PassportAccount.m_DefaultServer.gsChatPort;
                        ret.data["returnObjs"]["GS_CHAT_IP"] = PassportAccount.m_DefaultServer.gsChatIp;
                        ret.data["returnObjs"]["GS_NAME"] = PassportAccount.m_DefaultServer.gsName;
                        ret.data["returnObjs"]["GS_PORT"] = PassportAccount.m_DefaultServer.gsPort;
                        ret.data["returnObjs"]["GS_DESC"] = PassportAccount.m_DefaultServer.gsDesc;
                        ret.data["returnObjs"]["GS_IP"] = PassportAccount.m_DefaultServer.gsIp;
                        ret.data["returnObjs"]["GS_TYPE"] = PassportAccount.m_DefaultServer.gsServiceType;
                        ret.data["returnObjs"]["GS_ID"] = PassportAccount.m_DefaultServer.gsId;
                        // GS_USER_NAME joins the server name just written at GS_NAME with the
                        // reply's userName, so "S1" and "u42" give "S1-u42". This line has to stay
                        // after the GS_NAME assignment, since it reads that key back.
                        ret.data["returnObjs"]["GS_USER_NAME"] = ret.data["returnObjs"]["GS_NAME"].ToString() + "-" + ret.data["returnObjs"]["userName"].ToString();
						WritePassPort(ret);
					}
					else
					{
						DebugLog.Log("登陆新UDID, 等待三秒后再次登陆");
						// The retry calls LoginByUdid again with m_DefaultServer.gsId in place of
						// the serverID argument and with the same callback. It repeats every 3.0f,
						// matching the three seconds in the log text, until a reply has returnObjs
						// or fails.
						GameClient.Instance.NextTick(() =>
						{
							LoginByUdid(cb, PassportAccount.m_DefaultServer.gsId);
						}, 3.0f);
						// Returning here skips cb(ret), so the caller is notified once, by
						// whichever later attempt ends the loop.
						return;
					}
				}

				cb(ret);
			}), new string[] { }));
		}


		/// <summary>
		/// 小米登陆
		/// </summary>
		public static void LoginByXiaoMi(PassportCallback cb, string serverID, string userid)
		{
			JsonData j = new JsonData();
			j["callPara"] = new JsonData();
			// The platform user id is sent as udid instead of the device UDID. The rest of the
			// flow matches LoginByUdid, including the pp_login_type value "device".
			j["callPara"]["udid"] = userid;
			j["callPara"]["gameName"] = PassportServer.GameName;
			j["callPara"]["selGsId"] = serverID;
			j["serviceName"] = "startGameJson";


			GameClient.Instance.StartCoroutine(PassportServer.Request(j, new PassportCallback(ret =>
			{
				if (ret.Success)
				{
					if (ret.data.Contains("returnObjs") && ret.data["returnObjs"] != null)
					{
						ret.data["returnObjs"]["pp_login_type"] = "device";
                        ret.data["returnObjs"]["GS_CHAT_PORT"] = PassportAccount.m_DefaultServer.gsChatPort;
                        ret.data["returnObjs"]["GS_CHAT_IP"] = PassportAccount.m_DefaultServer.gsChatIp;
                        ret.data["returnObjs"]["GS_NAME"] = PassportAccount.m_DefaultServer.gsName;
                        ret.data["returnObjs"]["GS_PORT"] = PassportAccount.m_DefaultServer.gsPort;
                        ret.data["returnObjs"]["GS_DESC"] = PassportAccount.m_DefaultServer.gsDesc;
                        ret.data["returnObjs"]["GS_IP"] = PassportAccount.m_DefaultServer.gsIp;
                        ret.data["returnObjs"]["GS_TYPE"] = PassportAccount.m_DefaultServer.gsServiceType;
                        ret.data["returnObjs"]["GS_ID"] = PassportAccount.m_DefaultServer.gsId;
                        ret.data["returnObjs"]["GS_USER_NAME"] = ret.data["returnObjs"]["GS_NAME"].ToString() + "-" + ret.data["returnObjs"]["userName"].ToString();
						WritePassPort(ret);


					}
					else
					{
						DebugLog.Log("登陆新UDID, 等待三秒后再次登陆");
						GameClient.Instance.NextTick(() =>
						{
							// The retry keeps the original userid and takes the server id from
							// m_DefaultServer.gsId.
							LoginByXiaoMi(cb, PassportAccount.m_DefaultServer.gsId, userid);
						}, 3.0f);
						return;
					}
				}

				cb(ret);
			}), new string[] { }));
		}

		/// <summary>
		/// 应用宝登陆
		/// </summary>
		public static void LoginByYYB(PassportCallback cb, string openId, string serverId, string pf, string pfKey)
		{
			JsonData j = new JsonData();
			j["callPara"] = new JsonData();
			// openId goes in as udid, and pf and pfKey are passed through unchanged, so the retry
			// below can resend all of them.
			j["callPara"]["udid"] = openId;
			j["callPara"]["gameName"] = PassportServer.GameName;
			j["callPara"]["selGsId"] = serverId;
            j["callPara"]["pf"] = pf;
            j["callPara"]["pfKey"] = pfKey;
			j["serviceName"] = "startGameJson";


			GameClient.Instance.StartCoroutine(PassportServer.Request(j, new PassportCallback(ret =>
			{
				if (ret.Success)
				{
					if (ret.data.Contains("returnObjs") && ret.data["returnObjs"] != null)
					{
						ret.data["returnObjs"]["pp_login_type"] = "device";
                        ret.data["returnObjs"]["GS_CHAT_PORT"] = PassportAccount.m_DefaultServer.gsChatPort;
                        ret.data["returnObjs"]["GS_CHAT_IP"] = PassportAccount.m_DefaultServer.gsChatIp;
                        ret.data["returnObjs"]["GS_NAME"] = PassportAccount.m_DefaultServer.gsName;
                        ret.data["returnObjs"]["GS_PORT"] = PassportAccount.m_DefaultServer.gsPort;
                        ret.data["returnObjs"]["GS_DESC"] = PassportAccount.m_DefaultServer.gsDesc;
                        ret.data["returnObjs"]["GS_IP"] = PassportAccount.m_DefaultServer.gsIp;
                        ret.data["returnObjs"]["GS_TYPE"] = PassportAccount.m_DefaultServer.gsServiceType;
                        ret.data["returnObjs"]["GS_ID"] = PassportAccount.m_DefaultServer.gsId;
                        ret.data["returnObjs"]["GS_USER_NAME"] = ret.data["returnObjs"]["GS_NAME"].ToString() + "-" + ret.data["returnObjs"]["userName"].ToString();
						WritePassPort(ret);
					}
					else
					{
						DebugLog.Log("登陆新UDID, 等待三秒后再次登陆");
						GameClient.Instance.NextTick(() =>
						{
							// Every original argument except the server id is reused on retry; the
							// server id comes from m_DefaultServer.gsId.
							LoginByYYB(cb, openId, PassportAccount.m_DefaultServer.gsId, pf, pfKey);
						}, 3.0f);
						return;
					}
				}

				cb(ret);
			}), new string[] { }));
		}

        #region 一接
        /// <summary>
        /// 一接登陆
        /// </summary>
        public static void LoginByYiJie(PassportCallback cb, string serverID)
        {
            // The channel id, product code and channel user id are logged as they are, read fresh
            // from APaymentHelperSDK.Instance.user.
            Debug.Log("YIJIE ========================== SDK:" + APaymentHelperSDK.Instance.user.getChannelId());
            Debug.Log("YIJIE ========================== APP:" + APaymentHelperSDK.Instance.user.getProductCode());
            Debug.Log("YIJIE ========================== UIN:" + APaymentHelperSDK.Instance.user.getChannelUserId());
            // The token appears in the log only as "***" when present and as an empty string
            // otherwise.
            Debug.Log("YIJIE ========================== SESS:" + (string.IsNullOrEmpty(APaymentHelperSDK.Instance.user.getToken()) ? "" : "***"));
            JsonData passportData = new JsonData();

            passportData["callPara"] = new JsonData();
            // Every callPara value here is read from APaymentHelperSDK.Instance.user at call time,
            // so a retry reads them again instead of reusing the first call's values. The service
            // is yhloginJson rather than startGameJson.
            passportData["callPara"]["sess"] = APaymentHelperSDK.Instance.user.getToken();
            passportData["callPara"]["sdk"] = APaymentHelperSDK.Instance.user.getChannelId();
            passportData["callPara"]["app"] = APaymentHelperSDK.Instance.user.getProductCode();
            passportData["callPara"]["udid"] = APaymentHelperSDK.Instance.user.getChannelUserId();
            passportData["callPara"]["gameName"] = PassportServer.GameName;
            passportData["callPara"]["selGsId"] = serverID;
            passportData["serviceName"] = "yhloginJson";

           
            GameClient.Instance.StartCoroutine(PassportServer.Request(passportData, new PassportCallback(ret =>
            {
                if (ret.Success)
                {
                    if (ret.data.Contains("returnObjs") && ret.data["returnObjs"] != null)
                    {
                        ret.data["returnObjs"]["pp_login_type"] = "device";
                        ret.data["returnObjs"]["GS_CHAT_PORT"] = PassportAccount.m_DefaultServer.gsChatPort;
                        ret.data["returnObjs"]["GS_CHAT_IP"] = PassportAccount.m_DefaultServer.gsChatIp;
                        ret.data["returnObjs"]["GS_NAME"] = PassportAccount.m_DefaultServer.gsName;
                        ret.data["returnObjs"]["GS_PORT"] = PassportAccount.m_DefaultServer.gsPort;
                        ret.data["returnObjs"]["GS_DESC"] = PassportAccount.m_DefaultServer.gsDesc;
                        ret.data["returnObjs"]["GS_IP"] = PassportAccount.m_DefaultServer.gsIp;
                        ret.data["returnObjs"]["GS_TYPE"] = PassportAccount.m_DefaultServer.gsServiceType;
                        ret.data["returnObjs"]["GS_ID"] = PassportAccount.m_DefaultServer.gsId;
                        ret.data["returnObjs"]["GS_USER_NAME"] = ret.data["returnObjs"]["GS_NAME"].ToString() + "-" + ret.data["returnObjs"]["userName"].ToString();
                        WritePassPort(ret);
                    }
                    else
                    {
                        DebugLog.Log("登陆新UDID, 等待三秒后再次登陆");
                        GameClient.Instance.NextTick(() =>
                        {
                            LoginByYiJie(cb, PassportAccount.m_DefaultServer.gsId);
                        }, 3.0f);
                        return;
                    }
                }

                cb(ret);
            }), new string[] { }));
        }
        #endregion


        #region 拐猫登陆
        /// <summary>
        /// 拐猫登陆
        /// </summary>
        public static void LoginByGuaiMao(PassportCallback cb, string serverID, string userid)
        {
            JsonData j = new JsonData();
            j["callPara"] = new JsonData();
            // The payload has the same shape as LoginByXiaoMi, with userid as udid and
            // startGameJson as the service. The reply path is the same, and retries keep userid.
            j["callPara"]["udid"] = userid;
            j["callPara"]["gameName"] = PassportServer.GameName;
            j["callPara"]["selGsId"] = serverID;
            j["serviceName"] = "startGameJson";


            GameClient.Instance.StartCoroutine(PassportServer.Request(j, new PassportCallback(ret =>
            {
                if (ret.Success)
                {
                    if (ret.data.Contains("returnObjs") && ret.data["returnObjs"] != null)
                    {
                        ret.data["returnObjs"]["pp_login_type"] = "device";
                        ret.data["returnObjs"]["GS_CHAT_PORT"] = PassportAccount.m_DefaultServer.gsChatPort;
                        ret.data["returnObjs"]["GS_CHAT_IP"] = PassportAccount.m_DefaultServer.gsChatIp;
                        ret.data["returnObjs"]["GS_NAME"] = PassportAccount.m_DefaultServer.gsName;
                        ret.data["returnObjs"]["GS_PORT"] = PassportAccount.m_DefaultServer.gsPort;
                        ret.data["returnObjs"]["GS_DESC"] = PassportAccount.m_DefaultServer.gsDesc;
                        ret.data["returnObjs"]["GS_IP"] = PassportAccount.m_DefaultServer.gsIp;
                        ret.data["returnObjs"]["GS_TYPE"] = PassportAccount.m_DefaultServer.gsServiceType;
                        ret.data["returnObjs"]["GS_ID"] = PassportAccount.m_DefaultServer.gsId;
                        ret.data["returnObjs"]["GS_USER_NAME"] = ret.data["returnObjs"]["GS_NAME"].ToString() + "-" + ret.data["returnObjs"]["userName"].ToString();
                        WritePassPort(ret);
                    }
                    else
                    {
                        DebugLog.Log("登陆新UDID, 等待三秒后再次登陆");
                        GameClient.Instance.NextTick(() =>
                        {
                            LoginByGuaiMao(cb, PassportAccount.m_DefaultServer.gsId, userid);
                        }, 3.0f);
                        return;
                    }
                }

                cb(ret);
            }), new string[] { }));
        }
        #endregion

        /// <summary>
        /// 当乐登陆
        /// </summary>
        public static void LoginByDownJoy(PassportCallback cb, string serverID, string accessToken, string umid)
        {
            JsonData j = new JsonData();
            j["callPara"] = new JsonData();
            // The access token and umid go to dangleloginJson with no udid field. The retry
            // closure captures both and sends them again unchanged.
            j["callPara"]["accessToken"] = accessToken;
            j["callPara"]["umid"] = umid;
            j["callPara"]["gameName"] = PassportServer.GameName;
            j["callPara"]["selGsId"] = serverID;
            j["serviceName"] = "dangleloginJson";


            GameClient.Instance.StartCoroutine(PassportServer.Request(j, new PassportCallback(ret =>
            {
                if (ret.Success)
                {
                    if (ret.data.Contains("returnObjs") && ret.data["returnObjs"] != null)
                    {
                        ret.data["returnObjs"]["pp_login_type"] = "device";
                        ret.data["returnObjs"]["GS_CHAT_PORT"] = PassportAccount.m_DefaultServer.gsChatPort;
                        ret.data["returnObjs"]["GS_CHAT_IP"] = PassportAccount.m_DefaultServer.gsChatIp;
                        ret.data["returnObjs"]["GS_NAME"] = PassportAccount.m_DefaultServer.gsName;
                        ret.data["returnObjs"]["GS_PORT"] = PassportAccount.m_DefaultServer.gsPort;
                        ret.data["returnObjs"]["GS_DESC"] = PassportAccount.m_DefaultServer.gsDesc;
                        ret.data["returnObjs"]["GS_IP"] = PassportAccount.m_DefaultServer.gsIp;
                        ret.data["returnObjs"]["GS_TYPE"] = PassportAccount.m_DefaultServer.gsServiceType;
                        ret.data["returnObjs"]["GS_ID"] = PassportAccount.m_DefaultServer.gsId;
                        ret.data["returnObjs"]["GS_USER_NAME"] = ret.data["returnObjs"]["GS_NAME"].ToString() + "-" + ret.data["returnObjs"]["userName"].ToString();
                        WritePassPort(ret);
                    }
                    else
                    {
                        DebugLog.Log("登陆新UDID, 等待三秒后再次登陆");
                        GameClient.Instance.NextTick(() =>
                        {
                            LoginByDownJoy(cb, PassportAccount.m_DefaultServer.gsId, accessToken, umid);
                        }, 3.0f);
                        return;
                    }
                }

                cb(ret);
            }), new string[] { }));
        }

        /// <summary>
        /// Facebook 登陆
        /// </summary>
        public static void LoginByFaceBook(PassportCallback cb, string serverID, string umid)
        {
            Debug.Log("PassportAccount LoginByFaceBook");
            JsonData j = new JsonData();
            j["callPara"] = new JsonData();
            // umid is sent as the udid for startGameJson.
            j["callPara"]["udid"] = umid;
            j["callPara"]["gameName"] = PassportServer.GameName;
            j["callPara"]["selGsId"] = serverID;
            j["serviceName"] = "startGameJson";


            GameClient.Instance.StartCoroutine(PassportServer.Request(j, new PassportCallback(ret =>
            {
                if (ret.Success)
                {
                    if (ret.data.Contains("returnObjs") && ret.data["returnObjs"] != null)
                    {
                        // Among the logins that copy the GS_ fields, only this one tags the
                        // passport as "facebook" rather than "device".
                        ret.data["returnObjs"]["pp_login_type"] = "facebook";
                        ret.data["returnObjs"]["GS_CHAT_PORT"] = PassportAccount.m_DefaultServer.gsChatPort;
                        ret.data["returnObjs"]["GS_CHAT_IP"] = PassportAccount.m_DefaultServer.gsChatIp;
                        ret.data["returnObjs"]["GS_NAME"] = PassportAccount.m_DefaultServer.gsName;
                        ret.data["returnObjs"]["GS_PORT"] = PassportAccount.m_DefaultServer.gsPort;
                        ret.data["returnObjs"]["GS_DESC"] = PassportAccount.m_DefaultServer.gsDesc;
                        ret.data["returnObjs"]["GS_IP"] = PassportAccount.m_DefaultServer.gsIp;
                        ret.data["returnObjs"]["GS_TYPE"] = PassportAccount.m_DefaultServer.gsServiceType;
                        ret.data["returnObjs"]["GS_ID"] = PassportAccount.m_DefaultServer.gsId;
                        ret.data["returnObjs"]["GS_USER_NAME"] = ret.data["returnObjs"]["GS_NAME"].ToString() + "-" + ret.data["returnObjs"]["userName"].ToString();
                        WritePassPort(ret);
                    }
                    else
                    {
                        DebugLog.Log("登陆新UDID, 等待三秒后再次登陆");
                        GameClient.Instance.NextTick(() =>
                        {
                            LoginByFaceBook(cb, PassportAccount.m_DefaultServer.gsId, umid);
                        }, 3.0f);
                        return;
                    }
                }

                cb(ret);
            }), new string[] { }));
        }

        /// <summary>
        /// kongregate 登陆
        /// </summary>
        public static void LoginByKongregate(PassportCallback cb, string serverID, string userid)
        {
            // Logs the user id passed in before the request is built; the id is then sent as udid.
            Debug.Log("PassportAccount LoginByKongregate" + "  Userid=" + userid);
            JsonData j = new JsonData();
            j["callPara"] = new JsonData();
            j["callPara"]["udid"] = userid;
            j["callPara"]["gameName"] = PassportServer.GameName;
            j["callPara"]["selGsId"] = serverID;
            j["serviceName"] = "startGameJson";


            GameClient.Instance.StartCoroutine(PassportServer.Request(j, new PassportCallback(ret =>
            {
                if (ret.Success)
                {
                    if (ret.data.Contains("returnObjs") && ret.data["returnObjs"] != null)
                    {
                        ret.data["returnObjs"]["pp_login_type"] = "device";
                        ret.data["returnObjs"]["GS_CHAT_PORT"] = PassportAccount.m_DefaultServer.gsChatPort;
                        ret.data["returnObjs"]["GS_CHAT_IP"] = PassportAccount.m_DefaultServer.gsChatIp;
                        ret.data["returnObjs"]["GS_NAME"] = PassportAccount.m_DefaultServer.gsName;
                        ret.data["returnObjs"]["GS_PORT"] = PassportAccount.m_DefaultServer.gsPort;
                        ret.data["returnObjs"]["GS_DESC"] = PassportAccount.m_DefaultServer.gsDesc;
                        ret.data["returnObjs"]["GS_IP"] = PassportAccount.m_DefaultServer.gsIp;
                        ret.data["returnObjs"]["GS_TYPE"] = PassportAccount.m_DefaultServer.gsServiceType;
                        ret.data["returnObjs"]["GS_ID"] = PassportAccount.m_DefaultServer.gsId;
                        ret.data["returnObjs"]["GS_USER_NAME"] = ret.data["returnObjs"]["GS_NAME"].ToString() + "-" + ret.data["returnObjs"]["userName"].ToString();
                        WritePassPort(ret);
                    }
                    else
                    {
                        DebugLog.Log("登陆新UDID, 等待三秒后再次登陆");
                        GameClient.Instance.NextTick(() =>
                        {
                            LoginByKongregate(cb, PassportAccount.m_DefaultServer.gsId, userid);
                        }, 3.0f);
                        return;
                    }
                }

                cb(ret);
            }), new string[] { }));
        }

        /// <summary>
        /// 完美登陆
        /// </summary>
        public static void LoginByWanMe(PassportCallback cb, string serverID, string userId, string sessionId)
        {
            JsonData j = new JsonData();
            j["callPara"] = new JsonData();
            // The device UDID goes in as udid, while the platform user id and session go in uid
            // and accessToken for wmloginJson.
            j["callPara"]["udid"] =  PassportServer.UDID;
            j["callPara"]["gameName"] = PassportServer.GameName;
            j["callPara"]["uid"] = userId;
            j["callPara"]["accessToken"] = sessionId;
            j["callPara"]["selGsId"] = serverID;
            j["serviceName"] = "wmloginJson";


            GameClient.Instance.StartCoroutine(PassportServer.Request(j, new PassportCallback(ret =>
            {
                if (ret.Success)
                {
                    if (ret.data.Contains("returnObjs") && ret.data["returnObjs"] != null)
                    {
                        ret.data["returnObjs"]["pp_login_type"] = "device";
                        ret.data["returnObjs"]["GS_CHAT_PORT"] = PassportAccount.m_DefaultServer.gsChatPort;
                        ret.data["returnObjs"]["GS_CHAT_IP"] = PassportAccount.m_DefaultServer.gsChatIp;
                        ret.data["returnObjs"]["GS_NAME"] = PassportAccount.m_DefaultServer.gsName;
                        ret.data["returnObjs"]["GS_PORT"] = PassportAccount.m_DefaultServer.gsPort;
                        ret.data["returnObjs"]["GS_DESC"] = PassportAccount.m_DefaultServer.gsDesc;
                        ret.data["returnObjs"]["GS_IP"] = PassportAccount.m_DefaultServer.gsIp;
                        ret.data["returnObjs"]["GS_TYPE"] = PassportAccount.m_DefaultServer.gsServiceType;
                        ret.data["returnObjs"]["GS_ID"] = PassportAccount.m_DefaultServer.gsId;
                        ret.data["returnObjs"]["GS_USER_NAME"] = ret.data["returnObjs"]["GS_NAME"].ToString() + "-" + ret.data["returnObjs"]["userName"].ToString();
                        // uid is read from the top level of the reply, not from returnObjs. ToJson
                        // renders a string with its quotes, which Replace strips, so JSON "abc"
                        // becomes abc and a number 123 stays 123. The result is kept in
                        // PlatformController's UDID_FOR_PP.
                        if (ret.data.Contains("uid") && ret.data["uid"] != null)
                        {
                            PlatformController.Instance().UDID_FOR_PP = "" + ret.data["uid"].ToJson().Replace("\"", string.Empty);
                        }
                        WritePassPort(ret);
                    }
                    else
                    {
                        // Without returnObjs a retry is scheduled only when the reply carries uid.
                        // That stored uid becomes the userId of the next call, while sessionId is
                        // reused.
                        if (ret.data.Contains("uid") && ret.data["uid"] != null)
                        {
                            PlatformController.Instance().UDID_FOR_PP = "" + ret.data["uid"].ToJson().Replace("\"", string.Empty);

                            GameClient.Instance.NextTick(() =>
                            {
                                LoginByWanMe(cb, PassportAccount.m_DefaultServer.gsId, PlatformController.Instance().UDID_FOR_PP, sessionId);
                            }, 3.0f);
                        }
                        return;
                    }
                }

                cb(ret);
            }), new string[] { }));
        }

        /// <summary>
        /// 小7登陆
        /// </summary>
        public static void LoginByX7(PassportCallback cb, string serverID, string userid)
        {
            JsonData j = new JsonData();
            j["callPara"] = new JsonData();
            // The value passed as userid is sent as accessToken to xiao7loginJson; no udid field
            // is included.
            j["callPara"]["accessToken"] = userid;
            j["callPara"]["gameName"] = PassportServer.GameName;
            j["callPara"]["selGsId"] = serverID;
            j["serviceName"] = "xiao7loginJson";


            GameClient.Instance.StartCoroutine(PassportServer.Request(j, new PassportCallback(ret =>
            {
                if (ret.Success)
                {
                    if (ret.data.Contains("returnObjs") && ret.data["returnObjs"] != null)
                    {
                        ret.data["returnObjs"]["pp_login_type"] = "device";
                        ret.data["returnObjs"]["GS_CHAT_PORT"] = PassportAccount.m_DefaultServer.gsChatPort;
                        ret.data["returnObjs"]["GS_CHAT_IP"] = PassportAccount.m_DefaultServer.gsChatIp;
                        ret.data["returnObjs"]["GS_NAME"] = PassportAccount.m_DefaultServer.gsName;
                        ret.data["returnObjs"]["GS_PORT"] = PassportAccount.m_DefaultServer.gsPort;
                        ret.data["returnObjs"]["GS_DESC"] = PassportAccount.m_DefaultServer.gsDesc;
                        ret.data["returnObjs"]["GS_IP"] = PassportAccount.m_DefaultServer.gsIp;
                        ret.data["returnObjs"]["GS_TYPE"] = PassportAccount.m_DefaultServer.gsServiceType;
                        ret.data["returnObjs"]["GS_ID"] = PassportAccount.m_DefaultServer.gsId;
                        ret.data["returnObjs"]["GS_USER_NAME"] = ret.data["returnObjs"]["GS_NAME"].ToString() + "-" + ret.data["returnObjs"]["userName"].ToString();
                        // guid from the top level of the reply is stored with a "xiao7_" prefix
                        // after its JSON quotes are stripped, so "g1" becomes xiao7_g1.
                        if (ret.data.Contains("guid") && ret.data["guid"] != null)
                        {
                            PlatformController.Instance().UDID_FOR_PP = "xiao7_" + ret.data["guid"].ToJson().Replace("\"", string.Empty);
                        }
                        WritePassPort(ret);
                    }
                    else
                    {
                        if (ret.data.Contains("guid") && ret.data["guid"] != null)
                        {
                            PlatformController.Instance().UDID_FOR_PP = "xiao7_" + ret.data["guid"].ToJson().Replace("\"", string.Empty);
                            // The retry goes to LoginByX7Start, not back to LoginByX7, with the
                            // prefixed guid as ugid. It is scheduled only when guid is present.
                            GameClient.Instance.NextTick(() =>
                            {
                                LoginByX7Start(cb, PassportAccount.m_DefaultServer.gsId, PlatformController.Instance().UDID_FOR_PP);
                            }, 3.0f);
                        }
                        return;
                    }
                }

                cb(ret);
            }), new string[] { }));
        }

        /// <summary>
        /// 华为英文版登陆
        /// </summary>
        public static void LoginByHuaWeiEN(PassportCallback cb, string serverID, string userid)
        {
            // Logs the user id, then sends it as udid to startGameJson.
            Debug.Log("PassportAccount LoginByHuaWeiEN" + "  Userid=" + userid);
            JsonData j = new JsonData();
            j["callPara"] = new JsonData();
            j["callPara"]["udid"] = userid;
            j["callPara"]["gameName"] = PassportServer.GameName;
            j["callPara"]["selGsId"] = serverID;
            j["serviceName"] = "startGameJson";


            GameClient.Instance.StartCoroutine(PassportServer.Request(j, new PassportCallback(ret =>
            {
                if (ret.Success)
                {
                    if (ret.data.Contains("returnObjs") && ret.data["returnObjs"] != null)
                    {
                        ret.data["returnObjs"]["pp_login_type"] = "device";
                        ret.data["returnObjs"]["GS_CHAT_PORT"] = PassportAccount.m_DefaultServer.gsChatPort;
                        ret.data["returnObjs"]["GS_CHAT_IP"] = PassportAccount.m_DefaultServer.gsChatIp;
                        ret.data["returnObjs"]["GS_NAME"] = PassportAccount.m_DefaultServer.gsName;
                        ret.data["returnObjs"]["GS_PORT"] = PassportAccount.m_DefaultServer.gsPort;
                        ret.data["returnObjs"]["GS_DESC"] = PassportAccount.m_DefaultServer.gsDesc;
                        ret.data["returnObjs"]["GS_IP"] = PassportAccount.m_DefaultServer.gsIp;
                        ret.data["returnObjs"]["GS_TYPE"] = PassportAccount.m_DefaultServer.gsServiceType;
                        ret.data["returnObjs"]["GS_ID"] = PassportAccount.m_DefaultServer.gsId;
                        ret.data["returnObjs"]["GS_USER_NAME"] = ret.data["returnObjs"]["GS_NAME"].ToString() + "-" + ret.data["returnObjs"]["userName"].ToString();
                        // Also copies PlatformController's current UDID_FOR_PP into returnObjs, so
                        // the stored passport carries whatever value that property holds at reply
                        // time.
                        ret.data["returnObjs"]["UDID_FOR_PP"] = PlatformController.Instance().UDID_FOR_PP;
                        WritePassPort(ret);
                    }
                    else
                    {
                        DebugLog.Log("登陆新UDID, 等待三秒后再次登陆");
                        GameClient.Instance.NextTick(() =>
                        {
                            LoginByHuaWeiEN(cb, PassportAccount.m_DefaultServer.gsId, userid);
                        }, 3.0f);
                        return;
                    }
                }

                cb(ret);
            }), new string[] { }));
        }

        /// <summary>
        /// 小7游戏启动登陆
        /// </summary>
        public static void LoginByX7Start(PassportCallback cb, string serverID, string ugid)
        {
            JsonData j = new JsonData();
            j["callPara"] = new JsonData();
            // The ugid built by LoginByX7 (xiao7_ plus guid) is sent under the ugid key instead of
            // udid.
            j["callPara"]["ugid"] = ugid;
            j["callPara"]["gameName"] = PassportServer.GameName;
            j["callPara"]["selGsId"] = serverID;
            j["serviceName"] = "startGameJson";


            GameClient.Instance.StartCoroutine(PassportServer.Request(j, new PassportCallback(ret =>
            {
                if (ret.Success)
                {
                    if (ret.data.Contains("returnObjs") && ret.data["returnObjs"] != null)
                    {
                        ret.data["returnObjs"]["pp_login_type"] = "device";
                        ret.data["returnObjs"]["GS_CHAT_PORT"] = PassportAccount.m_DefaultServer.gsChatPort;
                        ret.data["returnObjs"]["GS_CHAT_IP"] = PassportAccount.m_DefaultServer.gsChatIp;
                        ret.data["returnObjs"]["GS_NAME"] = PassportAccount.m_DefaultServer.gsName;
                        ret.data["returnObjs"]["GS_PORT"] = PassportAccount.m_DefaultServer.gsPort;
                        ret.data["returnObjs"]["GS_DESC"] = PassportAccount.m_DefaultServer.gsDesc;
                        ret.data["returnObjs"]["GS_IP"] = PassportAccount.m_DefaultServer.gsIp;
                        ret.data["returnObjs"]["GS_TYPE"] = PassportAccount.m_DefaultServer.gsServiceType;
                        ret.data["returnObjs"]["GS_ID"] = PassportAccount.m_DefaultServer.gsId;
                        ret.data["returnObjs"]["GS_USER_NAME"] = ret.data["returnObjs"]["GS_NAME"].ToString() + "-" + ret.data["returnObjs"]["userName"].ToString();
                        // A guid in the reply overwrites UDID_FOR_PP in the same way as in
                        // LoginByX7.
                        if (ret.data.Contains("guid") && ret.data["guid"] != null)
                        {
                            PlatformController.Instance().UDID_FOR_PP = "xiao7_" + ret.data["guid"].ToJson().Replace("\"", string.Empty);
                        }
                        WritePassPort(ret);
                    }
                    else
                    {
                        if (ret.data.Contains("guid") && ret.data["guid"] != null)
                        {
                            PlatformController.Instance().UDID_FOR_PP = "xiao7_" + ret.data["guid"].ToJson().Replace("\"", string.Empty);
                            GameClient.Instance.NextTick(() =>
                            {
                                // Retries call this method again with UDID_FOR_PP as read when the
                                // retry fires, which is the value stored just above.
                                LoginByX7Start(cb, PassportAccount.m_DefaultServer.gsId, PlatformController.Instance().UDID_FOR_PP);
                            }, 3.0f);
                        }
                        return;
                    }
                }

                cb(ret);
            }), new string[] { }));
        }

        /// <summary>
        /// 360登录
        /// </summary>
        public static void LoginBy360(string userId, string token, PassportCallback cb)
        {
            JsonData j = new JsonData();
            j["callPara"] = new JsonData();
            j["callPara"]["udid"] = PassportServer.UDID;
            j["callPara"]["gameName"] = PassportServer.GameName;
            j["callPara"]["userId"] = userId;
            // Sends the user id and token with a fixed loginType to startGameJson. No selGsId is
            // included.
            j["callPara"]["loginType"] = "qihoo360";
            j["callPara"]["accessToken"] = token;
            j["serviceName"] = "startGameJson";

            GameClient.Instance.StartCoroutine(PassportServer.Request(j, new PassportCallback(ret =>
            {
                // There is no retry and no GS_ fields here: a success is stored as received, and
                // WritePassPort still skips the write when returnObjs is missing. cb runs in every
                // case.
                if (ret.Success)
                {
                    WritePassPort(ret);
                }

                cb(ret);
            }), new string[]{}));

        }

        /// <summary>
        /// Exchanges an authorization code through the fetch360Token service. The caller's callback
        /// gets the raw reply, and no passport is written.
        /// </summary>
        public static void fetch360Token(string authCode, PassportCallback cb)
        {
            JsonData j = new JsonData();
            j["callPara"] = new JsonData();
            j["callPara"]["gameName"] = PassportServer.GameName;
            j["callPara"]["authorizationCode"] = authCode;
            j["serviceName"] = "fetch360Token";

            GameClient.Instance.StartCoroutine(PassportServer.Request(j, cb));
        }

        /// <summary>
        /// 投放内容
        /// </summary>
        public static void ActiveUserWithGameServer(string username, string password, string serverID, string challenge, string captcha, PassportCallback cb)
        {
            // Builds the same payload as ActiveUserWithMultiGameServer, including the captcha
            // challenge and response. LoginByUserName calls this with both set to null.
            JsonData j = new JsonData();
            j["callPara"] = new JsonData();
            j["callPara"]["userPassword"] = password;
            j["callPara"]["userName"] = username;
            j["callPara"]["gameName"] = PassportServer.GameName;
            j["callPara"]["udid"] = PassportServer.UDID;
            j["callPara"]["clientType"] = PassportServer.ClientType;
            j["callPara"]["releaseChannel"] = PassportServer.ReleaseChannel;
            j["callPara"]["locale"] = PassportServer.Locale;
            j["callPara"]["captchaChallenge"] = challenge;
            j["callPara"]["captchaResponse"] = captcha;
            j["callPara"]["selGsId"] = serverID;
            j["serviceName"] = "activeGame";

            GameClient.Instance.StartCoroutine(PassportServer.Request(j, new PassportCallback(ret =>
            {
                if (ret.Success)
                {
                    // A success without returnObjs hands off to checkUserActiveResult after 3.0f
                    // and passes cb along, so the caller hears from the polling loop rather than
                    // from this reply.
                    if (!(ret.data.Contains("returnObjs") && ret.data["returnObjs"] != null))
                    {
                        GameClient.Instance.NextTick(() =>
                        {
                            checkUserActiveResult(username, password, cb);
                        }, 3.0f);
                        return;
                    }
                }

                // Any failure, or a success that already has returnObjs, goes straight to cb. No
                // passport is written here.
                cb(ret);
            }), new string[] { }));
        }

        /// <summary>
        /// 修改用户名和密码
        /// </summary>
        public static void ChangeUserNameAndPwd(string username, string password, PassportCallback cb)
        {
            JsonData j = new JsonData();
            j["callPara"] = new JsonData();
            // The new name and password go under newUserName and newPassword, and the reply
            // reaches cb unchanged.
            j["callPara"]["newPassword"] = password;
            j["callPara"]["newUserName"] = username;
            j["callPara"]["gameName"] = PassportServer.GameName;
            j["callPara"]["udid"] = PassportServer.UDID;
            j["callPara"]["clientType"] = PassportServer.ClientType;
            j["callPara"]["releaseChannel"] = PassportServer.ReleaseChannel;
            j["callPara"]["locale"] = PassportServer.Locale;
            j["serviceName"] = "changeUserNameAndPwd";

            GameClient.Instance.StartCoroutine(PassportServer.Request(j, cb));
        }

        /// <summary>
        /// 投放服务器
        /// 
        /// 不激活服务器
        /// </summary>
        public static void ActiveUserWithMultiGameServer(string username, string password, string serverID, string challenge, string captcha, PassportCallback cb)
        {
            // Sends the same activeGame request as ActiveUserWithGameServer, but hands the
            // callback straight to Request together with "90102" and does no polling.
            // LoginByUserName drives its retries and logs "90102".
            JsonData j = new JsonData();
            j["callPara"] = new JsonData();
            j["callPara"]["userPassword"] = password;
            j["callPara"]["userName"] = username;
            j["callPara"]["gameName"] = PassportServer.GameName;
            j["callPara"]["udid"] = PassportServer.UDID;
            j["callPara"]["clientType"] = PassportServer.ClientType;
            j["callPara"]["releaseChannel"] = PassportServer.ReleaseChannel;
            j["callPara"]["locale"] = PassportServer.Locale;
            j["callPara"]["captchaChallenge"] = challenge;
            j["callPara"]["captchaResponse"] = captcha;
            j["callPara"]["selGsId"] = serverID;
            j["serviceName"] = "activeGame";
            GameClient.Instance.StartCoroutine(PassportServer.Request(j, cb, "90102"));
        }

        /// <summary>
        /// 轮询投放结果
        /// </summary>
        static void checkUserActiveResult(string username, string password, PassportCallback cb)
        {
            // Polls with the account name and password. Each scheduled repeat reuses the same
            // callback, so cb runs once, on the reply that ends the polling.
            JsonData j = new JsonData();
            j["callPara"] = new JsonData();
            j["callPara"]["userName"] = username;
            j["callPara"]["userPassword"] = password;
            j["callPara"]["gameName"] = PassportServer.GameName;
            j["callPara"]["udid"] = PassportServer.UDID;
            j["serviceName"] = "checkUserActiveResult";

            GameClient.Instance.StartCoroutine(PassportServer.Request(j, new PassportCallback(ret =>
            {
                // On return code "90401" another poll is scheduled after 3.0f. "90401" is also the
                // code given to Request below.
                if (ret.ReturnCode == "90401")
                {
                    GameClient.Instance.NextTick(() =>
                    {
                        checkUserActiveResult(username, password, cb);
                    }, 3.0f);
                    return;
                }
                else if (ret.Success)
                {
                    // A success without returnObjs also polls again. Only a reply with another
                    // code that fails, or a success carrying returnObjs, reaches cb.
                    if (!(ret.data.Contains("returnObjs") && ret.data["returnObjs"] != null))
                    {
                        GameClient.Instance.NextTick(() =>
                        {
                            checkUserActiveResult(username, password, cb);
                        }, 3.0f);
                        return;
                    }
                }

                cb(ret);
            }), "90401"));
        }

        /// <summary>
        /// 检查设备ID是否激活
        /// </summary>
        public static void CheckGameActivatedByUdid(string username, PassportCallback cb)
        {
            JsonData j = new JsonData();
            j["callPara"] = new JsonData();
            // Sends the user name with the device UDID. The callback receives the reply directly,
            // and "90204" and "90405" are given to Request.
            j["callPara"]["userName"] = username;
            j["callPara"]["gameName"] = PassportServer.GameName;
            j["callPara"]["udid"] = PassportServer.UDID;
            j["serviceName"] = "checkGameActivatedByUdid";

            GameClient.Instance.StartCoroutine(PassportServer.Request(j, cb, "90204", "90405"));
        }

        /// <summary>
        /// 修改密码
        /// </summary>
        public static void ChangePwd(string username, string oldPassword, string newPassword, PassportCallback cb)
        {
            JsonData j = new JsonData();
            j["callPara"] = new JsonData();
            // The old and new passwords are sent together with the user name, and the reply goes
            // to cb unchanged.
            j["callPara"]["userPassword"] = oldPassword;
            j["callPara"]["newPassword"] = newPassword;
            j["callPara"]["userName"] = username;
            j["callPara"]["udid"] = PassportServer.UDID;
            j["callPara"]["clientType"] = PassportServer.ClientType;
            j["callPara"]["releaseChannel"] = PassportServer.ReleaseChannel;
            j["callPara"]["locale"] = PassportServer.Locale;
            j["serviceName"] = "changePwd";

            GameClient.Instance.StartCoroutine(PassportServer.Request(j, cb));
        }

        /// <summary>
        /// 忘记密码
        /// </summary>
        public static void ForgetPwd(string username, PassportCallback cb)
        {
            JsonData j = new JsonData();
            j["callPara"] = new JsonData();
            // Sends the user name with device, client and locale fields to forgetPwd; cb gets the
            // raw reply.
            j["callPara"]["userName"] = username;
            j["callPara"]["gameName"] = PassportServer.GameName;
            j["callPara"]["udid"] = PassportServer.UDID;
            j["callPara"]["clientType"] = PassportServer.ClientType;
            j["callPara"]["releaseChannel"] = PassportServer.ReleaseChannel;
            j["callPara"]["locale"] = PassportServer.Locale;
            j["serviceName"] = "forgetPwd";

            GameClient.Instance.StartCoroutine(PassportServer.Request(j, cb));
        }

        /// <summary>
        /// 绑定邮箱
        /// </summary>
        public static void BindEmail(string username, string userPassword, string newEmail, PassportCallback cb)
        {
            JsonData j = new JsonData();
            j["callPara"] = new JsonData();
            j["callPara"]["userName"] = username;
            j["callPara"]["gameName"] = PassportServer.GameName;
            j["callPara"]["udid"] = PassportServer.UDID;
            j["callPara"]["userPassword"] = userPassword;
            // The current password travels alongside the new address. No local state is updated by
            // this call.
            j["callPara"]["newEmail"] = newEmail;
            j["callPara"]["locale"] = PassportServer.Locale;
            j["serviceName"] = "bindEmail";

            GameClient.Instance.StartCoroutine(PassportServer.Request(j, cb));
        }

        /// <summary>
        /// 检查邮箱是否存在
        /// </summary>
        public static void CheckEmailIsExists(string username, PassportCallback cb)
        {
            JsonData j = new JsonData();
            j["callPara"] = new JsonData();
            // Only the user name is sent, with no gameName or udid.
            j["callPara"]["userName"] = username;
            j["serviceName"] = "checkEmailIsExists";

            GameClient.Instance.StartCoroutine(PassportServer.Request(j, new PassportCallback(ret =>
            {
                // Failures reach cb at once without touching hasBindEmail.
                if (!ret.Success)
                {
                    cb(ret);
                    return;
                }

                // Return code "61101" sets UserPassportData.hasBindEmail to true. Nothing in this
                // method sets it to false, so an earlier true survives later replies.
                if (ret.ReturnCode == "61101")
                {
                    UserPassportData.hasBindEmail = true;
                }
                cb(ret);
            }), "61100", "61102", "61101"));
        }


        #region 验证模块 - 极验验证

        /// <summary>
        /// 提交极验验证结果
        /// </summary>
        public static void CheckCaptcha(string captchaChallenge, string captchaResponse, PassportCallback cb)
        {
            JsonData j = new JsonData();
            j["callPara"] = new JsonData();
            j["callPara"]["udid"] = PassportServer.UDID;
            j["callPara"]["gameName"] = PassportServer.GameName;
            j["callPara"]["locale"] = PassportServer.Locale;
            // Sends the captcha challenge and response with the device, game and locale fields; cb
            // receives the raw reply.
            j["callPara"]["captchaChallenge"] = captchaChallenge;
            j["callPara"]["captchaResponse"] = captchaResponse;
            j["serviceName"] = "checkCaptcha";

            GameClient.Instance.StartCoroutine(PassportServer.Request(j, cb));
        }

        #endregion

        #region 游戏服务器列表
        /// <summary>
        /// 获取服务器列表
        /// </summary>
        public static void GetServerList(PassportCallback cb)
        {
            JsonData j = new JsonData();
            j["callPara"] = new JsonData();
            j["callPara"]["udid"] = PassportServer.UDID;
            // When Qihoo360SDK.isOldUser is set, the server list is requested under the fixed game
            // name "CARDNEW-ANDROID-CHS" instead of PassportServer.GameName.
            j["callPara"]["gameName"] = Qihoo360SDK.isOldUser ? "CARDNEW-ANDROID-CHS" : PassportServer.GameName;
            j["callPara"]["locale"] = PassportServer.Locale;
            j["serviceName"] = "getLoginGameServers";

            GameClient.Instance.StartCoroutine(PassportServer.Request(j, cb));
        }

        #endregion

        #region 手机短信登陆
        /// <summary>
        /// 获取手机验证码
        /// </summary>
        public static void GetPhoneMessage(string phone, PassportCallback cb)
        {
            JsonData j = new JsonData();
            j["callPara"] = new JsonData();
            j["callPara"]["gameName"] = PassportServer.GameName;
            j["callPara"]["telephone"] = phone;
            j["serviceName"] = "getTelephoneLoginCode";

            // Requests a login code for the phone number; "90401" is passed to Request, and cb
            // gets the reply directly.
            GameClient.Instance.StartCoroutine(PassportServer.Request(j, cb, "90401"));
        }

        /// <summary>
        /// 手机短信登陆
        /// </summary>
        public static void PhoneMessageLogin(string phone, string message, string severID, PassportCallback cb)
        {
            JsonData j = new JsonData();
            j["callPara"] = new JsonData();
            j["callPara"]["udid"] = PassportServer.UDID;
            j["callPara"]["gameName"] = PassportServer.GameName;
            j["callPara"]["clientType"] = PassportServer.ClientType;
            j["callPara"]["locale"] = PassportServer.Locale;
            j["callPara"]["releaseChannel"] = PassportServer.ReleaseChannel;
            // Sends the phone, the received code and the selected server. No pp_login_type tag or
            // passport write happens here, so cb receives the raw reply.
            j["callPara"]["telephone"] = phone;
            j["callPara"]["telephoneCode"] = message;
            j["callPara"]["selGsId"] = severID;
            j["serviceName"] = "telephoneLogin";
            if (GameClient.Instance.m_strGameName == "CARDNEW-ANDROID-CHS-TAPTAP")
            { // TapTapSDK用idfa登录
                j["callPara"]["idfa"] = DevicePlugin.Instance.getDeviceUniqueId().ToLower();
            }


            GameClient.Instance.StartCoroutine(PassportServer.Request(j, cb));
        }

        /// <summary>
        /// 获取绑定验证码
        /// </summary>
        public static void GetPhoneMessageBinding(string phone, string userPassword, PassportCallback cb)
        {
            JsonData j = new JsonData();
            j["callPara"] = new JsonData();
            j["callPara"]["gameName"] = PassportServer.GameName;
            // The user name comes from UserPassportData.UserName, not from a parameter, so a
            // passport has to be loaded before a binding code is requested. Only the password is
            // supplied by the caller.
            j["callPara"]["userName"] = UserPassportData.UserName;
            j["callPara"]["userPassword"] = userPassword;
            j["callPara"]["locale"] = PassportServer.Locale;
            j["callPara"]["telephone"] = phone;
            j["serviceName"] = "bindTelephone";

            GameClient.Instance.StartCoroutine(PassportServer.Request(j, cb, "90401"));
        }

        /// <summary>
        /// 手机绑定
        /// </summary>
        public static void BindingPhone(string phone, string message, string userPassword, PassportCallback cb)
        {
            JsonData j = new JsonData();
            j["callPara"] = new JsonData();
            j["callPara"]["udid"] = PassportServer.UDID;
            j["callPara"]["gameName"] = PassportServer.GameName;
            j["callPara"]["userName"] = UserPassportData.UserName;
            j["callPara"]["userPassword"] = userPassword;
            j["callPara"]["locale"] = PassportServer.Locale;
            j["callPara"]["telephone"] = phone;
            j["callPara"]["telephoneCode"] = message;
            // Confirms the binding by sending the code to checkTelephoneCode, again using
            // UserPassportData.UserName as the account.
            j["serviceName"] = "checkTelephoneCode";

            GameClient.Instance.StartCoroutine(PassportServer.Request(j, cb));
        }
        #endregion

        #region 实名认证

        /// <summary>
        /// 检查实名认证状态
        /// </summary>
        public static void checkBindCard(string username, PassportCallback cb)
        {
            JsonData j = new JsonData();
            j["callPara"] = new JsonData();
            j["callPara"]["udid"] = PassportServer.UDID;
            j["callPara"]["gameName"] = PassportServer.GameName;
            j["callPara"]["userName"] = username;
            // Asks isBindIDCard about the given user; "90424" is passed to Request, and the reply
            // goes to cb.
            j["serviceName"] = "isBindIDCard";

            GameClient.Instance.StartCoroutine(PassportServer.Request(j, cb, "90424"));
        }

        /// <summary>
        /// 绑定身份证
        /// </summary>
        public static void BindIDCard(string username, string ID, string IDName, PassportCallback cb)
        {
            JsonData j = new JsonData();
            j["callPara"] = new JsonData();
            j["callPara"]["udid"] = PassportServer.UDID;
            j["callPara"]["gameName"] = PassportServer.GameName;
            j["callPara"]["userName"] = username;
            // The ID number and name are sent under idCard and idCardName, and cb gets the raw
            // reply.
            j["callPara"]["idCard"] = ID;
            j["callPara"]["idCardName"] = IDName;
            j["serviceName"] = "bindIDCard";

            GameClient.Instance.StartCoroutine(PassportServer.Request(j, cb));
        }
        #endregion

        #region XBox One

        /// <summary>
        /// Xbox One  Token 登录
        /// </summary>
		public static void LoginByXbox(PassportCallback cb)
		{
			JsonData j = new JsonData();
			j["callPara"] = new JsonData();

			j["callPara"]["udid"] = PassportServer.UDID;
            
			j["callPara"]["gameName"] = PassportServer.GameName;
			j["callPara"]["locale"] = PassportServer.Locale;

            // Every account field is read from XBoxSDK.Instance.CurrentUser at call time:
            // OnlineHash, UID and GameDisplayName. PWID is sent both as userId and as username.
            j["callPara"]["userHash"] = XBoxSDK.Instance.CurrentUser.OnlineHash;
			j["callPara"]["xuid"] = XBoxSDK.Instance.CurrentUser.UID;
			j["callPara"]["gamertag"] = XBoxSDK.Instance.CurrentUser.GameDisplayName;
            // passportUrl is set at the top level of the request, beside serviceName, as
            // PassportServer.Url followed by "httpService.do".
            j["passportUrl"] = PassportServer.Url + "httpService.do";

            j["callPara"]["userId"] = XBoxSDK.Instance.CurrentUser.PWID;
            j["callPara"]["loginType"] = "xbox";
            j["callPara"]["username"] = XBoxSDK.Instance.CurrentUser.PWID;

            j["serviceName"] = "startGameJson";


			GameClient.Instance.StartCoroutine(PassportServer.Request(j, new PassportCallback(ret =>
			{
				if (ret.Success)
				{
					// A success with returnObjs is stored without the GS_ fields or a
					// pp_login_type tag.
					if (ret.data.Contains("returnObjs") && ret.data["returnObjs"] != null)
					{
						WritePassPort(ret);
					}
					else
					{
						DebugLog.Log("登陆新Xbox 账号, 等待三秒后再次登陆");
						// Retries call LoginByXbox again after 3.0f, reading the current user
						// again each time, and return without calling cb.
						GameClient.Instance.NextTick(() =>
						{
							LoginByXbox(cb);
						}, 3.0f);
						return;
					}
				}
				// A transport error is logged with ret.err before cb runs, and cb still receives
				// the reply.
				if (ret.WWWError)
				{
					DebugLog.LogWarning("Xbox 账号Token登录返回 " + ret.err);
				}

				cb(ret);
			}), new string[] { }));
		}
        #endregion
    }
}
