/*
 * Holds one side of a battle: it wraps the fighter's JSON record, builds a Card or Rune for each
 * entry and keeps them in dictionaries keyed by UUID. It also keeps lists of waiting, battle and
 * dead cards. Init must run first, because it creates every list and dictionary, sets the hero's
 * HP, and then passes each saved PrepareCards, StageCards and CemeteryCards entry to MoveCard.
 * Card movement, HP and effect methods are empty virtual hooks here and only do something in
 * subclasses. Cards queued for manual or managed play wait in PendingSimulateCards until
 * ClearSimulateBattleCard destroys their preview objects and empties the list.
 */
using System;
using System.Collections.Generic;
using LitJson;
using UnityEngine;

public abstract class FighterBase : MonoBehaviour
{
	#region CLASS

	/// <summary>
	/// Wraps one card's JSON record. Stored stats such as ATK, HP and Wait are parsed from the JSON
	/// on every access. currATK, currHP and currWait are the mutable battle values, and Reset
	/// copies the stored stats into them.
	/// </summary>
	public class Card
	{
		public enum Status
		{
			Instock,
			Waiting,
			Fighting,
			Cemetery,
		}

		#region PROPERTY

		public FightCard FightCard { get; set; }
		public FightCard SimulateCard { get; set; }
		public FighterBase Owner { get; protected set; }
		public FighterBase currFighter { get; protected set; }
		/// <summary>
		/// Returns whichever of the battleground's Attacker and Defender is not currFighter. If
		/// currFighter matches neither of them, Attacker is returned.
		/// </summary>
		public FighterBase currOpponent { get { return (currFighter == Owner.battleGround.Attacker) ? Owner.battleGround.Defender : Owner.battleGround.Attacker; } }
		/// <summary>
		/// True while currFighter equals Owner. It turns false once ChangeStandFighter assigns
		/// another fighter.
		/// </summary>
		public bool betray { get {  return (currFighter == Owner); } }

		private JsonData m_pobjData;

		public string UUID { get { return m_pobjData["UUID"].ToString(); } }
		public string Prototype { get { return m_pobjData["CardId"].ToString(); } }
		/// <summary>
		/// The card database is searched again on every access. Name falls back to an empty string
		/// when the lookup gives null.
		/// </summary>
		public CardData ProtoData { get { return Singleton<CardDataBase>.Instance.GetCardForID(Prototype); } }
		public string Name { get { return ProtoData == null ? string.Empty : ProtoData.CardName; } }
		public string Race { get; protected set; }
		public string GUID { get { return m_pobjData["UserCardId"].ToString(); } }
		/// <summary>
		/// A JSON double is truncated by the cast, so 12.9 becomes 12. Any other value is parsed
		/// from its text.
		/// </summary>
		public int ATK { get { return m_pobjData["Attack"].IsDouble ? (int)(Double)m_pobjData["Attack"] : int.Parse(m_pobjData["Attack"].ToString()); } }
		/// <summary>
		/// Missing AddAtk or AddHp keys give 0.
		/// </summary>
		public int AddAtk { get { return m_pobjData.Contains("AddAtk") ? (m_pobjData["AddAtk"].IsDouble ? (int)(Double)m_pobjData["AddAtk"] : int.Parse(m_pobjData["AddAtk"].ToString())) : 0; } }
		public int HP { get { return m_pobjData["HP"].IsDouble ? (int)(Double)m_pobjData["HP"] : int.Parse(m_pobjData["HP"].ToString()); } }
		public int AddHp { get { return m_pobjData.Contains("AddHp") ? (m_pobjData["AddHp"].IsDouble ? (int)(Double)m_pobjData["AddHp"] : int.Parse(m_pobjData["AddHp"].ToString())) : 0; } }
		public int Wait { get { return int.Parse(m_pobjData["Wait"].ToString()); } }
		public int Level { get { return int.Parse(m_pobjData["Level"].ToString()); } }
		/// <summary>
		/// These optional fields give an empty string or 0 when the key is missing or its value is
		/// null.
		/// </summary>
		public string SkillNew{get{ return !m_pobjData.Contains("SkillNew") || m_pobjData["SkillNew"]==null ? string.Empty : m_pobjData["SkillNew"].ToString(); } }
		public int Evolution{ get { return !m_pobjData.Contains("Evolution") || m_pobjData["Evolution"] == null ? 0 : int.Parse(m_pobjData["Evolution"].ToString()); } }
		public int WashTime{get{return !m_pobjData.Contains ("WashTime")||m_pobjData["WashTime"]==null?0:int.Parse(m_pobjData["WashTime"].ToString());}}
		public int SuperWashTime{get{return !m_pobjData.Contains ("SuperWashTime")||m_pobjData["SuperWashTime"]==null?0:int.Parse(m_pobjData["SuperWashTime"].ToString());}}
		public bool IsEvolution { get { return Evolution == 1; } }
		public Status m_eStatus;

