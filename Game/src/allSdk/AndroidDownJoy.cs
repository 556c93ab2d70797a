/*
 * Adapts the DownJoy channel to IPlatform by forwarding each operation, by name, to
 * AllSdkPlatform.callAndroidSdkFunction with an empty extend string. setPayParameter fills the
 * payment fields and pay sends them, so pay uses the values from the most recent setPayParameter
 * call. Each capability flag gates its matching method, so only init, login, logout and pay reach
 * the native side. The three update methods do nothing.
 */
namespace allSdk
{
	/// <summary>
	/// Adapter for the DownJoy channel. pay() sends the fields set by setPayParameter, so that call comes
	/// first.
	/// </summary>
	public class AndroidDownJoy : IPlatform
	{
		/// <summary>
		/// Passed to the native pay call as an int; it stays 0 until setPayParameter sets it.
		/// </summary>
		private int money;
		private string productName;
		private string body;
		private string orderId;
		private string ext;
		private string serverId;
		private string serverName;
		private string roleId;
		private string roleName;

		public AndroidDownJoy()
		{
		}

		public void setPayParameter(int money, string productName, string body, string orderId, string ext, string serverId, string serverName, string roleId, string roleName)
		{
			this.money = money;
			this.productName = productName;
			this.body = body;
			this.orderId = orderId;
			this.ext = ext;
			this.serverId = serverId;
			this.serverName = serverName;
			this.roleId = roleId;
			this.roleName = roleName;
		}

		public string type
		{
			get
			{
				// The string comes from the enum member's name, so renaming that member changes
				// what type returns.
				return GameClient.AuthPlatform.ANDROID_DOWNJOY.ToString();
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
			// The flag is a constant true here, so init always reaches the native side, with no
			// arguments.
			if (!isSupportInit) { return; }
			AllSdkPlatform.instance().callAndroidSdkFunction(SDKFunctionNameEnum.init.ToString(), null, string.Empty);
		}

		public void pay()
		{
			// The native pay call reads its arguments by position.
			object[] obj = new object[] { money, productName, body, orderId, ext, serverId, serverName, roleId, roleName };
			// If setPayParameter was never called, the array holds 0 and nulls.
			AllSdkPlatform.instance().callAndroidSdkFunction(SDKFunctionNameEnum.pay.ToString(), obj, string.Empty);
		}

		public void login()
		{
			// No capability flag gates login, so it is always forwarded.
			AllSdkPlatform.instance().callAndroidSdkFunction(SDKFunctionNameEnum.login.ToString(), null, string.Empty);
		}

		public void logout()
		{
			if (!isSupportLogout) { return; }
			AllSdkPlatform.instance().callAndroidSdkFunction(SDKFunctionNameEnum.logout.ToString(), null, string.Empty);
		}

		public void userCenter()
		{
			if (!isSupportUserCenter) { return; }
			// isSupportUserCenter is false, so this returns at once; the same holds for the
			// toolbar, quit, message, anti-addiction and real-name calls below.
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
		/// The update hooks of IPlatform have no body for this channel.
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
