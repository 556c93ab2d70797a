/*
 * Static helpers that start GET and POST requests as coroutines on GameClient.Instance. The
 * finished WWW goes to the callback whether or not the request failed. GetUrl prefixes
 * GameClient's host to relative URLs, GetUrlDirect uses the URL as given, and PostUrl sends raw
 * bytes with an optional content-type header. Each returns true once its coroutine has started.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;

public static class WebRequest
{
    //通过标准URL Get url
    public static bool GetUrl(string url, System.Action<WWW> callback)
    {
        //将相对URL加入host
        if (url.StartsWith("Http://", StringComparison.OrdinalIgnoreCase)
       || url.StartsWith("http://", StringComparison.OrdinalIgnoreCase)
       || url.StartsWith("https://", StringComparison.OrdinalIgnoreCase)
       || url.StartsWith("Https://", StringComparison.OrdinalIgnoreCase))
        {

        }
        else
        {
            url = GameClient.Instance.m_strHost + url;
        }
        GameClient.Instance.StartCoroutine(Get(url, callback));
        return true;
    }

    public static bool GetUrlDirect(string url, System.Action<WWW> callback)
    {
        GameClient.Instance.StartCoroutine(Get(url, callback));
        return true;
    }

    //post data 
    public static bool PostUrl(string url, byte[] postData, string contentType, System.Action<WWW> callback)
    {
        GameClient.Instance.StartCoroutine(Post(url, postData, contentType, callback));
        return true;
    }

    //内部函数 get
    private static IEnumerator Get(string url, System.Action<WWW> callback)
    {      
        WWW www = new WWW(url);
        yield return www;
        callback(www);
    }

    //post data 
    private static IEnumerator Post(string url, byte[] postData, string contentType, System.Action<WWW> callback)
    {
        Dictionary<string, string> headers = new Dictionary<string, string>();

        // A null or empty contentType adds no header at all.
        if (!string.IsNullOrEmpty(contentType))
        {
            headers.Add("content-type", contentType);
        }

        var www = new WWW(url, postData, headers);
        
        yield return www;
        callback(www);
    }
}
