/*
 * Wraps a ProtoClient in a lazily created MonoBehaviour singleton that survives scene loads, and
 * Update calls client.Update every frame. Request turns form data into a JSON object string, sends
 * it as a UserCall_Req and maps each reply into a GameServer.Response for the callback.
 */
using System;
using UnityEngine;
using LitJson;
using Protocol;
using Framework;

public class ProtoGameServer : MonoBehaviour
{
    protected ProtoClient client = new ProtoClient();

    protected static ProtoGameServer instance { get; set; }

    public static ProtoGameServer Instance
    {
        get
        {
            // The first access creates a GameObject named after the type and marks it
            // DontDestroyOnLoad.
            if (instance == null)
            {
                var s = new GameObject();
                instance = s.AddComponent<ProtoGameServer>();
                instance.gameObject.name = typeof(ProtoGameServer).ToString();
                DontDestroyOnLoad(instance.gameObject);
            }

            return instance;
        }
    }

    void Update()
    {
        client.Update();
    }

    public void ConnectAndLogin(string ipString, int port, Action<GameServer.Response> callback)
    {
        client.ConnectAndLogin(ipString, port, callback);
    }

    // 发送一条数据给服务器
    public void Request(string operation, WWWForm data, System.Action<GameServer.Response> callback)
    {
        var dataJson = new Protocol.UserCall_Req();
        dataJson.function = operation;
        if (data != null)
        {
            // The form body is split on & and then on =, so a=1&b=2 becomes {"a":"1","b":"2"},
            // with every value kept as a string.
            dataJson.param = System.Text.Encoding.UTF8.GetString(data.data, 0, data.data.Length);

            var strs = dataJson.param.Split('&');
            LitJson.JsonData josnData = new LitJson.JsonData();
            for (int i = 0; i < strs.Length; i++)
            {
                var fieldandvalue = strs[i].Split('=');
                josnData[fieldandvalue[0]] = fieldandvalue[1];
            }

            dataJson.param = josnData.ToJson();
        }

        client.Request(dataJson, (head, msg) =>
        {
            var result = new GameServer.Response();
            // Init(null) resets the response before the reply type decides its content: a
            // ReturnCode gives its code as text, a non-ack reply gives an error string, an ack
            // gives its result parsed as JSON, and a parse failure gives the exception message.
            result.Init(null);
            if (msg is Protocol.ReturnCode)
            {
                Protocol.ReturnCode codeMsg = (Protocol.ReturnCode)msg;
                result.Init(codeMsg.code.ToString());
                callback(result);
                return;
            }

            Protocol.UserCall_Ack ack = msg as Protocol.UserCall_Ack;
            if (ack == null)                
            {
                result.Init("Error return from proto game server " + msg.ToString());
                callback(result);
                return;
            }

            try
            {
                var resultjson = LitJson.JsonMapper.ToObject(ack.result);
                result.Init(resultjson);
            }
            catch (Exception excep)
            {
                result.Init(excep.Message);
                callback(result);
                return;
            }

            callback(result);
        });          
    }

    public void Close()
    {
        client.Stop();
    }
}
