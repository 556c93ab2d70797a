/// <summary>
/// One store channel as PlatformController sees it (the Plat_Android_* classes, picked by the auth
/// platform's name): the SDK objects for each step, its order and pay-list paths and its quit handling.
/// </summary>
public interface IPassport
{
    allSdk.IPlatform GetInitSdkvo();
    allSdk.IPlatform GetLoginVO();
    allSdk.IPlatform GetUserCenterVO();
    allSdk.IPlatform GetLogoutVO();
    allSdk.IPlatform GetRechargeVO(GoodsData goods, string orderData = null);

    bool NeedGetServerOrder { get; }
    string GetOrderPath { get; }
    string GetPayListPath { get; }
    bool UseDefaultQuit { get; }

    void SetGameStatus(GameStatusEnum gameStatus, string nickname = null, string uid = null);
    void QuiteAction();
    void HomeInputAction();
}
