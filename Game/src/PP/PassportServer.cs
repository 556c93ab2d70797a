/*
 * Holds the passport endpoint settings that Init sets and posts requests to them as coroutines.
 * The JsonData overloads add the device IDFA to callPara, serialise the data to UTF-8 JSON and
 * pass it to the byte-array overload. That overload posts with WWW, builds a CallbackData, applies
 * the filters, classifies the outcome, shows any error box through MessageFilter and then calls cb
 * once. Init must run first, since Url prefixes every endpoint.
 */
using LitJson;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace PP
{
    public class PassportServer : HttpUtility
    {
        public static string Url      { get; set; }
        public static string UDID     { get; set; }
        public static string ClientType     { get; set; }
        public static string ReleaseChannel    { get; set; }
        public static string GameName    { get; set; }
        public static string Locale   { get; set; }

        public static void Init(string passportUrl, string udid, string clientType, string releaseChannel, string gameName, string locale)
        {
            Url     = passportUrl;
            UDID    = udid;
            ClientType    = clientType;
            ReleaseChannel    = releaseChannel;
            GameName    = gameName;
            Locale  = locale;

            // On the first launch of one game name, this reports the device id once; the
            // isFirstLauch flag is set only inside the response callback, so the report repeats on
            // later launches until that callback has run.
            if (GameClient.Instance.m_strGameName == "CARDNEW-ANDROID-CHS-TAPTAP" && PlayerPrefs.GetInt("isFirstLauch", 0) != 1)
            {
                string androidid = DevicePlugin.Instance.getDeviceUniqueId();

                WebRequest.GetUrl("Http://adserve.example:9090/advertise/ad/receive.json?id=AD_ID_PLACEHOLDER&androidid=" + androidid, www =>
                {
                    PlayerPrefs.SetInt("isFirstLauch", 1);
                    PlayerPrefs.Save();
                });
            }   
        }
        public static IEnumerator Request(JsonData data, PassportCallback cb, params string[] filters)
        {
            // An idfa already present in callPara is kept; otherwise the device IDFA is added.
            if(data.Contains("callPara") && !data["callPara"].Contains("idfa"))
            {
                data["callPara"]["idfa"] = DevicePlugin.Instance.IDFA;
            }
            byte[] postData = null;

            if (data != null)
            {
                postData = System.Text.Encoding.UTF8.GetBytes(data.ToJson());
            }
           
            return Request(Url + "httpService.do", postData, cb, filters);
        }

        public static IEnumerator RequestCustom(JsonData data, PassportCallback cb, string custom, params string[] filters)
        {
            if (data.Contains("callPara") && !data["callPara"].Contains("idfa"))
            {
                data["callPara"]["idfa"] = DevicePlugin.Instance.IDFA;
            }
            byte[] postData = null;

            if (data != null)
            {
                postData = System.Text.Encoding.UTF8.GetBytes(data.ToJson());
            }

            return Request(Url + custom, postData, cb, filters);
        }


        public static IEnumerator Request(string url, JsonData data, PassportCallback cb, params string[] filters)
        {
            byte[] postData = null;

            if(data != null)
            {
                postData = System.Text.Encoding.UTF8.GetBytes(data.ToJson());
            }

            return Request(url, postData,cb, filters);
        }

        public static IEnumerator Request(string url, byte[] postData, PassportCallback cb, params string[] filters)
        {
            var headers = new Dictionary<string, string>();
            headers.Add("Content-Type", "Application/json");
            var www = new WWW(url, postData, headers);
            yield return www;

            // Filters are applied before MessageFilter runs, so muted codes neither fail Success
            // nor raise a message box.
            var ret = new CallbackData();

            if (filters != null && filters.Length > 0)
            {
                for (var i = 0; i < filters.Length; ++i)
                {
                    ret.Filter(filters[i]);
                }
            }

            // The raw body is kept on the error paths as well.
            ret.body = www.text;

            if (!string.IsNullOrEmpty(www.error))
            {
                ret.res = -1;
                ret.err = www.error;
                MessageFilter(ret);
                cb(ret);
                yield break;
            }

            // A null from Process counts as an empty body and is reported with res -2.
            var obj = Process(www, false);
            if (obj == null)
            {
                ret.res = -2;
                ret.err = "Request to " + url + " response body is empty.";
                MessageFilter(ret);
                cb(ret);
                yield break;
            }

            ret.res = 0;
            ret.data = obj;

            MessageFilter(ret);

            cb(ret);
        }

        /// <summary>
        /// Transport errors (res -1 or -2) get the generic http_io box; other failures show
        /// passport_ plus the return code, so returnCode 1001 gives passport_1001.
        /// </summary>
        public static void MessageFilter(CallbackData data)
        {
            if(data.WWWError)
            {
                GameClient.Instance.PopGeneralMessageBox("http_io", string.Empty, null);
                Debug.Log(data.err);
            }
            else if(!data.Success)
            {
                ShowPassportError("passport_" + data.ReturnCode);
            }
        }

        /// <summary>
        /// Falls back to passport_svrerror when the id has no UI string, and shows the box on the
        /// next tick.
        /// </summary>
        public static void ShowPassportError(string strID)
        {
            var finalId = strID;
            var result = LanguageSystem.Instance.IDTable.GetUIString(finalId);
            if (result == null)
            {
                DebugLog.LogWarning("passport_svrerror id:" + strID);
                finalId = "passport_svrerror";
            }

            GameClient.Instance.NextTick(() =>
            {
                GameClient.Instance.PopGeneralMessageBox(finalId, string.Empty, null);
            });
        }
    }
}
