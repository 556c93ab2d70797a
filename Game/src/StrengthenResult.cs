/*
 * Shows the outcome of a card or rune strengthen, enhance, evolution or wash on one layer.
 * Alongside it sits SelectElementData, a plain holder for the type, sort, star and filter settings
 * and callbacks of a card or rune selection list. Each public Init method looks up the user item,
 * instantiates an element view under m_Cardparent and a detail object under m_ParentObj. It then
 * sizes the red experience bar as a fraction of the width captured in OnLoad. The Init methods
 * record the item id and whether it is a card, and OnGUIClickDefDetails later uses both to open
 * the detail popup.
 */
using UnityEngine;
using System.Collections.Generic;

public class SelectElementData
{
	public enum SelectType
	{
		eCard = 0,
		eCardMaterial,
		eRune,
		eRuneMaterial,
	}

	public delegate string[] GetIDArray();
	public delegate bool IsCanSure( string userID, bool bCheckbox );
	public delegate int GetStar( string userID );

	public SelectType m_SelectType;

	public Common.UICardSortType m_eCardSortType;	
	public Common.UIStar m_eCardStar;
	public Common.UICardRace m_eCardRace;
	
	public Common.UIRuneSortType m_eRuneSortType;
	public Common.UIStar m_eRuneStar;
	public Common.UIRuneProperty m_eRuneProperty;
	
	public List<string> m_strIDs = new List<string>();
	public IsCanSure m_IsCanShowCallback=null; // null means can show
	public IsCanSure m_IsCanSelectCallback=null; // null means can show 
	public GetIDArray m_SourceIDs=null; // null means user cards, rune only used
	public GetStar m_GetStarCallback=null;
	public bool ActiveAllSelect
	{
		set;
		get;
	}
	public bool ActiveCheckBox
	{
		set;
		get;
	}
	public bool rankByLevelAndExp = false;
}

public class StrengthenResult : UILayer 
{
	public Transform	m_Cardparent;
	
	public GameObject	m_objCardElement;
	public GameObject	m_objRuneElement;
	
	public GameObject	m_StrengthenCardObj;
	public GameObject	m_EnhanceCardObj;
	public GameObject	m_StrengthenRuneObj;
	public GameObject	m_EvolutionObj;
	public GameObject	m_WashObj;

	public UISprite 	m_uisprExpRed;
	public UILabel		m_labeExpNum;
	public UILabel		m_uilabLevel;
	
	public Transform 	m_ParentObj;

	/// <summary>
	/// Id of the item shown by the last Init; OnGUIClickDefDetails returns early while it is null
	/// or empty.
	/// </summary>
	private string m_strID;
	
	/// <summary>
	/// Chooses the card or rune lookup in OnGUIClickDefDetails; it starts true, so the item counts
	/// as a card until InitRune sets it false.
	/// </summary>
	private bool	m_bIsCard = true;
	private int		m_n32level;
	private int		m_n32exp;
	
	/// <summary>
	/// Full bar width, taken from the sprite's starting x scale in OnLoad; every Init scales
	/// against it, so while it is zero the bar stays empty.
	/// </summary>
	private float	m_fExpLength;
	public GameObject m_objExpLine;

	protected override void OnLoad (UISystem.Navigation op)
	{
		// Records the authored width, then collapses the bar to zero so nothing shows before an
		// Init sets the real fill.
		Vector3 v3 = m_uisprExpRed.transform.localScale;
		m_fExpLength = v3.x;
		v3.x = 0;
		m_uisprExpRed.transform.localScale = v3;
	}
	
