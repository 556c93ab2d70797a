/*
 * Fills one ranking row from a DevilTrialsRankUser. The labels are set at once, while the head
 * picture, chosen by avatar and sex, loads asynchronously and is assigned when it arrives.
 */
using UnityEngine;

    public class DevilTrialsRankingElement : MonoBehaviour
    {

        public UITexture m_texHeaderPic;

        public UILabel m_labelLevel;

        public UILabel m_labelDamageHp;

        public UILabel m_labelName;

        public UILabel m_labelRankNum;

        public StringIDLabel m_labelLayerId;

        public void SetRank(DevilTrialsRankUser rankUser)
        {
            ResourceSystem.LoadAsync(
                Common.GetCardHeadPath(rankUser.Avatar, rankUser.Sex),
                (asset) =>
                {
                    m_texHeaderPic.mainTexture = asset as Texture;
                }
            );
            m_labelLevel.text = rankUser.Level.ToString();
            m_labelDamageHp.text = rankUser.HP.ToString();
            m_labelName.text = rankUser.Name;
            m_labelRankNum.text = rankUser.Rank.ToString();
            // The layer number goes through the StringIDLabel's Format rather than straight into a
            // text field.
            m_labelLayerId.Format(rankUser.Layer.ToString());
        }
    }
