/*
 * Drives one side's battle view. Card moves between stock, waiting area, battle area and graveyard
 * become prefab instances that spring from where the card was to their slot. The HP label, head
 * image, runes and status icons are kept in step with the fighter's data. MoveCard is the entry
 * point: it clears the card from its current owner's lists, destroys the old view, then hands off
 * to one of the CardMoveTo* methods, each of which takes a callback for when its animation ends.
 * Waiting and battle slots that are vacated stay null until TidyCard compacts them and slides the
 * remaining views into place. Preview cards made by CardSimulateEnter live in
 * PendingSimulateCards, are laid out after the real battle cards, and are removed again by
 * CardSimulateExit.
 */
using UnityEngine;
using System.Collections.Generic;

public class Fighter : FighterBase
{

	public StringIDLabel	m_pobjLabelNickName;	// 昵称
	public TweenNumber		m_pobjLabelHP;			// 体力值
	public UITexture		m_pobjHeadImg;			// 头像
	public UIGrid			m_pobjWaitingList;		// 准备区
	public UIGrid			m_pobjBattleList;		// 战斗区
	public FightRune[]		m_szobjRunes;			// 符石
	public Transform		m_pobjTomb;				// 墓地
	public Transform		m_pobjStock;			// 手牌
	public TombShow			m_pobjTombShow;			// 墓地查看界面
	public UITexture        m_pobjStatusManaged;	// 托管状态图片
	public UITexture		m_pobjStatusOffline;	// 掉线状态图片
	public UITexture		m_pobjStatusSurrender;	// 投降状态图片

	public virtual Vector3	StockPosition			{ get { return m_pobjStock.position; } }
	public virtual float	BattleCellWidth			{ get { return m_pobjBattleList.cellWidth; } }
	public virtual float	WaitingCellWidth		{ get { return m_pobjWaitingList.cellWidth; } }

	/// <summary>
	/// At most one of the three status images is visible at a time. Setting the current value again
	/// returns early, and a status other than Managed, Offline or Surrender leaves all three
	/// hidden.
	/// </summary>
	public override FighterBase.Status status
	{
		get { return m_pobjStatus; }
		set
		{
			if(m_pobjStatus == value)
				return;
			m_pobjStatus = value;
			m_pobjStatusManaged.gameObject.SetActive(false);
			m_pobjStatusOffline.gameObject.SetActive(false);
			m_pobjStatusSurrender.gameObject.SetActive(false);
			switch(m_pobjStatus)
			{
			case FighterBase.Status.Managed:
				m_pobjStatusManaged.gameObject.SetActive(true);
				break;
			case FighterBase.Status.Offline:
				m_pobjStatusOffline.gameObject.SetActive(true);
				break;
			case FighterBase.Status.Surrender:
				m_pobjStatusSurrender.gameObject.SetActive(true);
				break;
			}
		}
	}

	public override void Init(LitJson.JsonData data)
	{
		base.Init(data);
		// The label reads like "Lv.12 Name", built from the Level and NickName fields.
		m_pobjLabelNickName.text = "Lv." + data["Level"].ToString() + " " + data["NickName"].ToString();
		string szAvatar = data["Avatar"].ToString();
		string szSex = data["Sex"].ToString();

		string strAssetPath = Common.GetCardHeadPath(szAvatar, szSex);

		// The head texture arrives asynchronously, so the image may stay blank for a moment after
		// Init returns.
		ResourceSystem.LoadAsync(strAssetPath, (Object texture) => {
				m_pobjHeadImg.mainTexture = texture as Texture;
			});
		m_pobjLabelHP.SetMax(HPMax);
		// The opponent's HP is shown as unknown in Boss, Thief and Journey battles, while the
		// controlling side always sees its own number.
		bool bHideHP = (battleGround.battleType == BattleGroundBase.BattleType.Boss || battleGround.battleType == BattleGroundBase.BattleType.Thief || battleGround.battleType == BattleGroundBase.BattleType.Journey)
			&& !m_bIsControlSide;
		if(bHideHP)
		{
			m_pobjLabelHP.SetUnknown();
		}
		else
		{
			m_pobjLabelHP.SetCurrent(HP);
		}
		// Exactly four rune slots are visited, so m_szobjRunes needs at least four entries. Slots
		// past the end of the Runes array are disabled; for example, two runes in the data leave
		// slots 2 and 3 disabled.
		for(int i = 0; i < 4; ++i)
		{
			if(i >= data["Runes"].Count)
			{
				m_szobjRunes[i].enabled = false;
				continue;
			}
			LitJson.JsonData jdRune = data["Runes"][i];
			string szUUID = jdRune["UUID"].ToString();
			Rune hRune = GetRune(szUUID);
			// The rune and its slot are linked both ways before the slot is initialised from the
			// rune.
			hRune.FightRune = m_szobjRunes[i];
			m_szobjRunes[i].Init(hRune);
		}
	}

