/*
 * Provides a raw TCP client with a length-prefixed binary format, and a MonoBehaviour that keeps
 * such a client connected by heartbeat. ActiveClient checks the link every frame and sends
 * heartbeats at a set interval. It reconnects when a connect attempt or the wait for heartbeat
 * replies exceeds the timeout. TcpClient copies each outgoing block into a queue and drains the
 * queue in order. On the main thread it cuts received bytes into frames and passes each to the
 * handler registered for its 2-byte type; a frame's 4-byte size counts the bytes after it.
 * ProtocolBase.Message builds and reads such frames using native struct layout.
 */
using System;
using System.Net.Sockets;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using UnityEngine;

public abstract class ActiveClient : MonoBehaviour
{
    // Properties

    private TcpClient client;
	/// <summary>
	/// Subclasses send their protocol's heartbeat here and call OnHeartbeatAck when its reply
	/// arrives; without acks, Update drops the link once timeout passes.
	/// </summary>
	protected abstract void SendHeartbeat();
    /// <summary>
    /// Created on first access and kept afterwards; Close does not discard it, so reconnects reuse
    /// the same object.
    /// </summary>
    public TcpClient Client { get { if (null == client) client = new TcpClient(); return client; } }
    public string host { get; protected set; }
    public int port { get; protected set; }
    public bool working { get; protected set; }
    public float heartbeatInterval { get; set; }
    public float timeout { get; set; }
    public float heartbeatTimer { get; protected set; }
    public float lastHeartbeat { get; protected set; }
    public bool Connecting { get; protected set; }

    public virtual void Init()
    {
        
    }
    
    protected void OnHeartbeatAck()
    {
        // Time.realtimeSinceStartup ignores Time.timeScale, so timeouts follow real time.
        lastHeartbeat = Time.realtimeSinceStartup;
    }
    protected virtual void OnConnect(bool sucess)
    {
        
    }
    protected virtual void OnConnectionLost()
    {
        
    }
    
    // ------------------------------------------------------------------------------------

    public void StartWork(string ip, int port)
    {
        host = ip;
        this.port = port;
        working = true;

        Connect();
    }

    protected void Update()
    {
        if (!working)
            return;

        if (Connecting)
        {
            // Connect set lastHeartbeat when the attempt began, so this measures how long the
            // connect has been pending. Past timeout the attempt is abandoned and started again.
            if (Time.realtimeSinceStartup - lastHeartbeat > timeout)
            {
                Client.Close();
                Connecting = false;
                OnConnect(false);
                Connect();
            }
            return;
        }
        
        // With timeout 10 and heartbeatInterval 3, heartbeats go out at about 3, 6 and 9 seconds;
        // if none is acknowledged, the link is dropped just after 10.
        if (!Client.Connected || Time.realtimeSinceStartup - lastHeartbeat > timeout)
        {
            Client.Close();
            Connecting = false;
            OnConnectionLost();
            Connect();
            return;
        }


        if (Time.realtimeSinceStartup - heartbeatTimer > heartbeatInterval)
        {
            heartbeatTimer = Time.realtimeSinceStartup;
            SendHeartbeat();
        }
    }

    void Connect()
    {

        // Returning early on a live connection keeps repeated calls from opening a second socket.
        if (Client.Connected)
            return;            

        Connecting = true;
        // Both timers restart so that Update counts the connect timeout from now.
        heartbeatTimer = Time.realtimeSinceStartup;
        lastHeartbeat = Time.realtimeSinceStartup;
        Client.Connect(host, port, delegate(bool result)
        {
            // For async results TcpClient runs this callback on the main thread, so Update sees
            // the flag change between frames.
            Connecting = false;
            if (result)
            {
                heartbeatTimer = Time.realtimeSinceStartup;
                lastHeartbeat = Time.realtimeSinceStartup;
                // The first heartbeat goes out at once instead of after one interval.
                SendHeartbeat();
            }
            else
            {
                Client.Close();
            }
            OnConnect(result);
        });
    }

    public void StopWork()
    {
        Client.Close();
        Connecting = false;
        working = false;
    }
}


public partial class ProtocolBase
{

    /// <summary>
    /// Builds or reads one frame in a fixed buffer. The parameterless constructor prepares a
    /// MAX_MESSAGE_SIZE buffer and the stream that the Add methods and Result write to. The byte[]
    /// constructor only reads, walking nRead forward from 0.
    /// </summary>
    public class Message
    {
        private MemoryStream m_objMessage;
        private byte[] buff;

        private int nRead = 0;
        public Message()
        {
            buff = new byte[MAX_MESSAGE_SIZE];
            m_objMessage = new MemoryStream(buff);
            m_objMessage.Seek(0, System.IO.SeekOrigin.Begin);
        }
        public Message(byte[] buff)
        {
            this.buff = buff;
            this.nRead = 0;
        }

