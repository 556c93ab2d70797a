/*
 * Drives a roulette wheel of 26 slots, each with a bet ID and a card ID taken by position from two
 * fixed arrays. The position is an angle in degrees that grows while rolling. Current turns that
 * angle into a count of slots passed, and AbsCurrent into the slot under the light. StartRoll
 * accelerates the light around the wheel, and StopRoll picks a target at least one full lap ahead.
 * Update then slows down, stops on the target and schedules the parent's OnRollStop.
 */
using System;
using UnityEngine;
using LitJson;

public class RouletteRoller : MonoBehaviour
{
    private int m_nTarget = -1;
    public float m_fMaxSpeed = 240.0f;
    public float m_fMinSpeed = 10.0f;
    public float m_fASpeed = 30.0f;
    public GameObject m_pobjEffect;
    public GameObject m_pobjPanel;

    /// <summary>
    /// Bet IDs per slot. The card ID at the same position in m_szCardIDs belongs to the same slot.
    /// </summary>
    private int[] m_szBetIDs = new int[]{ 
        101, 102, 103, 104, 105, 
        106, 107, 108, 109, 110,
        111, 112, 113, 114, 115,
        116, 117, 118, 119, 120,
        121, 122, 123, 124, 125,
        126
    };
    private int[] m_szCardIDs = new int[]{
        75, 164, 173, 220, 88,
        120, 18, 300, 89, 106,
        123, 59, 8008, 74, 117,
        212, 48, 203, 119, 15,
        152, 139, 111, 24, 60,
        8007
    };

    private RouletteItem[] m_szRoller;
    private float m_fCurrent;
    private float m_fSpeed;
    private float m_fStartTime;
    private float m_fResultTime;
    private bool m_bRolling;

    private int Current
    {
        get
        {
            // Each slot spans 360/26, about 13.85 degrees. An angle of 400 gives 400 * 26 / 360 =
            // 28 slots passed, and AbsCurrent is 28 % 26 = 2.
            return (int)(m_fCurrent * m_szRoller.Length / 360.0f);
        }
    }

    private int AbsCurrent
    {
        get
        {
            return Current % m_szRoller.Length;
        }
    }

    private RouletteInterface m_pobjParent;

    public void Init(RouletteInterface parent)
    {
        m_pobjParent = parent;
        // The items are filled in the load callback, so FindCardID, LightUP, HightLight, Clear and
        // the roll methods need that callback to have run first.
        m_szRoller = new RouletteItem[m_szBetIDs.Length];

        ResourceSystem.LoadAsync("GUI/PlayGround/Roulette/Item", delegate(UnityEngine.Object asset)
        {
            for (int i = 0; i < m_szRoller.Length; i++)
            {
                m_szRoller[i] = (GameObject.Instantiate(asset) as GameObject).GetComponent<RouletteItem>();
                m_szRoller[i].transform.parent = m_pobjPanel.transform;
                m_szRoller[i].transform.localScale = Vector3.one;
                m_szRoller[i].m_nBetID = m_szBetIDs[i];
                m_szRoller[i].m_nCardID = m_szCardIDs[i];
                m_szRoller[i].Init(parent, i);
            }
        });

        m_fStartTime = Time.realtimeSinceStartup;
    }

    public int FindCardID(int betid)
    {
        for (int i=0; i<m_szRoller.Length ;i++)
        {
            if (m_szRoller[i].m_nBetID == betid)
            {
                return m_szRoller[i].m_nCardID;
            }
        }
        return -1;
    }

    public void StartRoll()
    {
        if (m_bRolling == true)
        {
            return;
        }
        m_pobjEffect.SetActive(true);
        m_bRolling = true;
        m_fCurrent = 0;
        // A target of -1 means the wheel is accelerating and no stop has been requested yet.
        m_nTarget = -1;
        m_szRoller[AbsCurrent].LightUP(false);
        m_fStartTime = Time.realtimeSinceStartup;
    }

    public void StopRoll(int index)
    {
        // The target is the slot index on the next lap, plus one more lap if that is under a full
        // lap away. With 26 slots, Current 50 and index 5: (50/26 + 1) * 26 + 5 = 57, only 7
        // ahead, so the target becomes 83.
        m_nTarget = (Current / m_szRoller.Length + 1) * m_szRoller.Length + index;
        if (m_nTarget - Current < m_szRoller.Length)
        {
            m_nTarget += m_szRoller.Length;
        }
        m_fResultTime = Time.realtimeSinceStartup;
    }

    /// <summary>
    /// index is a bet ID, and only the first slot with that ID is lit.
    /// </summary>
    public void LightUP(int index)
    {
        m_pobjEffect.SetActive(true);
        for (int i = 0; i < m_szRoller.Length; i++)
        {
            if (m_szRoller[i].m_nBetID == index)
            {
                m_szRoller[i].LightUP(true);
                break;
            }
        }
    }

    public void HightLight(bool flag)
    {
        foreach (RouletteItem item in m_szRoller)
        {
            item.HightLight(flag);
        }
    }

    void Update()
    {
        if (!m_bRolling)
        {
            return;
        }

        // light this item.
        m_szRoller[AbsCurrent].LightUP(true);

        // calculate speed.
        if (m_nTarget == -1)
        {
            // Speed is in degrees per second. It rises from m_fMinSpeed by m_fASpeed per second
            // since StartRoll, so with the defaults 10 + 30t reaches 240 after about 7.7 seconds.
            // After StopRoll it falls from m_fMaxSpeed at the same rate. Both phases are clamped
            // to the min and max.
            m_fSpeed = (Time.realtimeSinceStartup - m_fStartTime) * m_fASpeed + m_fMinSpeed;
        }
        else
        {
            m_fSpeed = m_fMaxSpeed - (Time.realtimeSinceStartup - m_fResultTime) * m_fASpeed;
        }
        if (m_fSpeed < m_fMinSpeed)
        {
            m_fSpeed = m_fMinSpeed;
        }
        if (m_fSpeed > m_fMaxSpeed)
        {
            m_fSpeed = m_fMaxSpeed;
        }

        // update position.
        float v = Time.deltaTime * m_fSpeed + m_fCurrent;
        int t = (int)(v * m_szRoller.Length / 360.0f);
        // The light moves and the target check runs only when the new angle enters another slot.
        if (t != Current)
        {
            m_szRoller[AbsCurrent].LightUP(false);

            m_fCurrent = v;
            
            // update light.
            m_szRoller[AbsCurrent].LightUP(true);

            // Roller out resutl.
            if (m_nTarget >= 0 && Current >= m_nTarget)
            {
                m_bRolling = false;
                if (m_pobjParent != null)
                {
                    // The parent's OnRollStop is queued through NextTick with a value of 2f.
                    GameClient.Instance.NextTick(m_pobjParent.OnRollStop, 2f);
                }
            }
        }
        m_fCurrent = v;
    }

    /// <summary>
    /// Turns off every slot's light. The effect object is hidden only when a new round starts.
    /// </summary>
    public void Clear(bool newRound)
    {
        for (int i = 0; i < m_szRoller.Length; i++)
        {
            m_szRoller[i].Clear();
        }
        if (newRound)
        {
            m_pobjEffect.SetActive(false);
        }
    }
}
