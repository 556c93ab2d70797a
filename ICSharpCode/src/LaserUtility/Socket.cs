/*
 * Defines socket enums and a Socket class whose members perform no I/O. Connected reports false,
 * the Begin methods return null, and the End, Send and Receive methods report zero bytes. A caller
 * therefore sees a connection that never opens and never transfers data.
 */
using System;
using System.IO;

namespace LaserUtility
{
    public enum SocketOptionName
    {
        SendTimeout = 0
    }

    public enum AddressFamily
    {
        Unknown = -1,
        Unspecified = 0,
        InterNetwork = 2,
        InterNetworkV6 = 23
    }

    public enum SocketOptionLevel
    {
        Socket = 0
    }

    public enum SocketType
    {
        Unknown = -1,
        Stream = 1,
        Dgram = 2
    }

    public enum ProtocolType
    {
        Unknown = -1,
        Unspecified = 0,
        Tcp = 6,
        Udp = 17
    }

    public enum SocketFlags
    {
        None = 0
    }

    public class Socket
    {
        public Socket(AddressFamily addressFamily, SocketType socketType, ProtocolType protocolType)
        { 
        }

        /// <summary>
        /// This is false even after Connect or EndConnect has been called.
        /// </summary>
        public bool Connected
        {
            get
            {
                return false;
            }
        }

        public void Close()
        {
        }

        /// <summary>
        /// Returns null and never invokes the callback, so code that waits for the callback to
        /// complete is never resumed.
        /// </summary>
        public IAsyncResult BeginConnect(string host, int port, AsyncCallback callback, object state)
        {
            return null;
        }

        public void EndConnect(IAsyncResult result)
        {
        }

        public IAsyncResult BeginSend(byte[] buffer, int length, int size, SocketFlags flags, AsyncCallback callback, object state)
        {
            return null;
        }

        /// <summary>
        /// Returns zero whatever is passed in, including a null result from BeginSend.
        /// </summary>
        public int EndSend(IAsyncResult ar)
        {
            return 0;
        }

        public IAsyncResult BeginReceive(byte[] buffer, int offset, int length, SocketFlags flags, AsyncCallback callback, object state)
        {
            return null;
        }

        /// <summary>
        /// A zero count is what callers get back, so a loop that reads until zero ends at once.
        /// </summary>
        public int EndReceive(IAsyncResult ar)
        {
            return 0;
        }

        public void Connect(string host, int port)
        {
        }

        public int Send(byte[] buffer, int offset, int size, SocketFlags socketFlags)
        {
            return 0;
        }

        public int Receive(byte[] buffer, int offset, int length, SocketFlags flags)
        {
            return 0;
        }
    }
}
