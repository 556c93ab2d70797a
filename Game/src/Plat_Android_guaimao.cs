/// <summary>
/// Adapts one shared AndroidGuaimao SDK object to IPassport, returning that instance from every
/// platform getter. Init and recharge first write their parameters into it, so those values travel
/// with the object to the caller. Quitting logs out through the game client, and the status and
/// home hooks are empty.
/// </summary>
public class Plat_Android_guaimao : IPassport
{
    readonly allSdk.AndroidGuaimao mGuaimao = new allSdk.AndroidGuaimao();

    public Plat_Android_guaimao()
    {
    }

    public allSdk.IPlatform GetInitSdkvo()
    {
        // Runs on every init request, so repeated calls rewrite the same app id and empty second
        // value into the shared instance.
        mGuaimao.setInitParameter("YOUR_APP_ID", string.Empty);

        return mGuaimao;
    }

    public allSdk.IPlatform GetLoginVO()
    {
        return mGuaimao;
    }

    public allSdk.IPlatform GetUserCenterVO()
    {
        return mGuaimao;
    }

    public allSdk.IPlatform GetLogoutVO()
    {
        return mGuaimao;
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
    /// Price, cash and level are turned into strings. A fixed "0" and an empty string fill two
    /// slots, user name and UID identify the payer, and the current server id comes last.
    /// </summary>
    public allSdk.IPlatform GetRechargeVO(GoodsData goods, string orderData = null)
    {
        UserInfo info = UserData.Instance.Info;
        GameServerItem server = PluginConnect.Instance.m_currentServer;

        mGuaimao.setPayParameter(orderData, "晶钻", goods.productDefaultPrice.ToString(), info.Cash.ToString(), "0", info.Level.ToString(),
              string.Empty, info.UserName, info.UID, server.gsId.ToString());
        return mGuaimao;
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

    public void QuiteAction()
    {
        GameClient.Instance.Logout();
    }

	public void HomeInputAction ()
	{
	}
}
