/*
 * A scene-persistent singleton that talks to a login service over HTTP POST. It keeps the fetched
 * server list and the chosen server id, and passes the resulting account data on to the game
 * server. Request starts the Post coroutine. When a callback is given, Post turns transport errors
 * and unparseable replies into a JsonData with retcode "1" and a message before calling back. The
 * server list must be loaded through sPassportServerListResponse before loginGameServer runs,
 * because it copies the selected server's URL into GameClient's host. A successful login reply is
 * saved to PlayerPrefs, and Load replays that cached data as a game-server login once a list
 * arrives.
 */
using System.Collections;
using System.Collections.Generic;
using LitJson;
using UnityEngine;

public class SPassportServer : HttpUtility
{
    /// <summary>
    /// Backing field for Instance, created on first access.
    /// </summary>
    private static SPassportServer instance;
    public List<SPassportServerItem> serverListData = new List<SPassportServerItem>();
    public string defaultServerId = string.Empty;
    /// <summary>
    /// Empty until sPassportServerListResponse fills it with defaultServerId; an id already chosen
    /// is kept across list refreshes.
    /// </summary>
    public string selectedServerId = string.Empty;
    /// <summary>
    /// Controls whether debugInfo shows a message box.
    /// </summary>
    private bool debug = true;

    /// <summary>
    /// Holds the latest response and is replaced on each completed request, so overlapping requests
    /// share it.
    /// </summary>
    private JsonData m_pobjResponse = new JsonData();

    public static SPassportServer Instance
    {
        get
        {
            if (instance == null)
            {
                // A new GameObject carries the component, and DontDestroyOnLoad keeps it so the
                // list and selection survive scene loads.
                instance = new GameObject().AddComponent<SPassportServer>();
                instance.name = "SPassportServer";
                DontDestroyOnLoad(instance.gameObject);
            }

            return instance;
        }
    }

    /// <summary>
    /// Set by Save, or by Load after a cached login was parsed and replayed; Clear and the start of
    /// Load reset it to false.
    /// </summary>
    public bool hasLocalCache { get; protected set; }

    public string Plat { get; set; }

    public void Request(string url, WWWForm data, System.Action<JsonData> callback)
    {
        // GameClient.Instance.Param is passed as urlParam, which Post does not read.
        StartCoroutine(Post(url, GameClient.Instance.Param, data, callback));
    }

    public SPassportServerItem getSPassportServerItem(string id)
    {
        // Linear search comparing SPP_ID to id; the first match wins, and null comes back if
        // nothing matches, e.g. before the list is loaded.
        foreach (SPassportServerItem server in serverListData)
        {
            if (server.SPP_ID == id)
            {
                return server;
            }
        }

        return null;
    }

    public SPassportServerItem getSelectedSPassportServerItem()
    {
        return getSPassportServerItem(selectedServerId);
    }

    protected IEnumerator Post(string url, string urlParam, WWWForm data, System.Action<JsonData> callback)
    {
        var www = new WWW(url, data);

        DebugLog.Log("Post \"" + www.url);

        yield return www;

        // With no callback the reply is neither parsed nor logged.
        if (callback == null)
        {
            yield break;
        }

        // On a transport error the message box from debugInfo appears and the callback gets a
        // failed response.
        if (!string.IsNullOrEmpty(www.error))
        {
            DebugLog.Log("Operation \"" + url + "\" failed because " + www.error);
            m_pobjResponse = new JsonData();
            m_pobjResponse["retcode"] = "1";
            m_pobjResponse["message"] = www.error;
            debugInfo(www.error);
            callback(m_pobjResponse);
            yield break;
        }

        // A null result means the body could not be turned into JSON; that case is handled in the
        // else branch.
        JsonData jsonResponse = HttpUtility.Process(www);

        if (jsonResponse != null)
        {
            m_pobjResponse = jsonResponse;

            // A server retcode of "1" is only logged; the reply still reaches the callback
            // unchanged.
            if (m_pobjResponse["retcode"].ToString().Equals("1"))
            {
                DebugLog.Log("Operation \"" + url + "\" failed because " + m_pobjResponse["message"].ToString());
            }
        }
        else
        {
            DebugLog.LogError("Error: HTTP Server return " + www.text + "\n");
            m_pobjResponse = new JsonData();
            m_pobjResponse["retcode"] = "1";
            m_pobjResponse["message"] = "Error: HTTP Server return " + www.text;
        }
        
        if (callback != null)
        {
            callback(m_pobjResponse);
        }
    }