        public void AddObject(System.Object obj)
        {
            // Values are written in their marshalled in-memory layout, so byte order is that of
            // the machine.
            byte[] buffer = StructToBytes(obj);

            m_objMessage.Write(buffer, 0, buffer.Length);
        }

        public void AddString(string obj)
        {          
            byte[] buff = System.Text.Encoding.UTF8.GetBytes(obj);
            AddBytes(buff);            
        }

        public void AddBytes(byte[] b) 
        {
            // Strings and byte arrays are written as a 4-byte length followed by the bytes.
            AddObject(b.Length);
            m_objMessage.Write(b, 0, b.Length);
        }

        public System.Object ReadObject(System.Type type)
        {
            int len = Marshal.SizeOf(type);
            // Reading past the end of the buffer logs an error and returns null.
            if (nRead + len > buff.Length)
            {
                Debug.LogError("Message read type:" + type +"  error, buff too short");
                return null;
            }            
            object obj = BytesToStruct(buff, nRead, type);            
            nRead += len;
            return obj;
        }
        public T ReadObject<T>()
        {
            return (T)ReadObject(typeof(T));
        }

        public msgHead ReadHead()
        {
            // The header can only be read first, from offset 0.
            if (nRead != 0)
            {
                throw new System.Exception("ReadHead not happened at the begining of the message!");
            }

            return (msgHead)ReadObject(typeof(msgHead));
        }
        public short ReadShort()
        {
            return (short)ReadObject(typeof(short));
        }
        public int ReadInt()
        {
            return (int)ReadObject(typeof(int));
        }
        public string ReadString()
        {  
            // Expects the same 4-byte length prefix that AddBytes writes.
            int contentLength = (int)ReadObject(typeof(int));

            string s = System.Text.Encoding.UTF8.GetString(buff, nRead, contentLength);
            nRead += contentLength;

            return s;
        }

        public byte[] ReadBytes()
        {
            int contentLength = (int)ReadObject(typeof(int));

            byte[] s = new byte[contentLength];
            Array.Copy(buff, nRead, s, 0, contentLength);
            nRead += contentLength;

            return s;
        }

        public byte[] Result()
        {
            // Overwrites the frame's first 4 bytes with the total length minus those 4 bytes,
            // matching msgHead.size. For example, a 6-byte header followed by one int gives 10
            // bytes and a size of 6.
            int totalSize = (int)m_objMessage.Position;
            m_objMessage.Seek(0, System.IO.SeekOrigin.Begin);
            byte[] buffer = StructToBytes(totalSize-4);
            m_objMessage.Write(buffer, 0, buffer.Length);
            // Restores the position so that Length and later writes continue at the end.
            m_objMessage.Seek(totalSize, System.IO.SeekOrigin.Begin);

            // Returns the whole backing buffer; only the first Length() bytes form the frame.
            return buff;
        }

        public int Length() { return (int)m_objMessage.Position; }

        public void Close()
        {
            m_objMessage.Dispose();
        }
    }

    public const uint MAX_MESSAGE_SIZE = 65532;

    // ------------------------------------------------------------------------------------

    [Serializable]
    [StructLayout(LayoutKind.Explicit,Pack = 1, Size = 2 + 4)]
    public struct msgHead
    {
        /// <summary>
        /// size counts the bytes after itself: the 2-byte type plus the payload. The struct
        /// marshals to 6 bytes.
        /// </summary>
        [FieldOffset(0)]
        public int size;
        [FieldOffset(4)]
        public ushort type;

        public msgHead(ushort id)
        {
            // A header alone has size 2, just the type field.
            this.size = 2;
            this.type = id;
        }

        /// <summary>
        /// Total frame length, including the 4-byte size field.
        /// </summary>
        public int length { get { return size+4; } }
    }

    [Serializable]
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct NullMsg
    {
        public msgHead head;
        public int getTotalSize()
        {
            // Adds the 4 bytes of the int size field to head.size, giving the full frame length,
            // as msgHead.length does.
            return head.size + Marshal.SizeOf(head.size.GetType());
        }
    }

    // ------------------------------------------------------------------------------------
    public static byte[] StructToBytes(object obj)
    {
        // Each call uses its own short-lived unmanaged buffer and returns a fresh array of exactly
        // the marshalled size.
        int size = Marshal.SizeOf(obj);
        IntPtr buffer = Marshal.AllocHGlobal(size);
        Marshal.StructureToPtr(obj, buffer, false);
        byte[] bytes = new byte[size];
        Marshal.Copy(buffer, bytes, 0, size);
        Marshal.FreeHGlobal(buffer);
        return bytes;
    }
    public static object BytesToStruct(byte[] buf, int startindex, Type type)
    {
        int size = Marshal.SizeOf(type);
        if (buf.Length - startindex < size)
        {
            DebugLog.LogError("BytesToStruct Error: buf length not match structure");
        }
        // Copies size bytes from startindex into unmanaged memory and marshals them into a new
        // boxed struct.
        IntPtr buffer = Marshal.AllocHGlobal(size);
        Marshal.Copy(buf, startindex, buffer, size);
        object obj = Marshal.PtrToStructure(buffer, type);
        Marshal.FreeHGlobal(buffer);
        return obj;
    }

