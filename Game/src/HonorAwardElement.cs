/*
 * Fills one row of an award list. The setters write the rank, the award type label and counts, and
 * pick either a fixed sprite or an async-loaded texture as the header image, by award type. Update
 * resizes the collider each frame to follow the background's scale.
 */
using UnityEngine;

public class HonorAwardElement : MonoBehaviour 
{
	public BoxCollider m_bigCollider;
	public Transform	m_transBackground;
	public UISprite		m_sprHeaderPic;
	public UITexture 	m_texHeaderPic;

	public UILabel		m_labelCoin;

	public StringIDLabel m_strLabRankType;
	public UILabel m_labelRankNum;
	public StringIDLabel m_strLabAwardType;
	public UILabel m_labelAwardNum;

	public GameObject m_objChip;

	public enum	RankType
	{
		RankAwards	= 0,
		WinAward	= 1,
		HonorAwards	= 2
	}

	public enum	AwardType
	{
		Card		= 0,
		Rune		= 1,
		Magic		= 2,
		Coins		= 3,
		Chip		= 4
	}

	/// <summary>
	/// The chip marker stays hidden until a chip award sets it; any UIPanel on this object is
	/// removed.
	/// </summary>
	void Awake ()
	{
		m_objChip.SetActive (false);
		UIPanel thisPanel = transform.GetComponent<UIPanel> ();
		if (thisPanel != null) {
			Destroy (thisPanel);
		}
	}

	public void SetHonorAward (string id, string sex, int rank, int type, int coin)
	{
		ResourceSystem.LoadAsync (Common.GetCardHeadPath (id, sex), (UnityEngine.Object asset) => {
			m_texHeaderPic.mainTexture = asset as Texture;
		});

		m_labelRankNum.text = rank.ToString ();
		m_labelCoin.text = coin.ToString ();

		// Type codes 1 to 5 map to string IDs, and any other code keeps "Award_4". For example,
		// type 5 selects "chip" and shows the marker. Nothing here hides the marker again.
		string ss = "Award_4";
		switch (type) 
		{
		case 1:
			ss = "Award_4";
			break;
		case 2:
			ss = "Award_5";
			break;
		case 3:
			ss = "Award_2";
			break;
		case 4:
			ss = "dungeonAward1";
			break;
		case 5:
			ss = "chip";
			m_objChip.SetActive (true);
			break;
		}
		m_strLabAwardType.stringID = ss;
	}

	public void SetTexHead(string id, string sex)
	{
		ResourceSystem.LoadAsync (Common.GetCardHeadPath (id, sex), (UnityEngine.Object asset) => {
			m_texHeaderPic.mainTexture = asset as Texture;
		});
	}

	public void SetRankType (RankType type)
	{
		string ss = "HD_moshenzhanpaimingjiangli";
		switch (type)
		{
		case RankType.RankAwards:
			ss = "HD_moshenzhanpaimingjiangli";
			break;
		case RankType.WinAward:
			ss = "HD_jibaimoshenjiangli";
			break;
		case RankType.HonorAwards:
			ss = "HD_moshengongxunjiangli";
			break;
		}

		m_strLabRankType.stringID = ss;
	}

	public void SetRankNum (string num)
	{
		m_labelRankNum.text = num;
	}

	void Update()
	{
		// The collider matches the background's x scale, is 7 units taller than it, and is centred
		// at half the width. For example, a width of 400 gives center 200 and size 400.
		m_bigCollider.size = new Vector3 (m_transBackground.localScale.x, m_transBackground.localScale.y + 7, m_bigCollider.size.z);
		m_bigCollider.center = new Vector3 (m_transBackground.localScale.x / 2, 0,m_bigCollider.center.z);
	}
	
	public void SetAwardType (AwardType type)
	{
		// Card, Rune and Chip show the texture; Magic and Coins show a sprite with a fixed icon
		// name. The initial value applies only to values outside the enum.
		string ss = "kapai";
		switch (type)
		{
		case AwardType.Card:
			ss = "Award_4";
			m_sprHeaderPic.gameObject.SetActive (false);
			m_texHeaderPic.gameObject.SetActive (true);
			break;
		case AwardType.Rune:

			ss = "Award_5";
			m_sprHeaderPic.gameObject.SetActive (false);
			m_texHeaderPic.gameObject.SetActive (true);
			break;
		case AwardType.Magic:
			ss = "Award_3";
			m_sprHeaderPic.gameObject.SetActive (true);
			m_sprHeaderPic.spriteName = "icon_piece_1";
			m_texHeaderPic.gameObject.SetActive (false);
			break;
		case AwardType.Coins:
			ss = "dungeonAward1";
			m_sprHeaderPic.gameObject.SetActive (true);
			m_sprHeaderPic.spriteName = "icon_coin_1";
			m_texHeaderPic.gameObject.SetActive (false);
			break;
		case AwardType.Chip:
			ss = "chip";
			m_objChip.SetActive (true);
			m_sprHeaderPic.gameObject.SetActive (false);
			m_texHeaderPic.gameObject.SetActive (true);
			break;
		}
		
		m_strLabAwardType.stringID = ss;
	}
	
	public void SetAwardNum (string num)
	{
		m_labelAwardNum.text = num;
	}
}
