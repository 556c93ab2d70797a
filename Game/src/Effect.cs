/*
 * Plays a visual effect driven by a particle system or sprite animation found on the object or its
 * children. Update measures time from Play, fires the trigger callback once at m_fTriggerTime and
 * the main callback once at m_fPreparation. The effect ends when the particle system reports
 * stopped or the animation stops playing; it is then destroyed, or deactivated for reuse. The
 * static Create methods load a prefab asynchronously, instantiate it, add an Effect if none
 * exists, follow a reference prefab if flagged, and call Play before handing the effect to the
 * caller.
 */
using UnityEngine;
using System;

public class Effect : MonoBehaviour {

    /// <summary>
    /// A value of zero or less disables timed firing; OnFinished then fires the callback when the
    /// effect ends.
    /// </summary>
    public float m_fPreparation = 0.5f; //the callback time
    /// <summary>
    /// Zero or less disables the trigger.
    /// </summary>
    public float m_fTriggerTime = 0; //the triggered time
    public Vector3 m_vec3Scale = Vector3.one;
    /// <summary>
    /// When set on a prefab, Create discards the instance and instantiates m_pobjRefrencePrefab
    /// instead.
    /// </summary>
    public bool m_bReference;
    public GameObject m_pobjRefrencePrefab;
    public bool uniformScaleForParticle = true;

    /// <summary>
    /// When true, Stop deactivates the object and resets it so Play can run again; otherwise the
    /// object is destroyed.
    /// </summary>
    public bool doNotDestory {
        get;
        set;
    }

    private UISpriteAnimation m_pobjSpriteAnim;
    protected bool playing;
    protected bool hasCallbacked = false;
    protected Action m_pfunCallback;
    protected bool hasTriggered = false;
    protected Action m_pfunTrigger;
    protected float fstartTime;
    public float duration {
        get;
        protected set;
    }
    public bool loop {
        get;
        protected set;
    }

    public ParticleSystem m_pobjParticleSystem {
        get;
        protected set;
    }

    /// <summary>
    /// Guards Play against running twice, since Create calls Play and Start calls it again.
    /// </summary>
    protected bool inited = false;

    public void Play() {
        if (inited)
            return;

        gameObject.SetActive(true);

        inited = true;
        playing = true;
        hasCallbacked = false;
        hasTriggered = false;

        // A particle system takes priority over the sprite animation for loop, duration and end
        // detection.
        m_pobjSpriteAnim = GetComponentInChildren<UISpriteAnimation>();
        m_pobjParticleSystem = GetComponent<ParticleSystem>();

        if (m_pobjParticleSystem == null)
        {
            m_pobjParticleSystem = GetComponentInChildren<ParticleSystem>();
        }

        if (m_pobjParticleSystem != null)
        {
            // Stopping first makes Play restart the system and its children from the beginning.
            m_pobjParticleSystem.Stop(true);
            m_pobjParticleSystem.Play( true );
            loop = m_pobjParticleSystem.loop;
            duration = m_pobjParticleSystem.duration;
        }
        else if (m_pobjSpriteAnim != null)
        {
            loop = m_pobjSpriteAnim.loop;
            // Duration is frames divided by frame rate, e.g. 12 frames at 24 fps gives 0.5
            // seconds.
            duration = ((float)m_pobjSpriteAnim.frames) / ((float)m_pobjSpriteAnim.framesPerSecond);
        }
        // Time base for the trigger and callback checks in Update.
        fstartTime = Time.time;

        // The sound path is "Sound/S" plus the object name, e.g. an instance named "Hit" loads
        // "Sound/SHit". A missing clip is skipped.
        ResourceSystem.LoadAsync("Sound/S" + name, (asset) =>
        {
            if (asset == null)
                return;
            AudioSystem.PlaySoundEffect(asset as AudioClip, this.gameObject);
        });
    }

    public void Stop()
    {
        // Only the first Stop after a Play has any effect.
        if (!playing) return;
        playing = false;
        // Callbacks are dropped so a reused instance cannot fire stale ones.
        m_pfunTrigger = null;
        m_pfunCallback = null;
        if( doNotDestory )
        {
            gameObject.SetActive(false);
            inited = false;
        }
        else
            Destroy(gameObject);
    }

