/*
 * Runs one TCP connection to the game server, carrying protobuf messages behind a 24-byte header,
 * and logs in over it. ConnectAndLogin chains a connect, a client-type report and a credential
 * login, and each step continues on the main thread through Loom; only a successful login sets
 * authrized and beginWorking. Each request gets an increasing sign and a callback in pendingReqs,
 * and Update sends queued requests through doSend one buffer at a time once authorised. Process
 * cuts received bytes into frames, routes acks to pending callbacks and everything else to parsers
 * registered by type id. Close fails every pending request.
 */
using System;
using System.Net.Sockets;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using UnityEngine;
using ProtoBuf.Meta;
using Framework;
using FrameworkProtocol;
using msgHead = Framework.ProtoMessage.msgHead;


public class ProtoClient
{
    protected Socket clientSocket;

    public bool Connected { get { return (null != clientSocket) ? clientSocket.Connected : false; } }
    public string sessionToken { get; protected set; }
    public string ip { get; protected set; }
    public int port { get; protected set; }
    
    public bool beginWorking { get; protected set; }
    public bool authrizing { get; set; }
    public bool authrized { get; set; }


    /// <summary>
    /// A byte window over a 1 MiB array: the bytes from rptr up to wptr are filled but not yet
    /// consumed. Instances are pooled and reused for both sending and receiving.
    /// </summary>
    public class Buff
    {
        public int wptr = 0;
        public int rptr = 0;
        public byte[] buff = new byte[1048576];

        public int Length { get { return wptr-rptr; } }

        public void Clear()
        {
            rptr = 0;
            wptr = 0;
        }
    }

    /// <summary>
    /// idle_buffers is the pool, refilled after each finished send and each receive compaction.
    /// send_buffers holds packaged requests waiting for doSend, and sending blocks a second send
    /// while one is in flight.
    /// </summary>
    protected Queue<Buff> idle_buffers = new Queue<Buff>();
    protected Queue<Buff> send_buffers = new Queue<Buff>();
    protected bool sending;

    /// <summary>
    /// Callbacks keyed by request sign; an entry is removed when its Ack arrives or when Close
    /// fails it.
    /// </summary>
    protected Dictionary<uint, System.Action<msgHead, object>> pendingReqs;
    protected uint reqSign;

    public ProtoClient()
    {
        pendingReqs = new Dictionary<uint, System.Action<msgHead, object>>();
        authrized = false;
        authrizing = false;
    }

    Buff AllocBuffer()
    {
        if (idle_buffers.Count <= 0)
        {
            return new Buff();
        }
        else
        {
            return idle_buffers.Dequeue();
        }
    }

    /// <summary>
    /// Process passes the header by reference and does not use the returned bool.
    /// </summary>
    public delegate bool OnMessage(ref msgHead head, object msg);
    private Dictionary<uint, OnMessage> m_dictMessageParser = new Dictionary<uint, OnMessage>();
    public void RegisterMessageParser(uint type, OnMessage func)
    {
        // Each type id has one parser; registering the same id again replaces the earlier one.
        m_dictMessageParser[type] = func;
    }

    // ------------------------------------------------------------------------------------

    protected void Connect(string ipString, int port, System.Action<bool> callback)
    {
        Debug.Log("Try to Connect to " + ipString + ":" + port);
        // Closing first drops any old socket and fails every request still pending on it.
        Close();

        try
        {
            clientSocket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
            // The local copy ties later receive callbacks to this socket, so OnSocketError can
            // tell a replaced socket from the current one.
            Socket socket = clientSocket;
            clientSocket.BeginConnect(ipString, port, delegate(System.IAsyncResult ar2)
            {
                try
                {
                    clientSocket.EndConnect(ar2);

                    Debug.Log("Connect to " + ipString + ":" + port + " succeed");


                    Buff recvBuff = AllocBuffer();
                    // The receive buffer travels as the async state and comes back in OnReceive.
                    clientSocket.BeginReceive(recvBuff.buff, 0, recvBuff.buff.Length, SocketFlags.None, delegate(System.IAsyncResult ar) { OnReceive(ar, socket); }, recvBuff);

                    // The callback is marshalled to the main thread, so the steps chained in
                    // ConnectAndLogin run there.
                    Loom.QueueOnMainThread(delegate()
                    {
                        callback(true);
                    });
                }
                catch (System.Exception ex)
                {
                    OnSocketError(ar2.AsyncState as Socket);

                    Loom.QueueOnMainThread(delegate()
                    {
                        callback(false);
                    });
                }
            },null);
        }
        catch (System.Exception ex)
        {
            Close();
            // A failure before the async connect starts calls back at once, on the calling thread.
            callback(false);
        }
    }

