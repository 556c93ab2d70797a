/*
 * Fills one reward row from JSON. Init stores the row data, writes the rank-range or level label
 * for the two row types it knows, and passes the nested "award" object to SetAward. SetAward picks
 * an icon, a type label, a name and a count from the numeric AwardType. Card-based awards load
 * their head picture asynchronously, so the texture can appear after the rest of the row.
 * OnClickTex later reads the stored row to open card details.
 */
using UnityEngine;
using LitJson;

public class AwardTarget : UnityEngine.MonoBehaviour
{
    public UISprite m_sprHeaderPic;             // 奖励图标
    public UITexture m_texHeaderPic;            // 英雄|碎片图标
    public UILabel m_labelCoin;                 // 奖励数量
    public UILabel m_labelRankNum;              // 排名数量
    public StringIDLabel m_strlabelType;        // 奖励类型
    public UILabel m_lblAwardDetailName;         // 奖励具体内容
    public UITexture m_texHeadCover;            // 英雄框
    public UILabel m_lblAwardCount;              // 奖励个数
    public StringIDLabel m_strName;

    /// <summary>
    /// Kept from Init so that OnClickTex can read its "type" and "id" entries on a later click.
    /// </summary>
    private JsonData m_JsData;                  // 传入数据
    private string m_strType;                   // 类型

    // 处置奖励显示
    void SetAward(JsonData award)
    {
        // Every call first resets the name, the count prefix and the frame, so a reused row does
        // not keep values from an earlier award; the count label starts as "x " and each case
        // appends to it.
        m_lblAwardDetailName.text = string.Empty;
        m_lblAwardCount.text = "x ";
        m_texHeadCover.gameObject.SetActive(false);
        // int.Parse throws a FormatException if AwardType is not a whole number. Types 1 to 3 use
        // a fixed sprite and show the raw AwardValue as the count. Types 4 and 6 treat AwardValue
        // as a card id. Type 5 and any other value fall to default, which leaves the sprite and
        // texture as they were.
        switch (int.Parse( award["AwardType"].ToString()) )
        {
            case 1:
                m_sprHeaderPic.gameObject.SetActive(true);
                m_sprHeaderPic.spriteName = "icon_coin_1";
                m_texHeaderPic.gameObject.SetActive(false);
                m_lblAwardCount.text += award["AwardValue"].ToString();
                m_strlabelType.stringID = "Award_1";
                break;
            case 2:
                m_sprHeaderPic.gameObject.SetActive(true);
                m_sprHeaderPic.spriteName = "icon_dimond_2";
                m_texHeaderPic.gameObject.SetActive(false);
                m_lblAwardCount.text += award["AwardValue"].ToString();
                m_strlabelType.stringID = "Award_2";
                break;
            case 3:
                m_sprHeaderPic.gameObject.SetActive(true);
                m_sprHeaderPic.spriteName = "icon_piece_1";
                m_texHeaderPic.gameObject.SetActive(false);
                m_lblAwardCount.text += award["AwardValue"].ToString();
                m_strlabelType.stringID = "Award_3";
                break;
            case 4:
                // The callback assigns whatever asset arrives; a result that is not a texture
                // becomes null through the as cast.
                ResourceSystem.LoadAsync(Common.GetCardHeadPath(award["AwardValue"].ToString()), delegate(UnityEngine.Object asset){
                    m_texHeaderPic.mainTexture = (asset as UnityEngine.Texture);
                });
                m_sprHeaderPic.gameObject.SetActive(false);
                // A card id missing from the card database blanks both the name and the type label
                // instead of showing the award type.
                CardData Card = Singleton<CardDataBase>.Instance.GetCardForID(award["AwardValue"].ToString());
                if (Card != null)
                {
                    m_lblAwardDetailName.text = Card.CardName;
                    m_strlabelType.stringID = "Award_4";
                }
                else
                {
                    m_lblAwardDetailName.text = string.Empty;
                    m_strlabelType.text = string.Empty;
                }
                // Without AwardNum the whole count label is cleared, including the "x " prefix;
                // with AwardNum 3 it reads "x 3".
                if (award.Contains("AwardNum"))
                {
                    m_lblAwardCount.text += award["AwardNum"].ToString();
                }
                else
                {
                    m_lblAwardCount.text = string.Empty;
                }
                m_texHeaderPic.gameObject.SetActive(true);
                break;
            case 6://竞技场碎片
                ResourceSystem.LoadAsync(Common.GetCardHeadPath(award["AwardValue"].ToString()), delegate(UnityEngine.Object asset)
                {
                    m_texHeaderPic.mainTexture = (asset as UnityEngine.Texture);
                });
                m_sprHeaderPic.gameObject.SetActive(false);
                // Differs from type 4 only by showing the hero frame and by using the "chip" type
                // label.
                m_texHeadCover.gameObject.SetActive(true);
                CardData ArenaCard = Singleton<CardDataBase>.Instance.GetCardForID(award["AwardValue"].ToString());
                if (ArenaCard != null)
                {
                    m_lblAwardDetailName.text = ArenaCard.CardName;
                    m_strlabelType.stringID = "chip";
                }
                else
                {
                    m_lblAwardDetailName.text = string.Empty;
                    m_strlabelType.text = string.Empty;
                }
                if (award.Contains("AwardNum"))
                {
                    m_lblAwardCount.text += award["AwardNum"].ToString();
                }
                else
                {
                    m_lblAwardCount.text = string.Empty;
                }
                m_texHeaderPic.gameObject.SetActive(true);
                break;
            default:
                break;
        }
    }

    /// <summary>
    ///初始化内容。
    /// </summary>
    /// <param name="data">Data.</param>
    public void Init(JsonData data, string name, string type, string level)
    {
        m_strName.stringID = name;
        m_strType = type;
        // Only "RankReward" and "LevelReward" fill the row; any other type stores the data and
        // name but leaves the rank label and the award display untouched.
        m_JsData = data;
        if (type == "RankReward")
        {
            // Example: min 1 and max 10 display as "1~10".
            m_labelRankNum.text = data["min"].ToString() + "~" + data["max"].ToString();
            SetAward(data["award"]);
        }
        else if (type == "LevelReward")
        {
            m_labelRankNum.text = level;
            SetAward(data["award"]);
        }
    }

    /// <summary>
    /// 点击符干事件
    /// </summary>
    void OnClickTex()
    {
        // Continues only when the stored row's "type" entry equals 4; the card is looked up from
        // the row's "id" entry and then shown through its base card id.
        if (!m_JsData["type"].Equals(4))
            return;
        CardData card = Singleton<CardDataBase>.Instance.GetCardForID(m_JsData["id"].ToString());
        if (card == null)
            return;
        TiptopCardRuneDetails.ShowBaseCard(card.CardId, null);
    }
}
