using System;

// The rest of ProtocolBase (TcpClient.cs): what the message classes of ChatProtocol,
// MatchBattleProtocol and RealtimeBattleProtocol share.
public partial class ProtocolBase
{
    /// <summary>
    /// Protocol version a chat request carries after its msgHead (ChatProtocol.*.m_n32Version).
    /// Nested here so that CoopMazeMessageParser, a ProtocolBase, finds it before System.Version.
    /// </summary>
    public enum Version
    {
        SERVER_VERSION = 1,
    }

    /// <summary>
    /// The finished frame of a message written with Message (head first): Result() sets head.size,
    /// and only the written bytes are returned.
    /// </summary>
    public static byte[] ToBytes(Message message)
    {
        byte[] bytes = new byte[message.Length()];
        Array.Copy(message.Result(), bytes, bytes.Length);
        message.Close();
        return bytes;
    }
}
