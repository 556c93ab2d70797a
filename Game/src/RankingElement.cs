/*
 * Fills one ranking row from a RankUser and opens that player's profile when the avatar is
 * clicked.
 */
using UnityEngine;
using LitJson;

public class RankingElement : MonoBehaviour 
{
	public UITexture m_texHeaderPic;
	public UILabel m_labelLevel;
	public UILabel m_labelHonor;
	public UILabel m_labelName;
	public UILabel m_labelRankNum;
	public UISprite m_sprLeftBG; 

	public string UID { get; protected set; } 

	public void SetRank (RankUser rankUser)
	{

		// The avatar texture loads asynchronously, so it may appear after the labels are set.
		ResourceSystem.LoadAsync (Common.GetCardHeadPath (rankUser.Avatar, rankUser.Sex), (UnityEngine.Object asset) => {
			m_texHeaderPic.mainTexture = asset as Texture;
		});

		this.UID = rankUser.UID;

		m_labelLevel.text = "LEVEL." + rankUser.Level.ToString();
		m_labelHonor.text = rankUser.Honor.ToString();
		m_labelName.text = rankUser.Name;
		m_labelRankNum.text = rankUser.Rank.ToString();

		string strTemp = rankUser.Rank.ToString();
		// Ranks 1 to 3 each get their own background sprite, named by appending the rank text
		// (rank 2 gives "icon_rank_2"); all other ranks share "icon_rank_4".
		switch (strTemp) 
		{
		case "1":
		case "2":
		case "3":
		 m_sprLeftBG.spriteName = "icon_rank_" + m_labelRankNum.text;
			break;
		default:
			m_sprLeftBG.spriteName = "icon_rank_4";
			break;
		}
	}

	void OnClickAvatar()
	{
		// Uses the UID stored by the last SetRank call.
		PlayerInfo.ShowOther (UID, true);
	}
}
