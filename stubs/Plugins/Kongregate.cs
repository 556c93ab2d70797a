// Stand-in for the Kongregate web API behaviour (the portal's sign-in SDK for Unity): nobody is signed
// in, so the user id, API key and auth token are empty.
using UnityEngine;

public class KongregateAPIBehaviour : MonoBehaviour
{
    static KongregateAPIBehaviour mInstance;

    public string Kongregate_UserId = "";
    public string Kongregate_Api_key = "";
    public string Kongregate_AuthToken = "";

    public static KongregateAPIBehaviour Instance
    {
        get
        {
            if (mInstance == null)
            {
                mInstance = new GameObject("KongregateAPI").AddComponent<KongregateAPIBehaviour>();
                DontDestroyOnLoad(mInstance.gameObject);
            }
            return mInstance;
        }
    }
}