	public void InitCard( string id, int exp, int preExp, int level1, int level2 ) //[preExp, exp)
	{
		// The finish event fires before the lookup, so it is sent even when the card is not found,
		// while EnterStrengthResult at the end only follows a full setup.
		Singleton<GuideSystem>.Instance.OnEvent(GuideEvent.FinishStrengthCard);
		UserCardInfo	userCard = null;
		// CardGroup is searched only when the Cards collection itself is null, not when Cards
		// lacks this id; the other Init methods use the same order.
		if( UserData.Instance.Cards != null ){
			userCard = UserData.Instance.Cards.GetUserCardInfo(id);
		} else if( UserData.Instance.CardGroup != null ) {
			userCard = UserData.Instance.CardGroup.GetUserCardInfo(id);
		}
		if ( userCard == null )
		{
			DebugLog.LogError("userCard == null");
			return;
		}
		
		m_bIsCard = true;
		m_strID = id;
		m_n32level = level2;
		m_n32exp = exp;
		
		GameObject objCardElement = GameObject.Instantiate( m_objCardElement ) as GameObject;
		objCardElement.transform.parent = m_Cardparent;
		objCardElement.transform.localPosition = new Vector3( 0f, 0f, -1f );
		objCardElement.transform.localScale = new Vector3( 1f, 1f, 1f );
		objCardElement.name = "CardElement_" + m_strID;
		m_uilabLevel.text = level2.ToString();
		
		UICardElement cardElement = objCardElement.GetComponent<UICardElement>();
		// The element shows level2, the level after strengthening, rather than the card's stored
		// level.
		cardElement.setCard( userCard.UserCardId, level2, false, false );
		
		GameObject obj = GameObject.Instantiate( m_StrengthenCardObj ) as GameObject;
		obj.transform.parent = m_ParentObj;
		obj.transform.localPosition = Vector3.zero;
		obj.transform.localScale = Vector3.one;
		StrengthenCardObj strengthenObj = obj.GetComponent<StrengthenCardObj>();
		strengthenObj.Init( id, exp, preExp, level1, level2 );

		CardData card = Singleton<CardDataBase>.Instance.GetCardForID( userCard.CardId );
		// realLevel is the level being filled toward; its limit is the evolved or unevolved
		// maximum, chosen by the card's Evolution flag.
		int realLevel = level2 + 1;
		int expTableMaxLevel = userCard.Evolution ? CardData.MaxLevelAfterEvolution : CardData.MaxLevel;
		Vector3 expScale = m_uisprExpRed.transform.localScale;
		if (realLevel > expTableMaxLevel) {
			expScale.x = m_fExpLength;
			m_labeExpNum.text = "max";
		} else {
			// Progress within the current level is exp minus the threshold of level2, over the gap
			// to the next threshold (realLevel - 1 equals level2). With ExpArray[3] = 100,
			// ExpArray[4] = 250 and exp = 160, the bar is 60/150 = 0.4 of m_fExpLength and the
			// label reads 60/150.
			expScale.x = (float)(exp - card.ExpArray[level2]) / (float)(card.ExpArray[realLevel] - card.ExpArray[realLevel - 1]) * m_fExpLength;
			m_labeExpNum.text = (exp - card.ExpArray[level2]).ToString() + "/" + (card.ExpArray[realLevel] - card.ExpArray[realLevel - 1]).ToString();
		}
		m_uisprExpRed.transform.localScale = expScale;
		
		Singleton<GuideSystem>.Instance.OnEvent ( GuideEvent.EnterStrengthResult );
	}
	
	public void InitEnhanceCard( string id, bool isAtk, string lastAddValue, int addValue, int level1, int level2 )
	{
		// Enhance results have no experience line, so it is hidden first.
		m_objExpLine.SetActive(false);
		UserCardInfo	userCard = null;
		if( UserData.Instance.Cards != null ){
			userCard = UserData.Instance.Cards.GetUserCardInfo(id);
		} else if( UserData.Instance.CardGroup != null ) {
			userCard = UserData.Instance.CardGroup.GetUserCardInfo(id);
		}
		
		if ( userCard == null )
		{
			DebugLog.LogError("userCard == null");
			return;
		}
		
		m_bIsCard = true;
		m_strID = id;
		m_n32level = level2;
		
		GameObject objCardElement = GameObject.Instantiate( m_objCardElement ) as GameObject;
		objCardElement.transform.parent = m_Cardparent;
		objCardElement.transform.localPosition = new Vector3( 0f, 0f, -1f );
		objCardElement.transform.localScale = new Vector3( 1f, 1f, 1f );
		objCardElement.name = "CardElement_" + m_strID;
		m_uilabLevel.text = level2.ToString();
		
		UICardElement cardElement = objCardElement.GetComponent<UICardElement>();
		cardElement.setCard( userCard.UserCardId, level2, false, false );
		
		GameObject obj = GameObject.Instantiate( m_EnhanceCardObj ) as GameObject;
		obj.transform.parent = m_ParentObj;
		obj.transform.localPosition = Vector3.zero;
		obj.transform.localScale = Vector3.one;
		EnhanceCardObj enhanceObj = obj.GetComponent<EnhanceCardObj>();

		CardData card = Singleton<CardDataBase>.Instance.GetCardForID( userCard.CardId );
		string baseValue = string.Empty;
		
		if (isAtk) {
			// The base value comes from the card's stored level, not from level1 or level2; with a
			// base of 500 and addValue 30, the object shows 530 as the next value.
			baseValue = card.AttackArray[userCard.Level].ToString();
		} else {
			baseValue = card.HpArray[userCard.Level].ToString();
		}
		
		int nextValue = int.Parse(baseValue) + addValue;
		enhanceObj.Init(isAtk, level1.ToString(), level2.ToString(), lastAddValue, nextValue.ToString());
		
		int realLevel = level2 + 1;
		int expTableMaxLevel = userCard.Evolution ? CardData.MaxLevelAfterEvolution : CardData.MaxLevel;
		Vector3 expScale = m_uisprExpRed.transform.localScale;
		// Only the max case changes the bar here; below the limit it keeps the scale it already
		// has, which is zero after OnLoad.
		if (realLevel > expTableMaxLevel) {
			expScale.x = m_fExpLength;
			m_labeExpNum.text = "max";
		} else {
		}
		m_uisprExpRed.transform.localScale = expScale;
		
		// At level2 of 10 or more, a message box reports that attack or HP, as chosen by isAtk, is
		// full.
		if (level2 >= 10) {
			UISystem.Instance.CreateMessageBox("GUI/CommonWindows/Alpha_MsgBox", delegate(UIMessageBox layer) {
				Alpha_MsgBox window = layer.GetComponent<Alpha_MsgBox>();
				if (isAtk) {
					window.Init("ui_Enhance_AtkFull", "dialog_sclose");
				} else {
					window.Init("ui_Enhance_HpFull", "dialog_sclose");
				}
			});
		}
	}
	
