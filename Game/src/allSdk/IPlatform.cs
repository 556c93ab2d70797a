namespace allSdk
{
	/// <summary>
	/// One channel SDK as AllSdkPlatform drives it: what the channel supports and the calls it forwards to
	/// the native side. The Plat_Android_* passports hand these out (GetInitSdkvo, GetLoginVO ...).
	/// </summary>
	public interface IPlatform
	{
		string type { get; }

		bool isSupportInit { get; }
		bool isSupportLogout { get; }
		bool isSupportUserCenter { get; }
		bool isSupportShowToolbar { get; }
		bool isSupportHideToolbar { get; }
		bool isSupportQuit { get; }
		bool isSupportSendMessageToSdk { get; }
		bool isSupportAntiAddictionQuery { get; }
		bool isSupportRealNameRegister { get; }

		void init();
		void login();
		void pay();
		void logout();
		void userCenter();
		void showToolBar();
		void hideToolBar();
		void quit();
		void sendMessageToSDK();
		void antiAddictionQuery();
		void realNameRegister();

		void checkNeedUpdate();
		void startSaveUpdate();
		void startCommonUpdate();
	}
}
