/*
 * Share stores the callback and calls the static Java method "share" with this object's name and
 * the text. The native side later calls shareResult on the object with that name. Only one
 * callback is held, so a second Share replaces the first before its result comes back.
 */
using UnityEngine;
using System;

/// <summary>
/// Sina Weibo sharing through the native helper; the native side answers by messaging this object
/// ("SinaWeiboPlugin") with shareResult.
/// </summary>
public class SinaWeiboPlugin : MonoBehaviour
{
    const string SDK_JAVA_CLASS = "com.belnonex.weibo.WeiboInterface";

    static SinaWeiboPlugin _instance = null;

    Action<string> mShareCallBack = null;

    public static SinaWeiboPlugin Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType(typeof(SinaWeiboPlugin)) as SinaWeiboPlugin;
                if (_instance == null)
                {
                    GameObject go = new GameObject();
                    _instance = go.AddComponent<SinaWeiboPlugin>();
                    // Share passes gameObject.name to Java as the reply target, so a created
                    // object needs this name.
                    _instance.gameObject.name = "SinaWeiboPlugin";
                }
                // Kept across scene loads so the reply target still exists when the native answer
                // arrives.
                DontDestroyOnLoad(_instance.gameObject);
            }
            return _instance;
        }
    }

    public void Share(string text, Action<string> cb)
    {
        mShareCallBack = cb;
        using (AndroidJavaClass jc = new AndroidJavaClass(SDK_JAVA_CLASS))
        {
            jc.CallStatic("share", gameObject.name, text);
        }
    }

    void shareResult(string info)
    {
        if (mShareCallBack != null)
        {
            mShareCallBack(info);
        }
    }
}