	public void InitEvolutionCard( string id, string strSkillNew, string strSkillLevel, string strSkillOld, int washTime, bool isPreview )
	{
		InitEvolutionWashCard( id, strSkillNew, strSkillLevel, strSkillOld, washTime, isPreview, true );
	}
	
	public void InitWashCard( string id, string strSkillNew, string strSkillLevel, string strSkillOld, int washTime, bool isPreview )
	{
		InitEvolutionWashCard( id, strSkillNew, strSkillLevel, strSkillOld, washTime, isPreview, false );
	}
	
	/// <summary>
	/// Evolution and wash share this body; isEvolution only selects which prefab, m_EvolutionObj or
	/// m_WashObj, holds the EvolutionWashObj. m_strID is set before the lookup, and the level and
	/// experience come from the stored card rather than from parameters.
	/// </summary>
	private void InitEvolutionWashCard( string id, string strSkillNew, string strSkillLevel, string strSkillOld, int washTime, bool isPreview, bool isEvolution )
	{
		m_strID = id;
		UserCardInfo	userCard = null;
		if( UserData.Instance.Cards != null ){
			userCard = UserData.Instance.Cards.GetUserCardInfo(id);
		} else if( UserData.Instance.CardGroup != null ) {
			userCard = UserData.Instance.CardGroup.GetUserCardInfo(id);
		}
		
		if ( userCard == null )
		{
			DebugLog.LogError("userCard == null");
			return;
		}
		
		GameObject objCardElement = GameObject.Instantiate( m_objCardElement ) as GameObject;
		objCardElement.transform.parent = m_Cardparent;
		objCardElement.transform.localPosition = new Vector3( 0f, 0f, -1f );
		objCardElement.transform.localScale = new Vector3( 1f, 1f, 1f );
		objCardElement.name = "CardElement_" + m_strID;
		
		UICardElement cardElement = objCardElement.GetComponent<UICardElement>();
		cardElement.setCard( userCard.UserCardId, userCard.Level, false, false, true );
		
		CardData card = Singleton<CardDataBase>.Instance.GetCardForID( userCard.CardId );
		
		m_uilabLevel.text = userCard.Level.ToString();
		
		GameObject obj = GameObject.Instantiate(isEvolution ? m_EvolutionObj : m_WashObj) as GameObject;
		obj.transform.parent = m_ParentObj;
		obj.transform.localPosition = Vector3.zero;
		obj.transform.localScale = Vector3.one;
		EvolutionWashObj evolutionObj = obj.GetComponent<EvolutionWashObj>();
		evolutionObj.Init( id, strSkillNew, strSkillLevel, strSkillOld, washTime, isPreview );
		
		int realLevel = userCard.Level + 1;
		// The limit here is the after-evolution maximum regardless of the card's Evolution flag.
		int expTableMaxLevel = CardData.MaxLevelAfterEvolution;
		Vector3 expScale = m_uisprExpRed.transform.localScale;
		if ( realLevel > expTableMaxLevel )
		{
			expScale.x = m_fExpLength;
			m_labeExpNum.text = "max";
		}
		else
		{
			// Clamp01 keeps the fraction within 0..1, so the bar neither exceeds m_fExpLength nor
			// goes negative if Exp lies outside the level's range; the label still shows the raw
			// numbers.
			expScale.x = m_fExpLength * Mathf.Clamp01((float)(userCard.Exp - card.ExpArray[userCard.Level]) / (float)(card.ExpArray[realLevel] - card.ExpArray[realLevel - 1]));
			m_labeExpNum.text = (userCard.Exp - card.ExpArray[userCard.Level]).ToString() + "/" + (card.ExpArray[realLevel] - card.ExpArray[realLevel - 1]).ToString();
		}
		m_uisprExpRed.transform.localScale = expScale;

		Singleton<GuideSystem>.Instance.OnEvent ( GuideEvent.EnterStrengthResult );
	}
	