    void Start()
    {
        // Does nothing if Create already played the effect.
        Play();

        if (m_pobjParticleSystem != null)
        {
            //make it into world, borrow from console
            if (gameObject.layer != LayerMask.NameToLayer("World"))
            {
                // A particle effect outside the World layer gets unit scale, or the UI uniform
                // scale when its world scale is not 1. It is also moved 50 units down its local z.
                transform.localScale = Vector3.one;
                if (!Mathf.Approximately(m_pobjParticleSystem.transform.lossyScale.x, 1f))
                    transform.localScale = UISystem.Instance.uniformScale;
                Vector3 pos = transform.localPosition;
                pos.z -= 50;
                transform.localPosition = pos;
            }
        }
        else if (gameObject.layer != LayerMask.NameToLayer("World"))
        {
            transform.localScale = m_vec3Scale;
        }
        else
        {
            // A World-layer sprite effect is tilted -30 degrees about x and scaled by 0.006, e.g.
            // m_vec3Scale (1,1,1) becomes (0.006,0.006,0.006).
            transform.localEulerAngles = new Vector3(-30, 0, 0);
            transform.localScale = m_vec3Scale * 0.006f;
            if (m_pobjSpriteAnim != null)
                m_pobjSpriteAnim.transform.localPosition = Vector3.zero;
        }
    }

    public void SetCallback(Action cb) {
        m_pfunCallback = cb;
    }

    public void SetTrigger(Action cb) {
        m_pfunTrigger = cb;
    }

    private void OnFinished()
    {
        // Fires the callback here only if Update has not already fired it at m_fPreparation.
        if (m_pfunCallback != null && !hasCallbacked)
        {
            m_pfunCallback();
        }
        Stop();
    }

    void Update()
    {
        float elapsed = Time.time - fstartTime;
        // Each callback fires at most once per Play, guarded by its flag.
        if (!hasTriggered && m_fTriggerTime > 0 && elapsed >= m_fTriggerTime)
        {
            hasTriggered = true;
            if (m_pfunTrigger != null) m_pfunTrigger();
            m_pfunTrigger = null;
        }

        if (!hasCallbacked && m_fPreparation > 0 && elapsed >= m_fPreparation)
        {
            hasCallbacked = true;
            if (m_pfunCallback != null)
            {
                m_pfunCallback();
            }
            m_pfunCallback = null;
        }

        // End detection uses whichever driver Play found; with neither, the effect never ends by
        // itself.
        if (m_pobjParticleSystem != null && m_pobjParticleSystem.isStopped)
        {
            OnFinished();
        }
        else if (m_pobjSpriteAnim != null && !m_pobjSpriteAnim.isPlaying)
        {
            OnFinished();
        }
    }

    public delegate void OnEffectCreate(Effect effect);

    /// <summary>
    /// The callback receives null if the prefab failed to load and is called without a null check,
    /// so it must not be null.
    /// </summary>
    public static void Create(string effectName, OnEffectCreate cb) {
        ResourceSystem.LoadAsync("Effects/" + effectName, (prefab) =>
        {
            if (prefab == null) {
                cb(null);
                return;
            }
            Effect effect = Create(prefab);
            effect.Play();
            cb(effect);
        });
    }

    public static void CreateConsoleEffect(string effectName, Transform parent, OnEffectCreate cb)
    {
        ResourceSystem.LoadAsync("Console/effects/" + effectName, (prefab) =>
            {
                if (prefab == null)
                {
                    cb(null);
                    return;
                }
                Effect effect = Create(prefab, parent);
                effect.Play();
                if( cb != null )
                    cb(effect);
            });
    }
    
    /// <summary>
    /// With a parent, the instance is placed at the parent's origin with identity rotation and zero
    /// scale until Start sets a scale.
    /// </summary>
    private static Effect Create(UnityEngine.Object prefab, Transform parent)
    {
        GameObject go = UnityEngine.Object.Instantiate(prefab) as GameObject;
        go.name = prefab.name;

        if (parent)
        {
            Transform t = go.transform;
            t.localScale = new Vector3(0, 0, 0);
            t.parent = parent;
            t.localPosition = Vector3.zero;
            t.localRotation = Quaternion.identity;
        }

        Effect eff = go.GetComponent<Effect>();
        if (eff == null)
        {
            eff = go.AddComponent<Effect>();
        }
        else
        {
            if (eff.m_bReference)
            {
                // The reference prefab is created without the parent, so a flagged prefab ends up
                // unparented.
                prefab = eff.m_pobjRefrencePrefab;
                UnityEngine.Object.DestroyImmediate(go);
                return Create(prefab);
            }
        }

        return eff;
    }

    private static Effect Create(UnityEngine.Object prefab)
    {
        return Create(prefab, null);
    }
}