    public void ConnectAndLogin(string ipString, int port, System.Action<GameServer.Response> callback)
    {
        // authrizing stays true through every step, which stops Update from starting a second
        // login; every failure path and the success path clear it.
        authrizing = true;
        ip = ipString;
        this.port = port;

        Connect(ipString, port, (success) =>
        {
            GameServer.Response res = new GameServer.Response();
            res.Init((string)null);
            res.m_strRequestURL = ipString + ":" + port;
            if (!success)
            {
                authrizing = false;
                authrized = false;

                res.Init("Connect failed!");
                callback(res);
                return;
            }

            ReportMeReq reportMsg = new ReportMeReq();
            reportMsg.reportType = 100;
            Debug.Log("Try to report my type:  " + reportMsg.reportType);
            // Sent directly rather than queued, because doSend holds everything until authrized is
            // true, and only this chain sets it.
            Request(reportMsg, false, (head, msg) =>
            {
                var ack = msg as ReportMeAck;
                Debug.Log("Try to report my type:  " + reportMsg.reportType + " " + (null != ack && ack.success));
                if (null == ack || false == ack.success)
                {
                    authrizing = false;
                    authrized = false;

                    res.Init("Report client type failed!");
                    callback(res);
                    return;
                }

                Protocol.UserLogin_Req req = new Protocol.UserLogin_Req();
                req.uid = UserPassportData.Uid;
                LitJson.JsonData credential = new LitJson.JsonData();
                credential["gameName"] = (LitJson.JsonData)GameClient.Instance.m_strGameName;
                credential["timestamp"] = UserPassportData.Timestamp;
                credential["key"] = UserPassportData.Key;
                credential["userName"] = UserPassportData.UserName;
                req.Credential = credential.ToJson();
        
                req.sessionToken = sessionToken;
                // A ReturnCode reply, which is also what Close delivers for a dropped connection,
                // counts as a login failure; any other reply is taken as UserLogin_Ack.
                Request(req, false, delegate(msgHead msghead2, object msg2) 
                {
                    if (msg2 is Protocol.ReturnCode)
                    {
                        authrizing = false;
                        authrized = false;

                        Protocol.ReturnCode errorMsg = msg2 as Protocol.ReturnCode;
                        res.Init(errorMsg.code.ToString());
                        callback(res);
                    }
                    else
                    {

                        Protocol.UserLogin_Ack ack2 = msg2 as Protocol.UserLogin_Ack;

                        authrizing = false;
                        authrized = true;
                        // The token from the ack is stored and sent with the next login, such as
                        // an automatic reconnect from Update.
                        sessionToken = ack2.sessionToken;

                        LitJson.JsonData resultData = new LitJson.JsonData();
                        resultData["status"] = 1;
                        resultData["data"] = new LitJson.JsonData();
                        resultData["data"]["isSetNick"] = 0;
                        res.Init( resultData );

                        if (res.Success)
                        {
                            // Once set, beginWorking lets Update reconnect and log in again
                            // whenever authrized later drops.
                            beginWorking = true;
                        }

                        callback(res);
                    }
                });
            });
            
        });
    }

    
    /// <summary>
    /// Clearing beginWorking stops Update's automatic reconnection; Close fails any pending
    /// requests.
    /// </summary>
    public void Stop()
    {
        Close();
        beginWorking = false;
    }
    protected void Close()
    {
        // Clearing authrized makes doSend hold queued requests and, while beginWorking is set,
        // makes Update log in again.
        authrized = false;

        if (null != clientSocket)
        {
            clientSocket.Close();
            clientSocket = null;
        }

        if (pendingReqs != null && pendingReqs.Count > 0)
        {
            Protocol.ReturnCode returnCode = new Protocol.ReturnCode();
            returnCode.code = Protocol.ReturnCode.Error.NetClosed;
            // Each pending callback receives a synthetic Ack header with type 1 and its own sign,
            // with a NetClosed ReturnCode as the message.
            msgHead returnHead = new msgHead(1);
            returnHead.opration = (uint)ProtoMessage.Opration.Ack;
            foreach (var kv in pendingReqs)
            {
                returnHead.sign = kv.Key;
                kv.Value(returnHead, returnCode);
            }
            pendingReqs.Clear();
        }
    }
    public void Request(object msg, System.Action<msgHead, object> callback)
    {
        Request(msg, true, callback);
    }
    protected void Request(object msg, bool queueing, System.Action<msgHead, object> callback)
    {
        msgHead head = new msgHead(0);
        head.opration = (uint)ProtoMessage.Opration.Req;
        // The counter is incremented before use, so the first sign is 1.
        head.sign = (++reqSign);

        // Registered before packaging, so Process can match the reply's Ack to this callback by
        // sign.
        pendingReqs[head.sign] = callback;
        Buff buff = Package(head, msg);
        // Queued requests wait for login and doSend. Unqueued ones go out immediately, and no
        // completion callback is given for them.
        if (queueing)
            send_buffers.Enqueue(buff);
        else
            Send(buff, null);
    }

