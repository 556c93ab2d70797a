/*
 * Adapts the GuaiMao channel to IPlatform, forwarding each operation by name through
 * AllSdkPlatform.callAndroidSdkFunction with an empty extend string. init sends appId and appKey,
 * so setInitParameter must run before it. pay sends the ten strings last given to setPayParameter.
 * Of the flagged calls, only init and logout are enabled; login and pay are always forwarded, and
 * the three update methods are empty.
 */
namespace allSdk
{
	/// <summary>
	/// Adapter for the GuaiMao channel. init() needs setInitParameter first, and pay() needs
	/// setPayParameter first.
	/// </summary>
	public class AndroidGuaimao : IPlatform
	{
		/// <summary>
		/// These are public fields, so callers may also set them directly instead of through the
		/// setters; they start as null.
		/// </summary>
		public string appId = null;
		public string appKey = null;

		public string serial = null;
		public string productName = null;
		/// <summary>
		/// count and the balance, VIP and level values are strings, not numbers, and go to the
		/// native side as given.
		/// </summary>
		public string count = null;
		public string userBalance = null;
		public string userVip = null;
		public string userLv = null;
		public string userPartyName = null;
		public string userRoleName = null;
		public string userRoleID = null;
		public string userServerName = null;

		public AndroidGuaimao()
		{
		}

		public void setInitParameter(string appId, string appKey)
		{
			this.appId = appId;
			this.appKey = appKey;
		}

		public void setPayParameter(string serial, string productName, string count, string userBalance, string userVip, string userLv, string userPartyName, string userRoleName, string userRoleID, string userServerName)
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
		}

		public string type
		{
			get
			{
				// Named after the enum member, so the type string follows
				// GameClient.AuthPlatform.ANDROID_Guaimao.
				return GameClient.AuthPlatform.ANDROID_Guaimao.ToString();
			}
		}

		public bool isSupportInit { get { return true; } }
		public bool isSupportLogout { get { return true; } }
		public bool isSupportUserCenter { get { return false; } }
		public bool isSupportShowToolbar { get { return false; } }
		public bool isSupportHideToolbar { get { return false; } }
		public bool isSupportQuit { get { return false; } }
		public bool isSupportSendMessageToSdk { get { return false; } }
		public bool isSupportAntiAddictionQuery { get { return false; } }
		public bool isSupportRealNameRegister { get { return false; } }

		public void init()
		{
			if (!isSupportInit) { return; }
			// Sends appId, then appKey, in that order; before setInitParameter runs, both are
			// still null.
			AllSdkPlatform.instance().callAndroidSdkFunction(SDKFunctionNameEnum.init.ToString(), new object[] { appId, appKey }, string.Empty);
		}

		public void pay()
		{
			// The native pay call reads its arguments by position.
			object[] obj = new object[] { serial, productName, count, userBalance, userVip, userLv, userPartyName, userRoleName, userRoleID, userServerName };
			// Before any setPayParameter call, every element is null.
			AllSdkPlatform.instance().callAndroidSdkFunction(SDKFunctionNameEnum.pay.ToString(), obj, string.Empty);
		}

		public void login()
		{
			// No flag gates login, so it is forwarded even though IPlatform has no isSupportLogin.
			AllSdkPlatform.instance().callAndroidSdkFunction(SDKFunctionNameEnum.login.ToString(), null, string.Empty);
		}

		public void logout()
		{
			if (!isSupportLogout) { return; }
			AllSdkPlatform.instance().callAndroidSdkFunction(SDKFunctionNameEnum.logout.ToString(), null, string.Empty);
		}

		public void userCenter()
		{
			// isSupportUserCenter is false, so this returns before any native call, as do the
			// toolbar, quit, message, anti-addiction and real-name methods.
			if (!isSupportUserCenter) { return; }
			AllSdkPlatform.instance().callAndroidSdkFunction(SDKFunctionNameEnum.userCenter.ToString(), null, string.Empty);
		}

		public void showToolBar()
		{
			if (!isSupportShowToolbar) { return; }
			AllSdkPlatform.instance().callAndroidSdkFunction(SDKFunctionNameEnum.showToolBar.ToString(), null, string.Empty);
		}

		public void hideToolBar()
		{
			if (!isSupportHideToolbar) { return; }
			AllSdkPlatform.instance().callAndroidSdkFunction(SDKFunctionNameEnum.hideToolBar.ToString(), null, string.Empty);
		}

		public void quit()
		{
			if (!isSupportQuit) { return; }
			AllSdkPlatform.instance().callAndroidSdkFunction(SDKFunctionNameEnum.quit.ToString(), null, string.Empty);
		}

		public void sendMessageToSDK()
		{
			if (!isSupportSendMessageToSdk) { return; }
			AllSdkPlatform.instance().callAndroidSdkFunction(SDKFunctionNameEnum.sendMessageToSDK.ToString(), null, string.Empty);
		}

		public void antiAddictionQuery()
		{
			if (!isSupportAntiAddictionQuery) { return; }
			AllSdkPlatform.instance().callAndroidSdkFunction(SDKFunctionNameEnum.antiAddictionQuery.ToString(), null, string.Empty);
		}

		public void realNameRegister()
		{
			if (!isSupportRealNameRegister) { return; }
			AllSdkPlatform.instance().callAndroidSdkFunction(SDKFunctionNameEnum.realNameRegister.ToString(), null, string.Empty);
		}

		/// <summary>
		/// The update methods that IPlatform requires are left empty for this channel.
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
