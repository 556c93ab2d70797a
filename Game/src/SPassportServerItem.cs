/*
 * Wraps one "serverlist" entry from the login service reply and exposes its fields as strings.
 * Each property looks up its key and calls ToString on every access, so nothing is read or checked
 * at construction.
 */
using LitJson;

public class SPassportServerItem
{
    /// <summary>
    /// Keeps the JsonData passed in; SPassportServer builds one wrapper per list element.
    /// </summary>
    JsonData m_pobjData;
    
    public SPassportServerItem(JsonData data)
    {
        m_pobjData = data;
    }

    /// <summary>
    /// getSPassportServerItem compares ids such as defaultsid against this value.
    /// </summary>
    public string SPP_ID
    {
        get { return m_pobjData["ServerId"].ToString(); }
    }

    public string SPP_NAME
    {
        get { return m_pobjData["ServerName"].ToString(); }
    }

    public string SPP_STATUS
    {
        get { return m_pobjData["ServerStatus"].ToString(); }
    }

    /// <summary>
    /// loginGameServer copies this into GameClient's host before logging in to the game server.
    /// </summary>
    public string SPP_URL
    {
        get { return m_pobjData["ServerUrl"].ToString(); }
    }

    public string SPP_CHATHOST
    {
        get { return m_pobjData["ServerChatHost"].ToString(); }
    }

    public string SPP_CHATPORT
    {
        get { return m_pobjData["ServerChatPort"].ToString(); }
    }

    public string SPP_HASROLE
    {
        get { return m_pobjData["ServerHasRole"].ToString(); }
    }

    public string SPP_EXT1
    {
        get { return m_pobjData["ServerExt1"].ToString(); }
    }

    public string SPP_EXT2
    {
        get { return m_pobjData["ServerExt2"].ToString(); }
    }

    public string SPP_EXT3
    {
        get { return m_pobjData["ServerExt3"].ToString(); }
    }

}
