/*
 * A lazily found or created singleton forwards calls to static methods of one Java class. Each
 * payFromHuaWei overwrites the three stored payment callbacks, so a second payment started before
 * the first answers takes over its replies.
 */
using UnityEngine;
using System;

/// <summary>
/// The Huawei (English) SDK. The native side messages this object ("HuaWeiENSDK"): loginSuccess hands the
/// signed-in user to logincb; the pay handlers answer the callbacks of the last payFromHuaWei.
/// </summary>
public class HuaWeiENSDK : MonoBehaviour
{
    const string SDK_JAVA_CLASS = "com.belnonex.huawei.HuaWeiInterface";

    static HuaWeiENSDK _instance = null;

    public Action<string> logincb = null;

    Action<string> mSucPaymentCallBack = null;
    Action<string> mFailPaymentCallBack = null;
    Action<string> mCancelPaymentCallBack = null;

    /// <summary>
    /// Reuses an instance already in the scene or creates one named "HuaWeiENSDK".
    /// DontDestroyOnLoad keeps it alive across scene loads, so native replies still reach it.
    /// </summary>
    public static HuaWeiENSDK Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType(typeof(HuaWeiENSDK)) as HuaWeiENSDK;
                if (_instance == null)
                {
                    GameObject go = new GameObject();
                    _instance = go.AddComponent<HuaWeiENSDK>();
                    _instance.gameObject.name = "HuaWeiENSDK";
                }
                DontDestroyOnLoad(_instance.gameObject);
            }
            return _instance;
        }
    }

    /// <summary>
    /// Each call opens and disposes its own Java class handle and passes args in order.
    /// </summary>
    void callSdkApi(string apiName, params object[] args)
    {
        using (AndroidJavaClass jc = new AndroidJavaClass(SDK_JAVA_CLASS))
        {
            jc.CallStatic(apiName, args);
        }
    }

    public void payFromHuaWei(string productId, string productName, string productDesc, string payId, Action<string> suc, Action<string> fail, Action<string> cancel)
    {
        mSucPaymentCallBack = suc;
        mFailPaymentCallBack = fail;
        mCancelPaymentCallBack = cancel;
        // The object's name goes first, as the target the native side messages with the payment
        // result.
        callSdkApi("pay", gameObject.name, productId, productName, productDesc, payId);
    }

    void loginSuccess(string info)
    {
        // Stored before logincb runs, so the callback can already read it.
        PlatformController.Instance().UDID_FOR_PP = info;
        if (logincb != null)
        {
            logincb(info);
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
}
