/*
 * Adapts the game's IPlatform contract to one Android channel SDK by forwarding each request as a
 * named call, with an optional positional argument array, to
 * AllSdkPlatform.instance().callAndroidSdkFunction. Order, product and role data are stored in
 * public fields by setPayParameter, and both pay and uploadRoleInfo read those fields later, so
 * setPayParameter must run first or they see nulls. The isSupport properties return constants, and
 * each optional action checks its flag first, so only login, logout, pay and uploadRoleInfo reach
 * the SDK here. The init, update and parameter-setting methods make no native call.
 */
namespace allSdk
{
	using System;
	using LitJson;
	using UnityEngine;

	using static GameClient;
	using ProtoBuf;

	public class AndroidWanMe : IPlatform
	{
        public string appId = null;
        public string appKey = null;
        

        /// <summary>
        /// Holds the order ID passed to setPayParameter; pay sends it as the first SDK argument.
        /// </summary>
        public string serial = null;
        public string productName = null;
        public string productDes = null;
        /// <summary>
        /// Kept as text, but pay parses it as a whole number, so it must be a plain integer string.
        /// </summary>
        public string count = null;
        public string userGuid = null;
        public string userBalance = null;
        public string userVip = null;
        public string userLv = null;
        public string userPartyName = null;
        public string userRoleName = null;
        public string userRoleID = null;
        public string userServerName = null;

        public static bool isSandbox = false;
        public static Action<string> respBalance = null;

        public static JsonData userData = null;

		public AndroidWanMe()
		{
		}

        public void setInitParameter(string appId, string appKey)
        {
            this.appId = appId;
            this.appKey = appKey;
        }

        /// <summary>
        /// Only copies its arguments into fields, overwriting any previous order; note that orderId
        /// lands in serial. Nothing is checked here, so a bad count only fails later inside pay.
        /// </summary>
        public void setPayParameter(string orderId, string count, string userBalance, string userVip, string userLv, string userPartyName, string userRoleName, string userRoleID, string userServerName, string userGuid, string productDes, string productName)
        {
            this.serial = orderId;
            this.count = count;
            this.userBalance = userBalance;
            this.userVip = userVip;
            this.userLv = userLv;
            this.userPartyName = userPartyName;
            this.userRoleName = userRoleName;
            this.userRoleID = userRoleID;
            this.userServerName = userServerName;
            this.userGuid = userGuid;
            this.productDes = productDes;
            this.productName = productName;
        }

		/// <summary>
		/// Returns the name of the AuthPlatform.ANDROID_WANME enum member as a string.
		/// </summary>
		public string type
		{
			get
			{
				return AuthPlatform.ANDROID_WANME.ToString();
			}
		}

        public bool isSupportInit
		{
			get
			{
                return true;
			}
		}

        public bool isSupportLogout
		{
			get
			{
                return true;
			}
		}

        public bool isSupportUserCenter
		{
			get
			{
                return false;
			}
		}

        public bool isSupportShowToolbar
		{
			get
			{
                return false;
			}
		}

        public bool isSupportHideToolbar
		{
			get
			{
                return false;
			}
		}

        public bool isSupportQuit
		{
			get
			{
                return false;
			}
		}

        public bool isSupportSendMessageToSdk {
            get {
                return false;
            }
        }

        public bool isSupportAntiAddictionQuery {
            get {
                return false;
            }
        }

        public bool isSupportRealNameRegister {
            get {
                return false;
            }
        }

		public void init()
		{
            if (!isSupportInit)
            {
                return;
            }
		}

		public void login()
		{
			AllSdkPlatform.instance().callAndroidSdkFunction( SDKFunctionNameEnum.login.ToString(), null, string.Empty);
		}

		public void pay()
		{
            // Builds nine arguments that are passed by position, so their order matters. The count
            // is scaled by 100: for example, count "5" becomes "500". Int32.Parse throws if count
            // is null or not an integer, which stops pay before any SDK call.
            object[] objs = new object[] { serial, (System.Int32.Parse(count) * 100).ToString(), productName, productDes, "http://pay.example/pp/wmNotify.do", "10001", "mkhx", string.Empty, "示例公司" };
            // Logs every argument; o.ToString() throws NullReferenceException if serial,
            // productName or productDes is still null, which also aborts the payment.
            foreach (object o in objs)
            {
                Debug.Log("------ " + o.ToString() + " ------");
            }

            AllSdkPlatform.instance().callAndroidSdkFunction(SDKFunctionNameEnum.pay.ToString(), objs, string.Empty);
		}

        public void logout()
        {
            if (!isSupportLogout)
            {
                return;
            }

            DebugLog.Log("AndroidWanMe logout");
            AllSdkPlatform.instance().callAndroidSdkFunction(SDKFunctionNameEnum.logout.ToString(), null, string.Empty);
        }

        /// <summary>
        /// Reads gsId from PluginConnect.Instance.m_currentServer, so a current server must be set.
        /// The role fields come from the last setPayParameter call and are null if it never ran.
        /// The function name is passed as a literal string rather than through SDKFunctionNameEnum.
        /// </summary>
        public void uploadRoleInfo()
        {
            // userGuid,userName,level,zoneId,zoneName
            object[] objs = new object[] { this.userRoleID, this.userRoleName, this.userLv, PluginConnect.Instance.m_currentServer.gsId, this.userServerName };
            AllSdkPlatform.instance().callAndroidSdkFunction("uploadRoleInfo", objs, string.Empty);
        }

        /// <summary>
        /// Returns at once because isSupportUserCenter is false. The same guard makes showToolBar,
        /// hideToolBar, quit, sendMessageToSDK, antiAddictionQuery and realNameRegister return
        /// without calling the SDK for this channel.
        /// </summary>
        public void userCenter()
		{
            if (!isSupportUserCenter)
            {
                return;
            }

			AllSdkPlatform.instance().callAndroidSdkFunction( SDKFunctionNameEnum.userCenter.ToString(), null, string.Empty);
		}

        public void showToolBar()
		{
            if (!isSupportShowToolbar)
            {
                return;
            }

			AllSdkPlatform.instance().callAndroidSdkFunction( SDKFunctionNameEnum.showToolBar.ToString(), null, string.Empty);
		}

		public void hideToolBar()
		{
            if (!isSupportHideToolbar)
            {
                return;
            }

			AllSdkPlatform.instance().callAndroidSdkFunction( SDKFunctionNameEnum.hideToolBar.ToString(), null, string.Empty);
		}

        public void quit()
        {
            if (!isSupportQuit)
            {
                return;
            }
            
            DebugLog.Log("AndroidWanMe quit");
            AllSdkPlatform.instance().callAndroidSdkFunction(SDKFunctionNameEnum.quit.ToString(), null, string.Empty);
        }

        public void sendMessageToSDK() {
            if (!isSupportSendMessageToSdk) {
                return;
            }

            AllSdkPlatform.instance().callAndroidSdkFunction(SDKFunctionNameEnum.sendMessageToSDK.ToString(), null, string.Empty);
        }

        public void antiAddictionQuery() {
            if (!isSupportAntiAddictionQuery) {
                return;
            }

            AllSdkPlatform.instance().callAndroidSdkFunction(SDKFunctionNameEnum.antiAddictionQuery.ToString(), null, string.Empty);
        }

        public void realNameRegister() {
            if (!isSupportRealNameRegister) {
                return;
            }

            AllSdkPlatform.instance().callAndroidSdkFunction(SDKFunctionNameEnum.realNameRegister.ToString(), null, string.Empty);
        }

        /// <summary>
        /// These three update hooks have empty bodies, so calling them has no effect here.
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
	}
}
