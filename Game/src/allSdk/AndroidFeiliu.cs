/*
 * Adapts one Android platform to the IPlatform contract by forwarding each operation, by name, to
 * AllSdkPlatform's Android bridge. Capability properties gate most calls: only the toolbar show
 * and hide calls pass their checks, while init, logout, user center, quit, message, anti-addiction
 * and real-name calls return without calling the bridge. login and pay are not gated. Payment data
 * sits in fields filled by setPayParameter, which should run before pay so the packed arguments
 * are current.
 */
namespace allSdk
{
	public class AndroidFeiliu : IPlatform
	{
		private string gameName;
		private int amount;
		private string cporderid;
		private string describe;
		private string merpriv;

		public AndroidFeiliu()
		{

		}

		/// <summary>
		/// merpriv defaults to an empty string when omitted; each call overwrites all five fields,
		/// so the last call before pay wins.
		/// </summary>
		public void setPayParameter(string gameName, int amount, string cporderid, string describe, string merpriv = "")
		{
			this.gameName = gameName;
			this.amount = amount;
			this.cporderid = cporderid;
			this.describe = describe;
			this.merpriv = merpriv;
		}

		public string type
		{
			get
			{
				// The type string is the enum member's name, produced by ToString.
				return GameClient.AuthPlatform.ANDROID_FEILIU.ToString();
			}
		}

		public bool isSupportInit
		{
			get
			{
				return false;
			}
		}

		public bool isSupportLogout
		{
			get
			{
				return false;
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
				return true;
			}
		}

		public bool isSupportHideToolbar
		{
			get
			{
				return true;
			}
		}

		public bool isSupportQuit
		{
			get
			{
				return false;
			}
		}

		public bool isSupportSendMessageToSdk
		{
			get
			{
				return false;
			}
		}

		public bool isSupportAntiAddictionQuery
		{
			get
			{
				return false;
			}
		}

		public bool isSupportRealNameRegister
		{
			get
			{
				return false;
			}
		}

		public void init()
		{
			// isSupportInit is false, so init always returns here without reaching the bridge.
			if (!isSupportInit) { return; }
			AllSdkPlatform.instance().callAndroidSdkFunction(SDKFunctionNameEnum.init.ToString(), null, string.Empty);
		}
		
		public void login()
		{
			// login has no capability check and always forwards to the bridge with no arguments.
			AllSdkPlatform.instance().callAndroidSdkFunction(SDKFunctionNameEnum.login.ToString(), null, string.Empty);
		}
		
		public void pay()
		{
			// Packs the stored payment fields in a fixed order, with amount boxed as an int; if
			// setPayParameter was never called, the strings are null and amount is 0.
			object[] obj = new object[] { this.gameName, this.amount, this.cporderid, this.describe, this.merpriv };
			AllSdkPlatform.instance().callAndroidSdkFunction(SDKFunctionNameEnum.pay.ToString(), obj, string.Empty);
		}

		public void logout()
		{
			if (!isSupportLogout) { return; }
			AllSdkPlatform.instance().callAndroidSdkFunction(SDKFunctionNameEnum.logout.ToString(), null, string.Empty);
		}

		public void userCenter()
		{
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
			if (isSupportAntiAddictionQuery) { AllSdkPlatform.instance().callAndroidSdkFunction(SDKFunctionNameEnum.antiAddictionQuery.ToString(), null, string.Empty); }
		}

		public void realNameRegister()
		{
			if (isSupportRealNameRegister) { AllSdkPlatform.instance().callAndroidSdkFunction(SDKFunctionNameEnum.realNameRegister.ToString(), null, string.Empty); }
		}

        /// <summary>
        /// The update hooks do nothing for this platform.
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