	public override void ChangeHP(int value, System.Action onFinish)
	{
		// Negative values are damage: with HP 20 and value -5, the label steps to 15 over 0.3
		// seconds and the damage float shows -5. A value of zero also takes the damage branch.
		HP += value;
		m_pobjLabelHP.StepTo(HP, 0.3f, onFinish);
		if(value > 0)
		{	
			CreateHeroEffect("fx_floatnumber_heal", (effect)=>{
				effect.SendMessage("SetNumber", value);
			});
		}
		else
		{
			CreateHeroEffect("fx_floatnumber_damage", (effect)=>{
				effect.SendMessage("SetNumber", value);
			});
		}
	}
	/// <summary>
	/// The stock view is only a flying copy. It is never stored in pobjCard.FightCard, and it
	/// destroys itself on reaching the stock origin before onFinish runs, so cards in stock have no
	/// view.
	/// </summary>
	protected override void CardMoveToStock(FighterBase.Card pobjCard, Vector3 from, System.Action onFinish)
	{
		Object prefab = ResourceSystem.Load("GUI/Battle/Prefabs/WaitingCard");
		GameObject pobjCardObj = Object.Instantiate(prefab) as GameObject;
		pobjCardObj.transform.parent = m_pobjStock;
		pobjCardObj.transform.localScale = Vector3.one;
		pobjCardObj.name = pobjCard.UUID;

		FightCard pobjStockCard = pobjCardObj.GetComponent<FightCard>();
		pobjStockCard.Init(pobjCard);
		pobjStockCard.SetStatus(FighterBase.Card.Status.Waiting);
		pobjStockCard.Trans.position = from;
		pobjStockCard.SetCallback(()=>{
			Object.Destroy(pobjStockCard.gameObject);
			onFinish();
		});
		pobjStockCard.SpringMoveTo(Vector3.zero);
	}

	protected override void CardMoveToWaiting(FighterBase.Card pobjCard, Vector3 from, System.Action onFinish)
	{
		Object prefab = ResourceSystem.Load("GUI/Battle/Prefabs/WaitingCard");
		GameObject pobjCardObj = Object.Instantiate(prefab) as GameObject;
		pobjCardObj.transform.parent = m_pobjWaitingList.transform;
		pobjCardObj.transform.localScale = Vector3.one;
		pobjCardObj.name = pobjCard.UUID;

		FightCard pobjWaitingCard = pobjCardObj.GetComponent<FightCard>();
		pobjWaitingCard.Init(pobjCard);
		pobjWaitingCard.SetStatus(FighterBase.Card.Status.Waiting);
		// The target slot comes from the list size before the card is added; for example, with two
		// waiting cards the new one lands at x = 2 * cellWidth.
		Vector3 vRelPos = new Vector3(m_listWaitingCards.Count * m_pobjWaitingList.cellWidth, 0, 0);

		pobjCard.FightCard = pobjWaitingCard;
		m_listWaitingCards.Add(pobjCard);

		pobjWaitingCard.Trans.position = from;
		pobjWaitingCard.SetCallback(onFinish);

		pobjWaitingCard.SpringMoveTo(vRelPos);
	}

