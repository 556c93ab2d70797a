/*
 * Runs a payment for a product in two steps. It asks the passport payment service for an order
 * string, then passes that string to the Android activity's requestAlipayPlugin method. Instance
 * creates a persistent object and looks up the activity's static "current" object. If that lookup
 * fails, mInterface stays null and payByAlipay does nothing. Failed responses show a localized
 * failure box, and each response ends with OnLoadOK.
 */
using UnityEngine;

public class AlipayPlugin : MonoBehaviour
{
    static AlipayPlugin _instance;
	private static AndroidJavaObject mInterface = null;

	static System.Action<UIMessageBox> PaymentDoneCallBack = null;
	static System.Action<UIMessageBox> PaymentFailedCallBack = null;

    public static AlipayPlugin Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new GameObject().AddComponent<AlipayPlugin>();
                DontDestroyOnLoad(_instance.gameObject);
                _instance.gameObject.name = "AlipayPlugin";
				
                try {
					AndroidJavaClass mJavaClass=new AndroidJavaClass("com.belnonex.LaserMainActivity");
					// mInterface is static and is set only when the first Instance is created.
					mInterface=mJavaClass.GetStatic<AndroidJavaObject>("current");
				} catch (System.Exception e) {
	           	}
				
            }
            return _instance;
        }
    }

    public void payByAlipay(string info)
    {
        if (mInterface != null)
        {
			Debug.Log("jdoe : (start plugin)"+info+"/mInterface:"+mInterface);
			mInterface.Call("requestAlipayPlugin",info);
        }
    }
    #region ChongZhiSys

    public void payment(string productIdentifier)
    {
        PP.PassportPay.requestAlipayToPassport(productIdentifier, result =>
        {
            Debug.Log("OnResponseAlipayPassportPayment~~~~~~~~~~~");
            OnResponsePassportPayment(result);
        });
    }
    private void OnResponsePassportPayment(PP.CallbackData res)
    {
        if (res.Success)
        {
            Debug.Log("OnResponsePassportPayment:" + res.data["returnCode"].ToString());
            // Payment proceeds only when returnCode is "0" and returnObjs holds a non-empty
            // orderStr.
            if (res.data["returnCode"].ToString() == "0" && res.data["returnObjs"].Contains("orderStr") &&
                !string.IsNullOrEmpty(res.data["returnObjs"]["orderStr"].ToString()))
            {
                payByAlipay(res.data["returnObjs"]["orderStr"].ToString());
            }
            else
            {
                UISystem.Instance.CreateMessageBox("GUI/CommonWindows/Alpha_MsgBox", delegate(UIMessageBox layer)
                {
                    Alpha_MsgBox msgbox = layer.GetComponent<Alpha_MsgBox>();
                    msgbox.setInfoText(LanguageSystem.Instance.IDTable.GetUIString("ui_buyFailure"));
                    msgbox.setHintsID("dialog_sclose");
                });
            }
        }
        else
        {
            UISystem.Instance.CreateMessageBox("GUI/CommonWindows/Alpha_MsgBox", delegate(UIMessageBox layer)
            {
                Alpha_MsgBox msgbox = layer.GetComponent<Alpha_MsgBox>();
                msgbox.setInfoText(LanguageSystem.Instance.IDTable.GetUIString("ui_buyFailure"));
                msgbox.setHintsID("dialog_sclose");
            });
        }

        // Runs on every outcome, success or failure.
        UISystem.Instance.OnLoadOK(gameObject);
    }
	

    #endregion
}
