using UnityEngine;
using LitJson;

/// <summary>
/// Base of the HTTP server clients (GameServer, MasterServer, PlayGroundServer, SPassportServer,
/// PP.PassportServer): a MonoBehaviour so they can run their requests as coroutines.
/// </summary>
public class HttpUtility : MonoBehaviour
{
    /// <summary>
    /// Turns a finished reply into JSON; an empty body or a body that is not JSON gives null.
    /// </summary>
    public static JsonData Process(WWW www)
    {
        return Process(www, true);
    }

    public static JsonData Process(WWW www, bool bLogError)
    {
        string text = www.text;
        if (string.IsNullOrEmpty(text))
        {
            return null;
        }
        try
        {
            return JsonMapper.ToObject(text);
        }
        catch (JsonException e)
        {
            if (bLogError)
            {
                DebugLog.LogError("Reply from " + www.url + " is not JSON: " + e.Message);
            }
            return null;
        }
    }
}