	protected override void CardMoveToBattle(FighterBase.Card pobjCard, Vector3 from, System.Action onFinish)
	{
		Object prefab = ResourceSystem.Load("GUI/Battle/Prefabs/BattleCard");
		GameObject pobjCardObj = Object.Instantiate(prefab) as GameObject;
		pobjCardObj.transform.parent = m_pobjBattleList.transform;
		pobjCardObj.transform.localPosition = Vector3.zero;
		pobjCardObj.transform.localScale = Vector3.one;
		pobjCardObj.name = pobjCard.UUID;

		FightCard pobjBattleCard = pobjCardObj.GetComponent<FightCard>();
		pobjBattleCard.Init(pobjCard);
		pobjBattleCard.SetStatus(FighterBase.Card.Status.Fighting);

		pobjCard.FightCard = pobjBattleCard;

		// NextBattleCardIndex is read before the card joins m_listBattleCards, so the slot
		// reflects the cards already on the field.
		Vector3 vRelPos = new Vector3(BattleCellWidth * (NextBattleCardIndex), 0, 0);
		m_listBattleCards.Add (pobjCard);
		
		pobjBattleCard.Trans.position = from;
		pobjBattleCard.SetCallback(onFinish);

		pobjBattleCard.SpringMoveTo(vRelPos);
	}

	protected override void CardMoveToCemetery(FighterBase.Card pobjCard, Vector3 from, System.Action onFinish)
	{
		Object prefab = ResourceSystem.Load("GUI/Battle/Prefabs/DeadCard");
		GameObject pobjCardObj = Object.Instantiate(prefab) as GameObject;
		pobjCardObj.transform.parent = m_pobjTomb;
		pobjCardObj.transform.localScale = Vector3.one;
		pobjCardObj.name = pobjCard.UUID;

		FightCard pobjTombCard = pobjCardObj.GetComponent<FightCard>();
		pobjTombCard.Init(pobjCard);
		pobjTombCard.SetStatus(FighterBase.Card.Status.Cemetery);
		pobjCard.FightCard = pobjTombCard;

		// Only the newest dead card stays visible on the tomb pile, so the previous top card is
		// hidden before this one is added.
		if(LastDeadCard != null)
			LastDeadCard.FightCard.gameObject.SetActive(false);
		m_listDeadCards.Add(pobjCard);
		// An open tomb viewer is refreshed so that it lists the new card.
		if(m_pobjTombShow.gameObject.activeSelf)
		{
			m_pobjTombShow.SetCards(m_listDeadCards);
		}
		pobjTombCard.Trans.position = from;
		pobjTombCard.SetCallback(onFinish);

		pobjTombCard.SpringMoveTo(Vector3.zero);
	}
	/// <summary>
	/// Shows a preview of a waiting card entering battle, for the controlling side only. For the
	/// other side, or for a card that is missing, not waiting or inactive, onFinish is simply
	/// called at once.
	/// </summary>
	public override void CardSimulateEnter(string cardID, System.Action onFinish)
	{
		if(!m_bIsControlSide)
		{
			onFinish();
			return;
		}
		FighterBase.Card pobjCard = GetCard(cardID);
		if(pobjCard == null || pobjCard.m_eStatus != FighterBase.Card.Status.Waiting || !pobjCard.IsActive)
		{
			DebugLog.LogWarning("Card " + cardID + " not in waiting");
			onFinish();
			return;
		}
		Object prefab = ResourceSystem.Load("GUI/Battle/Prefabs/BattleCard");
		GameObject pobjCardObj = Object.Instantiate(prefab) as GameObject;
		pobjCardObj.transform.parent = m_pobjBattleList.transform;
		pobjCardObj.transform.localScale = Vector3.one;
		pobjCardObj.name = pobjCard.UUID;
		FightCard simulateCard = pobjCardObj.GetComponent<FightCard>();
		simulateCard.Init(pobjCard);
		simulateCard.SetStatus(FighterBase.Card.Status.Fighting);
		simulateCard.isSimulate = true;
		pobjCard.SimulateCard = simulateCard;

		// Previews queue after the real battle cards and after earlier previews; for example,
		// NextBattleCardIndex 3 with one pending preview puts this one at 4 * BattleCellWidth.
		Vector3 vRelPos = new Vector3(BattleCellWidth * (NextBattleCardIndex + PendingSimulateCards.Count), 0, 0);
		PendingSimulateCards.Add(pobjCard);

		// The preview stays hidden until the battle area has scrolled, then starts from the
		// waiting card's position, so pobjCard.FightCard must still exist when that callback runs.
		pobjCardObj.SetActive(false);

		battleGround.BattleAreaFocusOn(FieldLength, ()=>{
			simulateCard.Trans.position = pobjCard.FightCard.Trans.position;
			pobjCardObj.SetActive(true);
			simulateCard.SetCallback(onFinish);
			simulateCard.SpringMoveTo(vRelPos);
		});
	}