    public void Update()
    {
        // Reconnects to the last address only after a successful login has set beginWorking and
        // authorisation has since been lost.
        if (beginWorking && !authrizing && !authrized)
        {
            ConnectAndLogin(ip, port, 
                delegate (GameServer.Response res) 
                {

                });
        }
        doSend();
    }

    /// <summary>
    /// Sends at most one queued buffer at a time. The buffer is peeked, not dequeued, so a send
    /// that fails stays at the head and is retried on a later Update; only success removes it.
    /// </summary>
    protected void doSend()
    {
        if (false == authrized)
            return;

        if (send_buffers.Count == 0)
            return;

        if (sending)
            return;

        sending = true;
        Buff buff = send_buffers.Peek();
        Send(buff, 
            delegate(bool success)
            {
                sending = false;
                if (success)
                {
                    send_buffers.Dequeue();
                }
            }
        );
    }

    protected Buff Package(msgHead head, object msg)
    {
        Buff buff = AllocBuffer();
        using (var stream = new MemoryStream(buff.buff))
        {
            stream.SetLength(0);

            //serialize
            var type = msg.GetType().GetNestedType("Type", System.Reflection.BindingFlags.Public);
            // msg's class must have a public nested type named Type with a static id field; that
            // value becomes the header's type id.
            var field = type.GetField("id");
            uint fieldvalue = System.Convert.ToUInt32(field.GetValue(null));
            // The body is serialised after a 24-byte gap so the header can be written in front
            // once the total size is known.
            stream.Seek(ProtoMessage.HeadSize, System.IO.SeekOrigin.Begin);
            Framework.ProtoMapper.Instance.Serialize(stream, msg );
            // Position covers header plus body: a 10-byte body gives 34, which becomes both
            // header.size and wptr.
            ushort offset = (ushort)stream.Position;
            stream.Seek(0, System.IO.SeekOrigin.Begin);

            //set header
            msgHead header = new msgHead(fieldvalue);
            header.size = offset;
            header.opration = head.opration;
            header.sign = head.sign;
            header.source = head.source;
            header.Serialize(stream);

            // The finished frame fills 0..wptr of the pooled buffer, ready for Send to drain from
            // rptr.
            buff.rptr = 0;
            buff.wptr = offset;
        }
        return buff;
    }

    
    protected void OnSocketError(Socket socket)
    {
        // Errors from a socket that has already been replaced leave the current connection alone.
        if (null != socket && socket == clientSocket)
        {
            Close();
        }
    }

    protected void Send(Buff buffer, System.Action<bool> callback)
    {
        try
        {
            // Sending starts at rptr. A partial send advances rptr, and the completion callback
            // sends the remainder.
            clientSocket.BeginSend(buffer.buff, buffer.rptr, buffer.Length, SocketFlags.None, delegate(System.IAsyncResult ar){
                try
                {
                    int len = clientSocket.EndSend(ar);
                    buffer.rptr += len;
                }
                catch (System.Exception ex)
                {
                    OnSocketError(ar.AsyncState as Socket);
                }

                if (buffer.Length>0)
                {
                    Send(buffer, callback);
                }
                else
                {
                    // Once drained, the buffer goes back to the pool on the main thread, where the
                    // pool and the send queue are used elsewhere.
                    Loom.QueueOnMainThread(delegate()
                    {
                        buffer.Clear();
                        idle_buffers.Enqueue(buffer);
                        if (null != callback)
                            callback(true);
                    });
                }
            }, null);
        }
        catch (System.Exception ex)
        {
            // A send that cannot even start closes the connection and reports failure, which
            // leaves doSend's buffer at the head of the queue.
            Close();

            if (null != callback)
                callback(false);
        }
    }

