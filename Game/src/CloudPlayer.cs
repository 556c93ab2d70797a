/*
 * Drifts this object from the Start marker's x to the End marker's x, then loops. Init reads the
 * four marker bounds, may place the object at random, and calls BeginMove. BeginMove tweens to
 * End; when the tween finishes, Reset jumps back to Start and waits a random delay through
 * NextTick before calling BeginMove again.
 */
using UnityEngine;

public class CloudPlayer : MonoBehaviour
{
    public bool m_bRandomPos = true;


    private float m_fFastest = 280f;
    private bool m_bTestSpeedUp = false;

    private int m_nSpeedUpTimes = 10;

    private float m_nStartX;
    private float m_nEndX;

    private float m_nUpY;
    private float m_nDownY;

    private AnimationCurve m_randomYCurve;

    private float m_fLowest = 720f;
    
    public void Init(Transform posSign, AnimationCurve randomYCurve)
    {
        m_randomYCurve = randomYCurve;
        m_nStartX = posSign.Find("Start").localPosition.x;
        m_nEndX = posSign.Find("End").localPosition.x;
        m_nUpY = posSign.Find("Up").localPosition.y;
        m_nDownY = posSign.Find("Down").localPosition.y;

        if (m_bRandomPos)
        {
            Vector3 pos = gameObject.transform.localPosition;
            pos.x = m_nStartX + Random.Range(0f, 1f) * (m_nEndX - m_nStartX);
            // The curve maps a uniform random number to a height fraction between Down and Up,
            // shaping how heights are spread.
            pos.y = m_nDownY + m_randomYCurve.Evaluate(Random.Range(0f, 1f)) * (m_nUpY - m_nDownY);
            gameObject.transform.localPosition = pos;
        }

        BeginMove();
    }

    private void BeginMove()
    {
        // The NextTick and tween callbacks can arrive after the component is destroyed; the Unity
        // null check ends the loop then.
        if (!this)
        {
            return;
        }

        Vector3 t = gameObject.transform.localPosition;
        // Duration blends from 720 seconds at Down to 280 at Up, so higher objects move faster. It
        // is then scaled by the share of path left: halfway up gives 500, and starting at the
        // midpoint of x halves that to 250.
        float nTime = m_fLowest - (t.y - m_nDownY) / (m_nUpY - m_nDownY) * (m_fLowest - m_fFastest);
        nTime *= (m_nEndX - t.x) / (m_nEndX - m_nStartX);

        if (m_bTestSpeedUp)
        {
            // The test flag divides every time by m_nSpeedUpTimes (10).
            nTime = nTime / m_nSpeedUpTimes;
        }

        t.x = m_nEndX;
        TweenPosition tp = TweenPosition.Begin(gameObject, nTime, t);
        tp.onFinished = Reset;
    }

    private void Reset(UITweener t)
    {
        if (!this)
        {
            return;
        }


        Vector3 pos = gameObject.transform.localPosition;
        pos.x = m_nStartX;
        if (m_bRandomPos)
        {
            pos.y = m_nDownY + m_randomYCurve.Evaluate(Random.Range(0f,1f)) * (m_nUpY - m_nDownY);
        }
        gameObject.transform.localPosition = pos;

        // With random placement the object also gets a slight random tilt, and the wait is up to 3
        // seconds; otherwise it is up to 25.
        float nTime = 25f;
        if (m_bRandomPos)
        {
            nTime = 3f;

            gameObject.transform.localEulerAngles = new Vector3(Random.Range(-5f,5f),Random.Range(-5f,5f),Random.Range(-2f,2f));
        }
        nTime = Random.Range(0f, nTime);
        if (m_bTestSpeedUp)
        {
            nTime = nTime / m_nSpeedUpTimes;
        }

        GameClient.Instance.NextTick(BeginMove,nTime);
    }

}