		public int currATK;
		public int currHP;
		public int currWait;

		/// <summary>
		/// A card is playable only on the controlling side, while Waiting, and with its countdown
		/// at 0.
		/// </summary>
		public bool IsActive { get { return Owner.m_bIsControlSide && m_eStatus == Status.Waiting && currWait == 0; } }

		/// <summary>
		/// Set from a StageCards entry in Init. It is cleared by the callback handed to MoveCard.
		/// </summary>
		public JsonData Buffs;
		
		#endregion

		/// <summary>
		/// currFighter starts as the owner, so betray starts true. Reset needs ProtoData to be
		/// non-null because it reads ProtoData.Race.
		/// </summary>
		public Card(JsonData data, FighterBase parent)
		{
			this.m_pobjData = data;
			
			this.Owner = parent;
			this.currFighter = this.Owner;
			
			this.Reset();
		}

		public void Reset()
		{
			currHP = HP;
			currATK = ATK;
			currWait = Wait;
			Race = ProtoData.Race;
		}

		/// <summary>
		/// With bAbsolute the level replaces currWait; otherwise it is added. The result is clamped
		/// at 0, so currWait 2 with ChangeWait(-3, false) gives -1 and then 0.
		/// </summary>
		public void ChangeWait(int level, bool bAbsolute)
		{
			if (bAbsolute)
				currWait = level;
			else
				currWait += level;
			
			if (currWait < 0)
				currWait = 0;
		}

		public void ChangeRace(string race) { Race = race; }
		public void ChangeStandFighter(FighterBase fighter) { currFighter = fighter; }
	}

	/// <summary>
	/// Unlike Card, a Rune looks up its prototype once in the constructor and caches it in
	/// ProtoData.
	/// </summary>
	public class Rune
	{
		#region PROPERTY

		private JsonData m_pobjData;

		public Rune(JsonData data, FighterBase parent)
		{
			this.m_pobjData = data;

			this.Owner = parent;
			this.ProtoData = Singleton<RuneDataBase>.Instance.GetRuneForID(ProtoType);
		}

		public string UUID { get { return m_pobjData["UUID"].ToString(); } }
		public string ProtoType { get { return m_pobjData["RuneId"].ToString(); } }
		public string GUID { get { return m_pobjData["UserRuneId"].ToString(); } }
		public int Level { get { return int.Parse(m_pobjData["Level"].ToString()); } }

		/// <summary>
		/// Outside realtime battles this is always the prototype's full SkillTimes. In realtime
		/// battles the record's RemainSkillTimes is used when present.
		/// </summary>
		public int RemainSkillTimes
		{
			get
			{
				if (Owner.battleGround.IsRealtimeBattle == false) return ProtoData.SkillTimes;
				else return m_pobjData.Contains("RemainSkillTimes") ? int.Parse(m_pobjData["RemainSkillTimes"].ToString()) : ProtoData.SkillTimes;
			}
		}

		public FightRune FightRune { get; set; }

		public FighterBase Owner { get; protected set; }
		public RuneData ProtoData { get; protected set; }

		#endregion
	}

