/*
 * Opens URLs through LaserUtility.WebPlugin in the Unity editor and through allSdk.AllSdkMain
 * everywhere else.
 */
using UnityEngine;


public class WebPlugin : MonoBehaviour
{
    public static void OpenWebBrowser(string url)
    {
        if (Application.isEditor)
        {
            LaserUtility.WebPlugin.OpenWebBrowser(url);
            return;
        }
        else
        {
            allSdk.AllSdkMain.instance().openWebBrowser(url);
        }
    }

    public static void OpenWebView(string url)
    {
        if (Application.isEditor)
        {
            LaserUtility.WebPlugin.OpenWebView(url);
            return;
        }
        else
        {
            // Outside the editor this calls openWebBrowser, just as OpenWebBrowser does.
            allSdk.AllSdkMain.instance().openWebBrowser(url);
        }
    }
}