	/// <summary>
	/// Undoes CardSimulateEnter: the preview is replaced by a temporary waiting-card copy that
	/// flies back onto the real waiting card and destroys itself on arrival.
	/// </summary>
	public override void CardSimulateExit(string cardID, System.Action onFinish)
	{
		if(!m_bIsControlSide)
		{
			onFinish();
			return;
		}
		FighterBase.Card pobjCard = GetCard(cardID);
		// Requires the card to still be waiting and to hold a preview from a matching enter.
		if(pobjCard == null || pobjCard.m_eStatus != FighterBase.Card.Status.Waiting || pobjCard.FightCard == null || pobjCard.SimulateCard == null)
		{
			DebugLog.LogWarning("Card " + cardID + " not inwaiting");
			onFinish();
			return;
		}
		FightCard simulateCard = pobjCard.SimulateCard;
		// Because SimulateCard is cleared and the card leaves PendingSimulateCards here, a
		// repeated exit for the same card fails the check above.
		pobjCard.SimulateCard = null;
		PendingSimulateCards.Remove(pobjCard);

		Vector3 cardPos = simulateCard.Trans.position;
		GameObject.Destroy(simulateCard.gameObject);

		Object prefab = ResourceSystem.Load("GUI/Battle/Prefabs/WaitingCard");
		GameObject pobjCardObj = Object.Instantiate(prefab) as GameObject;
		pobjCardObj.transform.parent = m_pobjWaitingList.transform;
		pobjCardObj.transform.localScale = Vector3.one;
		pobjCardObj.name = pobjCard.UUID;

		simulateCard = pobjCardObj.GetComponent<FightCard>();
		simulateCard.Init(pobjCard);
		simulateCard.SetStatus(FighterBase.Card.Status.Waiting);
		simulateCard.isSimulate = true;

		simulateCard.Trans.position = cardPos;
		simulateCard.SetCallback(()=>{
			Object.Destroy(simulateCard.gameObject);
			onFinish();
		});
		// The copy and the real card both sit under the waiting list, so the real card's local
		// position is a valid target for the copy.
		simulateCard.SpringMoveTo(pobjCard.FightCard.Trans.localPosition);
		// Re-laying out closes the gap the removed preview left among the remaining previews.
		TidyCard(null);
	}

	public override void TidyRune()
	{
		// Disabled slots, which were given no rune in Init, are skipped.
		for(int i = 0; i < m_szobjRunes.Length; ++i)
		{
			if(m_szobjRunes[i].enabled)
				m_szobjRunes[i].Tidy();
		}
	}

