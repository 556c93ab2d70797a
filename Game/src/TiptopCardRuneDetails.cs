/*
 * Displays a detail popup for either a card or a rune, as a base definition or as a player-owned
 * instance. Each static Show method calls Create, which cancels any popup already open and creates
 * the message box that sets current. It then fills baseCard/userCard or baseRune/userRune, stores
 * the callback, and runs InitCard or InitRune before InitButtons. Buttons are found in obj_buttons
 * by ButtonType value: Lock and Unlock send a request and keep the popup open, while other buttons
 * report their type to the callback and close it. Update rescales the card and info parts whenever
 * the screen width changes.
 */
using System;
using UnityEngine;

public class TiptopCardRuneDetails : UIMessageBox
{
	/// <summary>
	/// Prefab path that Create loads.
	/// </summary>
	private static string m_cstrPrefabSelf = "GUI/CardRuneObject/TiptopCardRuneDetails";

	public GameObject       obj_cardruneObjectParent;
	public Transform 		tran_infoParent;

	public UILabel          label_name;
	public StringIDLabel    label_static_race;
	public StringIDLabel    label_race;
	public UILabel          label_level;
	public UILabel          label_exp;


	public SlicedProgressBar progress_exp;

	public GameObject       obj_superscript;
	public StringIDLabel    label_superscript;

	public UIDraggablePanel panel_skills;
	public GameObject   	obj_ultimaSkillRoot;
	public GameObject   	obj_commonSkillRoot;
	public GameObject   	obj_runeSkillRoot;
	public DetailSkillItem  obj_ultimaSkill;
	/// <summary>
	/// Pooled rows for common skills; AddSkill clones the last used row once more skills exist than
	/// entries.
	/// </summary>
	public DetailSkillItem[]obj_commonSkills;
	public DetailSkillItem  obj_runeSkill;


	public UIGrid 		    obj_buttonGrid;
	/// <summary>
	/// Indexed by ButtonType value; entry 0 matches None and is skipped by the button loops.
	/// </summary>
	public UIButtonMessage[]obj_buttons;
	
	
	private CardObject cardObj;
	private RuneObject runeObj;
	
	private Action<ButtonType> callback;
	
	/// <summary>
	/// Effective up and down types once InitButtons may have swapped in a Lock or Unlock;
	/// OnClickButton reuses them to rebuild after a lock change.
	/// </summary>
	private ButtonType e_btnUp;
	private ButtonType e_btnDown;

	public enum ButtonType {
		None            = 0,
		Unlock          = 1,
		Lock            = 2,
		Equip           = 3,
		Unequip         = 4,
		ConfigureDeck   = 5,
		ConfigureSkill  = 6,
		DontShow        = 7,
	}

	public enum RightImage
	{
		NullImage = 0,
		ActCard = 1,
	}

	/// <summary>
	/// The popup most recently opened through the Show methods; Create replaces it each time.
	/// </summary>
	public static TiptopCardRuneDetails current {
		get;
		protected set;
	}
	

	/// <summary>
	/// Prefers the card id and returns null when neither a card nor a rune is set.
	/// </summary>
	public string baseId {
		get {
			if (baseCard != null) return baseCard.CardId;
			if (baseRune != null) return baseRune.RuneId;
			return null;
		}
	}

	public CardData     baseCard    { get; protected set; }
	public UserCardInfo userCard    { get; protected set; }
	
	public RuneData     baseRune    { get; protected set; }
	public UserRuneInfo userRune    { get; protected set; }

	/// <summary>
	/// False when there is no owned instance, e.g. for base cards.
	/// </summary>
	public bool 		isLock      { get { return userCard == null ? false : userCard.Lock; } }

	/// <summary>
	/// Passed through to the card visual; reads false and writes are ignored until InitCard has
	/// created it.
	/// </summary>
	public bool 		isFragment  {
		get { return cardObj ? cardObj.isFragment : false; }
		set { if (cardObj) cardObj.isFragment = value; }
	}
	
