/*
 * Runs the Android app-update check. It asks the game server for the newest version, compares that
 * with the running version, and shows a dialog when an update exists. The singleton is built
 * lazily from a message-box prefab, sets up the Java helper in initUpdateInfo, and starts hidden.
 * Confirming calls updateApp, which downloads or redirects according to the server's type field,
 * and status text comes back through OnLoadOK. mUpdateFinishCallBack tells the caller to continue
 * whenever no update is applied.
 */
using UnityEngine;
using LitJson;
using System;

public class UpdateAppPlugin : MonoBehaviour
{
    private static UpdateAppPlugin _instance;
    public static UpdateAppPlugin Instance
    {
        get
        {
            // Building this needs the prefab in resources, a UICamera in the scene and a ready
            // LanguageSystem, because initUpdateInfo reads UI strings. The prefab's
            // Agree_Cancel_MsgBox component is destroyed so this component stands in its place,
            // and the window stays inactive until a newer version is found.
            if (_instance == null)
            {
                GameObject prefab = ResourceSystem.Load<GameObject>("GUI/CommonWindows/Agree_Cancel_MsgBox");
                GameObject ui = GameObject.Instantiate(prefab) as GameObject;
                _instance = ui.AddComponent<UpdateAppPlugin>();
                GameObject.Destroy(ui.GetComponent<Agree_Cancel_MsgBox>());
                ui.transform.parent = GameObject.FindObjectOfType<UICamera>().transform;
                ui.transform.localPosition = new Vector3(0, 0, -1);
                ui.transform.localScale = Vector3.one;
                DontDestroyOnLoad(_instance.gameObject);
                _instance.gameObject.name = "UpdateAppPlugin";
                _instance.initUpdateInfo();
                _instance.stringIDLabel = ui.transform.Find("info").GetComponent<StringIDLabel>();
                _instance.gameObject.SetActive(false);
            }
            return _instance;
        }
    }

    private AndroidJavaObject updateObj;

    private static string REQUEST_APP_UPDATE_INFO_URL = "https://s1.game-server.example/nbapi.php?do=GetVersion";
    public enum UPDATE_STATUS
    {
        STATUS_NONE = 0,
        STATUS_ERROR_SDKNOTINIT = 1,
        STATUS_DOWNLOAD_FAILED = 2,
        STATUS_DOWNLOAD_SUCCESS = 3,
        STATUS_DOWNLOAD_CANCELED = 4,
        STATUS_DOWNLOAD_LOADING = 5,
        STATUS_INSTALL_CANCELED = 6,
        STATUS_REDIRECT_SHOP_FAILED = 7
    };

    /// <summary>
    /// Holds the server entry from the last successful check. updateApp and OnCancelButton read it,
    /// so checkVersionUpdate must have succeeded first.
    /// </summary>
    private LitJson.JsonData info;
    /// <summary>
    /// This is invoked without a null check, so it must be set before checkVersionUpdate or the
    /// cancel button runs.
    /// </summary>
    public System.Action mUpdateFinishCallBack;
    public StringIDLabel stringIDLabel;

    /// <summary>
    /// The five UI strings are joined by single spaces, so spaces inside each string are sent as
    /// non-breaking spaces to keep the fields apart on the Java side.
    /// </summary>
    private void initUpdateInfo()
    {
        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject currentActivity = jc.GetStatic<AndroidJavaObject>("currentActivity");
        
        updateObj = new AndroidJavaObject("com.example.u3d.AndroidUtils");
        string title = LanguageSystem.Instance.IDTable.GetUIString("appUpdate_title");
        string downloadTitle =  LanguageSystem.Instance.IDTable.GetUIString("appUpdate_downloading");
        string installAttention =  LanguageSystem.Instance.IDTable.GetUIString("appUpdate_installAttention");
        string ok = LanguageSystem.Instance.IDTable.GetUIString("appUpdate_ok");
        string cancel = LanguageSystem.Instance.IDTable.GetUIString("appUpdate_cancel");
        string data = title.Replace(' ', '\u00A0') + " " + downloadTitle.Replace(' ', '\u00A0') + " " + installAttention.Replace(' ', '\u00A0') + " " + ok.Replace(' ', '\u00A0') + " " + cancel.Replace(' ', '\u00A0');
        updateObj.Call("initAppUpdateData", currentActivity, data);
        updateObj.SetStatic<bool>("debugFlag", false);
    }


