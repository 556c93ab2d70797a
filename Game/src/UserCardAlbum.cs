using System.Collections.Generic;
using LitJson;

/// <summary>The card ids the player has ever collected (card.php?do=GetUserCardIds, data.CardIds).</summary>
public class UserCardAlbum
{
    List<string> m_listUserCardAlbum = new List<string>();

    public UserCardAlbum(JsonData data)
    {
        for (int i = 0; i < data.Count; i++)
        {
            m_listUserCardAlbum.Add(data[i].ToString());
        }
    }
}
