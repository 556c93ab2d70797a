/*
 * Binds one card prefab instance (Big, Middle, Small or Head) to card data, writing names,
 * numbers, marks and asynchronously loaded textures into its optional NGUI widgets. Most setters
 * do nothing when their widget is unassigned, so one script serves prefabs that lack some parts.
 * Setting level derives attack and HP from the base card's per-level arrays plus addAtk and addHp,
 * then pushes them into the atk and hp setters, which go through a TweenNumber when Awake found
 * one or format the text directly. Init(UserCardInfo) fills the bonuses, runs the CardData Init
 * and then records the user card; a null argument to either shows the card back.
 */
using UnityEngine;
using System;

public class CardObject : MonoBehaviour {	
	public enum Type {
		Big,
		Middle,
		Small,
		Head
	}

	public Type type;

	public UITexture tex_frame;
	public UITexture tex_main;

	public UILabel label_name;
	public UILabel label_level;
	public UILabel label_wait;
	public UILabel label_cost;
	public UILabel label_atk;
	public UILabel label_hp;

	public UISprite	sprite_halo;
	public GameObject obj_checkMark;
	public UISprite sprite_lockMark;
	public UITexture tex_fragmentMask;
	public StarNumManager obj_stars;
	public GameObject obj_waitShow;
	public GameObject obj_back;

	public UISprite mask;
	public UserCardInfo userCardInfo {
		get;
		protected set;
	}

	public CardData baseCardData {
		get;
		protected set;
	}
	
	public string race { set {} }

	/// <summary>
	/// This property hides the inherited Object.name for calls through a CardObject reference, so
	/// assigning it only changes the label and not the GameObject's name.
	/// </summary>
	public string name
	{
		set
		{
			if (label_name != null)
			{
				label_name.text = value;		
			}
		}
	}

	/// <summary>
	/// Stats need baseCardData, so Init sets it before level. The index is clamped: with a 10-entry
	/// AttackArray, level 15 reads entry 9 and level -1 reads entry 0. The max is pushed before the
	/// current value so a tween gets its ceiling first.
	/// </summary>
	public int level
	{
		set
		{
			if (label_level != null)
			{
				label_level.text = value.ToString();
			}

			if (baseCardData == null)
			{
				return;
			}

			int _atk = baseCardData.AttackArray[Mathf.Clamp(value, 0, baseCardData.AttackArray.Length - 1)] + addAtk;
			maxAtk = _atk;
			atk = _atk;

			_atk = baseCardData.HpArray[Mathf.Clamp(value, 0, baseCardData.HpArray.Length - 1)] + addHp;
			maxHp = _atk;
			hp = _atk;
		}
	}

	public int wait
	{
		set
		{
			if (label_wait != null)
			{
				label_wait.text = value.ToString();		
			}
		}
	}

	public int cost
	{
		set
		{
			if (label_cost != null)
			{
				label_cost.text = value.ToString();	
			}
		}
	}

	public int stars {
		set {
			if (obj_stars) {
				obj_stars.setStarNum(value, type != Type.Head);
			}
		}
	}

	TweenNumber tween_atk;

	/// <summary>
	/// A Small card abbreviates above 99,999 and any other type above 999,999. On a Small card
	/// 150000 becomes "150.0K"; any type shows 2500000 as "2.5M"; a Big card shows 150000 in full.
	/// </summary>
	public int atk
	{
		set
		{
			if (label_atk == null) {
				return;
			}

			if (tween_atk) {
				tween_atk.SetCurrent(value);
			}
			else {
				if (value > (type == Type.Small ? 99999 : 999999)) {
					if(value > 999999) {
						label_atk.text = (value / 1000000f).ToString("f1") + "M";
					} else {
						label_atk.text = (value / 1000f).ToString("f1") + "K";
					}
				}
				else {
					label_atk.text = value.ToString();
				}
			}

			// Yellow marks a value that includes a positive user-card attack bonus.
			if (addAtk > 0) {
				label_atk.color = Color.yellow;
			} else {
				label_atk.color = Color.white;
			}
		}
	}

	public int maxAtk
	{
		set {
			if (tween_atk) {
				tween_atk.SetMax(value);
			}
		}
	}

	TweenNumber tween_hp;

