using UnityEngine;
using System;

/// <summary>
/// The 360 SDK. isOldUser marks an account carried over from the older 360 build (its server list is asked
/// for under that build's game name). The native side answers a payment by messaging this object
/// ("Qihoo360SDK") with sucPayment, failPayment or cancelPayment.
/// </summary>
public class Qihoo360SDK : MonoBehaviour
{
    const string SDK_JAVA_CLASS = "com.belnonex.qihoo.QihooInterface";

    static Qihoo360SDK _instance = null;

    public static bool isOldUser = false;

    Action<string> mSucPaymentCallBack = null;
    Action<string> mFailPaymentCallBack = null;
    Action<string> mCancelPaymentCallBack = null;

    public static Qihoo360SDK Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType(typeof(Qihoo360SDK)) as Qihoo360SDK;
                if (_instance == null)
                {
                    GameObject go = new GameObject();
                    _instance = go.AddComponent<Qihoo360SDK>();
                    _instance.gameObject.name = "Qihoo360SDK";
                }
                DontDestroyOnLoad(_instance.gameObject);
            }
            return _instance;
        }
    }

    void callSdkApi(string apiName, params object[] args)
    {
        using (AndroidJavaClass jc = new AndroidJavaClass(SDK_JAVA_CLASS))
        {
            jc.CallStatic(apiName, args);
        }
    }

    /// <summary>
    /// amount is in fen (hundredths of a yuan).
    /// </summary>
    public void paymentBy360Sdk(string orderNo, float amount, string productName, string productId, Action<string> suc, Action<string> fail, Action<string> cancel)
    {
        mSucPaymentCallBack = suc;
        mFailPaymentCallBack = fail;
        mCancelPaymentCallBack = cancel;
        callSdkApi("pay", gameObject.name, orderNo, ((int)amount).ToString(), productName, productId);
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
