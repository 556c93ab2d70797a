using UnityEngine;

/// <summary>
/// The PayEco payment plugin: payByEco hands the order XML from the game server to the native payment
/// screen. The result is settled between the payment service and the game server.
/// </summary>
public class PayEcoPlugins : MonoBehaviour
{
    const string SDK_JAVA_CLASS = "com.belnonex.payeco.PayEcoInterface";

    static PayEcoPlugins _instance = null;

    public static PayEcoPlugins Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType(typeof(PayEcoPlugins)) as PayEcoPlugins;
                if (_instance == null)
                {
                    GameObject go = new GameObject();
                    _instance = go.AddComponent<PayEcoPlugins>();
                    _instance.gameObject.name = "PayEcoPlugins";
                }
                DontDestroyOnLoad(_instance.gameObject);
            }
            return _instance;
        }
    }

    public void payByEco(string payXml)
    {
        using (AndroidJavaClass jc = new AndroidJavaClass(SDK_JAVA_CLASS))
        {
            jc.CallStatic("pay", gameObject.name, payXml);
        }
    }

    void payResult(string info)
    {
        Debug.Log("PayEcoPlugins payResult " + info);
    }
}
