namespace allSdk
{
	using UnityEngine;

	/// <summary>
	/// The channel SDK aggregator. Each IPlatform calls the native side through callAndroidSdkFunction; the
	/// native side answers by messaging this object (named "AllSdkPlatform") with the on* handlers below,
	/// which hand the result to the callbacks given to init, login and pay.
	/// </summary>
	public class AllSdkPlatform : MonoBehaviour
	{
		public delegate void LoginSuccessCallback(string info);
		public delegate void PaySuccessCallback(string info);
		public delegate void LogoutCallback(string info);
		public delegate void SwitchAccountCallback(string info);
		public delegate void QuitCallback(string info);

		const string SDK_JAVA_CLASS = "com.allsdk.AllSdkPlatform";

		static AllSdkPlatform _instance = null;

		LoginSuccessCallback mLoginCallback = null;
		PaySuccessCallback mPayCallback = null;
		LogoutCallback mLogoutCallback = null;
		SwitchAccountCallback mSwitchAccountCallback = null;
		QuitCallback mQuitCallback = null;

		public static AllSdkPlatform instance()
		{
			if (_instance == null)
			{
				_instance = FindObjectOfType(typeof(AllSdkPlatform)) as AllSdkPlatform;
				if (_instance == null)
				{
					GameObject go = new GameObject();
					_instance = go.AddComponent<AllSdkPlatform>();
					_instance.gameObject.name = "AllSdkPlatform";
				}
				DontDestroyOnLoad(_instance.gameObject);
			}
			return _instance;
		}

		public void init(IPlatform platform, LogoutCallback logout, SwitchAccountCallback switchAccount, QuitCallback quit)
		{
			mLogoutCallback = logout;
			mSwitchAccountCallback = switchAccount;
			mQuitCallback = quit;
			platform.init();
		}

		public void login(IPlatform platform, LoginSuccessCallback callback)
		{
			mLoginCallback = callback;
			platform.login();
		}

		public void logout(IPlatform platform)
		{
			platform.logout();
		}

		public void pay(IPlatform platform, PaySuccessCallback callback)
		{
			mPayCallback = callback;
			platform.pay();
		}

		public void userCenter(IPlatform platform)
		{
			platform.userCenter();
		}

		/// <summary>
		/// Calls the native function by name with its arguments (none when args is null); extend is passed on
		/// for the channels that need it.
		/// </summary>
		public void callAndroidSdkFunction(string functionName, object[] args, string extend)
		{
			using (AndroidJavaClass jc = new AndroidJavaClass(SDK_JAVA_CLASS))
			{
				jc.CallStatic("callSdkFunction", gameObject.name, functionName, extend, args ?? new object[0]);
			}
		}

		public string callAndroidSdkFunctionWithReturn(string functionName, object[] args, string extend)
		{
			using (AndroidJavaClass jc = new AndroidJavaClass(SDK_JAVA_CLASS))
			{
				return jc.CallStatic<string>("callSdkFunctionWithReturn", gameObject.name, functionName, extend, args ?? new object[0]);
			}
		}

		void onLoginSuccess(string info)
		{
			if (mLoginCallback != null)
			{
				mLoginCallback(info);
			}
		}

		void onPaySuccess(string info)
		{
			if (mPayCallback != null)
			{
				mPayCallback(info);
			}
		}

		void onLogout(string info)
		{
			if (mLogoutCallback != null)
			{
				mLogoutCallback(info);
			}
		}

		void onSwitchAccount(string info)
		{
			if (mSwitchAccountCallback != null)
			{
				mSwitchAccountCallback(info);
			}
		}

		void onQuit(string info)
		{
			if (mQuitCallback != null)
			{
				mQuitCallback(info);
			}
		}
	}
}
