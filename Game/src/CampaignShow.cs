/*
 * Rotates a list of sprite names through two UISprites that slide together on a timer. AddSprite
 * and Remove maintain the list. Once at least two names exist and the interval has passed, Update
 * puts the next name on the spare sprite and plays both position tweens. When both tweens finish,
 * OnFinish reparents and recenters the pair and swaps their roles.
 */
using UnityEngine;
using System.Collections.Generic;

public class CampaignShow : MonoBehaviour {
    public UISprite m_pobjCurrent;
    public UISprite m_pobjNext;

    private List<string> m_listSprites = new List<string>();
    public float m_fInterval = 2.0f;

    TweenPosition m_pobjCurrentTweener;
    TweenPosition m_pobjNextTweener;

    private float timer;
    private bool sliding;
    private bool bEnable;
    public Transform m_pobjBorth;

    void Start()
    {
        // Uses real time, so the interval ignores Time.timeScale.
        timer = Time.realtimeSinceStartup;

        m_pobjCurrentTweener = m_pobjCurrent.GetComponent<TweenPosition>();
        m_pobjNextTweener = m_pobjNext.GetComponent<TweenPosition>();
    }

    public void AddSprite(string sprName)
    {
        if (m_listSprites.Contains(sprName))
            return;

        m_listSprites.Add(sprName);

        if (m_listSprites.Count == 1)
            m_pobjCurrent.spriteName = sprName;

        if (m_listSprites.Count > 1)
            bEnable = true;
    }

    public bool Remove(string sprName)
    {
        m_listSprites.Remove(sprName);
        if (m_listSprites.Count == 0)
            return true;

        return false;
    }

    private int n32Finish;
    void Update()
    {
        if (sliding || !bEnable || Time.realtimeSinceStartup - timer < m_fInterval)
            return;

        timer = Time.realtimeSinceStartup;

        if (m_listSprites.Count == 0)
        {
            bEnable = false;
            m_pobjCurrentTweener.Reset();
            m_pobjNextTweener.Reset();
            return;
        }

        int nextIndex = 0;

        // A single remaining name still slides in once, then rotation stays off until AddSprite
        // adds a second name.
        if (m_listSprites.Count == 1)
        {
            bEnable = false;
            nextIndex = 0;
        }
        else
        {
            // The next name follows the current sprite's name, and a name no longer in the list
            // restarts at 0; for example, with [a,b,c] current c goes to a, and a removed current
            // name also goes to a.
            nextIndex = m_listSprites.IndexOf(m_pobjCurrent.spriteName);
            if (nextIndex == -1 || nextIndex + 1 >= m_listSprites.Count)
                nextIndex = 0;
            else
                nextIndex++;
        }

        // Counts the two tween callbacks so that only the second one to finish does the swap.
        n32Finish = 2;
        m_pobjNext.spriteName = m_listSprites[nextIndex];

        m_pobjCurrentTweener.Reset();
        m_pobjCurrentTweener.Play(true);
        m_pobjCurrentTweener.onFinished = OnFinish;

        m_pobjNextTweener.Reset();
        m_pobjNextTweener.Play(true);
        m_pobjNextTweener.onFinished = OnFinish;

        sliding = true;
    }

    private void OnFinish(UITweener tweener)
    {
        n32Finish--;

        if (n32Finish > 0)
            return;

        m_pobjCurrent.transform.parent = m_pobjBorth;
        m_pobjCurrent.transform.localPosition = Vector3.zero;
        m_pobjNext.transform.parent = transform;
        m_pobjNext.transform.localPosition = Vector3.zero;

        UISprite temp = m_pobjCurrent;
        m_pobjCurrent = m_pobjNext;
        m_pobjNext = temp;

        TweenPosition temp2 = m_pobjCurrentTweener;
        m_pobjCurrentTweener = m_pobjNextTweener;
        m_pobjNextTweener = temp2;

        sliding = false;
    }
}