    /// <summary>
    /// The loading indicator closes as soon as the response arrives. A failed request, or a version
    /// that is not newer, skips the dialog and calls mUpdateFinishCallBack. Otherwise the label
    /// shows a forced or an optional prompt depending on isForce, which must be a JSON boolean.
    /// </summary>
    public void checkVersionUpdate()
    {
        UISystem.Instance.StartLoading(this.gameObject);
        WWWForm data = new WWWForm();
        data.AddField("name" , GameClient.Instance.m_strGameName);
        data.AddField("pform" , "android");
        GameServer.Instance.RequestNoFilter(REQUEST_APP_UPDATE_INFO_URL, data, (GameServer.Response res) =>
        {
            UISystem.Instance.OnLoadOK(this.gameObject);
            if (!res.Success)
            {
                mUpdateFinishCallBack();
                return;
            }
            info = res.Data[0];
            bool isForceUpdate = (bool)info["isForce"];
            if (!hasNewVersion(info["version"].ToString()))
            {
                mUpdateFinishCallBack();
                return;
            }

            this.gameObject.SetActive(true);
            if (!isForceUpdate)
            {
                stringIDLabel.stringID = "appUpdate_newVersionAttention";
                stringIDLabel.Format(new string[] { info["version"].ToString() });
            }
            else
            {
                stringIDLabel.stringID = "appUpdate_newVersionForceUpdateTips";
                stringIDLabel.Format(new string[] { info["version"].ToString() });
            }
        });
    }

    /// <summary>
    /// A forced update cannot be skipped: cancelling it quits the application. Cancelling an
    /// optional update hides the dialog and lets the game continue.
    /// </summary>
    private void OnCancelButton()
    {
        UISystem.Instance.OnLoadOK(this.gameObject);
        this.gameObject.SetActive(false);
        if(!(bool)info["isForce"])
        {
            mUpdateFinishCallBack();
        }
        else
        {
            Application.Quit();
        }
    }

    private void OnSureButton()
    {
        updateApp();
    }

    /// <summary>
    /// Type 0 passes url and md5 to the Java download while the loading indicator shows. Type 1
    /// opens the app shop, and any other type does nothing.
    /// </summary>
    public void updateApp()
    {
        if (updateObj != null)
        {
            int updateType = int.Parse(info["type"].ToString());
            if (updateType == 0)//本地下载
            {
                UISystem.Instance.StartLoading(this.gameObject);
                 updateObj.Call("downLoadApp", info["url"].ToString(), info["md5"].ToString());
            }
            else if (updateType == 1)//跳转到应用商店
            {
                 updateObj.Call("redirectToAppShop");
            }
        }
    }


    /// <summary>
    /// System.Version compares its parts numerically: server 1.2.10 against client 1.2.9 returns
    /// true. 1.2 against 1.2.0 returns false, because a missing build number counts lower. Both
    /// strings must parse as two to four dot-separated numbers, or the constructor throws.
    /// </summary>
    private bool hasNewVersion(string versionCode)
    {
        Version v1 = new Version(versionCode);
        Version v2 = new Version(GameClient.Instance.m_strGameVersion);
        return (v1 > v2);
    }


    /// <summary>
    /// msg has the form status|detail, and every status closes the loading indicator. Only a
    /// download failure or a shop redirect failure shows a message. "2|416" shows the damaged-file
    /// text, while "2|500" shows appUpdate_downLoadFailed formatted with 500.
    /// </summary>
    public void OnLoadOK(string msg)
    {
        UISystem.Instance.OnLoadOK(this.gameObject);
        string[] param = msg.Split('|');
        switch ((UPDATE_STATUS)int.Parse(param[0]))
        {
            case UPDATE_STATUS.STATUS_ERROR_SDKNOTINIT:
                break;
            case UPDATE_STATUS.STATUS_DOWNLOAD_FAILED:
                if(param[1] == "416")
                {
                    GameClient.Instance.PopGeneralMessageBox("appUpdate_localFileDamaged");
                }
                else
                {
                    GameClient.Instance.PopGeneralMessageBox("appUpdate_downLoadFailed", new string[] { param[1] }, (System.Action<int>)null);
                    }
                break;
            case UPDATE_STATUS.STATUS_DOWNLOAD_SUCCESS:
                break;
            case UPDATE_STATUS.STATUS_DOWNLOAD_CANCELED:
                break;
            case UPDATE_STATUS.STATUS_DOWNLOAD_LOADING:
                break;
            case UPDATE_STATUS.STATUS_INSTALL_CANCELED:
                break;
            case UPDATE_STATUS.STATUS_REDIRECT_SHOP_FAILED:
                GameClient.Instance.PopGeneralMessageBox("appUpdate_redirectAppShopError");
                break;
        }  
    }
}
