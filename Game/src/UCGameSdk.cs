/*
 * Forwards game requests to a static Java class through Android interop and routes its answers
 * back to C# delegates. Each public request stores the callbacks passed with it, replacing earlier
 * ones, and then calls the Java method of the same name through callSdkApi. The public on*
 * handlers later invoke the stored delegate if one is set. Delegates are not cleared after firing,
 * so a repeated event reaches whichever callback was registered last.
 */
using UnityEngine;


public class UCGameSdk : MonoBehaviour
{
	
	private static UCGameSdk _instance = null; 

    /// <summary>
    /// Each callback type takes one optional string, which the handlers fill with Java-supplied
    /// text or a fixed message.
    /// </summary>
    public delegate void sucInitCallBack(string info = "");
    private sucInitCallBack  mSucInitCallBack;

    public delegate void failInitCallBack(string info = "");
	private failInitCallBack mFailInitCallBack;
	
	public delegate void sucLoginCallBack(string info = "");
    private sucLoginCallBack mSucLoginCallBack;

    public delegate void failLoginCallBack(string info = "");
	private failLoginCallBack mFailLoginCallBack;
	
	public delegate void cancelLoginCallBack(string info = "");
	private cancelLoginCallBack mCancelLoginCallBack;

	public delegate void sucSwitchAccountCallBack(string info = "");
	private sucSwitchAccountCallBack mSucSwitchAccountCallBack;

	public delegate void sucLogoutCallBack(string info = "");
	private sucLogoutCallBack mSucLogoutCallBack;
	
	public delegate void failLogoutCallBack(string info = "");
	private failLogoutCallBack mFailLogoutCallBack;

	public delegate void sucPaymentCallBack(string info = "");
	private sucPaymentCallBack mSucPaymentCallBack;

    public delegate void failPaymentCallBack(string info = "");
	private failPaymentCallBack mFailPaymentCallBack;

	public delegate void cancelPaymentCallBack(string info = "");
	private cancelPaymentCallBack mCancelPaymentCallBack;

	public delegate void sucExitGameCallBack(string info = "");
	private sucExitGameCallBack mSucExitGameCallBack;

	public delegate void cancelExitGameCallBack(string info = "");
	private cancelExitGameCallBack mCancelExitGameCallBack;
	
	private const string SDK_JAVA_CLASS = "cn.uc.gamesdk.unity3d.UCGameSdk";
	
	/// <summary>
	/// Finds an existing UCGameSdk in the scene or creates one named UCGameSdk, and keeps it across
	/// scene loads.
	/// </summary>
	public static UCGameSdk Instance
	{
		get
		{
			if(_instance == null) 
			{
				_instance = FindObjectOfType (typeof(UCGameSdk)) as UCGameSdk;
				if(_instance == null)
				{
					GameObject go = new GameObject();
					_instance = go.AddComponent<UCGameSdk>();
					_instance.gameObject.name = "UCGameSdk";
				}
				DontDestroyOnLoad(_instance.gameObject);
			}
			
			return _instance;
		}
	}
	

    // SDK初始化
	public void initSDK(bool debugMode, int gameId, bool enablePayHistory, bool enableUserChange, int orientation,sucInitCallBack suc = null, failInitCallBack fail = null)
	{
		// Both callbacks are stored before the Java call, so an answer that arrives right away can
		// still reach them.
		mSucInitCallBack = suc;
		mFailInitCallBack = fail;
		callSdkApi("initSDK", debugMode, gameId, enablePayHistory, enableUserChange, orientation);
	}
	
	public void login(sucLoginCallBack suc = null) 
	{
		// Passing null here clears the previously stored login callback.
		mSucLoginCallBack = suc;
		callSdkApi("login");
	}
	
	public void logout(sucLogoutCallBack suc = null)
	{
		mSucLogoutCallBack = suc;
		callSdkApi("logout");
	}

	// 上报角色数据
	public void submitRoleData(string zoneId, string zoneName, string roleId, string roleName,
	                           long roleLevel, long roleCTime)
	{
		// No callback is registered for this call; roleLevel and roleCTime reach Java as long
		// values.
		callSdkApi("submitRoleData", zoneId, zoneName, roleId, roleName, roleLevel, roleCTime);
	}

	// 调用充值接口
	public void pay(
	                string accountId,
	                string cpOrderID,
	                string amount,
	                string callbackInfo,
	                string notifyUrl,
	                string signType,
	                string sign,
	                sucPaymentCallBack suc = null, 
	                failPaymentCallBack fail = null, 
	                cancelPaymentCallBack cancel = null)
	{
		// All three payment callbacks are replaced, so passing null for one silences it for this
		// order. onCreateOrderSucc feeds suc and onPayUserExit feeds cancel.
		mSucPaymentCallBack = suc;
		mFailPaymentCallBack = fail;
		mCancelPaymentCallBack = cancel;
		callSdkApi("pay", accountId, cpOrderID, amount, callbackInfo, notifyUrl, signType, sign);
	}

	// 调用退出接口
	public void exitSDK(sucExitGameCallBack suc = null, cancelExitGameCallBack cancel = null)
	{
		mSucExitGameCallBack = suc;
		mCancelExitGameCallBack = cancel;
		callSdkApi("exitSDK");
	}


	#region 私有方法
	/// <summary>
	/// Opens the Java class afresh on each call and disposes of it through using. The args go out
	/// in the order given, so each public method fixes the Java signature it targets.
	/// </summary>
	private void callSdkApi(string apiName, params object[] args) 
	{
        using (AndroidJavaClass jc = new AndroidJavaClass(SDK_JAVA_CLASS))
        {
			jc.CallStatic(apiName, args);
		}        
    }

    /// <summary>
    /// Reports success with fixed text rather than anything that comes from Java.
    /// </summary>
    public void onInitSucc()
    {
        if (mSucInitCallBack != null)
        {
            mSucInitCallBack("初始化成功");
        }
    }
    public void onInitFailed(string msg)
    {
        if (mFailInitCallBack != null)
        {
            mFailInitCallBack(msg);
        }
    }
    /// <summary>
    /// Passes the sid string unchanged to the login callback.
    /// </summary>
    public void onLoginSucc(string sid)
    {
        if (mSucLoginCallBack != null)
        {
            mSucLoginCallBack(sid);
        }
    }

    public void onLoginFailed (string msg)
    {
        if (mFailLoginCallBack != null)
        {
            mFailLoginCallBack(msg);
        }
    }

    public void onLogoutSucc ()
    {
        if (mSucLogoutCallBack != null)
        {
            mSucLogoutCallBack("注销成功");
        }
    }

    public void onLogoutFailed (string msg)
    {
        
    }

    public void onExitSucc()
    {
        if (mSucExitGameCallBack != null)
        {
            mSucExitGameCallBack("退出游戏");
        }
    }

    /// <summary>
    /// msg is ignored, and a fixed text always goes to the cancel callback.
    /// </summary>
    public void onExitCanceled(string msg)
    {
        if (mCancelExitGameCallBack != null)
        {
            mCancelExitGameCallBack("用户取消退出游戏");
        }
    }

    public void onCreateOrderSucc(string orderInfo)
    {
        if (mSucPaymentCallBack != null)
        {
            mSucPaymentCallBack(orderInfo);
        }
    }

    public void onPayUserExit(string orderInfo)
    {
        if (mCancelPaymentCallBack != null)
        {
            mCancelPaymentCallBack(orderInfo);
        }
    }

    #endregion
    	
}