    public static object BytesToStruct(byte[] buff, Type type) { return BytesToStruct(buff, 0, type); }
}


public class TcpClient   
{
    protected Socket clientSocket;

    public bool Connected { get { return (null != clientSocket) ? clientSocket.Connected : false; } }

    MemoryStream m;

    protected Queue<SendBuff> sendBuffers = new Queue<SendBuff>();
    
    public class SendBuff
    {
        public byte[] buff;
        public int offset;
        public int length;

        public SendBuff(byte[] buff, int offset, int length)
        {
            // The data is copied, so the caller may reuse its array once Send returns. offset and
            // length then track the unsent part of the copy.
            this.buff = new byte[length];
            Array.Copy(buff, offset, this.buff, 0, length);
            this.offset = 0;
            this.length = length;
        }
    }
    
    public class RecvBuff
    {
        public int wptr = 0;
        public int rptr = 0;
        public byte[] buff = new byte[1024 * 64];

        public int Length { get { return wptr - rptr; } }

        public void Clear()
        {
            rptr = 0;
            wptr = 0;
        }
    }
    protected Queue<RecvBuff> idle_buffers = new Queue<RecvBuff>();

    public byte[] sendBuff = new byte[1024 * 64];

    public delegate bool MsgHandler(byte[] buffer);
    /// <summary>
    /// Handlers are keyed by the 2-byte header type; registering an id again replaces its handler.
    /// </summary>
    protected Dictionary<ushort, MsgHandler> message_handler = new Dictionary<ushort,MsgHandler>();
    
    public TcpClient()
    {
        m = new MemoryStream(sendBuff);
        m.SetLength(0);
    }

    public void RegisterMsg(ushort id, MsgHandler handler)
    {
        message_handler[id] = handler;
    }

    public string ip { get; protected set; }
    public int port { get; protected set; }

    RecvBuff AllocBuffer()
    {
        if (idle_buffers.Count <= 0)
        {
            return new RecvBuff();
        }
        else
        {
            return idle_buffers.Dequeue();
        }
    }
    
    // ------------------------------------------------------------------------------------
    public void Connect(string ipString, int port, System.Action<bool> callback)
    {
        DebugLog.Log("Try to Connect to " + ipString + ":" + port);
        try
        {
            // Any existing socket is closed first, which also discards its unsent data.
            if (null != clientSocket)
                Close();

            ip = ipString;
            this.port = port;
            clientSocket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
            // Kept as a local so a late callback from a replaced attempt uses and checks its own
            // socket.
            Socket socket = clientSocket;
            clientSocket.BeginConnect(ipString,port, delegate(System.IAsyncResult ar2)
            {
                try
                {
                    socket.EndConnect(ar2);

                    RecvBuff recvBuff = AllocBuffer();
                    socket.BeginReceive(recvBuff.buff, 0, recvBuff.buff.Length, SocketFlags.None, new System.AsyncCallback(OnReceive), recvBuff);
                    Loom.QueueOnMainThread(delegate()
                    {
                        callback(true);
                    });
                }
                catch (System.Exception ex)
                {
                    UnityEngine.Debug.LogException(ex);
                    DebugLog.Log("Connect to " + ipString + ":" + port + " Failed.");
                    // A failure from an attempt that a newer Connect has replaced is ignored.
                    if (socket != clientSocket)
                        return;
                    Close();
                    Loom.QueueOnMainThread(delegate()
                    {
                        callback(false);
                    });
                    return;
                }
                DebugLog.Log("Connect to " + ipString + ":" + port + " Succeed.");

            }, null);
        }
        catch (System.Exception ex)
        {
            clientSocket = null;
            // A connect that fails to start reports at once, on the calling thread.
            callback(false);
        }
    }