	public int hp
	{
		set 
		{
			if (label_hp == null) {
				return;
			}

			if (tween_hp) {
				tween_hp.SetCurrent(value);
			}
			else {
				// Same thresholds as atk, but rounded up to whole units with no decimal, so a
				// Small card shows 150001 as "151K".
				if (value > (type == Type.Small ? 99999 : 999999)) {
					if(value > 999999) {
						label_hp.text = Mathf.CeilToInt(value / 1000000f).ToString() + "M";
					} else {
						label_hp.text = Mathf.CeilToInt(value / 1000f).ToString() + "K";
					}
				}
				else {
					label_hp.text = value.ToString();
				}
			}

			if (addHp > 0) {
				label_hp.color = Color.yellow;
			} else {
				label_hp.color = Color.white;
			}
		}
	}

	public int maxHp
	{
		set {
			if (tween_hp) {
				tween_hp.SetMax(value);
			}
		}
	}

	public int washTime {
		set {}
	}

	public int superWashTime {
		set {}
	}

	public bool isFragment {
		get {
			return tex_fragmentMask && tex_fragmentMask.gameObject.activeSelf;
		}

		set {
			if (tex_fragmentMask) {
				tex_fragmentMask.gameObject.SetActive (value);
			}
		}
	}

	public bool backface {
		get {
			return obj_back && obj_back.activeSelf;
		}

		set {
			if (obj_back) {
				obj_back.SetActive (value);
			}
		}
	}

	public bool showHalo
	{
		get {
			return sprite_halo != null && sprite_halo.gameObject.activeSelf;
		}

		set
		{
			if (sprite_halo != null)
			{
				sprite_halo.gameObject.SetActive(value);
			}
		}
	}

	public bool check
	{
		get {
			return obj_checkMark != null && obj_checkMark.activeSelf;
		}

		set
		{
			if (obj_checkMark != null)
			{
				obj_checkMark.SetActive(value);
			}
		}
	}

	public bool locked
	{
		get {
			return sprite_lockMark != null && sprite_lockMark.gameObject.activeSelf;
		}

		set
		{
			if (sprite_lockMark != null)
			{
				sprite_lockMark.gameObject.SetActive(value);
			}
		}
	}

	public bool monochrome {
		set {
			Common.setGrayColor( gameObject, value );
		}
	}

	/// <summary>
	/// Uses activeInHierarchy, so it reads false while any parent is inactive, unlike the
	/// activeSelf getters above.
	/// </summary>
	public bool showWait {
		get {
			return obj_waitShow && obj_waitShow.activeInHierarchy;
		}

		set {
			if (obj_waitShow) {
				obj_waitShow.SetActive(value);
			}
		}
	}

	public bool showName {
		set {
			if (label_name) {
				label_name.gameObject.SetActive(value);
			}
		}
	}

	/// <summary>
	/// Turning it on adds a UIPanel only if none exists; turning it off uses DestroyImmediate, so
	/// the getter reads false within the same frame.
	/// </summary>
	public bool independentPanel {
		get {
			return GetComponent<UIPanel>() != null;
		}
		
		set {
			UIPanel _panel = GetComponent<UIPanel>();
			if (value) {
				if (_panel == null) {
					gameObject.AddComponent<UIPanel>();
				}
			}
			else {
				DestroyImmediate(_panel);
			}
		}
	}
	
	/// <summary>
	/// A TweenNumber on either label makes the atk and hp setters hand their values to it instead
	/// of writing the text.
	/// </summary>
	void Awake() {
		if (label_atk) {
			tween_atk = label_atk.GetComponent<TweenNumber>();
		}

		if (label_hp) {
			tween_hp = label_hp.GetComponent<TweenNumber>();
		}
	}

	public void Init(CardData card)
	{
		Init(card, false, 0, false);
	}
	
	public void Init(CardData card, bool isFragment)
	{
		Init(card, false, 0, isFragment);
	}

	/// <summary>
	/// Added to the per-level stats by the level setter; Init(UserCardInfo) assigns them before
	/// calling the base Init so the bonus is already in place.
	/// </summary>
	public int addAtk = 0;
	public int addHp = 0;

