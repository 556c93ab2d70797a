/// <summary>
/// Adapts one shared AndroidYYB SDK object to IPassport, returning that instance from every
/// platform getter. Only the recharge getter changes its state, by loading price and player data
/// into it first. Status, quit and home hooks do nothing, while UseDefaultQuit reports true.
/// </summary>
public class Plat_Android_yyb : IPassport
{

    readonly allSdk.AndroidYYB mYybSdk = new allSdk.AndroidYYB();
	
	public Plat_Android_yyb()
	{
	}

    public allSdk.IPlatform GetInitSdkvo()
    {
        return mYybSdk;
    }

    public allSdk.IPlatform GetLoginVO()
    {
        return mYybSdk;
    }

    public allSdk.IPlatform GetUserCenterVO()
    {
        return mYybSdk;
    }

    public allSdk.IPlatform GetLogoutVO()
    {
        return mYybSdk;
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
    /// The argument list starts with the price, which becomes the literal text "null" when goods is
    /// null. It continues with cash, a fixed "0", level, an empty string, nickname, UID, server id
    /// and the device UDID. The user and server must already be set in their singletons.
    /// </summary>
    public allSdk.IPlatform GetRechargeVO(GoodsData goods, string orderData = null)
    {
        UserInfo userInfo = UserData.Instance.Info;
        GameServerItem serverInfo = PluginConnect.Instance.m_currentServer; 
        mYybSdk.setPayParameter(goods != null ?goods.productDefaultPrice:"null"/*money*/, userInfo.Cash.ToString(),
                "0", userInfo.Level.ToString(), string.Empty, userInfo.NickName,
                                  userInfo .UID/*userID*/, serverInfo.gsId.ToString(), PlatformController.Instance().UDID_FOR_PP/*roleID*/
                                  );
        return mYybSdk;
    }


	public void SetGameStatus (GameStatusEnum gameStatus, string nickname = null, string uid = null)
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
    /// Quitting performs no action here even though UseDefaultQuit is true.
    /// </summary>
    public void QuiteAction()
    {
    }

	public void HomeInputAction ()
	{
	}
}