	#endregion

	#region FIELD

	/// <summary>
	/// Gates Card.IsActive for every card of this fighter.
	/// </summary>
	public bool m_bIsControlSide = false;

	public ChatBox ChatBox;
	/// <summary>
	/// Keyed by each entry's UUID, so a duplicate UUID overwrites the earlier card or rune.
	/// </summary>
	protected Dictionary<string, Card> m_dictobjCards;
	protected Dictionary<string, Rune> m_dictobjRunes;

	protected List<Card> m_listWaitingCards;
	protected List<Card> m_listBattleCards;
	protected List<Card> m_listDeadCards;
	/// <summary>
	/// Cards queued for play, each of which may hold a SimulateCard preview object.
	/// </summary>
	protected List<Card> PendingSimulateCards;

	#endregion

	#region PROPERTY

	public BattleGroundBase battleGround { get; protected set; }

	public enum Status {Normal, Managed, Offline, Surrender}

	/// <summary>
	/// Assigning the value already held returns before any store.
	/// </summary>
	public virtual FighterBase.Status status
	{
		get { return m_pobjStatus; }
		set
		{
			if (m_pobjStatus == value) return;
			m_pobjStatus = value;
		}
	}

	protected JsonData m_pobjData;

	public string UID { get { return m_pobjData["Uid"].ToString(); } }
	public string UUID { get { return m_pobjData.Contains("UUID") ? m_pobjData["UUID"].ToString() : string.Empty; } }
	public string Nick { get { return m_pobjData["NickName"].ToString(); } }
	/// <summary>
	/// Current hero HP, set in Init. HPMax parses the record's HP field on every access.
	/// </summary>
	public int HP { get; protected set; }
	public int HPMax { get { return int.Parse(m_pobjData["HP"].ToString()); } }
	public string Level { get { return m_pobjData["Level"].ToString(); } }
	public string Avatar { get { return m_pobjData["Avatar"].ToString(); } }
	public string Sex { get { return m_pobjData["Sex"].ToString(); } }
	protected FighterBase.Status m_pobjStatus;

	public bool hasActiveWaitingCard
	{
		get
		{
			foreach (Card pobjCard in m_listWaitingCards)
				if (pobjCard.IsActive)
					return true;
			return false;
		}
	}

	/// <summary>
	/// Both of these return null when their list is empty.
	/// </summary>
	public Card FirstWaitingCard { get { return m_listWaitingCards.Count == 0 ? null : m_listWaitingCards[0]; } }
	public Card LastDeadCard { get { return m_listDeadCards.Count == 0 ? null : m_listDeadCards[m_listDeadCards.Count - 1]; } }

	public int NextBattleCardIndex { get { return m_listBattleCards.Count; } }
	public int NextWaitingCardIndex { get { return m_listWaitingCards.Count; } }
	/// <summary>
	/// Counts the cards on the field plus those queued in PendingSimulateCards, so both lists must
	/// already exist from Init.
	/// </summary>
	public int FieldLength { get { return m_listBattleCards.Count + PendingSimulateCards.Count; } }

	public bool DeckVisible = true;

	public bool hasManualBattleCard
	{
		get
		{
			return PendingSimulateCards != null && PendingSimulateCards.Count > 0;
		}
	}

	/// <summary>
	/// Joins the queued UUIDs with a trailing comma, giving "a,b," for two cards. With nothing
	/// queued it returns an empty string.
	/// </summary>
	public string ManualBattleCards
	{
		get
		{
			string manualCards = string.Empty;
			foreach (Card pobjCard in PendingSimulateCards)
				manualCards += pobjCard.UUID + ",";
			return manualCards;
		}
	}

	#endregion

	#region METHOD