	/// <summary>
	/// Cancelling the previous popup hands its callback ButtonType.None. The Show methods use
	/// current right after this returns, so they rely on the creation callback having assigned it
	/// by then.
	/// </summary>
	static void Create()
	{
		if (current != null) {
			current.Cancel ();
			current = null;
		}

		UISystem.Instance.CreateMessageBox(m_cstrPrefabSelf, UILayer.ZOrder.Layer_MessageBox_Low, (UIMessageBox box) =>
		{
			current = box as TiptopCardRuneDetails;
		});
	}
	
	public static TiptopCardRuneDetails ShowBaseCard(string baseCardId, Action<ButtonType> callback = null)
	{
		return ShowBaseCard( Singleton<CardDataBase>.Instance.GetCardForID(baseCardId), callback);
	}
	
	public static TiptopCardRuneDetails ShowBaseCard(CardData cardProtoData, Action<ButtonType> callback = null)
	{
		Create();
		
		current.baseCard = cardProtoData;
		current.callback = callback;
		current.InitCard();
		current.InitButtons(ButtonType.None, ButtonType.None);
		return current;
	}
	
	/// <summary>
	/// Looks the instance up in CardGroup first, then in Cards; if neither has it, null is passed
	/// on.
	/// </summary>
	public static TiptopCardRuneDetails ShowUserCard(string userCardId, ButtonType btnUp = ButtonType.None, ButtonType btnDown = ButtonType.None, Action<ButtonType> callback = null)
	{
		UserCardInfo userCardInfo = null;
		if (UserData.Instance.CardGroup !=null) {
			userCardInfo = UserData.Instance.CardGroup.GetUserCardInfo( userCardId);
		}
		
		if( userCardInfo == null && UserData.Instance.Cards !=null) {
			userCardInfo = UserData.Instance.Cards.GetUserCardInfo( userCardId);
		}
		
		return ShowUserCard( userCardInfo, btnUp, btnDown, callback);
	}
	
	/// <summary>
	/// userCardInfo must be non-null, because BaseCard is read from it directly.
	/// </summary>
	public static TiptopCardRuneDetails ShowUserCard(UserCardInfo userCardInfo, ButtonType btnUp = ButtonType.None, ButtonType btnDown = ButtonType.None, Action<ButtonType> callback = null)
	{
		Create();
		
		current.baseCard = userCardInfo.BaseCard;
		current.userCard = userCardInfo;
		current.callback = callback;
		current.InitCard();
		current.InitButtons(btnUp, btnDown);
		return current;
	}
	
	public static TiptopCardRuneDetails ShowBaseRune(string baseRuneId, Action<ButtonType> callback = null)
	{
		return ShowBaseRune(Singleton<RuneDataBase>.Instance.GetRuneForID(baseRuneId), callback);
	}
	
	public static TiptopCardRuneDetails ShowBaseRune(RuneData runeProtoData, Action<ButtonType> callback = null)
	{
		Create();
		
		current.baseRune = runeProtoData;
		current.callback = callback;
		current.InitRune();
		current.InitButtons(ButtonType.None, ButtonType.None);
		return current;
	}
	
	public static TiptopCardRuneDetails ShowUserRune(string userRuneId, ButtonType btnUp = ButtonType.None, ButtonType btnDown = ButtonType.None, Action<ButtonType> callback = null)
	{
		return ShowUserRune( UserData.Instance.Runes.GetUserRuneInfo( userRuneId), btnUp, btnDown, callback);
	}
	
	public static TiptopCardRuneDetails ShowUserRune(UserRuneInfo userRuneInfo, ButtonType btnUp = ButtonType.None, ButtonType btnDown = ButtonType.None, Action<ButtonType> callback = null)
	{
		Create();
		
		current.baseRune = userRuneInfo.BaseRune;
		current.userRune = userRuneInfo;
		current.callback = callback;
		current.InitRune();
		current.InitButtons(btnUp, btnDown);
		return current;
	}

	public void ShowActSubscript()
	{
		this.obj_superscript.SetActive (true);
		this.label_superscript.stringID = "event_card";
	}

