/*
 * Wraps a Java plugin for the Xiaomi Android SDK and a passport-server purchase step in one
 * persistent Unity object. Requests go out through static calls on the Java class; results come
 * back as string messages to the private handlers, which pass them to the callbacks stored by the
 * latest login, pay or exit call. payment first gets an order id from the passport server, then
 * starts the SDK payment with that id and the player's details. If it cannot, a failure message
 * box is shown.
 */
using UnityEngine;
using PP;
using System;
using LitJson;
public class XiaomiSDK : MonoBehaviour {
	static XiaomiSDK _instance = null; 
	public XiaomiSDK()
	{
	}
	
    // API  Declare
    public delegate void sucInitCallBack(string info = "");
    public delegate void sucLoginCallBack(string info = "");
    public delegate void failLoginCallBack(string info = "");
    public delegate void cancelLoginCallBack(string info = "");
    public delegate void sucSwitchAccountCallBack(string info = "");
    public delegate void sucLogoutCallBack(string info = "");
    public delegate void failLogoutCallBack(string info = "");
    public delegate void sucPaymentCallBack(string info = "");
    public delegate void failPaymentCallBack(string info = "");
    public delegate void cancelPaymentCallBack(string info = "");
    public delegate void sucExitGameCallBack(string info = "");
    public delegate void cancelExitGameCallBack(string info = "");

    sucInitCallBack mSucInitCallBack = null;
    sucLoginCallBack mSucLoginCallBack = null;
    failLoginCallBack mFailLoginCallBack = null;
    cancelLoginCallBack mCancelLoginCallBack = null;
    sucSwitchAccountCallBack mSucSwitchAccountCallBack = null;
    sucLogoutCallBack mSucLogoutCallBack = null;
    failLogoutCallBack mFailLogoutCallBack = null;
    sucPaymentCallBack mSucPaymentCallBack = null;
    failPaymentCallBack mFailPaymentCallBack = null;
    cancelPaymentCallBack mCancelPaymentCallBack = null;
    sucExitGameCallBack mSucExitGameCallBack = null;
    cancelExitGameCallBack mCancelExitGameCallBack = null;

    
	/// <summary>
	/// Java class whose static methods callSdkApi invokes by name.
	/// </summary>
	const string SDK_JAVA_CLASS = "com.belnonex.Xiaomiplugin.XiaomiInterface";
    #region 全局配置

    GoodsData goods = null;

	/// <summary>
	/// Reuses a XiaomiSDK already in the scene, or else creates a GameObject named "XiaomiSDK".
	/// Either way it is kept across scene loads so native replies still find it.
	/// </summary>
	public static XiaomiSDK Instance {
		get {
			if (_instance == null) {
				_instance = FindObjectOfType (typeof(XiaomiSDK)) as XiaomiSDK;

				if (_instance == null) {
					GameObject go = new GameObject ();
					_instance = go.AddComponent<XiaomiSDK> ();
					_instance.gameObject.name = "XiaomiSDK";
				}
				
				DontDestroyOnLoad (_instance.gameObject);
			}
			return _instance;
		}
	}

    /// <summary>
    /// 用户定义的参数 
    /// </summary>
    public string UDID_FOR_PP { get;set;}

    /// <summary>
    /// Opens the Java class for each call and releases it through using; args go to the static
    /// method in order, so their order must match its Java signature.
    /// </summary>
    void callSdkApi(string apiName,params object[] args)
    {		
		using(AndroidJavaClass jc = new AndroidJavaClass(SDK_JAVA_CLASS)) {
           	jc.CallStatic(apiName, args);     	
       	}
    }

    public void init(string appid, string appkey,  bool isLandScape = true)
    {
		// The GameObject name goes first so the Java side can address its replies to this object.
		// Nothing in C# calls the private string handlers below, so they are reached by that name.
		callSdkApi( "init" , gameObject.name, isLandScape, appid,appkey);
    }

    #region 用户相关

    /// <summary>
    /// 用户登陆
    /// </summary>
    public void login(sucLoginCallBack suc=null)
    {
        // Replaces any earlier login callback, so only the latest caller hears of success.
        mSucLoginCallBack = suc;
        callSdkApi("login");
    }

    #endregion

    #region 支付相关