	public virtual void Init(JsonData data)
	{
		this.m_pobjData = data;
		// Later lines read IsRealtimeBattle and battleType from this component, so the fighter
		// must sit under a BattleGroundBase.
		this.battleGround = GetComponentInParent<BattleGroundBase>();
		this.m_listWaitingCards = new List<Card>();
		this.m_listBattleCards = new List<Card>();
		this.m_listDeadCards = new List<Card>();
		this.PendingSimulateCards = new List<Card>();

		this.m_dictobjCards = new Dictionary<string, Card>();
		this.m_dictobjRunes = new Dictionary<string, Rune>();
		// All cards are built before the saved-state sections, because those sections find cards
		// through GetCard. An unknown UUID there gives null, and the following assignment then
		// throws.
		for (int i = 0; i < data["Cards"].Count; ++i)
		{
			JsonData pobjCardData = data["Cards"][i];
			string uuid = pobjCardData["UUID"].ToString();
			Card pobjCard = new Card(pobjCardData, this);
			this.m_dictobjCards[uuid] = pobjCard;
		}

		for (int i = 0; i < data["Runes"].Count; ++i)
		{
			JsonData pobjRuneData = data["Runes"][i];
			string uuid = pobjRuneData["UUID"].ToString();
			Rune pobjRune = new Rune(pobjRuneData, this);
			m_dictobjRunes[uuid] = pobjRune;
		}


		// HP starts at HPMax. HeroHP replaces it in realtime battles and in PVE battles.
		HP = HPMax;
		if (data.Contains("HeroHP") && battleGround.IsRealtimeBattle) HP = int.Parse(data["HeroHP"].ToString());
		if(data.Contains("HeroHP") && battleGround.battleType == BattleGroundBase.BattleType.PVE) HP = int.Parse(data["HeroHP"].ToString());
		if (data.Contains("PrepareCards"))
		{
			for (int i = 0; i < data["PrepareCards"].Count; ++i)
			{
				JsonData cardInfo = data["PrepareCards"][i];
				Card pobjCard = GetCard(cardInfo["UUID"].ToString());
				// Status and current stats are restored from the saved entry first, and then the
				// card is handed to MoveCard with resetData false.
				pobjCard.m_eStatus = Card.Status.Waiting;
				pobjCard.currHP = int.Parse(cardInfo["HP"].ToString());
				pobjCard.currWait = int.Parse(cardInfo["Wait"].ToString());
				pobjCard.currATK = int.Parse(cardInfo["Attack"].ToString());
				
				MoveCard(pobjCard, Card.Status.Waiting, false, null);
			}
		}

		if (data.Contains("StageCards"))
		{
			for (int i = 0; i < data["StageCards"].Count; ++i)
			{
				JsonData cardInfo = data["StageCards"][i];
				Card pobjCard = GetCard(cardInfo["UUID"].ToString());
				pobjCard.m_eStatus = Card.Status.Fighting;
				pobjCard.currHP = int.Parse(cardInfo["HP"].ToString());
				pobjCard.currWait = int.Parse(cardInfo["Wait"].ToString());
				pobjCard.currATK = int.Parse(cardInfo["Attack"].ToString());
				// These buffs are kept only until MoveCard runs its onFinish callback, which sets
				// them back to null.
				pobjCard.Buffs = cardInfo["buff"];
				
				MoveCard(pobjCard, Card.Status.Fighting, false, () => { pobjCard.Buffs = null; });
			}
		}

		if (data.Contains("CemeteryCards"))
		{
			for (int i = 0; i < data["CemeteryCards"].Count; ++i)
			{
				JsonData cardInfo = data["CemeteryCards"][i];
				
				Card pobjCard = GetCard(cardInfo["UUID"].ToString());
				pobjCard.m_eStatus = Card.Status.Cemetery;
				pobjCard.currHP = int.Parse(cardInfo["HP"].ToString());
				pobjCard.currWait = int.Parse(cardInfo["Wait"].ToString());
				pobjCard.currATK = int.Parse(cardInfo["Attack"].ToString());

				MoveCard(pobjCard, Card.Status.Cemetery, false, null);
			}
		}

		// Goes through the status setter, which skips the store when the status is already Normal.
		status = Status.Normal;
	}