	/// <summary>
	/// Rebuilds the visible button row from the requested types, adding a lock toggle when it
	/// applies.
	/// </summary>
	void InitButtons(ButtonType btnUp, ButtonType btnDown)
	{
		e_btnUp   = btnUp;
		e_btnDown = btnDown;

		bool showLockBtn = false;

		// The lock toggle is offered only when looking the id up again in the player's collection
		// returns the same object reference as userCard.
		if (userCard != null) {
			UserCardInfo userCardInfo = null;
			if (UserData.Instance.CardGroup !=null) {
				userCardInfo = UserData.Instance.CardGroup.GetUserCardInfo( userCard.UserCardId);
			}
			
			if( userCardInfo == null && UserData.Instance.Cards !=null) {
				userCardInfo = UserData.Instance.Cards.GetUserCardInfo( userCard.UserCardId);
			}

			showLockBtn = (userCardInfo == userCard);
		}

		// The toggle takes the up slot if it is None or already a lock button, otherwise the down
		// slot under the same test; if both hold other actions, no toggle appears. Example: up
		// Equip and down None make down Lock, or Unlock when the card is locked.
		if ( showLockBtn ) {
			ButtonType lockType = ButtonType.Lock;
			if (userCard != null && userCard.Lock) {
				lockType = ButtonType.Unlock;
			}
			if (e_btnUp == ButtonType.None || e_btnUp == ButtonType.Lock || e_btnUp == ButtonType.Unlock) {
				e_btnUp = lockType;
			} else if (e_btnDown == ButtonType.None || e_btnDown == ButtonType.Lock || e_btnDown == ButtonType.Unlock) {
				e_btnDown = lockType;
			}
		}

		// Every button except entry 0 is parked, hidden, under the grid's parent and the grid is
		// emptied, so only the chosen buttons are parented back below.
		for (int i=1; i<obj_buttons.Length; ++i)
		{
			obj_buttons[i].transform.parent = obj_buttonGrid.transform.parent;
			obj_buttons[i].gameObject.SetActive(false);
		}
		obj_buttonGrid.transform.DetachChildren();


		//adjust button size
		obj_buttonGrid.transform.parent.localScale = new Vector3( UISystem.Instance.Width /1136.0f, UISystem.Instance.Width /1136.0f, UISystem.Instance.Width /1136.0f);

		// enable up button
		if (e_btnUp != ButtonType.None && e_btnUp != ButtonType.DontShow)
		{
			// Like None, DontShow leaves the slot empty. Setting functionName routes the click to
			// OnClickButton.
			obj_buttons[(int)e_btnUp].transform.parent = obj_buttonGrid.transform;
			obj_buttons[(int)e_btnUp].transform.localScale = Vector3.one;
			obj_buttons[(int)e_btnUp].gameObject.SetActive(true);
			obj_buttons[(int)e_btnUp].functionName = "OnClickButton";
		}

		if (e_btnDown != ButtonType.None && e_btnDown != ButtonType.DontShow)
		{
			obj_buttons[(int)e_btnDown].transform.parent = obj_buttonGrid.transform;
			obj_buttons[(int)e_btnDown].transform.localScale = Vector3.one;
			obj_buttons[(int)e_btnDown].gameObject.SetActive(true);
			obj_buttons[(int)e_btnDown].functionName = "OnClickButton";
		}


		obj_buttonGrid.Reposition();
	}
	void InitCard()
	{
		// Missing card data shows placeholder text, hides all skill sections and still initialises
		// the card visual with null.
		if (baseCard == null)
		{
			label_name.text = "????";
			obj_ultimaSkillRoot.SetActive(false);
			obj_commonSkillRoot.SetActive(false);
			obj_runeSkillRoot.SetActive(false);
			label_level.text = "0";
			label_exp.text = "0/0";
			label_race.text = "????";
			progress_exp.value = 0;
			obj_superscript.SetActive(false);
			
			if (!cardObj)
				cardObj = CardObject.Create(CardObject.Type.Big, obj_cardruneObjectParent.transform);

			cardObj.Init(baseCard);
			
			return;
		}

		if (!cardObj)
			cardObj = CardObject.Create(CardObject.Type.Big, obj_cardruneObjectParent.transform);

		// The visual is built from the owned instance when there is one, else from the base card.
		if(userCard != null) cardObj.Init(userCard);
		else cardObj.Init(baseCard);

		label_name.text = baseCard.CardName;
		label_level.text = userCard == null ? "0" : userCard.Level.ToString();
		
		// calc exp
		if (userCard == null)
		{
			// An unowned card shows 0 against ExpArray[1].
			progress_exp.value = 0;
			label_exp.text = "0/" + baseCard.ExpArray[1];
		}
		else
		{
			// ExpArray is read as cumulative totals per level, so the bar shows exp gained inside
			// the current level over that level's span. Example: Level 2, Exp 160, ExpArray[2] 100
			// and ExpArray[3] 250 give "60/150" and 0.4. Past CurrentMaxLevel it shows "max" and a
			// full bar.
			int nextlv = userCard.Level + 1;
			if (nextlv > userCard.CurrentMaxLevel)
			{
				label_exp.text = "max";
				progress_exp.value = 1;
			}
			else
			{
				label_exp.text =   (userCard.Exp - baseCard.ExpArray[userCard.Level])  
								+ "/" 
									+ (baseCard.ExpArray[nextlv] - baseCard.ExpArray[nextlv - 1]);
				
				progress_exp.value =   (float)(userCard.Exp - baseCard.ExpArray[userCard.Level] )
									 / (float)(baseCard.ExpArray[nextlv] - baseCard.ExpArray[nextlv - 1]);
			}
		}

		label_race.stringID = CardDataBase.GetCardRaceStringId(baseCard.Race);

		
		// Cards with a deck limit show a superscript. Limits 1 and 2 set their own text, and other
		// positive limits keep the label's current text.
		if (baseCard.MaxInDeck > 0) {
			obj_superscript.SetActive(true);
		} else {
			obj_superscript.SetActive(false);
		}

		if (baseCard.MaxInDeck == 1) {
			this.label_superscript.stringID = "only_one";
		}

		if (baseCard.MaxInDeck == 2) {
			this.label_superscript.stringID = "only_two";
		}

		int level = userCard == null ? 0 : userCard.Level;
		obj_runeSkillRoot.SetActive(false);

		// ultima skill
		if (userCard == null || !userCard.Evolution)
		{
			obj_ultimaSkillRoot.SetActive(false);
		}
		else
		{
			obj_ultimaSkillRoot.SetActive(true);
			// The ultimate skill appears only for evolved owned cards and is marked locked while
			// level is below CardData.m_cn32SkillLevel3.
			obj_ultimaSkill.SetSkill(userCard.SkillNew, level < CardData.m_cn32SkillLevel3, CardData.m_cn32SkillLevel3);
			obj_ultimaSkill.SetWash(userCard.WashTime , userCard.SuperWashTime);
			// On the next tick a collider is added to the root and its center z is set to 0.
			GameClient.Instance.NextTick(()=>{
				
				var collider = NGUITools.AddWidgetCollider(obj_ultimaSkillRoot.gameObject);
				var center = collider.center;
				center.z = 0;
				collider.center = center;
				
			});			
		}
		
		// common skill
		obj_commonSkillRoot.SetActive(true);
		foreach (var item in obj_commonSkills) 
			item.gameObject.SetActive(false);
		
		// The base skill is never marked locked. The two lock skills stay locked below their level
		// thresholds; an unowned card uses level 0, so they show locked whenever those thresholds
		// are above 0.
		if (!string.IsNullOrEmpty(baseCard.Skill))
			AddSkill(baseCard.Skill, false, 0);
		
		if (!string.IsNullOrEmpty(baseCard.LockSkill1))
			AddSkill(baseCard.LockSkill1, level < CardData.m_cn32SkillLevel1, CardData.m_cn32SkillLevel1);
		
		if (!string.IsNullOrEmpty(baseCard.LockSkill2))
			AddSkill(baseCard.LockSkill2, level < CardData.m_cn32SkillLevel2, CardData.m_cn32SkillLevel2);

		GameClient.Instance.NextTick(()=>{
			var collider = NGUITools.AddWidgetCollider(obj_commonSkillRoot.gameObject);
			var center = collider.center;
			center.z = 0;
			collider.center = center;
			
			panel_skills.ResetPosition();
		});
	}