    /// <summary>
    /// Sends the device and game fields plus fbid and token, using selectedServerId, and routes the
    /// reply to sPassportLoginResponse.
    /// </summary>
    public void LoginByFacebook(string fbId, string accessToken)
    {
        // The loading indicator started here is closed by OnLoadOK in sPassportLoginResponse.
        UISystem.Instance.StartLoading(this.gameObject);

        WWWForm wwwForm = new WWWForm();
        wwwForm.AddField("gamename", GameClient.Instance.m_strGameName);
        wwwForm.AddField("lang", GameClient.Instance.m_strLanguage);
        wwwForm.AddField("ServerId", selectedServerId);
        wwwForm.AddField("mac", GameClient.Instance.UDID);
        wwwForm.AddField("imei", DevicePlugin.Instance.getDeviceUniqueId());
        wwwForm.AddField("fbid", fbId);
        wwwForm.AddField("token", accessToken);

        Request(GameClient.Instance.m_strSppLoginURL + "/spp.php?do=Fblogin", wwwForm, sPassportLoginResponse);
    }

    /// <summary>
    /// Same as LoginByFacebook without Facebook fields, with the server id taken from the caller.
    /// </summary>
    public void LoginByDirect(string serverId)
    {
        UISystem.Instance.StartLoading(this.gameObject);

        WWWForm wwwForm = new WWWForm();
        wwwForm.AddField("gamename", GameClient.Instance.m_strGameName);
        wwwForm.AddField("lang", GameClient.Instance.m_strLanguage);
        wwwForm.AddField("ServerId", serverId);
        wwwForm.AddField("mac", GameClient.Instance.UDID);
        wwwForm.AddField("imei", DevicePlugin.Instance.getDeviceUniqueId());

        Request(GameClient.Instance.m_strSppLoginURL + "/spp.php?do=slogin", wwwForm, sPassportLoginResponse);
    }

    public void requestServerList(System.Action<JsonData> callback)
    { 
        Debug.Log("requestServerList");
        UISystem.Instance.StartLoading(this.gameObject);

        WWWForm wwwForm = new WWWForm();
        wwwForm.AddField("gamename", GameClient.Instance.m_strGameName);
        wwwForm.AddField("lang", GameClient.Instance.m_strLanguage);
        wwwForm.AddField("mac", GameClient.Instance.UDID);
        wwwForm.AddField("imei", DevicePlugin.Instance.getDeviceUniqueId());
        wwwForm.AddField("PUID", "0");
        wwwForm.AddField("PTime", "0");
        wwwForm.AddField("PSign", string.Empty);

        // The raw reply goes to the caller's callback; sPassportServerListResponse is the handler
        // in this class that parses it.
        Request(GameClient.Instance.m_strSppLoginURL + "/spp.php?do=serverlist", wwwForm, callback);
    }

    public void sPassportLoginResponse(JsonData ret)
    {
        UISystem.Instance.OnLoadOK(this.gameObject);

        // Only retcode "0" counts as success, and the data is cached before the game-server login
        // so that a later Load can replay it.
        if (ret["retcode"].ToString().Equals("0"))
        {
            Save(ret["data"]);
            loginGameServer(ret["data"]);            
        }
        else
        {
            // Any other code shows a message box containing just that code.
            UISystem.Instance.CreateMessageBox("GUI/CommonWindows/Alpha_MsgBox", (UIMessageBox layer) =>
            {
                Alpha_MsgBox msgbox = layer.GetComponent<Alpha_MsgBox>();
                msgbox.setInfoText("retcode:" + ret["retcode"].ToString());
            });
        }
    }

