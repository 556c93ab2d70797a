/*
 * Bridges the game to a native Android login and payment plugin through a MonoBehaviour singleton.
 * Instance finds or creates the component and keeps its GameObject across scene loads. Awake takes
 * the current Android activity from UnityPlayer and registers a GameObject name and method name as
 * the login listener. The two result handlers only log the strings they receive.
 */
using UnityEngine;
using System.Runtime.InteropServices;
using System;

public class YiJieSDK : MonoBehaviour
{
    private static YiJieSDK _instance = null;

    /// <summary>
    /// Looks for an existing component in the scene first and creates a new GameObject named
    /// YiJieSDK only if none exists; either way it is marked not to be destroyed on scene load.
    /// </summary>
    public static YiJieSDK Instance
    {
        get
        {
            //如果实例不存，则重新查找  
            if (_instance == null)
            {
                _instance = FindObjectOfType(typeof(YiJieSDK)) as YiJieSDK;
                if (_instance == null)
                {
                    //需要创建一个GameObject挂接脚本  
                    GameObject obj = new GameObject();
                    _instance = obj.AddComponent<YiJieSDK>();
                    _instance.gameObject.name = "YiJieSDK";
                }
                DontDestroyOnLoad(_instance.gameObject);
            }
            
            return _instance;
        }
    }

	// Use this for initialization
	void Awake () {
        // The using blocks release the Java references after the activity handle is passed to the
        // native side.
        using (AndroidJavaClass au = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        using (AndroidJavaObject jo = au.GetStatic<AndroidJavaObject>("currentActivity"))
        {
            setLoginListener(jo.GetRawObject(), "Main Camera", "LoginResult");
        }
	}

    /// <summary>
    /// Native entry points take the Android activity pointer; the string pairs name a GameObject
    /// and a method the plugin reports back to.
    /// </summary>
    [DllImport("gangaOnlineUnityHelper")]
    private static extern void login(IntPtr context, string customParams);
    [DllImport("gangaOnlineUnityHelper")]
    private static extern void logout(IntPtr context, string customParams);
    [DllImport("gangaOnlineUnityHelper")]
    private static extern void exit(IntPtr context, string gameObject, string listener);
    [DllImport("gangaOnlineUnityHelper")]
    private static extern void setLoginListener(IntPtr context, string gameObject, string listener);
    [DllImport("gangaOnlineUnityHelper")]
    private static extern void pay(IntPtr context, string gameObject, string intunitPrice, string unitName, int count, string callBackInfo, string stringcallBackUrl, string payResultListener);

    public delegate void sucLoginCallBack(string info = "");
    private sucLoginCallBack mSucLoginCallBack;
    public void login(sucLoginCallBack suc = null)
    {
    }

    /// <summary>
    /// Logs the raw login result string passed back by the plugin.
    /// </summary>
    private void LoginResult(string result)
    {
        Debug.Log("------------YiJie----loginResult=" + result);
    }

    /// <summary>
    /// Logs the raw exit result string.
    /// </summary>
    private void ExitResult(string result)
    {
        Debug.Log("------------YiJie----ExitResult=" + result);
    }
}