	/// <summary>
	/// Running count of filled common-skill rows and the last row used, shared across the AddSkill
	/// calls made by InitCard.
	/// </summary>
	int skillCount = 0;
	GameObject lastSkillItem = null;
	void AddSkill(string skills, bool isLock, int unlockLevel)
	{
		// A skill field may hold several ids joined by '_', with empty parts and "0" skipped, e.g.
		// "12_0_15" yields 12 and 15.
		string[] skillList = skills.Split(new char[]{'_'});
		foreach (var item in skillList)
		{
			if (string.IsNullOrEmpty(item) || item == "0") continue;
			
			DetailSkillItem skillItem;
			// When the pooled rows run out, the last filled row is cloned under the same parent
			// and its anchor is pointed at that row's "frame" sprite, so each clone is placed
			// relative to the row before it.
			if (skillCount >= obj_commonSkills.Length)
			{
				skillItem = (Instantiate(lastSkillItem) as GameObject).GetComponent<DetailSkillItem>();
				skillItem.transform.parent = lastSkillItem.transform.parent;
				skillItem.transform.localScale = Vector3.one;
				skillItem.transform.localPosition = lastSkillItem.transform.localPosition;
				skillItem.GetComponent<UIAnchor>().widgetContainer = lastSkillItem.transform.Find("frame").GetComponent<UISprite>();
			}
			else
			{
				skillItem = obj_commonSkills[skillCount];
			}

			lastSkillItem = skillItem.gameObject;
			skillCount++;
			skillItem.gameObject.SetActive(true);
			skillItem.SetSkill(item, isLock, unlockLevel);
		}
	}
	
