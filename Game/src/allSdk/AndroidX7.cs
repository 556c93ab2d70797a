/*
 * Connects IPlatform to a third Android channel SDK via
 * AllSdkPlatform.instance().callAndroidSdkFunction. setInitParameter must run before init, because
 * init passes the stored appKey as its only argument. setPayParameter must run before pay, which
 * reads nearly all the role and order fields and also pulls a signature from
 * PlatformController.Instance().SIGN at call time. Only init, login, logout and pay reach the SDK;
 * the other actions stop at support flags that are always false.
 */
namespace allSdk
{
	using LitJson;
	using UnityEngine;

	using static GameClient;
	using ProtoBuf;

	public class AndroidX7 : IPlatform
	{
        /// <summary>
        /// Filled by setInitParameter; init forwards appKey to the SDK.
        /// </summary>
        public string appId = null;
        public string appKey = null;

        public string serial = null;
        public string productName = null;
        public string count = null;
        /// <summary>
        /// Must be at least six characters long, because pay drops its first six characters.
        /// </summary>
        public string userGuid = null;
        public string userBalance = null;
        public string userVip = null;
        public string userLv = null;
        public string userPartyName = null;
        public string userRoleName = null;
        public string userRoleID = null;
        public string userServerName = null;

		public AndroidX7()
		{
		}

        public void setInitParameter(string appId, string appKey)
        {
            this.appId = appId;
            this.appKey = appKey;
        }

        /// <summary>
        /// Copies all eleven values into fields without validation; the fields keep these values
        /// until the next call.
        /// </summary>
        public void setPayParameter(string serial, string productName, string count, string userBalance, string userVip, string userLv, string userPartyName, string userRoleName, string userRoleID, string userServerName, string userGuid)
        {
            this.serial = serial;
            this.productName = productName;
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

		/// <summary>
		/// Returns the name of the AuthPlatform.ANDROID_Guaimao enum member as a string.
		/// </summary>
		public string type
		{
			get
			{
				return AuthPlatform.ANDROID_Guaimao.ToString();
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

		/// <summary>
		/// isSupportInit is true, so the guard passes and appKey is sent. If setInitParameter never
		/// ran, the array holds a single null.
		/// </summary>
		public void init()
		{
            if (!isSupportInit)
            {
                return;
            }

            AllSdkPlatform.instance().callAndroidSdkFunction(SDKFunctionNameEnum.init.ToString(), new object[] { appKey }, string.Empty);
		}

		public void login()
		{
			AllSdkPlatform.instance().callAndroidSdkFunction( SDKFunctionNameEnum.login.ToString(), null, string.Empty);
		}

		/// <summary>
		/// Builds eleven positional arguments. userRoleID fills both the second and third slots,
		/// "ext" and "-1" are fixed values, and SIGN is read from PlatformController when the array
		/// is built, so it must already be set.
		/// </summary>
		public void pay()
		{
            // userGuid.Substring(6) keeps everything after the first six characters: for example,
            // "abcdef12345" becomes "12345". A null guid or one shorter than six characters throws
            // before the SDK is called, and a guid of exactly six characters sends an empty
            // string.
            object[] obj = new object[]
            {
                serial,
                userRoleID,
                userRoleID,
                userLv,
                userGuid.Substring(6),
                userServerName,
                count,
                productName,
                "ext",
                "-1",
                PlatformController.Instance().SIGN,
            };

            AllSdkPlatform.instance().callAndroidSdkFunction(SDKFunctionNameEnum.pay.ToString(), obj, string.Empty);
		}

        public void logout()
        {
            if (!isSupportLogout)
            {
                return;
            }

            DebugLog.Log("AndroidX7 logout");
            AllSdkPlatform.instance().callAndroidSdkFunction(SDKFunctionNameEnum.logout.ToString(), null, string.Empty);
        }

        /// <summary>
        /// Returns immediately because isSupportUserCenter is false. showToolBar, hideToolBar,
        /// quit, sendMessageToSDK, antiAddictionQuery and realNameRegister do the same with their
        /// own false flags.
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
            
            DebugLog.Log("AndroidX7 quit");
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
        /// These three update hooks have empty bodies, so calling them has no effect for this
        /// channel.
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