	/// <summary>
	/// Compacts the waiting and battle lists and slides every misplaced view to its slot, counting
	/// each move started. Each finished move decrements the counter, and the one that brings it to
	/// zero schedules cb for the next tick.
	/// </summary>
	public override void TidyCard(System.Action cb)
	{
		battleGround.BattleAreaFocusOn (0, null);
		int n32Count = 0;
		System.Action tidyCardCb = ()=>{
			if(--n32Count == 0 && cb != null)
			{
				GameClient.Instance.NextTick(cb);
			}
		};
		
		if(m_listWaitingCards.Count > 0)
		{
			// The nulls left by MoveCard are removed back to front so indices stay valid while
			// removing. For example, [A, null, B] becomes [A, B], and B's target becomes x =
			// WaitingCellWidth.
			for(int i = m_listWaitingCards.Count - 1; i >= 0; --i)
			{
				if(m_listWaitingCards[i] == null)
				{
					m_listWaitingCards.RemoveAt(i);
				}
			}
			for(int i = 0; i < m_listWaitingCards.Count; ++i)
			{
				Vector3 vTarRelPos = new Vector3(WaitingCellWidth * i, 0, 0);
				Vector3 vDistence = vTarRelPos - m_listWaitingCards[i].FightCard.Trans.localPosition;
				// Cards already in their slot are neither moved nor counted.
				if(vDistence.x == 0)
					continue;
				n32Count++;
				m_listWaitingCards[i].FightCard.SetCallback(tidyCardCb);
				m_listWaitingCards[i].FightCard.SpringMove(vDistence);
			}
		}

		if(m_listBattleCards.Count > 0)
		{
			for(int i = m_listBattleCards.Count - 1; i >= 0; --i)
			{
				if(m_listBattleCards[i] == null)
				{
					m_listBattleCards.RemoveAt(i);
				}
			}
			for(int i = 0; i < m_listBattleCards.Count; ++i)
			{
				Vector3 vTarRelPos = new Vector3(BattleCellWidth * i, 0, 0);
				Vector3 vDistence = vTarRelPos - m_listBattleCards[i].FightCard.Trans.localPosition;
				if(vDistence == Vector3.zero)
					continue;
				n32Count++;
				m_listBattleCards[i].FightCard.SetCallback(tidyCardCb);
				m_listBattleCards[i].FightCard.SpringMove(vDistence);
			}
		}

		if(PendingSimulateCards.Count > 0)
		{
			for(int i = 0; i < PendingSimulateCards.Count; ++i)
			{
				// Previews keep their queue order after NextBattleCardIndex, matching the slots
				// CardSimulateEnter gave them.
				Vector3 vTarRelPos = new Vector3(BattleCellWidth * (NextBattleCardIndex + i), 0, 0);
				Vector3 vDistence = vTarRelPos - PendingSimulateCards[i].SimulateCard.Trans.localPosition;
				if(vDistence == Vector3.zero)
					continue;
				n32Count++;
				PendingSimulateCards[i].SimulateCard.SetCallback(tidyCardCb);
				PendingSimulateCards[i].SimulateCard.SpringMove(vDistence);
			}
		}

		// When nothing moved, no move callback will ever fire, so cb is scheduled directly.
		if(n32Count == 0 && cb != null)
		{
			GameClient.Instance.NextTick(cb);
		}
	}

	public override void CreateHeroEffect(string effectName, Effect.OnEffectCreate cb)
	{
		 
		// A failed effect creation is passed on as null, so cb must handle null.
		Effect.Create(effectName, (effect)=>{
			if(effect == null)
			{
				cb(null);
				return;
			}
			// The effect is parented next to the HP label and placed on the sibling named
			// skillAnchorPoint, which must exist under that parent.
			effect.transform.parent = m_pobjLabelHP.transform.parent;
			// 设置特效位置
			effect.transform.localPosition =  effect.transform.parent.Find("skillAnchorPoint").localPosition;
			cb(effect);
		});
	}
	
	public override void CreateTombEffect(string effectName, Effect.OnEffectCreate cb)
	{
		Effect.Create(effectName, (effect)=>{
			if(effect == null)
			{
				cb(null);
				return;
			}
			// Tomb effects sit at the tomb's origin.
			effect.transform.parent = m_pobjTomb.transform;
			effect.transform.localPosition = Vector3.zero;
			cb(effect);
		});
	}

