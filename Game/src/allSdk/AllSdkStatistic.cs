namespace allSdk
{
	using UnityEngine;

	/// <summary>
	/// Statistics through the native helper: initStatistic starts the service with its app guid,
	/// sendStatisticInfo reports one event.
	/// </summary>
	public class AllSdkStatistic
	{
		const string SDK_JAVA_CLASS = "com.allsdk.AllSdkStatistic";

		static AllSdkStatistic _instance = null;

		public static AllSdkStatistic instance()
		{
			if (_instance == null)
			{
				_instance = new AllSdkStatistic();
			}
			return _instance;
		}

		public void initStatistic(Android_IOS_Kochava statistic)
		{
			callStatisticFunction(StatisticFunctionEnum.initStatistic.ToString(), statistic.appGuid);
		}

		public void sendStatisticInfo(Android_IOS_Kochava statistic)
		{
			callStatisticFunction(StatisticFunctionEnum.sendInfo.ToString(), statistic.eventName, statistic.eventValue);
		}

		void callStatisticFunction(string functionName, params object[] args)
		{
			using (AndroidJavaClass jc = new AndroidJavaClass(SDK_JAVA_CLASS))
			{
				jc.CallStatic(functionName, args);
			}
		}
	}
}