    protected void OnReceive(System.IAsyncResult ar2, Socket socket)
    {
        // EndReceive and all parsing run on the main thread, so Process and the callbacks it calls
        // share state with Update without locks.
        Loom.QueueOnMainThread(delegate()
        {

            try
            {
                Buff recvBuff = ar2.AsyncState as Buff;
                int received = socket.EndReceive(ar2);
                // Zero bytes means the peer closed the stream.
                if (0 == received)
                {
                    OnSocketError(socket);
                    return;
                }
                recvBuff.wptr += received;
                Process(recvBuff);

                // Leftover bytes of an incomplete frame move to the start of a fresh buffer, so
                // the next receive has room to fill. For example, after a 50-byte frame is
                // consumed from 70 bytes, 20 bytes move to offset 0 and the next receive starts at
                // 20. With nothing left the buffer rewinds; with nothing consumed it keeps filling
                // after wptr.
                if (0 != recvBuff.rptr && 0 != recvBuff.Length)
                {
                    Buff buf1 = AllocBuffer();
                    Array.Copy(recvBuff.buff, recvBuff.rptr, buf1.buff, 0, recvBuff.Length);
                    buf1.wptr = recvBuff.Length;
                    recvBuff.Clear();
                    idle_buffers.Enqueue(recvBuff);
                    recvBuff = buf1;
                }
                else if (0 == recvBuff.Length)
                {
                    recvBuff.Clear();
                }

                socket.BeginReceive(recvBuff.buff, recvBuff.wptr, recvBuff.buff.Length - recvBuff.wptr, SocketFlags.None, delegate(System.IAsyncResult ar) { OnReceive(ar, socket); }, recvBuff);
            }
            catch (System.Exception ex)
            {
                // Only socket errors close the connection.
                if (ex is SocketException)
                    OnSocketError(socket);
            }
        });
    }
    protected void Process(Buff recvBuf)
    {
        // Loops while a whole 24-byte header is buffered, consuming one complete frame per pass.
        while (recvBuf.Length >= Marshal.SizeOf(typeof(msgHead)))
        {
            msgHead head;

            head = new msgHead();
            // The stream begins at rptr, so its positions count from the start of the frame: the
            // header fills 0..24 and the body follows.
            MemoryStream stream = new MemoryStream(recvBuf.buff, recvBuf.rptr, recvBuf.Length);
            head.Deserialize(stream);

            // A size below the header length or above the 1 MiB buffer can never be completed, so
            // the connection is dropped.
            if (head.size < ProtoMessage.HeadSize || head.size > recvBuf.buff.Length)
            {
                Debug.LogWarning(string.Format("Invalid message size:{0}", head.size));
                Close();
                return;
            }

            // For example, a header saying 50 with only 30 bytes buffered waits for more data.
            if (head.size > recvBuf.Length)
            {
                //incompleted packet, wait for message completed
                break;
            }

            // The frame is consumed before decoding, so heartbeats, unknown types and bodies that
            // fail to decode are skipped without stalling the stream.
            recvBuf.rptr += (int)head.size;

            if (head.opration == (uint)ProtoMessage.Opration.HeartBeat)
            {
                continue;
            } 

            Type type = Framework.IDMapper.GetTypeById(head.type);
            if (null == type)
            {
                Debug.LogWarning(string.Format("Unkown message type id:{0}", head.type));
                continue;
            }
            
            // Caps the stream at this frame's end so the deserializer cannot read into the next
            // frame.
            stream.SetLength(head.size);

            object msg = null;
            try
            {
                msg = Framework.ProtoMapper.Instance.Deserialize(stream, null, type);
            }
            catch (Exception ex)
            {
                Debug.LogException(ex);
                continue;
            }

            System.Action<msgHead, object> callback;
            // Only an Ack whose sign is pending goes to its request callback. Removing the entry
            // first makes each callback fire at most once.
            if (head.opration == (uint)ProtoMessage.Opration.Ack && pendingReqs.TryGetValue(head.sign, out callback))
            {
                pendingReqs.Remove(head.sign);
                callback(head, msg);
            }
            else
            {
                OnMessage onMessage;

                if (m_dictMessageParser.TryGetValue(head.type, out onMessage))
                {
                    onMessage(ref head, msg);
                }
                else
                {
                    Debug.LogWarning("Message hasn't been proccessed type id:" + head.type);
                }
            }
        }
    }

}