	/// <summary>
	/// Moves a card into targetRegion of this fighter, possibly taking it from another fighter. A
	/// null card, or one already shown in that region on this fighter, only schedules onFinish for
	/// the next tick.
	/// </summary>
	public override void MoveCard(FighterBase.Card pobjCard, FighterBase.Card.Status targetRegion, bool resetData, System.Action onFinish)
	{
		if(pobjCard == null)
		{
			Debug.LogError (" Move Card: Card not found!");
			GameClient.Instance.NextTick(onFinish);
			return;
		}

		// The card's current owner must be a Fighter, since its lists and tomb viewer are used
		// below.
		Fighter standFighter = (Fighter)pobjCard.currFighter;

		if(pobjCard.m_eStatus == targetRegion && pobjCard.FightCard != null && standFighter == this)
		{
			Debug.LogWarning (" Move Card: Card has already in "+targetRegion);
			GameClient.Instance.NextTick(onFinish);
			return;
		}

		// Waiting and battle slots are set to null rather than removed, so the other cards keep
		// their indices until TidyCard compacts the lists.
		if(pobjCard.m_eStatus == FighterBase.Card.Status.Fighting)
		{
			int index = standFighter.GetBattleCardIndex(pobjCard);
			if(0 <= index && index < standFighter.m_listBattleCards.Count)
				standFighter.m_listBattleCards[index] = null;
		}
		else if(pobjCard.m_eStatus == FighterBase.Card.Status.Waiting)
		{
			int index = standFighter.GetWaitingCardIndex(pobjCard);
			if(0 <= index && index < standFighter.m_listWaitingCards.Count)
				standFighter.m_listWaitingCards[index] = null;
		}
		else if(pobjCard.m_eStatus == FighterBase.Card.Status.Cemetery)
		{
			if(standFighter.m_listDeadCards.Contains(pobjCard))
			{
				standFighter.m_listDeadCards.Remove(pobjCard);
				// Taking a card out of the graveyard re-shows whichever card is now last, since
				// only the top card is kept visible.
				if(standFighter.LastDeadCard != null)
					standFighter.LastDeadCard.FightCard.gameObject.SetActive(true);
				if(standFighter.m_pobjTombShow.gameObject.activeSelf)
				{
					standFighter.m_pobjTombShow.SetCards(standFighter.m_listDeadCards);
				}
			}
		}
		
		pobjCard.ChangeStandFighter(this);

		// A card without a view, such as one in stock, flies from its previous owner's stock
		// position; otherwise it starts where its old view was.
		Vector3 vFromPosition = standFighter.StockPosition;
		
		if(pobjCard.FightCard != null)
		{
			vFromPosition = pobjCard.FightCard.Trans.position;
			GameObject.Destroy(pobjCard.FightCard.gameObject);
			pobjCard.FightCard = null;
		}

		pobjCard.m_eStatus = targetRegion;

		if(resetData)
		{
			pobjCard.Reset();
		}
		if(targetRegion == FighterBase.Card.Status.Waiting)
		{
			CardMoveToWaiting(pobjCard, vFromPosition, onFinish);
		}
		
		else if(targetRegion == FighterBase.Card.Status.Instock)
		{
			CardMoveToStock(pobjCard, vFromPosition, onFinish);
		}
		
		else if(targetRegion == FighterBase.Card.Status.Fighting)
		{
			CardMoveToBattle(pobjCard, vFromPosition, onFinish);
		}
		
		else if(targetRegion == FighterBase.Card.Status.Cemetery)
		{
			CardMoveToCemetery(pobjCard, vFromPosition, onFinish);
		}
	}

	/// <summary>
	/// Toggles the tomb viewer. Opening it disables and re-enables every child UIPanel, including
	/// inactive ones, then fills the viewer with the dead cards and resets its scroll position.
	/// </summary>
	public void OnClickTombShow()
	{
		if(m_pobjTombShow.show)
		{
			m_pobjTombShow.Show(false);
		}
		else
		{
			m_pobjTombShow.Show(true);
			var panels = GetComponentsInChildren<UIPanel>(true);
			foreach(var panel in panels)
			{
				panel.enabled = false;
				panel.enabled = true;
			}
			m_pobjTombShow.SetCards(m_listDeadCards);
			m_pobjTombShow.m_pobjShowPanel.ResetPosition();
		}
	}
}