    public void pay(string serial, string ext, string count, string userBalance, string userVip, string userLv, string userPartyName, string userRoleName, string userRoleID, string userServerName, sucPaymentCallBack suc = null, failPaymentCallBack fail = null, cancelPaymentCallBack cancel = null)
    {
        // All three payment slots are overwritten, including with null, so a later pay call
        // silences callbacks from an earlier one.
        mSucPaymentCallBack = suc;
        mFailPaymentCallBack = fail;
        mCancelPaymentCallBack = cancel;
        Debug.Log("XiaomiSDK Pay  serial:" + serial  + "count:" + count + "userBalance:" + userBalance + "userVip:" + userVip + "userLv:" + userLv + "userPartyName:" + userPartyName + "userRoleName:" + userRoleName + "userRoleID:" + userRoleID + "userServerName:" + userServerName);
        callSdkApi("pay", serial, ext, count, userBalance, userVip, userLv, userPartyName, userRoleName,userRoleID, userServerName);
    }
    
    #endregion

    #region 退出相关


    /// <summary>
    /// 退出游戏
    /// </summary>
    public void exit(sucExitGameCallBack suc=null, cancelExitGameCallBack cancel = null)
    {
        mSucExitGameCallBack = suc;
        mCancelExitGameCallBack = cancel;
        callSdkApi("exit");
    }
    #endregion






    /// <summary>
    /// Each handler checks its slot before invoking, so a reply with no registered callback is
    /// dropped.
    /// </summary>
    void sucLogin(string info)
    {
        if(mSucLoginCallBack!=null)
        {
            mSucLoginCallBack(info);
        }	
    }

    void sucPayment(string info)
    {
        if (mSucPaymentCallBack != null)
        {
            mSucPaymentCallBack(info);
        }
        
    }

    void failPayment(string info)
    {
        if (mFailPaymentCallBack != null)
        {
            mFailPaymentCallBack(info);
        }
    }
      void cancelPayment(string info)
    {
    if (mCancelPaymentCallBack != null)
        {
            mCancelPaymentCallBack(info);
        }
    }
    void cancelExitGame(string info)
    {
        if (mCancelExitGameCallBack != null)
        {
            mCancelExitGameCallBack(info);
        }	
    }

    void sucExitGame(string info)
    {
        if (mSucExitGameCallBack != null)
        {
            mSucExitGameCallBack(info);
        }

    }
    #endregion

    #region PP Payment
    public void payment(string productIdentifier, GoodsData _goods)
    {
        // Kept in a field because the passport reply arrives later and needs the price; a second
        // payment before that reply replaces it.
        goods = _goods;//原生支付，临时保存数据
        PassportPay.requestXiaoMiToPassport(productIdentifier, delegate(CallbackData result)
        {
            Debug.Log("OnResponseAlipayPassportPayment~~~~~~~~~~~");
            OnResponsePassportPayment(result);
        });
    }
    private void OnResponsePassportPayment(CallbackData res)
    {
        if (res.Success)
        {
            Debug.Log("OnResponsePassportPayment:" + res.data["returnCode"].ToString());
            // The SDK payment starts only when returnCode is "0" and returnObjs carries a
            // non-empty payid; any other reply is shown as a failed purchase.
            if (res.data["returnCode"].ToString() == "0" && res.data["returnObjs"].Contains("payid") && !string.IsNullOrEmpty(res.data["returnObjs"]["payid"].ToString()))
            {
                UserInfo info = UserData.Instance.Info;
                // The payid serves as the serial, with an empty ext. The default price is the
                // count, cash is the balance and VIP is fixed at "0". The party name is empty and
                // the server is the current gsId. No payment callbacks are passed, so the stored
                // ones are cleared.
                pay(res.data["returnObjs"]["payid"].ToString(), string.Empty, goods.productDefaultPrice.ToString(), info.Cash.ToString(), "0", info.Level.ToString(), string.Empty, info.NickName,info.UID, PluginConnect.Instance._m_currentServer.gsId);
            }
            else
            {
                UISystem.Instance.CreateMessageBox("GUI/CommonWindows/Alpha_MsgBox", layer =>
                {
                    Alpha_MsgBox msgWindow = layer.GetComponent<Alpha_MsgBox>();
                    msgWindow.setInfoText(LanguageSystem.Instance.IDTable.GetUIString("ui_buyFailure"));
                    msgWindow.setHintsID("dialog_sclose");
                });
            }
        }
        else
        {
            UISystem.Instance.CreateMessageBox("GUI/CommonWindows/Alpha_MsgBox", layer =>
            {
                Alpha_MsgBox msgWindow = layer.GetComponent<Alpha_MsgBox>();
                msgWindow.setInfoText(LanguageSystem.Instance.IDTable.GetUIString("ui_buyFailure"));
                msgWindow.setHintsID("dialog_sclose");
            });
        }
        // Runs after every branch, success or failure.
        UISystem.Instance.OnLoadOK(this.gameObject);
    }
    #endregion
 
}