    public void Close()
    {
        if (null != clientSocket)
        {
            clientSocket.Close();
            clientSocket = null;
        }
        // Queued sends are dropped together with the socket.
        sendBuffers.Clear();
    }

   
    // ------------------------------------------------------------------------------------
    public void Send(byte[] buffer, int length)
    {
        Send(buffer, 0, length);
    }
    public void Send(byte[] buffer, int offset, int length)
    {
        if (!clientSocket.Connected)
            return;

        try
        {
            sendBuffers.Enqueue(new SendBuff(buffer, offset, length));
            // If an earlier block is still being sent, this one waits in the queue and OnSend
            // starts it after the earlier blocks finish, which keeps the order.
            if (sendBuffers.Count > 1)
                return;
            // The first block goes out from the caller's array. Its queued copy holds the same
            // bytes from offset 0, and OnSend sends any remainder from that copy.
            clientSocket.BeginSend(buffer, offset, length, SocketFlags.None, new System.AsyncCallback(OnSend), null);
        }
        catch (Exception ex)
        {
            UnityEngine.Debug.LogException(ex);
        }
    }

    protected void OnSend(System.IAsyncResult ar)
    {
        Loom.QueueOnMainThread(delegate()
        {
            // The connection may have been stopped before the send's end reaches the main thread, as OnReceive allows for.
            if (null == clientSocket)
                return;
            int result = clientSocket.EndSend(ar);

            SendBuff buffer = sendBuffers.Peek();
            // For example, 100 bytes with 60 sent leaves offset 60 and length 40 to send from the
            // copy.
            buffer.offset += result;
            buffer.length -= result;

            if (buffer.length > 0)
            {
                clientSocket.BeginSend(buffer.buff, buffer.offset, buffer.length, SocketFlags.None, new System.AsyncCallback(OnSend), null);
            }
            else
            {
                // A fully sent block is removed, and the next queued block, if any, is started.
                sendBuffers.Dequeue();
                if (sendBuffers.Count == 0)
                    return;
                SendBuff buff = sendBuffers.Peek();
                clientSocket.BeginSend(buff.buff, buff.offset, buff.length, SocketFlags.None, new System.AsyncCallback(OnSend), null);
            }
        }); 
    }

    protected void OnReceive(System.IAsyncResult ar2)
    {
        Loom.QueueOnMainThread(delegate()
        {
            try
            {
                if (null == clientSocket)
                    return;
                RecvBuff recvBuff = ar2.AsyncState as RecvBuff;
                // The receive buffer comes back as the async state given to BeginReceive.
                recvBuff.wptr += clientSocket.EndReceive(ar2);

                Process(recvBuff);
                // A message's handler may have stopped the connection (a match found closes the matchmaking link).
                if (null == clientSocket)
                    return;

                // Leftover bytes of an incomplete frame move to the start of a fresh pooled
                // buffer. A fully consumed buffer rewinds, and a buffer with nothing consumed
                // keeps filling after wptr.
                if (0 != recvBuff.rptr && 0 != recvBuff.Length)
                {
                    RecvBuff buf1 = AllocBuffer();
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

                clientSocket.BeginReceive(recvBuff.buff, recvBuff.wptr, recvBuff.buff.Length - recvBuff.wptr, SocketFlags.None, new System.AsyncCallback(OnReceive), recvBuff);
            }
            catch (System.Exception ex)
            {
                UnityEngine.Debug.LogException(ex);
            }
        });
    }
    protected virtual void Process(RecvBuff recvBuf)
    {
        // A frame's size can only be read once the 6-byte header is buffered.
        while (recvBuf.Length >= Marshal.SizeOf(typeof(ProtocolBase.NullMsg)))
        {
            ProtocolBase.NullMsg msg = (ProtocolBase.NullMsg)ProtocolBase.BytesToStruct(recvBuf.buff, recvBuf.rptr, typeof(ProtocolBase.NullMsg));

            int totalSize = msg.getTotalSize();
            // A size shorter than a header or longer than the 64 KiB buffer can never be
            // completed, so the connection is closed.
            if (totalSize < Marshal.SizeOf(typeof(ProtocolBase.NullMsg)) || totalSize > recvBuf.buff.Length)
            {
                DebugLog.LogWarning("Invalid message size:" + msg.head.size);
                Close();
                break;
            }

            if (recvBuf.Length >= totalSize)
            {
                MsgHandler handler;
                if (message_handler.TryGetValue(msg.head.type, out handler))
                {
                    // The handler gets a copy of everything from this frame to the end of the
                    // buffered data, so it may also hold following frames and must rely on its own
                    // header's size. For example, with 20 bytes buffered and a size field of 10,
                    // the handler sees 20 bytes and rptr moves by 14.
                    byte[] buffERR = new byte[recvBuf.Length];
                    Array.Copy(recvBuf.buff, recvBuf.rptr, buffERR, 0, recvBuf.Length);
                    handler(buffERR);
                }
                else
                {
                    DebugLog.LogWarning("Unkown message type id:" + msg.head.type);
                }
                // The frame is consumed whether or not a handler exists, and the handler's return
                // value is not used.
                recvBuf.rptr += msg.getTotalSize();
            }
            else
            {
                break;
            }
        }
    }
}