	void InitRune()
	{
		// Missing rune data takes the same placeholder path as a missing card.
		if (baseRune == null)
		{
			label_name.text = "????";
			obj_ultimaSkillRoot.SetActive(false);
			obj_commonSkillRoot.SetActive(false);
			obj_runeSkillRoot.SetActive(false);
			label_level.text = "0";
			label_exp.text = "0/0";
			label_race.text = "????";
			progress_exp.value = 0;
			obj_superscript.SetActive(false);
			
			if (!runeObj)
				runeObj = RuneObject.Create(RuneObject.Type.Big, obj_cardruneObjectParent.transform);
			

			runeObj.Init(baseRune);
			
			return;
		}
		
		if (!runeObj)
			runeObj = RuneObject.Create(RuneObject.Type.Big, obj_cardruneObjectParent.transform);
		if(userRune != null) runeObj.Init(userRune);
		else runeObj.Init(baseRune);

		label_name.text = baseRune.RuneName;
		label_level.text = userRune == null ? "0" : userRune.Level.ToString();
		
		// calc exp
		if (userRune == null)
		{
			progress_exp.value = 0;
			label_exp.text = "0/" + baseRune.ExpArray[1];
		}
		else
		{
			int nextlv = userRune.Level + 1;
			// Uses the same cumulative exp math as cards, but capped by RuneData.MaxLevel instead
			// of a per-instance maximum.
			if (nextlv > RuneData.MaxLevel)
			{
				label_exp.text = "max";
				progress_exp.value = 1;
			}
			else
			{
				float currentExp = userRune.Exp - baseRune.ExpArray[userRune.Level];
				float needExp = baseRune.ExpArray[nextlv] - baseRune.ExpArray[nextlv - 1];
				
				label_exp.text = currentExp + "/" + needExp;
				
				progress_exp.value = currentExp / needExp;
			}
		}

		// Runes reuse the race row to show their property.
		label_static_race.stringID = "rune_prop";
		label_race.text = RuneDataBase.GetRuneRaceStringId(baseRune.Property);
		
		obj_superscript.SetActive(false);
		
		obj_ultimaSkillRoot.SetActive(false);
		obj_commonSkillRoot.SetActive(false);
		obj_runeSkillRoot.SetActive(true);
		
		int level = 0;
		if (userRune != null)
			level = userRune.Level;
		// The rune skill and condition follow the owned level, or level 0 for a base rune.
		obj_runeSkill.SetSkill(baseRune.GetSkill(level), false, 0);
		obj_runeSkill.SetCondition(baseRune.Condition(level));
		GameClient.Instance.NextTick(()=>{
			
			var collider = NGUITools.AddWidgetCollider(obj_runeSkillRoot.gameObject);
			var center = collider.center;
			center.z = 0;
			collider.center = center;
			
		});
		panel_skills.ResetPosition();

	}
	
