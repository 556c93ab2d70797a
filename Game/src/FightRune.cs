/*
 * Shows one fighter's rune as a sprite with a progress fill for its remaining skill uses, and lets
 * it fire at most once per battle round. Active spends a use, starts a glow and, on the first use
 * or in console mode, plays a full-screen effect that carries the caller's callback. Tidy, which
 * is called between rounds, drops the glow when the rune did not fire in the current round.
 * Clicking pauses the battle and shows the rune's details.
 */
using UnityEngine;
using System;

public class FightRune : MonoBehaviour 
{
	public int lastActiveRound { get; protected set; }
    public BattleGroundBase battleGround { get { return m_pobjRune.Owner.battleGround;} }

    public UISprite m_pobjSprite;
    public UISprite m_pobjProgress;
    /// <summary>
    /// Sprite names combine a fixed prefix with the rune's Property. A negative remaining count
    /// greys the rune and is stored as 0; otherwise the fill is remaining over total, so 2 of 3
    /// uses gives about 0.67.
    /// </summary>
    public void Init(FighterBase.Rune pobjRune)
    {
        lastActiveRound = 0;
   
        m_pobjRune = pobjRune;
        GetComponent<Collider>().enabled = true;
        m_pobjSprite.gameObject.SetActive(true);
        m_pobjSprite.spriteName = "rune_active_" + m_pobjRune.ProtoData.Property;
        m_pobjProgress.gameObject.SetActive(true);
        m_pobjProgress.spriteName = "rune_progress_" + m_pobjRune.ProtoData.Property;
        m_nRemainTimes = m_pobjRune.RemainSkillTimes;
        if (m_nRemainTimes < 0)
        {
            Disable();
            m_nRemainTimes = 0;
        }
        m_pobjProgress.fillAmount = (float)m_nRemainTimes / m_pobjRune.ProtoData.SkillTimes;

        gameObject.AddComponent<UIButtonMessage>();
        if (m_pobjRune.RemainSkillTimes >= 0)
            Common.setGrayColor(m_pobjSprite.gameObject, false);
	}

	/// <summary>
	/// The callback is always invoked: in the next tick when the rune already fired this round or
	/// has no uses left, and also when the full-screen effect is skipped.
	/// </summary>
	public void Active(Action cb)
    {
        if (lastActiveRound == battleGround.RecordPlayer.currRound || m_nRemainTimes <= 0) 
        {
            GameClient.Instance.NextTick(cb); 
            return;
        }
        lastActiveRound = battleGround.RecordPlayer.currRound;
        m_nRemainTimes--;
        if (m_nRemainTimes < 0) m_nRemainTimes = 0;
        m_pobjProgress.fillAmount = (float)m_nRemainTimes / m_pobjRune.ProtoData.SkillTimes;

        // The glow is created only when none exists. It loads asynchronously and is removed by
        // Deactive.
        if (m_pobjEffectEnable == null)
        {
            Effect.Create("fx_rune_active", delegate(Effect effect)
            {
                m_pobjEffectEnable = effect;
                m_pobjEffectEnable.transform.parent = m_pobjSprite.transform.parent;
                m_pobjEffectEnable.transform.localPosition = new Vector3(0, 0, -1);
                if (GameClient.Instance.ConsoleMode)
                {
                    m_pobjEffectEnable.transform.localScale = Vector3.one;
                    m_pobjEffectEnable.m_vec3Scale = Vector3.one;
                }
            });
        }

        // Outside console mode the full-screen effect plays only on the first use: with SkillTimes
        // 3, the first use leaves 2, which equals 3 - 1, so it plays; the second leaves 1, so the
        // callback fires next tick.
        if (!GameClient.Instance.ConsoleMode && m_nRemainTimes < m_pobjRune.ProtoData.SkillTimes - 1)
        {
            GameClient.Instance.NextTick(cb);
            return;
        }
        Effect.Create("fx_rune_" + m_pobjRune.ProtoData.Property, delegate(Effect effect)
        {
            // The effect is sent a Format message with the rune name and parented to the
            // battleground's full-screen effect locator. cb is handed to it through SetCallback.
            effect.BroadcastMessage("Format", m_pobjRune.ProtoData.RuneName);
            effect.transform.parent = m_pobjRune.Owner.battleGround.m_pobjFSEffectLocator;
            effect.transform.localPosition = Vector3.zero;
            effect.SetCallback(cb);
        });
	}

    /// <summary>
    /// Keeps the glow only for a rune that fired in the current round.
    /// </summary>
    public void Tidy()
    {
        if (battleGround.RecordPlayer.currRound != lastActiveRound)
            Deactive();
    }

    void Deactive()
    {
        if (m_pobjEffectEnable != null)
        {
            Destroy(m_pobjEffectEnable.gameObject);
            m_pobjEffectEnable = null;
        }
	}

    public void Disable()
    {
        Deactive();
        Common.setGrayColor(m_pobjSprite.gameObject, true);
    }

    void OnClick()
    {
        if (m_pobjRune == null) return;
        m_pobjRune.Owner.battleGround.Wrapper.Pause();

        UserRuneInfo objRune = new UserRuneInfo("0", m_pobjRune.ProtoType, m_pobjRune.Level);

        TiptopCardRuneDetails.ButtonType btn1 = TiptopCardRuneDetails.ButtonType.None;
        TiptopCardRuneDetails.ButtonType btn2 = TiptopCardRuneDetails.ButtonType.None;

        TiptopCardRuneDetails.ShowUserRune(objRune, btn1, btn2, delegate (TiptopCardRuneDetails.ButtonType ret)
        {
            m_pobjRune.Owner.battleGround.Wrapper.Resume();
        });
    }

    private FighterBase.Rune m_pobjRune;
    Effect m_pobjEffectEnable;

    int m_nRemainTimes = 0;
}
