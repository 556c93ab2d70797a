/*
 * Shows one blocked player as a row of the blacklist screen. Init stores the player id and finds
 * that player's record in the list already fetched by the owning BlackListInterface. It then fills
 * the avatar, win rate, rank, level and name widgets from that record. Update keeps two colliders
 * sized to the background's scale on every frame. Clicking release removes the id from the
 * BlackList singleton and makes the owning screen fetch its list again. Init must run before that
 * click handler, because Init is what sets blackListInterface.
 */
using UnityEngine;
using System.Collections.Generic;
public class BalckPanelControl_blue: MonoBehaviour
{
    private string  m_strBlackId;
    public GameObject m_objHeaderPic;
    public GameObject m_objWinRate;
    public GameObject m_objRank;
    public GameObject m_objLevel;
    public GameObject m_objName;
    public UIButton m_btnEnergySurplus;
    public UIButton m_btnEnergySend;
    public GameObject m_objUIBackground;
    public BoxCollider m_objBigCollider;
    public BoxCollider m_objSmallCollider;
    public GameObject m_objbattle;
    public GameObject m_objEnergy;

    private BlackListInterface blackListInterface;

    public string GetBlackId
    {
        get
        {
            return m_strBlackId;
        }
    }
    public void Init( string id ,GameObject obj)
    {
        m_strBlackId = id;
        blackListInterface = obj.GetComponent<BlackListInterface>();
        // The id comes from m_listblacks itself, because BlackListInterface builds each row from
        // that list by index, so a matching record is expected; the lines below read friend
        // without a null check.
        Friend friend = blackListInterface.m_listblacks.Find(x => x.UID == id);

        UITexture objTexture = m_objHeaderPic.GetComponent<UITexture>();
        string icon_path = string.Empty;

        icon_path = Common.GetCardHeadPath(friend.Avatar, friend.Sex);
        // The texture is assigned only when the asynchronous load finishes, which may happen after
        // the labels below are already filled.
        ResourceSystem.LoadAsync(icon_path, delegate(Object asset)
        {
            objTexture.mainTexture = asset as Texture;
        });

        UILabel label_winRate = m_objWinRate.GetComponent<UILabel>();
        label_winRate.text = friend.WinRate + "%";

        UILabel label_rank = m_objRank.GetComponent<UILabel>();
        label_rank.text = friend.Rank.ToString();

        // The check runs on the text after conversion, so a rank of 0 is shown as "-" and any
        // other rank shows its number.
        if( label_rank.text == "0" )
        {
            label_rank.text = "-";
        }

        UILabel label_level = m_objLevel.GetComponent<UILabel>();
        label_level.text = friend.Level + string.Empty;

        UILabel label_name = m_objName.GetComponent<UILabel>();
        label_name.text = friend.Name;

    }

    void Update()
    {
        // The big collider is 20 units taller than the background and is centered at y 10, which
        // puts the extra height on one side. The center x is half the width, so the box starts at
        // the row's left edge; for example, a scale x of 400 gives a center of 200 and a span from
        // 0 to 400.
        m_objBigCollider.size = new Vector3(m_objUIBackground.transform.localScale.x, m_objUIBackground.transform.localScale.y + 20, m_objBigCollider.size.z );
        m_objBigCollider.center = new Vector3(m_objUIBackground.transform.localScale.x / 2, 10, m_objBigCollider.center.z);

        m_objSmallCollider.size = new Vector3(m_objUIBackground.transform.localScale.x, m_objUIBackground.transform.localScale.y, m_objSmallCollider.size.z);
        // The center uses the size x set on the previous line, which is again half the background
        // width.
        m_objSmallCollider.center = new Vector3(m_objSmallCollider.size.x/2, m_objSmallCollider.center.y , m_objSmallCollider.center.z);
    }
    void OnClickreleaseShielding()
    {
        // SetRefresh(true) starts a new fetch of the remaining ids, and that fetch rebuilds every
        // row, including this one.
        Singleton<BlackList>.Instance.Remove(m_strBlackId);
        blackListInterface.SetRefresh(true);
    }
}
