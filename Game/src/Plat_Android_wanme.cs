/// <summary>
/// Wraps a single AndroidWanMe instance behind IPassport. Each platform getter returns that
/// instance, and the recharge getter first loads order and player fields into it. sendUserData asks
/// the same object to upload role info. QuiteAction and HomeInputAction do nothing while
/// UseDefaultQuit stays true.
/// </summary>
public class Plat_Android_wanme : IPassport
{

    readonly allSdk.AndroidWanMe mWanMeSdk = new allSdk.AndroidWanMe();
	
	public Plat_Android_wanme()
	{
	}

    public allSdk.IPlatform GetInitSdkvo()
    {
        return mWanMeSdk;
    }

    public allSdk.IPlatform GetLoginVO()
    {
        return mWanMeSdk;
    }

    public allSdk.IPlatform GetUserCenterVO()
    {
        return mWanMeSdk;
    }

    public allSdk.IPlatform GetLogoutVO()
    {
        return mWanMeSdk;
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
	/// Every value is read at call time from the UserData, PluginConnect and PlatformController
	/// singletons. The item description appends a fixed label to productPoint, so a productPoint of
	/// 60 gives "60晶钻". Cash and level are sent as strings, with a fixed "0" and an empty string in
	/// between.
	/// </summary>
	public allSdk.IPlatform GetRechargeVO (GoodsData goods, string orderData = null)
	{
        UserInfo userInfo = UserData.Instance.Info; 
        GameServerItem serverInfo = PluginConnect.Instance.m_currentServer;
        mWanMeSdk.setPayParameter(orderData, goods!= null? goods.productDefaultPrice:"null"/*money*/, userInfo.Cash.ToString(),
                "0", userInfo.Level.ToString(), string.Empty, userInfo.NickName,
                                  userInfo.UID/*userID*/, serverInfo.gsId.ToString(), PlatformController.Instance().UDID_FOR_PP/*roleID*/
                                  ,goods.productName/*itemname*/,goods.productPoint+"晶钻"/*itemdes*/);
        return mWanMeSdk;
	}

    /// <summary>
    /// Asks the SDK object to upload role info. No values are passed from here.
    /// </summary>
    public void sendUserData()
    {
        mWanMeSdk.uploadRoleInfo();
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

    public void QuiteAction()
    {
    }

	public void HomeInputAction ()
	{
	}
}
