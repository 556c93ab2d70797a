/// <summary>
/// Adapts one shared AndroidX7 SDK object to IPassport, returning that instance from every platform
/// getter. Init writes its key into the object, and recharge writes the current order, user and
/// server data into it before returning. Status, quit and home hooks are empty, while the default
/// quit flow stays enabled.
/// </summary>
public class Plat_Android_x7 : IPassport
{

    readonly allSdk.AndroidX7 mX7Sdk = new allSdk.AndroidX7();

    public Plat_Android_x7()
    {
    }

    public allSdk.IPlatform GetInitSdkvo()
    {
        // The key goes in the second slot with an empty first argument. This runs on every init
        // request and rewrites the same values each time.
        mX7Sdk.setInitParameter(string.Empty, "YOUR_APP_KEY");
        return mX7Sdk;
    }
    public allSdk.IPlatform GetLoginVO()
    {
        return mX7Sdk;
    }
    public allSdk.IPlatform GetUserCenterVO()
    {
        return mX7Sdk;
    }
    public allSdk.IPlatform GetLogoutVO()
    {
        return mX7Sdk;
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
    /// The description puts productPoint before a fixed label. Price, cash and level become
    /// strings, "0" and an empty string fill fixed slots, and the device UDID from
    /// PlatformController closes the list after the server id.
    /// </summary>
    public allSdk.IPlatform GetRechargeVO(GoodsData goods, string orderData = null)
    {
        UserInfo info = UserData.Instance.Info;
        GameServerItem server = PluginConnect.Instance.m_currentServer;
        mX7Sdk.setPayParameter(orderData, goods.productPoint+"晶钻", goods.productDefaultPrice.ToString(),
              info.Cash.ToString(),"0", info.Level.ToString(),
              string.Empty, info.NickName, info.UID, server.gsId.ToString(), PlatformController.Instance().UDID_FOR_PP);
        return mX7Sdk;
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
    }

	public void HomeInputAction ()
	{
	}
}