	/// <summary>
	/// Returns null both for a null or empty UUID and for an unknown one.
	/// </summary>
	public Card GetCard(string UUID)
	{
		if (string.IsNullOrEmpty(UUID)) return null;

		Card pobjCard = null;
		if (m_dictobjCards.TryGetValue(UUID, out pobjCard))
			return pobjCard;
		return null;
	}

	public Rune GetRune(string UUID)
	{
		if (string.IsNullOrEmpty(UUID)) return null;
		
		Rune pobjRune = null;
		if (m_dictobjRunes.TryGetValue(UUID, out pobjRune))
			return pobjRune;
		return null;
	}

	/// <summary>
	/// These lookups compare by reference and return -1 when the card is absent.
	/// </summary>
	public int GetBattleCardIndex(Card pobjCard) { return m_listBattleCards.FindIndex(pobjOther => object.ReferenceEquals(pobjCard, pobjOther)); }
	public int GetWaitingCardIndex(Card pobjCard) { return m_listWaitingCards.FindIndex(pobjOther => object.ReferenceEquals(pobjCard, pobjOther)); }
	public int GetDeadCardIndex(Card pobjCard) { return m_listDeadCards.FindIndex(pobjOther => object.ReferenceEquals(pobjCard, pobjOther)); }

	/// <summary>
	/// Applies a relative change to each waiting card, and each card is clamped at 0 separately.
	/// </summary>
	public void ChangeWaitForAll(int count)
	{
		foreach (Card card in m_listWaitingCards)
			card.ChangeWait(count, false);
	}

	protected virtual void CardMoveToStock(Card pobjCard, Vector3 from, Action onFinish) { }
	protected virtual void CardMoveToWaiting(Card pobjCard, Vector3 from, Action onFinish){}
	protected virtual void CardMoveToBattle(Card pobjCard, Vector3 from, Action onFinish){}
	protected virtual void CardMoveToCemetery(Card pobjCard, Vector3 from, Action onFinish){}
	public virtual void CardSimulateEnter(string cardID, Action onFinish){}
	public virtual void CardSimulateExit(string cardID, Action onFinish){}

	/// <summary>
	/// Destroys each queued card's preview GameObject, sets its reference to null and then empties
	/// the queue.
	/// </summary>
	public void ClearSimulateBattleCard()
	{
		if (PendingSimulateCards.Count == 0) return;
		foreach (Card card in PendingSimulateCards)
		{
			if (card.SimulateCard != null)
			{
				UnityEngine.Object.Destroy(card.SimulateCard.gameObject);
			}
			card.SimulateCard = null;
		}
		PendingSimulateCards.Clear();
	}

	public virtual void TidyRune(){}
	public virtual void TidyCard(Action cb){}
	public virtual void CreateHeroEffect(string effectName,Effect.OnEffectCreate cb){}
	public virtual void CreateTombEffect(string effectName, Effect.OnEffectCreate cb) { }

	public virtual void ChangeHP(int value, Action onFinish){}
	/// <summary>
	/// Rebuilds the queue from scratch with every active waiting card that has no preview. onFinish
	/// is called synchronously afterwards.
	/// </summary>
	public virtual void ManagedCardEnter(Action onFinish)
	{
		ClearSimulateBattleCard();
		for (int i = 0; i < m_listWaitingCards.Count; i++)
		{
			Card pobjCard = m_listWaitingCards[i];
			if (pobjCard.IsActive && pobjCard.SimulateCard == null)
				PendingSimulateCards.Add(pobjCard);
		}
		if (onFinish != null)
			onFinish();
	}

	/// <summary>
	/// Empty here. The cards Init restores are placed only by a subclass override.
	/// </summary>
	public virtual void MoveCard(Card pobjCard, Card.Status target, bool resetData, Action onFinish){}
	/// <summary>
	/// By default the callback runs at once, so callers continue without any animation.
	/// </summary>
	public virtual void CardFlyIn(Action callback){ if(callback != null) callback(); }
	public virtual void PutStockCardOut(){}
	public virtual void PutCardsBack() { }
	#endregion
}
