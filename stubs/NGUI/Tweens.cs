// Stand-in for the NGUI 2.x UI kit (Tasharen): UITweener and its tweens (TweenPosition, TweenScale,
// TweenRotation, TweenAlpha, TweenColor, TweenVolume), SpringPosition and UISpriteAnimation. They run in
// Update on the engine's clock (Time.deltaTime, or the unscaled clock when ignoreTimeScale) over their
// duration, and at their end call onFinished and eventReceiver.callWhenFinished as NGUI does.
using System;
using System.Collections.Generic;
using AnimationOrTween;
using UnityEngine;

[AddComponentMenu("NGUI/UITweener")]
public abstract class UITweener : MonoBehaviour
{
    public enum Method { Linear, EaseIn, EaseOut, EaseInOut, BounceIn, BounceOut }
    public enum Style { Once, Loop, PingPong }
    public delegate void OnFinished(UITweener tween);

    public OnFinished onFinished;
    public Method method = Method.Linear;
    public Style style = Style.Once;
    /// <summary>Applied to the eased factor when set (NGUI's default curve is the identity).</summary>
    public AnimationCurve animationCurve;
    public bool ignoreTimeScale = true;
    public float delay = 0f;
    public float duration = 1f;
    public bool steeperCurves = false;
    public GameObject eventReceiver;
    public string callWhenFinished;

    bool mStarted = false;
    float mStartTime = 0f;
    float mDuration = 0f;
    float mAmountPerDelta = 1f;
    float mFactor = 0f;

    public float amountPerDelta
    {
        get
        {
            if (mDuration != duration)
            {
                mDuration = duration;
                mAmountPerDelta = Mathf.Abs((duration > 0f) ? 1f / duration : 1000f) * (mAmountPerDelta < 0f ? -1f : 1f);
            }
            return mAmountPerDelta;
        }
    }

    public Direction direction { get { return mAmountPerDelta < 0f ? Direction.Reverse : Direction.Forward; } }

    protected virtual void Start() { Update(); }

    protected virtual void Update()
    {
        float delta = ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
        float time = ignoreTimeScale ? Time.unscaledTime : Time.time;
        if (!mStarted) { mStarted = true; mStartTime = time + delay; }
        if (time < mStartTime) return;

        mFactor += amountPerDelta * delta;
        if (style == Style.Loop)
        {
            if (mFactor > 1f) mFactor -= Mathf.Floor(mFactor);
        }
        else if (style == Style.PingPong)
        {
            if (mFactor > 1f) { mFactor = 1f - (mFactor - Mathf.Floor(mFactor)); mAmountPerDelta = -mAmountPerDelta; }
            else if (mFactor < 0f) { mFactor = -mFactor; mFactor -= Mathf.Floor(mFactor); mAmountPerDelta = -mAmountPerDelta; }
        }

        if (style == Style.Once && (mFactor > 1f || mFactor < 0f))
        {
            mFactor = Mathf.Clamp01(mFactor);
            Sample(mFactor, true);
            if (onFinished != null) onFinished(this);
            if (eventReceiver != null && !string.IsNullOrEmpty(callWhenFinished))
                eventReceiver.SendMessage(callWhenFinished, this, SendMessageOptions.DontRequireReceiver);
            // A callback may have restarted the tween; only stop it if it is still at its end.
            if ((mFactor == 1f && mAmountPerDelta > 0f) || (mFactor == 0f && mAmountPerDelta < 0f)) enabled = false;
        }
        else Sample(mFactor, false);
    }

    public void Sample(float factor, bool isFinished)
    {
        float val = Mathf.Clamp01(factor);
        const float pi = (float)Math.PI;
        if (method == Method.EaseIn)
        {
            val = 1f - (float)Math.Sin(0.5f * pi * (1f - val));
            if (steeperCurves) val *= val;
        }
        else if (method == Method.EaseOut)
        {
            val = (float)Math.Sin(0.5f * pi * val);
            if (steeperCurves) { val = 1f - val; val = 1f - val * val; }
        }
        else if (method == Method.EaseInOut)
        {
            const float pi2 = pi * 2f;
            val = val - (float)Math.Sin(val * pi2) / pi2;
            if (steeperCurves)
            {
                val = val * 2f - 1f;
                float sign = Math.Sign(val);
                val = 1f - Mathf.Abs(val);
                val = 1f - val * val;
                val = sign * val * 0.5f + 0.5f;
            }
        }
        else if (method == Method.BounceIn) val = BounceLogic(val);
        else if (method == Method.BounceOut) val = 1f - BounceLogic(1f - val);

        OnUpdate(animationCurve != null ? animationCurve.Evaluate(val) : val, isFinished);
    }

    static float BounceLogic(float val)
    {
        if (val < 0.363636f) val = 7.5685f * val * val;
        else if (val < 0.727272f) val = 7.5625f * (val -= 0.545454f) * val + 0.75f;
        else if (val < 0.909090f) val = 7.5625f * (val -= 0.818181f) * val + 0.9375f;
        else val = 7.5625f * (val -= 0.9545454f) * val + 0.984375f;
        return val;
    }