	/// <summary>
	/// Maps a clicked button back to its ButtonType by position; a button not in the array gives 0,
	/// i.e. None.
	/// </summary>
	int GetButtonIndex(UIButtonMessage button)
	{
		for (int i=1;i<obj_buttons.Length;++i)
		{
			if (button == obj_buttons[i]) return i;
		}
		return 0;
	}

	public void OnLinkClicked(string linkText)
	{
		// Only one keyword popup is kept: an open one is cancelled before the new one is created.
		// Links starting with "card" use the card popup prefab, and either prefab is handled as
		// CardRuneDetailsKeywordPopup and given the link text.
		var popup = UISystem.Instance.FindMessageBox<CardRuneDetailsKeywordPopup>();
		if (popup != null) {
			popup.Cancel();
		}

		string prefab = "GUI/CardRuneObject/CardRuneDetailsKeywordPopup";
		if (linkText.StartsWith ("card")) {
			prefab = "GUI/CardRuneObject/CardRuneDetailsCardPopup";
		}

		UISystem.Instance.CreateMessageBox(prefab, UILayer.ZOrder.Layer_MessageBox_Medium, (UIMessageBox layer) =>
		{
			popup = layer as CardRuneDetailsKeywordPopup;
			popup.Init(linkText);
		});
	}
	
	void OnClickButton(GameObject button)
	{
		// Lock and Unlock send the inverse of the current state ("0" unlocks, "1" locks) and keep
		// the popup open. On success the local flag flips and InitButtons swaps the toggle.
		// Nothing happens when there is no owned card.
		var e_type = (ButtonType)GetButtonIndex(button.GetComponent<UIButtonMessage>());
		if (e_type == ButtonType.Lock || e_type == ButtonType.Unlock)
		{
			if (userCard == null)
				return;

			UISystem.Instance.StartLoading(gameObject);
			WWWForm form = new WWWForm();
			form.AddField("Lock", userCard.Lock ? "0" : "1");
			form.AddField("UserCardId", userCard.UserCardId);
			GameServer.Instance.Request("card.php?do=LockCard", form, (GameServer.Response ret) =>
			{
				UISystem.Instance.OnLoadOK(gameObject);
				
				if (ret.Success)
				{
					userCard.Lock = !userCard.Lock;
					InitButtons (e_btnUp, e_btnDown);
				}

			});

			return;
		}
		
		// Any other button, including one reported as None, goes to the callback before the popup
		// is destroyed.
		if (callback != null)
			callback(e_type);
		
		
		UISystem.Instance.DestroyMessageBox(gameObject);
	}
	
	void OnGUIClickBtnCancel()
	{
		Cancel();
	}
	
	/// <summary>
	/// The callback receives None on every cancel, including the one Create issues when another
	/// popup replaces this one.
	/// </summary>
	public override void Cancel()
	{
		if (callback != null)
			callback(ButtonType.None);
		
		base.Cancel();
	}

	int m_nWidthRecord;
	/// <summary>
	/// Runs only when the width changes, so the first frame always applies because the record
	/// starts at 0. Tall screens get a slightly smaller card and info area: 1024x768 gives 0.75,
	/// above 0.59375, so 0.96, while 1920x1080 gives 0.5625, so 1.
	/// </summary>
	void Update()
	{
		
		base.Update ();

		if(Screen.width != m_nWidthRecord)
		{	
			m_nWidthRecord = Screen.width;
			
			float f = (float)Screen.height /(float)Screen.width;
			if(f > 0.59375f) f = 0.96f;
			else f = 1f;

			Vector3 scale = new Vector3(f ,f ,1);
			obj_cardruneObjectParent.transform.localScale = scale;
			this.tran_infoParent.localScale = scale;
		}
	}
}
