/*
 * Wraps one friend record held as LitJson data and exposes its fields as typed properties. Nothing
 * is cached: each getter reads the stored data again and parses numbers from their text form. The
 * two energy setters write back into that same data, so later reads see the change.
 */
using LitJson;

public class Friend
{
    /// <summary>
    /// Held by reference, so the energy setters also change the caller's JsonData.
    /// </summary>
    JsonData m_pobjData;

    public Friend(JsonData data)
    {
        m_pobjData = data;
    }

    public string UID             { get{ return m_pobjData["Uid"].ToString(); } }

    public string Name            { get{ return m_pobjData["NickName"].ToString(); } }

    public int    Level           { get{ return int.Parse(m_pobjData["Level"].ToString()); } }

    public int    Rank            { get{ return int.Parse(m_pobjData["Rank"].ToString()); } }

    public string Sex             { get{ return m_pobjData["Sex"].ToString(); } }
    
    public string Avatar          { get { return m_pobjData["Avatar"].ToString(); } }
    
    public string LastLogin       { get { return m_pobjData["LastLogin"].ToString(); } }
    
    public string LegionName      { get { return m_pobjData["LegionName"].ToString(); } }

    public string Coins      { get { return m_pobjData["Coins"].ToString(); } }
    
    public int FriendNum        { get { return int.Parse(m_pobjData["FriendNum"].ToString()); } }

    public int FriendNumMax     { get { return int.Parse(m_pobjData["FriendNumMax"].ToString()); } }

    /// <summary>
    /// Example: 12 friends with a maximum of 50 gives "12/50".
    /// </summary>
    public string FriendCondition  { get { return FriendNum + "/" + FriendNumMax; } }

   public int    Win          { get { return int.Parse(m_pobjData["Win"].ToString()); } }

   public int    Lose            { get { return int.Parse(m_pobjData["Lose"].ToString()); } }

   public float  WinRate     {
       get {
               // Integer division happens before the float conversion. Win 2 and Lose 1 gives
               // 200/3 = 66, not 66.67. With no games played, it returns 0 instead of dividing by
               // zero.
               return(Win == 0 && Lose == 0)? 0 : Win*100/(Win + Lose);
       }
    }

    public bool EnergySurplus {
        get {
            // Any nonzero stored number reads as true.
            return int.Parse(m_pobjData["FEnergySurplus"].ToString())!=0?true:false;
            
        }
        set {
            if(value)
            {
                // Stored as the number 1 or 0, so the getter's int.Parse can read it back.
                m_pobjData["FEnergySurplus"] = 1;
            }
            else
            {
                m_pobjData["FEnergySurplus"] = 0;
            }
        }
    }
    public bool EnergySend  {
        get {
            return int.Parse(m_pobjData["FEnergySend"].ToString())!=0?true:false;
        }
        set {
            if(value)
            {
                m_pobjData["FEnergySend"] = 1;
            }
            else
            {
                m_pobjData["FEnergySend"] = 0;
            }
        }
    }
}
