/*
 * Displays one friend row from cached friend data and switches it between a battle view and an
 * energy view. Init looks the friend up by id in UserData, fills picture, win rate, rank, level
 * and name, and enables the energy buttons from the friend's flags. The list calls Status when it
 * fills a row and on every mode change. Update resizes the two click colliders from the
 * background's scale every frame.
 */
using UnityEngine;

public class friendPanelControl_blue : MonoBehaviour
{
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

    private GameObject m_objInterface;
    private string m_strFriendId;

    public string GetFriendId()
    {
        return m_strFriendId;
    }
    public Friend Data
    {
        get;
        protected set;
    }

    public void Init(string id, GameObject obj)
    {
        m_objInterface = obj;
        m_strFriendId = id;
        // Every field shown below reads from this Friend, so the id must exist in the cached
        // friend list.
        Data = UserData.Instance.Friends.GetFriend(id);
        UITexture headPic = m_objHeaderPic.GetComponent<UITexture>();

        string headPath = string.Empty;
        headPath = Common.GetCardHeadPath(Data.Avatar, Data.Sex);
        ResourceSystem.LoadAsync(
            headPath,
            (asset) =>
            {
                headPic.mainTexture = asset as Texture;
            }
        );

        UILabel win_rate = m_objWinRate.GetComponent<UILabel>();
        // WinRate comes already computed in the friend data; only a percent sign is appended.
        win_rate.text = Data.WinRate + "%";

        UILabel rank = m_objRank.GetComponent<UILabel>();
        rank.text = Data.Rank.ToString();
        // A rank of 0 is shown as a dash.
        if (rank.text == "0")
        {
            rank.text = "-";
        }

        UILabel level = m_objLevel.GetComponent<UILabel>();
        level.text = Data.Level + string.Empty;
        
        UILabel name = m_objName.GetComponent<UILabel>();
        name.text = Data.Name;


        // Each button is enabled only while the friend's matching energy flag is true.
        m_btnEnergySurplus.isEnabled = Data.EnergySurplus;
        m_btnEnergySend.isEnabled = Data.EnergySend;
    }
    //更新显示状态
    public void Status(bool battle) {
        // Exactly one of the two views is active after each call.
        if (battle) {
            m_objEnergy.SetActive(false);
            m_objbattle.SetActive(true);
        }
        else {
            m_objbattle.SetActive(false);
            m_objEnergy.SetActive(true);
        }
    }

    //更新碰撞盒大小
    void Update()
    {
        // 计算宽度
        m_objBigCollider.size = new Vector3(m_objUIBackground.transform.localScale.x, m_objUIBackground.transform.localScale.y + 20, m_objBigCollider.size.z);
        // Centring x at half the width makes the box span from x 0 to the width. With a 300 by 80
        // background, the big box is 300 by 100 and centred at (150, 10). The small box matches
        // the background size and keeps its own y and z centre.
        m_objBigCollider.center = new Vector3(m_objUIBackground.transform.localScale.x / 2, 10, m_objBigCollider.center.z);
        m_objSmallCollider.size = new Vector3(m_objUIBackground.transform.localScale.x, m_objUIBackground.transform.localScale.y, m_objSmallCollider.size.z);
        m_objSmallCollider.center = new Vector3(m_objSmallCollider.size.x / 2, m_objSmallCollider.center.y, m_objSmallCollider.center.z);
    }

    void OnClickFriend()
    {
        PlayerInfo.ShowOther(m_strFriendId, true);
    }

    void OnClickInviteBattle() {
        // Sends a realtime battle invite using the stored id and the name from Data.
        RealtimeBattleMessageParser.RequestRealtimeBattleInvite(m_strFriendId, Data.Name);
    }
}
