/// <summary>
/// Adapts one shared AndroidDownJoy SDK object to the IPassport contract. The init, login, user
/// center, logout and recharge getters all hand back that same instance, so payment values written
/// by GetRechargeVO stay on it for whatever caller uses the returned platform next. Quitting logs
/// out through the game client, and the status and home hooks do nothing.
/// </summary>
public class Plat_Android_downjoy : IPassport
{

    readonly allSdk.AndroidDownJoy downjoy = new allSdk.AndroidDownJoy();

    public Plat_Android_downjoy()
    {

    }

    public allSdk.IPlatform GetInitSdkvo()
    {
        return downjoy;
    }

    public allSdk.IPlatform GetLoginVO()
    {
        return downjoy;
    }

    public allSdk.IPlatform GetUserCenterVO()
    {
        return downjoy;
    }

    public allSdk.IPlatform GetLogoutVO()
    {
        return downjoy;
    }

    public bool NeedGetServerOrder
    {
        get
        {
            return true;
        }
    }

    public string GetOrderPath
    {
        get
        {
            return null;
        }
    }

    /// <summary>
    /// Reads the user and server from their singletons, so a user must be loaded and a server
    /// selected first. int.Parse throws FormatException unless productDefaultPrice is a
    /// whole-number string, for example "6" passes but "6.00" fails.
    /// </summary>
    public allSdk.IPlatform GetRechargeVO(GoodsData goods, string orderData = null)
    {

        UserInfo info = UserData.Instance.Info;
        GameServerItem server = PluginConnect.Instance.m_currentServer;

        DebugLog.Log("goods.productDefaultPrice:"+goods.productDefaultPrice);
        downjoy.setPayParameter(int.Parse(goods.productDefaultPrice), "晶钻", goods.productName, orderData, "ext", server.gsId.ToString(), server.gsName.ToString(), info.UID,info.UserName);
        return downjoy;
    }

    public void SetGameStatus(GameStatusEnum gameStatus, string nickname = null, string uid = null)
    {

    }

    public string GetPayListPath
    {
        get
        {
            return string.Empty;
        }
    }

    public bool UseDefaultQuit
    {
        get
        {
            return true;
        }
    }

    /// <summary>
    /// Quitting logs the client out through GameClient instead of calling the SDK object.
    /// </summary>
    public void QuiteAction()
    {
        GameClient.Instance.Logout();
    }

	public void HomeInputAction ()
	{
	}
}