	/// <summary>
	/// A null card shows the back instead. The base Init always clears userCardInfo, and
	/// Init(UserCardInfo) sets it again afterwards.
	/// </summary>
	public void Init (CardData card, bool isEvolution, int lv, bool isFrag) {
		if (card == null) 
		{
			InitBack();
			return;
		}
		
		tex_main.gameObject.SetActive(true);
		if(obj_back){
			obj_back.SetActive(false);
		}
		
		userCardInfo = null;
		
		baseCardData = card;
		
		this.name 	 = card.CardName;
		this.race 	 = card.Race;
		this.stars 	 = card.Star;
		this.level   = lv;
		// card.Wait is a string here, and int.Parse throws a FormatException if it is not an
		// integer.
		this.wait    = int.Parse(card.Wait);
		this.cost    = isEvolution ? card.EvoCost : card.Cost;
		showWait	 = type != Type.Head;
		
		check = false;
		showHalo = false;
		locked = false;
		isFragment = isFrag;

		// Head cards load the head image and no frame; Small cards load the small frame; Big and
		// Middle load the large frame. Each texture is assigned when its load callback runs.
		string path = type == Type.Head ? Common.GetCardHeadPath(card.CardId) : Common.GetCardImgPath(card.CardId);
		ResourceSystem.LoadAsync(path, delegate(UnityEngine.Object asset) {
			tex_main.mainTexture = asset as Texture;
		});
		
		if (type != Type.Head && tex_frame) {
			if (type == Type.Small) {
				path = Common.GetCardSmallFramePath(card.Race, isEvolution);
			}
			else {
				path = Common.GetCardLargeFramePath(card.Race, isEvolution);
			}
			
			ResourceSystem.LoadAsync(path, delegate(UnityEngine.Object asset) {
				tex_frame.mainTexture = asset as Texture;
			});
		}
	}
	
	public void Init(UserCardInfo userCard)
	{
		if (userCard == null)
		{
			InitBack();
			return;
		}

		addAtk = userCard.AddAtk;
		addHp = userCard.AddHp;

		Init(userCard.BaseCard, userCard.Evolution, userCard.Level, false);
		
		userCardInfo = userCard;
	}

	/// <summary>
	/// With no tween the value is set at once, and onFinished and duration are passed to
	/// GameClient.NextTick instead, so callers receive their callback either way.
	/// </summary>
	public void TweenHP(int target, float duration, Action onFinished) {
		if (tween_hp) {
			tween_hp.StepTo(target, duration, onFinished);
		}
		else {
			hp = target;
			GameClient.Instance.NextTick(onFinished, duration);
		}
	}

	public void TweenATK(int target, float duration, Action onFinished) {
		if (tween_atk) {
			tween_atk.StepTo(target, duration, onFinished);
		}
		else {
			atk = target;
			GameClient.Instance.NextTick(onFinished, duration);
		}
	}

	/// <summary>
	/// Head prefabs hide the main image, stars and wait marker, while other types show obj_back
	/// over their content; both clear the bound data.
	/// </summary>
	public void InitBack()
	{
		userCardInfo = null;
		baseCardData = null;

		if (type == Type.Head)
		{
			this.stars = 0;
			showWait = false;
			isFragment = false;
			tex_main.gameObject.SetActive(false);
		}
		
		else
		{
			if(obj_back){
				obj_back.SetActive(true);
			}
		}
	}
	
	/// <summary>
	/// The prefab path uses the enum name, for example Type.Big loads "GUI/CardRuneObject/CardBig".
	/// The local transform is reset so the card sits at the parent's origin at unit scale.
	/// </summary>
	static public CardObject Create (Type type, Transform parent) 
	{
		GameObject prefab = ResourceSystem.Load<GameObject>("GUI/CardRuneObject/Card" + type);
		GameObject obj			= GameObject.Instantiate(prefab) as GameObject;
		CardObject card			= obj.GetComponent<CardObject>();
		obj.transform.parent 	= parent;
		obj.transform.localPosition = Vector3.zero;
		obj.transform.localScale	= Vector3.one;
		obj.transform.localEulerAngles = Vector3.zero;

		return card;
	}
	
	/// <summary>
	/// Accepts null; Unity's Object.Destroy removes the GameObject at the end of the current frame.
	/// </summary>
	static public void Destroy(CardObject card)
	{
		if (card != null) {
			UnityEngine.Object.Destroy(card.gameObject);
		}
	}
}