    /// <summary>
    /// data must contain a "puinfo" object whose entries are copied one by one as extra form
    /// fields.
    /// </summary>
    public void loginGameServer(JsonData data)
    {
        UISystem.Instance.StartLoading(this.gameObject);

        WWWForm wwwForm = new WWWForm();
        wwwForm.AddField("Udid", GameClient.Instance.UDID);
        wwwForm.AddField("IDFA", string.Empty);
        wwwForm.AddField("newguide", "0");
        wwwForm.AddField("Devicetoken", string.Empty);
        wwwForm.AddField("Origin", string.Empty);

        // Each value is sent as its ToString form.
        foreach (DictionaryEntry kv in (IDictionary)data["puinfo"])
        {
            wwwForm.AddField((string)kv.Key, kv.Value.ToString());
            Debug.Log((string)kv.Key);
        }

        // The host is switched to the selected server's URL before the request is made, so the
        // list must be loaded and selectedServerId must match one of its SPP_ID values.
        SPassportServerItem serverItem = getSelectedSPassportServerItem();
        GameClient.Instance.m_strHost = serverItem.SPP_URL;

        GameServer.Instance.Request("login.php?do=SppLogin", wwwForm, (GameServer.Response ret) =>
        {
            UISystem.Instance.OnLoadOK(this.gameObject);

            if (!ret.Success)
            {
                UISystem.Instance.OnLoadOK(this.gameObject);
                return;
            }

            // An isSetNick of 0 opens UpdateUI, and any other number opens SetNickUI.
            if(int.Parse(ret.Data["isSetNick"].ToString()) == 0)
            {
                DebugLog.Log("isSetNick 0, prepare to change scene");
                UISystem.Instance.CreateWindow("GUI/Update/UpdateUI");
            }
            else
            {
                UISystem.Instance.OnLoadOK(this.gameObject);
                UISystem.Instance.CreateWindow("GUI/LoginRegister/SetNickUI");
            }
        }
        ); 
    }

    public void sPassportServerListResponse(JsonData ret)
    {
        UISystem.Instance.OnLoadOK(this.gameObject);
		
        if (ret["retcode"].ToString().Equals("0"))
        {
            // For example, with defaultsid "3" and no prior choice the selection becomes "3",
            // while an earlier choice of "5" stays "5".
            defaultServerId = ret["data"]["defaultsid"].ToString();
            selectedServerId = (selectedServerId == string.Empty) ? defaultServerId : selectedServerId;
            // The list is rebuilt from scratch on each successful reply.
            serverListData.Clear();

            for (int i = 0; i < ret["data"]["serverlist"].Count; i++)
            {
                SPassportServerItem item = new SPassportServerItem(ret["data"]["serverlist"][i]);
                serverListData.Add(item);
            }

            // Load runs only after the list is filled, because a replayed login needs the selected
            // server's URL.
            Load();
        }
    }

    private void Load()
    {
        // Reset first, so a missing cache or a failure leaves it false.
        hasLocalCache = false;

        string serverCache = PlayerPrefs.GetString("SpassportLoginCache");

        if (string.IsNullOrEmpty(serverCache))
        {
            return;
        }

        // Exceptions thrown while loginGameServer builds the request, such as a missing "puinfo",
        // are caught here along with parse errors and leave hasLocalCache false.
        try
        {
            LitJson.JsonData cacheData = LitJson.JsonMapper.ToObject(serverCache);
            loginGameServer(cacheData);
        }
        catch (System.Exception e)
        {
            Debug.Log(e);
            return;
        }

        hasLocalCache = true;
    }

    /// <summary>
    /// Stores the login reply's "data" object as JSON under the key that Load reads.
    /// </summary>
    private void Save(LitJson.JsonData json)
    {
        hasLocalCache = true;

        PlayerPrefs.SetString("SpassportLoginCache", json.ToJson());

        PlayerPrefs.Save();
    }

    /// <summary>
    /// Removes the cached login so that the next Load finds nothing to replay.
    /// </summary>
    public void Clear()
    {
        hasLocalCache = false;

        PlayerPrefs.DeleteKey("SpassportLoginCache");

        PlayerPrefs.Save();
    }

    /// <summary>
    /// Shows str in a message box only while debug is true.
    /// </summary>
    private void debugInfo(string str)
    {
        if (debug)
        {
            UISystem.Instance.CreateMessageBox("GUI/CommonWindows/Alpha_MsgBox", (UIMessageBox layer) =>
            {
                Alpha_MsgBox msgbox = layer.GetComponent<Alpha_MsgBox>();
                msgbox.setInfoText(str);
            });
        }
    }
}
