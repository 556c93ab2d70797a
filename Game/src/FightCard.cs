/*
 * Drives one battle card on screen: it keeps the card's collider, face-up or face-down state and
 * its stats display (a CardObject) in step with the FighterBase.Card data, slides the card with a
 * TweenPosition, and manages effects attached to the card. Init must run first because it wires
 * the tween, finds the battleground and creates the buff table; SetStatus then builds the display
 * that Update, the combat methods and the number tweens all use. A click either moves the card
 * into or out of the simulated battle area through the owner's CardSimulateEnter/Exit or opens a
 * paused detail dialog. Operation is disabled while a move or a simulate request is pending and
 * enabled again when it completes.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class FightCard : MonoBehaviour 
{ 
    public FighterBase.Card.Status status { get; protected set; }
    public FighterBase.Card Card { get; protected set; }
    public FighterBase Owner { get { return Card.Owner; } } 
    public BattleGroundBase battleGround { get; protected set; }

    /// <summary>
    /// Position of this card in the owner's waiting or battle list, chosen by the current status;
    /// any other status gives -1.
    /// </summary>
    public int Index
    {
        get
        {
            if (status == FighterBase.Card.Status.Waiting)
                return Owner.GetWaitingCardIndex(Card);
            if (status == FighterBase.Card.Status.Fighting)
                return Owner.GetBattleCardIndex(Card);
            return -1;
        }
    }
	public TweenPosition Mover { get; protected set; }
	/// <summary>
	/// Falls back to this object's transform when no TweenPosition was found.
	/// </summary>
	public Transform Trans { get { return (Mover == null) ? transform : Mover.transform; } }
    public Animation AnimRoot { get; protected set; }

    private bool backface = false;
    public virtual bool Backface {
        get { return backface; }
        protected set { backface = value; if (cardObject != null) cardObject.backface = value; } 
    }
    public virtual bool isSimulate { get; set; }

    /// <summary>
    /// Whether the card accepts clicks is stored as the enabled flag of the collider on Trans; with
    /// no collider it reads false and writes are ignored.
    /// </summary>
    public virtual bool CanOperate {
        get
        {
            if (Trans == null) return false;
            if (Trans.GetComponent<Collider>() == null) return false;
            return Trans.GetComponent<Collider>().enabled;
        }
        protected set
        {
            if (Trans == null) return;
            if (Trans.GetComponent<Collider>() == null) return;

            // 如果是卡牌背面，禁止操作
            if (Backface) value = false;

            Trans.GetComponent<Collider>().enabled = value;
            
        }
    }

	#region Initial
	/// <summary>
	/// Cards that have a tween stay inoperable until their first move arrives, because
	/// OnSpringArrived is what enables them; cards without one can be used at once. The buff table
	/// is created here, so CreateBuff and SetStatus with buffs need Init to have run.
	/// </summary>
	public virtual void Init(FighterBase.Card pobjCard)
    {
        Card = pobjCard;
        battleGround = GetComponentInParent<BattleGroundBase>();
        transform.localEulerAngles = Vector3.zero;
        Mover = GetComponent<TweenPosition>();
        if (Mover != null)
        {
			Mover.onFinished = OnSpringArrived;
            CanOperate = false;
        }
        else
        {
            CanOperate = true;
        }

        AnimRoot = GetComponentInChildren<Animation>();


        m_dictBuffs = new Dictionary<int, Effect>();
    }

    private CardObject cardObject;
    public Transform locatorCardObject;
    /// <summary>
    /// Replaces the display object: Fighting gets a Small CardObject and every other status gets a
    /// Head one under locatorCardObject. The remaining checks read Card.m_eStatus rather than st.
    /// </summary>
    public virtual void SetStatus(FighterBase.Card.Status st)
    {
        CardObject.Destroy(cardObject);
        status = st;
        if (status == FighterBase.Card.Status.Fighting)
        {
            cardObject = CardObject.Create(CardObject.Type.Small, locatorCardObject);
        }
        else
        {
            cardObject = CardObject.Create(CardObject.Type.Head, locatorCardObject);
        }

        // Copies maximum and current stats so the display can show both values, for example 1200
        // max HP with 800 current.
        cardObject.Init(Card.ProtoData, Card.IsEvolution, Card.Level, false);

        cardObject.maxHp = Card.HP;
        cardObject.hp = Card.currHP;
        cardObject.maxAtk = Card.ATK;
        cardObject.atk = Card.currATK;
        cardObject.wait = Card.currWait;
        cardObject.name = Card.Name;
        cardObject.showWait = true;
        cardObject.monochrome = false;

        if (Card.m_eStatus == FighterBase.Card.Status.Waiting)
        {
            // A hidden deck turns the card face down, which also blocks operation through the
            // CanOperate setter.
            if (!Owner.DeckVisible) Backface = true;
        }

        if (Card.m_eStatus == FighterBase.Card.Status.Fighting && Card.Buffs != null)
        {
            for(int i = 0; i < Card.Buffs.Count; i++)
            {
                // Each buff entry is converted through its string form, so int.Parse throws
                // FormatException for any entry that is not an integer.
                int buffid = int.Parse(Card.Buffs[i].ToString());
                CreateBuff(buffid, delegate{ });    
            }
        }

        if (cardObject.type == CardObject.Type.Head)
        {
            // Head displays of cards in the cemetery turn monochrome and hide their wait counter.
            bool dead = Card.m_eStatus == FighterBase.Card.Status.Cemetery;
            cardObject.monochrome = dead;
            cardObject.showWait   = !dead;
        }
    }
	#endregion

    #region Move
    /// <summary>
    /// Callbacks accumulate, and all of them run once when the next move arrives, after which the
    /// list is cleared.
    /// </summary>
    public void SetCallback(System.Action cb)
    {
        m_pfunCallback += cb;
    }
    protected Action m_pfunCallback;

	public virtual void SpringMoveTo(Vector3 to) { SpringMoveTo(to, null, 1f); }
	public virtual void SpringMoveTo(Vector3 to, AnimationCurve curve) { SpringMoveTo(to, curve, 1f); }
	public virtual void SpringMoveTo(Vector3 to, AnimationCurve curve, float duration) { SpringMoveTo(to, curve, duration, true); }
	/// <summary>
	/// Needs a TweenPosition on the object. Both ends of the slide are pushed 50 units down on z,
	/// so a card at (100, 20, 0) travels at z = -50 and OnSpringArrived puts it back at z = 0.
	/// </summary>
	public virtual void SpringMoveTo(Vector3 to, AnimationCurve curve, float duration, bool playAnim)
    {
        CanOperate = false;
		Mover.enabled = true;
		Mover.from = Mover.transform.localPosition;
		Mover.to = to;
        Mover.from.z -= 50;
        Mover.to.z -= 50;
		Mover.Reset();

        ResourceSystem.LoadAsync("Sound/sfx_cardslide", delegate (UnityEngine.Object asset)
        {
            AudioSystem.PlaySoundEffect(asset as AudioClip, gameObject);
        });
    }

    /// <summary>
    /// Moves relative to the current local position without the z offset; for example, a delta of
    /// (0, 30, 0) from (100, 20, 0) ends at (100, 50, 0).
    /// </summary>
    public void SpringMove(Vector3 delta)
    {
        CanOperate = false;
        Mover.enabled = true;
        Mover.from = Mover.transform.localPosition;
        Mover.to = Mover.from + delta;
        Mover.Reset();

        ResourceSystem.LoadAsync("Sound/sfx_cardslide", delegate (UnityEngine.Object asset)
        {
            AudioSystem.PlaySoundEffect(asset as AudioClip, gameObject);
        });
    }

	private void OnSpringArrived(UITweener tween)
	{
        //强制保证回调在UI更新后执行
        GameClient.Instance.NextTick(() =>
        {
            // The card may be destroyed before the next tick; Unity's overloaded bool check
            // catches that.
            if (!this) return;
            //Bugfix: 在点击详细按钮时时可能无法操作格子的问题 -> WP竟然莫名其妙被改变.
            if (Mover)
            {
                Vector3 vec = Mover.transform.localPosition;
                vec.z = 0;
                Mover.transform.localPosition = vec;
            }
            CanOperate = true;
            if (m_pfunCallback != null)
                m_pfunCallback();
            m_pfunCallback = null;
        });
	}
    #endregion

    /// <summary>
    /// Wait counter and race are copied from the card data every frame.
    /// </summary>
    void Update()
    {
        UpdateWait();
        UpdateRace();
    }

    /// <summary>
    /// Applies only to face-up waiting cards.
    /// </summary>
    protected virtual void UpdateWait()
    {
        if (status != FighterBase.Card.Status.Waiting)
            return;

        if (cardObject == null) return;
        if (Backface) return;
        cardObject.wait = Card.currWait;

        if (Card.IsActive && battleGround.InManualControlling && Card.Owner.m_bIsControlSide)
        {
            // This guide event is sent on every frame while the conditions hold, not once.
            Singleton<GuideSystem>.Instance.OnEvent(GuideEvent.AttackerCardWaitReady, battleGround.Wrapper);
            // The effect loads asynchronously and the field is set only in its callback. A loading
            // flag keeps frames in between from requesting more glows.
            if (m_pobjActiveEffect == null && !m_bActiveEffectLoading)
                {
                    m_bActiveEffectLoading = true;
                    CreateEffect("fx_card_active", delegate (Effect effect)
                    {
                            m_bActiveEffectLoading = false;
                            m_pobjActiveEffect = effect;
                    });
                }
        }

        if (m_pobjActiveEffect != null)
        {
            // If the card turns inactive while the glow is still loading, the callback stores it
            // later and this branch destroys it on the next frame.
            if (!Card.IsActive)
            {
                Destroy(m_pobjActiveEffect.gameObject);
                m_pobjActiveEffect = null;
                return;
            }

           // The glow stays attached but is shown only during the local side's round.
           if (!battleGround.IsMyRound)
            {
                m_pobjActiveEffect.gameObject.SetActive(false);
            }
            else
            {
                m_pobjActiveEffect.gameObject.SetActive(true);
            }
        }

    }

    protected void UpdateRace()
    {
        if (cardObject != null)
        {
            cardObject.race = Card.Race;
        }
    }

    /// <summary>
    /// Asks the owner to take the simulated copy back out of the battle area. Every guard returns
    /// without calling onFinish; when the owner confirms, the card becomes operable and in colour
    /// again, and onFinish runs one tick later.
    /// </summary>
    public void SimulateExit(Action onFinish)
    {
        if (!CanOperate) return;
        if (isSimulate) return;
        if (Card.SimulateCard == null)
            return;

        CanOperate = false;
        Card.Owner.CardSimulateExit(Card.UUID, delegate
        {
            cardObject.monochrome = false;
            CanOperate = true;
            if (onFinish != null) GameClient.Instance.NextTick(onFinish);
        });
    }

    /// <summary>
    /// Only an active card without a simulated copy can enter, and only under manual control that
    /// is not managed. The card turns monochrome at once; SimulateExit is what restores the colour.
    /// </summary>
    public void SimulateEnter(Action onFinish)
    {
        if (!CanOperate) return;
        if (isSimulate) return;
        if (Card.SimulateCard != null)
            return;
        if (!Card.IsActive)
            return;
        if (!battleGround.InManualControlling)
            return;

        if (battleGround.Managed) return;

        CanOperate = false;
        Card.Owner.CardSimulateEnter(Card.UUID, delegate
        {
            CanOperate = true;
            Singleton<GuideSystem>.Instance.OnEvent(GuideEvent.CardManualEnterBattleArea, Card.Owner.battleGround.Wrapper);
            if (onFinish != null) GameClient.Instance.NextTick(onFinish);
        });
        cardObject.monochrome = true;
        Singleton<GuideSystem>.Instance.OnEvent(GuideEvent.ClickWaitingCard);
    }

    #region Show Detail
    /// <summary>
    /// Simulated cards only open details. Otherwise an active card on the controlling side under
    /// manual, unmanaged play toggles between entering and leaving, and every other case shows
    /// details.
    /// </summary>
    void OnClick()
    {
        if(!CanOperate) return;
        if(isSimulate) { ShowDetail(); return; }

        if (Card.IsActive && battleGround.InManualControlling && !battleGround.Managed && Card.Owner.m_bIsControlSide)
        {
            if (Card.SimulateCard == null)
            {
                SimulateEnter(null);
            }
            else
            {
                SimulateExit(null);
            }
        }
        else
            ShowDetail();
    }
    public void ShowDetail()
    {
        if (Backface)
            return;

        // The battle stays paused until the dialog closes, whatever button closes it.
        battleGround.Wrapper.Pause();

        UserCardInfo objCard = new UserCardInfo("0", Card.Prototype, Card.Level, Card.IsEvolution, Card.SkillNew,Card.WashTime,Card.SuperWashTime, Card.AddAtk, Card.AddHp);

        TiptopCardRuneDetails.ButtonType btn1 = TiptopCardRuneDetails.ButtonType.None;
        TiptopCardRuneDetails.ButtonType btn2 = TiptopCardRuneDetails.ButtonType.None;

        TiptopCardRuneDetails.ShowUserCard(objCard, btn1, btn2, delegate (TiptopCardRuneDetails.ButtonType ret)
        {
            battleGround.Wrapper.Resume();
        });
    }
    #endregion

    #region Combat
    public virtual void UnderAttack()
    {
        if (AnimRoot != null)
        {
            AnimRoot.Play();
        }
    }

    /// <summary>
    /// m_bInAttack makes the offset apply only once. A controlling-side card is raised 10 units and
    /// an opposing one lowered 10, and EndAttack reverses this, so y 40 goes to 50 and back to 40.
    /// </summary>
    public virtual void BeginAttack()
    {
        if (m_bInAttack) return;
        m_bInAttack = true;
        cardObject.showHalo = true;
        Vector3 pos = Trans.localPosition;
        pos.y += Card.currFighter.m_bIsControlSide ? 10f : -10f;
        Trans.localPosition = pos;
    }
    public virtual void EndAttack()
    {
        if (!m_bInAttack) return;
        m_bInAttack = false;
        cardObject.showHalo = false;
        Vector3 pos = Trans.localPosition;
        pos.y += Card.currFighter.m_bIsControlSide ? -10f : 10f;
        Trans.localPosition = pos;
    }
    protected bool m_bInAttack = false;
    #endregion

    #region Animation
    /// <summary>
    /// Effects are parented to the animated child when there is one, so they follow the hit
    /// animation, and otherwise to Trans. cb is called directly and must not be null; it receives
    /// null when loading fails.
    /// </summary>
    public virtual void CreateEffect(string effectName, Effect.OnEffectCreate cb)
    {
        Effect.Create(effectName, delegate(Effect effect)
        {
            if (effect == null)
            {
                cb(null);
                return;
            }
            if (AnimRoot != null)
            {
                effect.transform.parent = AnimRoot.transform;
            }
            else {
                effect.transform.parent = Trans;}
            effect.transform.localPosition = Vector3.zero;
            cb(effect);
        });
    }

    protected Shader m_pobjShaderOrigin;
    protected Effect m_pobjActiveEffect;
    /// <summary>
    /// Set while fx_card_active loads so UpdateWait requests only one glow.
    /// </summary>
    private bool m_bActiveEffectLoading = false;
    /// <summary>
    /// Holds at most one effect per buff id.
    /// </summary>
    Dictionary<int, Effect> m_dictBuffs;
    public void CreateBuff(int buffID, Effect.OnEffectCreate cb)
    {
        string effectName = "fx_buff_" + buffID.ToString();
        CreateEffect(effectName, delegate(Effect effect)
        {
            if (effect == null)
            {
                cb(null);
                return;
            }
            Effect lastBuff;
            // Loads finish asynchronously, so when the same buff is created twice the effect that
            // arrives later replaces and destroys the earlier one.
            if (m_dictBuffs.TryGetValue(buffID, out lastBuff))
            {
                Destroy(lastBuff.gameObject);
                m_dictBuffs.Remove(buffID);
            }
            m_dictBuffs.Add(buffID, effect);
            cb(effect);
        });
    }
    public void RemoveBuff(int buffID)
    {
        Effect lastBuff;
        if (m_dictBuffs.TryGetValue(buffID, out lastBuff))
        {
            Destroy(lastBuff.gameObject);
            m_dictBuffs.Remove(buffID);
        }
    }
    public void ClearBuff()
    {
        foreach (KeyValuePair<int, Effect> kv in m_dictBuffs)
        {
            // Skips entries whose objects Unity has already destroyed.
            if (kv.Value) Destroy(kv.Value.gameObject);
        }
        m_dictBuffs.Clear();
    }

    #endregion

    #region AnimNumber
    /// <summary>
    /// Both number tweens forward to the display object, so SetStatus must have run first.
    /// </summary>
    public virtual void TweenHP(int target, float duration, Action cb)
    {
        cardObject.TweenHP(target, duration, cb);
    }
    public virtual void TweenATK(int target, float duration, Action cb)
    {
        cardObject.TweenATK(target, duration, cb);
    }
    #endregion
}
