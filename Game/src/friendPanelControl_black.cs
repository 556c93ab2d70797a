/*
 * Fills one row of a friend search or application list from a JSON record and reports clicks to
 * the interface that owns it. Init_ names the row by position, loads the head picture
 * asynchronously, formats win rate, rank, level and nickname, and then clears the highlight. A
 * click lights the highlight and passes the uid and row object to the parent, chosen by the source
 * string.
 */
using System;
using LitJson;
using UnityEngine;

public class friendPanelControl_black : MonoBehaviour
{

    public GameObject m_objHeaderPic;
    public GameObject m_objWinRate;
    public GameObject m_objRank;
    public GameObject m_objLevel;
    public GameObject m_objName;
    public GameObject m_objButtonBackground;
    public BoxCollider m_objBigCollider;
    public BoxCollider m_objSmallCollider;

    GameObject m_Parent;
    string m_strUid;
    /// <summary>
    /// Source name compared in OnClick; only "friendSearchInterface" and "FriendApplyInterface"
    /// forward the click.
    /// </summary>
    string m_Src;

    public UISprite shine;

    public GameObject Init_(int n32Pos, JsonData data, string src,GameObject parent)
    {
        m_Src = src;
        m_Parent = parent;
        gameObject.name = "friendPanel_black_" + n32Pos;

        m_strUid = data["Uid"].ToString();

        UITexture headPic = m_objHeaderPic.GetComponent<UITexture>();

        string headPath = string.Empty;
        // Sex is passed only when the record contains it; otherwise the single-argument head path
        // is used.
        if (data.Contains("Sex"))
        {
            headPath = Common.GetCardHeadPath(data["Avatar"].ToString(), data["Sex"].ToString());
        }
        else
        {
            headPath = Common.GetCardHeadPath(data["Avatar"].ToString());
        }

        ResourceSystem.LoadAsync(
            headPath,
            (asset) =>
            {
                headPic.mainTexture = asset as Texture;
            }
        );

        UILabel win_rate = m_objWinRate.GetComponent<UILabel>();
        int win = int.Parse(data["Win"].ToString());
        int lose = int.Parse(data["Lose"].ToString());
        // With no games played there is nothing to divide by. Otherwise integer division rounds
        // down: 3 wins and 1 loss give 300/4 = 75, shown as 75%; 1 win and 2 losses give 33%.
        if (win == 0 && lose == 0)
        {
            win_rate.text = "0%";
        }
        else
        {
            win_rate.text = (win * 100 / (win + lose)).ToString()+'%';
        }

        UILabel rank = m_objRank.GetComponent<UILabel>();
        rank.text = data["Rank"].ToString();
        // A rank of 0 is shown as a dash.
        if (rank.text == "0")
        {
            rank.text = "-";
        }

        UILabel level = m_objLevel.GetComponent<UILabel>();
        // The level is written only when the level object carries a UILabel.
        if(level != null)
        {
            level.text = data["Level"].ToString();
        }

        UILabel name = m_objName.GetComponent<UILabel>();
        name.text = data["NickName"].ToString();

        PrimaryColor();
        // Returns the row's own object so the caller can keep it and destroy it later.
        return gameObject;
    }

    void OnClick()
    {
        // Makes the highlight visible; PrimaryColor hides it again by setting alpha to 0.
        Color c = shine.color;
        c.a = 255F;
        shine.color = c;
        if (m_Src == "friendSearchInterface")
        {
            friendSearchInterface friendSearch = m_Parent.GetComponent<friendSearchInterface>();
            friendSearch.SetSelectFriend(m_strUid,gameObject);
        }
        else if (m_Src == "FriendApplyInterface")
        {
            FriendApplyInterface friendApply = m_Parent.GetComponent<FriendApplyInterface>();
            friendApply.SetSelectFriend(m_strUid,gameObject);
        }
    }

    public void PrimaryColor()
    {
        Color c = shine.color;
        c.a = 0.0F;
        shine.color = c;
    }
}
