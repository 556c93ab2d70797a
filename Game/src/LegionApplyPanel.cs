/*
 * One row of the join-request list. Init fills the avatar, name, level, last login and rank from
 * the server's JSON record, and keeps that record and the owning interface. Clicking the row makes
 * its second background opaque and reports the applicant's Uid and this row to
 * LegionApplyInterface.SetSelect. Cancel makes that background transparent again when the parent
 * calls it.
 */
using UnityEngine;
using System;
using LitJson;
/*
 * 申请加入工会 UIScrollView panel prefab的单个面板
 *
 */
public class LegionApplyPanel : MonoBehaviour
{
	public GameObject m_objBackground1;									//背景1
	public GameObject m_objBackground2;									//背景2
	public GameObject m_objHeaderPic;									//玩家头像
	public GameObject m_objName;										//玩家名字
	public GameObject m_objRank;										//军衔等级
	public GameObject m_objLoginData;									//玩家最后一次登录日期
	public GameObject m_objLevel;										//玩家的等级
	public BoxCollider m_objBigCollider;								//整个申请框的碰撞体
	public BoxCollider m_objSmallCollider;								//只包括图标的碰撞体
	//节点数据
	private JsonData m_JsData;											//service传回的Json数据
	//父节点tab
	private GameObject m_objLegionApplyInterface;						//工会interface
	//===========================================================================
	/**
	 * 初始化UIScrollView 每个panel的数据
	 * @date 2012-8-2
	 * @pramas
	 *	data：	service传回的json数据
	 *  obj： 	父节点interface
	 */
	public void Init(JsonData data, GameObject obj)
	{
		m_JsData = data;
		m_objLegionApplyInterface = obj;
		
		//读取头像
		UITexture objTexture = m_objHeaderPic.GetComponent< UITexture >();
		
		string strPath = string.Empty;
		// Records without a Sex field use the one-argument avatar path lookup. Avatar is read in
		// both branches.
		if(data.Contains("Sex") == true)
		{
			strPath = Common.GetCardHeadPath(
				data["Avatar"].ToString(), data["Sex"].ToString());
		}
		else
		{
			strPath = Common.GetCardHeadPath(data["Avatar"].ToString());
		}
		
		// The texture is set only when the asynchronous load completes, so the head picture can
		// appear after the text labels are filled.
		ResourceSystem.LoadAsync(strPath, delegate(UnityEngine.Object asset) {
			objTexture.mainTexture = asset as Texture;
		});
		
		
		
		//读取玩家数据
		UILabel label = m_objName.GetComponent< UILabel >();
		label.text = data["NickName"].ToString();
		
		label = m_objLevel.GetComponent<UILabel>();
		label.text = data["Level"].ToString();
		
		label = m_objLoginData.GetComponent<UILabel>();
		label.text = data["LastLoginDate"].ToString();
		
		label = m_objRank.GetComponent<UILabel>();
		label.text = data["Rank"].ToString();
		
	}
	//===========================================================================
	/**
	 * 点击玩家头像，后改变背景颜色
	 * @date 2012-8-2
	 * @pramas
	 */
	void OnClick()
	{
		Color color = m_objBackground2.GetComponent<UISprite>().color;
		color.a = 255;
		m_objBackground2.GetComponent<UISprite>().color = color;
		
		LegionApplyInterface parent = 
			m_objLegionApplyInterface.GetComponent< LegionApplyInterface >();
		
		//点击头像后，通知父节点改变选中的bg
		parent.SetSelect(m_JsData["Uid"].ToString(), gameObject);
	}
	//===========================================================================
	/**
	 * 父节点通知改变背景颜色
	 * @date 2012-8-2
	 * @pramas
	 *
	 */
	public void Cancel()
	{
		// Only the alpha changes. The sprite's colour channels keep the values set on the prefab.
		Color color = m_objBackground2.GetComponent<UISprite>().color;
		color.a = 0;
		m_objBackground2.GetComponent<UISprite>().color = color;
	}
	//===========================================================================
	
	// Update is called once per frame
	void Update () {
	
	}
}