    public void Play() { Play(true); }

    public void Play(bool forward)
    {
        mAmountPerDelta = Mathf.Abs(amountPerDelta);
        if (!forward) mAmountPerDelta = -mAmountPerDelta;
        enabled = true;
    }

    public void Reset()
    {
        mStarted = false;
        mFactor = (mAmountPerDelta < 0f) ? 1f : 0f;
        Sample(mFactor, false);
    }

    public void Toggle()
    {
        if (mFactor > 0f) mAmountPerDelta = -amountPerDelta;
        else mAmountPerDelta = Mathf.Abs(amountPerDelta);
        enabled = true;
    }

    protected abstract void OnUpdate(float factor, bool isFinished);

    public static T Begin<T>(GameObject go, float duration) where T : UITweener
    {
        T comp = go.GetComponent<T>();
        if (comp == null) comp = go.AddComponent<T>();
        comp.mStarted = false;
        comp.duration = duration;
        comp.mFactor = 0f;
        comp.mAmountPerDelta = Mathf.Abs(comp.mAmountPerDelta);
        comp.style = Style.Once;
        comp.animationCurve = null;
        comp.eventReceiver = null;
        comp.callWhenFinished = null;
        comp.onFinished = null;
        comp.enabled = true;
        return comp;
    }

    /// <summary>Lets a Begin with no duration jump to its end at once, as NGUI's do.</summary>
    protected static T Finish<T>(T comp, float duration) where T : UITweener
    {
        if (duration <= 0f) { comp.Sample(1f, true); comp.enabled = false; }
        return comp;
    }
}

[AddComponentMenu("NGUI/TweenPosition")]
public class TweenPosition : UITweener
{
    public Vector3 from;
    public Vector3 to;

    public Vector3 position { get { return transform.localPosition; } set { transform.localPosition = value; } }

    protected override void OnUpdate(float factor, bool isFinished) { position = from * (1f - factor) + to * factor; }

    public static TweenPosition Begin(GameObject go, float duration, Vector3 pos)
    {
        TweenPosition comp = Begin<TweenPosition>(go, duration);
        comp.from = comp.position;
        comp.to = pos;
        return Finish(comp, duration);
    }
}

[AddComponentMenu("NGUI/TweenScale")]
public class TweenScale : UITweener
{
    public Vector3 from = Vector3.one;
    public Vector3 to = Vector3.one;

    public Vector3 scale { get { return transform.localScale; } set { transform.localScale = value; } }

    protected override void OnUpdate(float factor, bool isFinished) { scale = from * (1f - factor) + to * factor; }

    public static TweenScale Begin(GameObject go, float duration, Vector3 scale)
    {
        TweenScale comp = Begin<TweenScale>(go, duration);
        comp.from = comp.scale;
        comp.to = scale;
        return Finish(comp, duration);
    }
}

[AddComponentMenu("NGUI/TweenRotation")]
public class TweenRotation : UITweener
{
    public Vector3 from;
    public Vector3 to;

    public Quaternion rotation { get { return transform.localRotation; } set { transform.localRotation = value; } }

    protected override void OnUpdate(float factor, bool isFinished)
    {
        rotation = Quaternion.Slerp(Quaternion.Euler(from), Quaternion.Euler(to), factor);
    }

    public static TweenRotation Begin(GameObject go, float duration, Quaternion rot)
    {
        TweenRotation comp = Begin<TweenRotation>(go, duration);
        comp.from = comp.rotation.eulerAngles;
        comp.to = rot.eulerAngles;
        return Finish(comp, duration);
    }
}

[AddComponentMenu("NGUI/TweenAlpha")]
public class TweenAlpha : UITweener
{
    public float from = 1f;
    public float to = 1f;

    UIWidget mWidget;
    UIPanel mPanel;
    bool mCached;

    void Cache()
    {
        if (mCached) return;
        mCached = true;
        mPanel = GetComponent<UIPanel>();
        if (mPanel == null) mWidget = GetComponentInChildren<UIWidget>();
    }

    public float alpha
    {
        get { Cache(); if (mWidget != null) return mWidget.alpha; if (mPanel != null) return mPanel.alpha; return 0f; }
        set { Cache(); if (mWidget != null) mWidget.alpha = value; else if (mPanel != null) mPanel.alpha = value; }
    }

    protected override void OnUpdate(float factor, bool isFinished) { alpha = from * (1f - factor) + to * factor; }

    public static TweenAlpha Begin(GameObject go, float duration, float alpha)
    {
        TweenAlpha comp = Begin<TweenAlpha>(go, duration);
        comp.from = comp.alpha;
        comp.to = alpha;
        return Finish(comp, duration);
    }
}

[AddComponentMenu("NGUI/TweenColor")]
public class TweenColor : UITweener
{
    public Color from = Color.white;
    public Color to = Color.white;

    UIWidget mWidget;

