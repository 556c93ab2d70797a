/*
 * Wraps three static calls on one native Java helper class behind a lazily created singleton.
 */
namespace allSdk
{
	using UnityEngine;

	/// <summary>
	/// Device services of the native helper: device id, MAC address and the external browser.
	/// </summary>
	public class AllSdkMain
	{
		const string SDK_JAVA_CLASS = "com.allsdk.AllSdkMain";

		static AllSdkMain _instance = null;

		public static AllSdkMain instance()
		{
			if (_instance == null)
			{
				_instance = new AllSdkMain();
			}
			return _instance;
		}

		public string getDeviceId()
		{
			// A fresh AndroidJavaClass is made for each call and released by the using block, so
			// no Java reference lives between calls.
			using (AndroidJavaClass jc = new AndroidJavaClass(SDK_JAVA_CLASS))
			{
				return jc.CallStatic<string>("getDeviceId");
			}
		}

		public string getMacAddress()
		{
			using (AndroidJavaClass jc = new AndroidJavaClass(SDK_JAVA_CLASS))
			{
				return jc.CallStatic<string>("getMacAddress");
			}
		}

		public void openWebBrowser(string url)
		{
			using (AndroidJavaClass jc = new AndroidJavaClass(SDK_JAVA_CLASS))
			{
				jc.CallStatic("openWebBrowser", url);
			}
		}
	}
}
