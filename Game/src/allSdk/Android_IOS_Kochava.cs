namespace allSdk
{
	/// <summary>
	/// Parameters for the Kochava statistics service, read by AllSdkStatistic: the app guid for
	/// initStatistic and the last event name and value for sendStatisticInfo.
	/// </summary>
	public class Android_IOS_Kochava
	{
		public string appGuid = null;
		public string eventName = null;
		public string eventValue = null;

		public Android_IOS_Kochava()
		{
		}

		public void setInitParameter(string appGuid)
		{
			this.appGuid = appGuid;
		}

		public void setCustomeParameter(string eventName, string eventValue)
		{
			this.eventName = eventName;
			this.eventValue = eventValue;
		}
	}
}