	public void InitRune( string id, int exp, int preExp, int level1, int level2 ) //[preExp, exp)
	{
		UserRuneInfo	userRuneInfo = null;
		if( UserData.Instance.Runes != null ){
			userRuneInfo = UserData.Instance.Runes.GetUserRuneInfo(id);
		} else if( UserData.Instance.CardGroup != null ) {
			userRuneInfo = UserData.Instance.CardGroup.GetUserRuneInfo(id);
		}
		
		if ( userRuneInfo == null )
		{
			DebugLog.LogError("userruneInfo == null");
			return;
		}

		// Setting m_bIsCard false makes OnGUIClickDefDetails use the rune lookup.
		m_bIsCard = false;
		m_strID = id;
		m_n32level = level2;
		m_n32exp = exp;
		
		GameObject objRuneElement = GameObject.Instantiate( m_objRuneElement ) as GameObject;
		objRuneElement.transform.parent = m_Cardparent;
		objRuneElement.transform.localPosition = new Vector3( 0f, 0f, -1f );
		objRuneElement.transform.localScale = new Vector3( 1f, 1f, 1f );
		objRuneElement.name = "RuneElement_" + m_strID;
		m_uilabLevel.text = level2.ToString();
		
		UIRuneElement runeElement = objRuneElement.GetComponent<UIRuneElement>();
		runeElement.setRune( userRuneInfo.UserRuneId, level2, false );
		
		GameObject obj = GameObject.Instantiate( m_StrengthenRuneObj ) as GameObject;
		obj.transform.parent = m_ParentObj;
		obj.transform.localPosition = Vector3.zero;
		obj.transform.localScale = Vector3.one;
		StrengthenRuneObj strengthenObj = obj.GetComponent<StrengthenRuneObj>();
		strengthenObj.Init( id, exp, preExp, level1, level2 );
		
		RuneData rune = Singleton<RuneDataBase>.Instance.GetRuneForID( userRuneInfo.RuneId );
		Vector3 expScale = m_uisprExpRed.transform.localScale;
		// Runes compare level2 to RuneData.MaxLevel directly, with no +1 offset; a level2 at or
		// above it shows a full bar.
		if ( level2 >= RuneData.MaxLevel )
		{
			expScale.x = m_fExpLength;
			m_labeExpNum.text = "max";
		}
		else
		{
			// With ExpArray[2] = 40, ExpArray[3] = 90 and exp = 65, the fill is 25/50, half of
			// m_fExpLength, and the label reads 25/50.
			expScale.x = m_fExpLength * Mathf.Clamp01((float)(exp - rune.ExpArray[level2]) / (float)(rune.ExpArray[level2 + 1] - rune.ExpArray[level2]));
			m_labeExpNum.text = (exp - rune.ExpArray[level2]).ToString() + "/" + (rune.ExpArray[level2 + 1] - rune.ExpArray[level2]).ToString();
		}
		m_uisprExpRed.transform.localScale = expScale;

		Singleton<GuideSystem>.Instance.OnEvent ( GuideEvent.EnterStrengthResult );
	}
	
	void OnGUIClickDefDetails()
	{
		// Nothing is shown until some Init has stored an id.
		if ( string.IsNullOrEmpty( m_strID ) )
		{
			return;
		}

		if ( m_bIsCard )
		{
		    // This uses the same CardGroup fallback as the Init methods.
		    UserCardInfo userCard = null;
		    if( UserData.Instance.Cards != null ){
		        userCard = UserData.Instance.Cards.GetUserCardInfo(m_strID);
		    } else if( UserData.Instance.CardGroup != null ) {
		        userCard = UserData.Instance.CardGroup.GetUserCardInfo(m_strID);
		    }
		    // userCard may still be null here if neither collection holds the id; it is passed on
		    // as is.
		    TiptopCardRuneDetails.ShowUserCard(userCard, TiptopCardRuneDetails.ButtonType.None, TiptopCardRuneDetails.ButtonType.None, null);
		}
		else
		{
		    UserRuneInfo userRune = null;
		    if( UserData.Instance.Runes != null ){
		        userRune = UserData.Instance.Runes.GetUserRuneInfo(m_strID);
		    } else if( UserData.Instance.CardGroup != null ) {
		        userRune = UserData.Instance.CardGroup.GetUserRuneInfo(m_strID);
		    }
		    TiptopCardRuneDetails.ShowUserRune(userRune, TiptopCardRuneDetails.ButtonType.None, TiptopCardRuneDetails.ButtonType.None, null);
		}
	}
	
	void OnClickBackButton()
	{
		UISystem.Instance.Backward( gameObject );
	}
}
