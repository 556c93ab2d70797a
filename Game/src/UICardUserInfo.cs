/*
 * Shows the player's profile and current deck stats. updateUserInfo fills name, experience, HP,
 * cost, energy, level, server and avatar from the user info, and updateAck fills attack, energy
 * and deck name from the default deck. Each write-only property just sets its label or the bar.
 */
using UnityEngine;

public class UICardUserInfo : MonoBehaviour {
	
	//NameLabel
	public UILabel	m_uilabHeroName;
	
	//经验值label
	public UILabel  m_uilabExpNum;
	
	//Exp
	public UISprite m_uisprExpRed;
	
	//HPLabel
	public UILabel m_uilabHP;
	
	//指挥
	public UILabel m_uilabCost;
	
	//卡组名称
	public UILabel m_uilabGroupID;
	
	//攻击力
	public UILabel m_uilabAck;
	
	//能量值
	public UILabel m_uilabEnergy;

	public StringIDLabel m_stringIDServerName;
	
	public UILabel m_uilabServerName;
	
	public UILabel m_uilabLevel;
	
	public UITexture m_uitexHeadImg;

	public UILabel m_uilabPower;
	public GameObject	m_linePower;

	public GameObject	m_line_allack;
	public GameObject	m_line_allenergy;
	/// <summary>
	/// Full width of the experience bar, read in Awake. ExpVal scales from it, so Awake must run
	/// before any update.
	/// </summary>
	private float m_nExpOriginalX;
	private int m_nWidthRecord;
	
	void Awake() {
		m_stringIDServerName.stringID = "所在服务器";
		m_nExpOriginalX = m_uisprExpRed.transform.localScale.x;
	}
	
	public void updateUserInfo() {
		var info = UserData.Instance.Info;
		HeroName = info.NickName;
		// Shows the experience still needed. The bar fills from PrevExp toward NextExp: PrevExp
		// 100, NextExp 300 and Exp 150 give 50/200 = 0.25, and Exp equal to NextExp counts as
		// full.
		ExpNum = info.NextExp - info.Exp;
		ExpVal = (info.Exp == info.NextExp) ? 1f: (float)(info.Exp - info.PrevExp) / (float)(info.NextExp - info.PrevExp);
		Hp = info.HP;
		Cost = info.LeaderShip;
		Energy = info.Energy;
		Level = info.Level;
		ServerName = UserPassportData.ServerName;


		HeadTexID(info.Avatar, info.isMale ? 0 : 1);
	}
	
	public void updateAck() {
		var info = UserData.Instance.Info;
		Attack = UserData.Instance.CardGroup.GetAttack(info.DefaultGroup);
		// Replaces the energy set by updateUserInfo with the default deck's energy.
		Energy = UserData.Instance.CardGroup.GetEnergy(info.DefaultGroup);
		GroupName = UserData.Instance.CardGroup.GetUserCardGroup(info.DefaultGroup).Name;
		ServerName = UserPassportData.ServerName;
	}
	
	public string HeroName {
		set {
			m_uilabHeroName.text = value;
		}
	}

	public long ExpNum {
		set {
			m_uilabExpNum.text = value.ToString();
		}
	}
	
	public float ExpVal {
		set {			
			Vector3 scale = m_uisprExpRed.transform.localScale;
			scale.x = m_nExpOriginalX * Mathf.Clamp01(value);
			m_uisprExpRed.transform.localScale = scale;
		}
	}

	public int Power
	{
		set {
			m_uilabPower.text = value.ToString ();
		}
	}
	
	public int Hp {
		set {
			m_uilabHP.text = value.ToString();
		}		
	}
	
	public int Cost {
		set {
			m_uilabCost.text = value.ToString();		
		}
	}
	
	public string GroupName {
		set {
			m_uilabGroupID.text = value;
		}
	}
		
	public int Attack {
		set {
			m_uilabAck.text = value.ToString();
		}
	}
	
	public int Energy {
		set {
			m_uilabEnergy.text = value.ToString();
		}
	}
	
	public int Level {
		set {
			m_uilabLevel.text = value.ToString();
		}
	}
	
	public string ServerName {
		set {
			m_uilabServerName.text = value;
		}
	}
	
	/// <summary>
	/// sex is 0 for male and 1 otherwise, as updateUserInfo passes it, and goes into the head path
	/// as text.
	/// </summary>
	public void HeadTexID(string id, int sex) {
		
		//加载图片
		ResourceSystem.LoadAsync(Common.GetCardHeadPath(id, sex.ToString() ), (Object asset) => {
			// Runs when the asynchronous load finishes; an asset that is not a Texture sets the
			// texture to null.
			m_uitexHeadImg.mainTexture = asset as Texture;
		});
	}
	
	/// <summary>
	/// Scales the parents of the five stat labels evenly on all three axes.
	/// </summary>
	public void ChangeLayout(float ratio)
	{

		Vector3 newsize = new Vector3(ratio,ratio,ratio);  
		m_uilabHP.transform.parent.localScale = newsize;
		m_uilabCost.transform.parent.localScale = newsize;
		m_uilabGroupID.transform.parent.localScale = newsize;
		m_uilabAck.transform.parent.localScale = newsize;   
		m_uilabEnergy.transform.parent.localScale = newsize;
		
	}
}
