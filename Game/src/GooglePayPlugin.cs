using UnityEngine;

/// <summary>
/// Google Play billing through the native helper. The native side answers by messaging this object
/// ("GooglePayPlugin") with initResult, purchaseSucceeded or purchaseFailed. Until billing has reported
/// itself ready, a purchase is answered as failed: nothing is bought.
/// </summary>
public class GooglePayPlugin : MonoBehaviour
{
    const string SDK_JAVA_CLASS = "com.belnonex.googlepay.GooglePayInterface";

    static GooglePayPlugin _instance = null;

    bool m_bReady = false;

    static GooglePayPlugin Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType(typeof(GooglePayPlugin)) as GooglePayPlugin;
                if (_instance == null)
                {
                    GameObject go = new GameObject();
                    _instance = go.AddComponent<GooglePayPlugin>();
                    _instance.gameObject.name = "GooglePayPlugin";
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

    public static void InitGooglePaySdk()
    {
        Instance.callSdkApi("init", Instance.gameObject.name);
    }

    public static void Recharge(string productId)
    {
        if (!Instance.m_bReady)
        {
            Instance.purchaseFailed(productId);
            return;
        }
        Instance.callSdkApi("purchase", productId);
    }

    void initResult(string info)
    {
        m_bReady = info == "1";
    }

    /// <summary>
    /// The game server credits the purchase on its side; here the loading ends.
    /// </summary>
    void purchaseSucceeded(string info)
    {
        Debug.Log("GooglePayPlugin purchaseSucceeded " + info);
        UISystem.Instance.OnLoadOK();
    }

    void purchaseFailed(string info)
    {
        Debug.Log("GooglePayPlugin purchaseFailed " + info);
        UISystem.Instance.OnLoadOK();
        UISystem.Instance.CreateMessageBox("GUI/CommonWindows/Alpha_MsgBox", (layer) =>
        {
            Alpha_MsgBox mb = layer.GetComponent<Alpha_MsgBox>();
            mb.setInfoText(LanguageSystem.Instance.IDTable.GetUIString("ui_buyFailure"));
            mb.setHintsID("dialog_sclose");
        });
    }
}