    public Color color
    {
        // NGUI's TweenColor also tints a Light or the renderer's material when the object has no
        // widget, but this stub only uses a UIWidget found in the children; without one, setting
        // the colour does nothing and reading it gives black.
        get { if (mWidget == null) mWidget = GetComponentInChildren<UIWidget>(); return mWidget != null ? mWidget.color : Color.black; }
        set { if (mWidget == null) mWidget = GetComponentInChildren<UIWidget>(); if (mWidget != null) mWidget.color = value; }
    }

    protected override void OnUpdate(float factor, bool isFinished) { color = Color.Lerp(from, to, factor); }

    public static TweenColor Begin(GameObject go, float duration, Color color)
    {
        TweenColor comp = Begin<TweenColor>(go, duration);
        comp.from = comp.color;
        comp.to = color;
        return Finish(comp, duration);
    }
}

[AddComponentMenu("NGUI/TweenVolume")]
public class TweenVolume : UITweener
{
    public float from = 0f;
    public float to = 1f;

    AudioSource mSource;

    public float volume
    {
        get { if (mSource == null) mSource = GetComponentInChildren<AudioSource>(); return mSource != null ? mSource.volume : 0f; }
        set { if (mSource == null) mSource = GetComponentInChildren<AudioSource>(); if (mSource != null) mSource.volume = value; }
    }

    protected override void OnUpdate(float factor, bool isFinished)
    {
        volume = from * (1f - factor) + to * factor;
        if (mSource != null) mSource.enabled = (mSource.volume > 0.01f);
    }

    public static TweenVolume Begin(GameObject go, float duration, float targetVolume)
    {
        TweenVolume comp = Begin<TweenVolume>(go, duration);
        comp.from = comp.volume;
        comp.to = targetVolume;
        return Finish(comp, duration);
    }
}

/// <summary>Moves the object to target with a spring; stops there and calls its finish callbacks.</summary>
[AddComponentMenu("NGUI/SpringPosition")]
public class SpringPosition : MonoBehaviour
{
    public delegate void OnFinished(SpringPosition spring);

    public Vector3 target = Vector3.zero;
    public float strength = 10f;
    public bool worldSpace = false;
    public bool ignoreTimeScale = false;
    public GameObject eventReceiver;
    public string callWhenFinished;
    public OnFinished onFinished;

    float mThreshold = 0f;

    void Update()
    {
        float delta = ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
        Transform t = transform;
        Vector3 current = worldSpace ? t.position : t.localPosition;
        if (mThreshold == 0f) mThreshold = (target - current).magnitude * 0.001f;
        current = NGUIMath.SpringLerp(current, target, strength, delta);
        bool done = mThreshold >= (target - current).magnitude;
        if (done) current = target;
        if (worldSpace) t.position = current; else t.localPosition = current;
        if (done)
        {
            if (onFinished != null) onFinished(this);
            if (eventReceiver != null && !string.IsNullOrEmpty(callWhenFinished))
                eventReceiver.SendMessage(callWhenFinished, this, SendMessageOptions.DontRequireReceiver);
            enabled = false;
        }
    }

    public static SpringPosition Begin(GameObject go, Vector3 pos, float strength)
    {
        SpringPosition sp = go.GetComponent<SpringPosition>();
        if (sp == null) sp = go.AddComponent<SpringPosition>();
        sp.target = pos;
        sp.strength = strength;
        sp.onFinished = null;
        if (!sp.enabled) { sp.mThreshold = 0f; sp.enabled = true; }
        return sp;
    }
}

/// <summary>Plays the atlas sprites named namePrefix* on this object's sprite, framesPerSecond a second.</summary>
[AddComponentMenu("NGUI/UISpriteAnimation")]
public class UISpriteAnimation : MonoBehaviour
{
    public int framesPerSecond = 30;
    public string namePrefix = "";
    public bool loop = true;
    /// <summary>The frame sprite names (an NGUI atlas lists them from namePrefix; the stand-in atlas holds none).</summary>
    public List<string> spriteNames = new List<string>();

    UISprite mSprite;
    float mDelta = 0f;
    int mIndex = 0;
    bool mActive = true;

    public int frames { get { return spriteNames.Count; } }
    public bool isPlaying { get { return mActive; } }

    void Update()
    {
        if (!mActive || spriteNames.Count < 2 || framesPerSecond <= 0) return;
        if (mSprite == null) mSprite = GetComponent<UISprite>();
        mDelta += Time.deltaTime;
        float rate = 1f / framesPerSecond;
        // NGUI advances at most one frame per Update, with an if rather than a loop, but this stub
        // loops, so a long frame skips ahead several sprites to catch up.
        while (rate < mDelta)
        {
            mDelta = (rate > 0f) ? mDelta - rate : 0f;
            if (++mIndex >= spriteNames.Count) { mIndex = 0; mActive = loop; }
            // NGUI also makes the sprite pixel-perfect after each frame change, but this stub only
            // swaps the sprite name.
            if (mActive && mSprite != null) mSprite.spriteName = spriteNames[mIndex];
        }
    }
}
