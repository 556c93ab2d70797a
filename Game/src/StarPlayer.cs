/*
 * Plays a one-shot twinkle on this widget: Play sets a random angle, then tweens alpha up and back
 * down along m_ShinyCurve over m_fDuration. The widget spins faster every frame, by
 * m_fRotateSpeedUp per frame rather than per second. Play is ignored while a twinkle runs, which
 * lasts until one second after the alpha tween ends. m_bPlayNow is polled in Update as a trigger.
 */
using UnityEngine;

public class StarPlayer : MonoBehaviour
{
    public bool m_bPlayNow = false;

    private bool m_bIsPlaying = false;
    private float m_fRotateSpeed;

    /// <summary>
    /// Rises to full alpha by 30% of the duration, holds until 70%, then falls back to 0.
    /// </summary>
    public AnimationCurve m_ShinyCurve = new AnimationCurve(
            new Keyframe(0.0F, 0.0F, 0.0F, 8.0F),
            new Keyframe(0.3F, 1.0F, 0.0F, 0.0F),
            new Keyframe(0.7F, 1.0F, 0.0F, 0.0F),
            new Keyframe(1.0F, 0.0F, -8.0F, 0.0F));

    public float m_fDuration = 1.5F;
    public float m_fStartRotateSpeed = 30;
    public float m_fRotateSpeedUp = 5;

    #region Unity Interface

    private void Start()
    {
        // Starts invisible, so the first Play fades in from nothing.
        GetComponent<UIWidget>().alpha = 0;

    }

    private void Update()
    {
        if (m_bIsPlaying)
        {
            transform.Rotate(0, 0, m_fRotateSpeed * Time.deltaTime);
            m_fRotateSpeed += m_fRotateSpeedUp;
        }

        if (m_bPlayNow)
        {
            m_bPlayNow = false;
            Play();
        }
    }

    #endregion

    public void Play()
    {
        if (m_bIsPlaying)
            return;

        m_bIsPlaying = true;
        m_fRotateSpeed = m_fStartRotateSpeed;

        transform.localEulerAngles = new Vector3(0, 0, UnityEngine.Random.Range(0, 360F));
        UITweener t = TweenAlpha.Begin(gameObject, m_fDuration, 1);
        t.animationCurve = m_ShinyCurve;
        // Spinning continues one second past the fade, and further Play calls are refused until
        // then.
        t.onFinished = (UITweener tw) =>
        {
            GameClient.Instance.NextTick(() =>
            {
                m_bIsPlaying = false;
            }, 1F);
        };
    }
}
