/*
 * Keeps one persistent AudioSystem object that plays looping background music through a child BGM
 * AudioSource and sound effects through its own AudioSource, with both volumes stored in
 * PlayerPrefs. Static members all go through Instance, which finds or creates the object, so they
 * work before any scene sets it up. A per-clip counter in clipPlayedTimes, lowered in LateUpdate,
 * keeps the same effect from playing again right away.
 */
using UnityEngine;
using System.Collections.Generic;

public class AudioSystem : MonoBehaviour 
{
	class AudioClipPlayedRecord
	{
		public int counter;
		public AudioClipPlayedRecord(int c)
		{
			counter = c;
		}
	}

    static AudioSystem _instance = null;
	static Dictionary<string, string> m_volumnDic = new Dictionary<string, string>();
	/// <summary>
	/// Recently played clips; PlaySoundEffect adds each one with counter 2, and LateUpdate removes
	/// it when the counter reaches zero.
	/// </summary>
	private static Dictionary<AudioClip, AudioClipPlayedRecord> clipPlayedTimes = new Dictionary<AudioClip, AudioClipPlayedRecord>();
	private static bool m_bDisableBGM = false;
	private static float m_fBGMVolume = 0.0f;
	private static float m_fSFXVolume = 0.0f;
	private AudioSource m_pobjBGM = null;

	public static bool DisableBGM
	{
		get
		{
			return m_bDisableBGM;
		}

		set
		{
			m_bDisableBGM = value;
			
			// Turning music off stops it; turning it on replays the clip left on the BGM source.
			if(value)
				Stop();
			else
				PlayBGM(Instance.m_pobjBGM.clip);
		}
	}
	
	public static float BGMVolume
	{
		get
		{
			return m_fBGMVolume;
		}
		
		set
		{
			// The new value is applied and saved to PlayerPrefs only when it differs from the
			// current one.
			if (m_fBGMVolume != value) 
			{
				m_fBGMVolume = value;
				PlayerPrefs.SetFloat ("BGMVolume", m_fBGMVolume);
				PlayerPrefs.Save ();
				if (Instance.m_pobjBGM != null) 
				{
					Instance.m_pobjBGM.volume = m_fBGMVolume;
				}
			}
		}
	}
	
	
	public static float SFXVolume
	{
		get
		{
			// Reading also pushes the value into NGUITools so NGUI sounds follow it.
			NGUITools.soundVolume = m_fSFXVolume;
			return m_fSFXVolume;
		}
		
		set
		{
			if (m_fSFXVolume != value) 
			{
				m_fSFXVolume = value;
				NGUITools.soundVolume = m_fSFXVolume;
			PlayerPrefs.SetFloat ("SFXVolume", m_fSFXVolume);
			PlayerPrefs.Save ();
			}
		}
	}

    public static AudioSystem Instance
    {
        get
        {
            if (_instance == null)
            {
                // Reuses an AudioSystem already in the scene or builds a new object; either way it
                // gets an AudioListener and survives scene loads.
                _instance = FindObjectOfType(typeof(AudioSystem)) as AudioSystem;
                if (_instance == null)
                {
                    var go = new GameObject();
                    _instance = go.AddComponent<AudioSystem>();
                }
                if (_instance.GetComponent<AudioListener>() == null)
                    _instance.gameObject.AddComponent<AudioListener>();
                _instance.gameObject.name = "AudioSystem";
                DontDestroyOnLoad(_instance.gameObject);
            }
            return _instance;
        }
    }

	void Awake()
	{
		// Destroys any extra AudioSystem beyond the one Instance settled on.
		if (Instance != this)
		{
			DestroyImmediate(gameObject);
			return;
		}

	}

	public void Init()
	{
		if (Instance.m_pobjBGM == null)
		{
			var bgmGo = new GameObject();
			bgmGo.transform.parent = Instance.transform;
			Instance.m_pobjBGM = bgmGo.AddComponent<AudioSource>();
			bgmGo.name = "BGM";
			
			// Saved volumes default to 1 when no key is stored.
			m_fBGMVolume = PlayerPrefs.GetFloat ("BGMVolume", 1);
			m_fSFXVolume = PlayerPrefs.GetFloat ("SFXVolume", 1);
		}
	}
	// Update is called once per frame
	void Update () 
	{
		bool needToDisableBGM = DisableBGM;

		// needToDisableBGM follows DisableBGM, so this leaves the player's setting as it is.
		if (DisableBGM && needToDisableBGM == false)
			DisableBGM = false;
		else if (DisableBGM == false && needToDisableBGM)
			DisableBGM = true;
		
	}

	#region Interface
    public static void PlayBGM(AudioClip clip)
    {
		if(Instance.m_pobjBGM == null)
		{
		    var bgmGo = new GameObject();
			bgmGo.transform.parent = Instance.transform;
			Instance.m_pobjBGM = bgmGo.AddComponent<AudioSource>();
			bgmGo.name = "BGM";
		}

        if (clip == null)
        {
			Instance.m_pobjBGM.Stop();
            return;
        }

		Instance.m_pobjBGM.clip = clip;
		Instance.m_pobjBGM.loop = true;
		Instance.m_pobjBGM.volume = BGMVolume;
		Instance.m_pobjBGM.PlayDelayed(0.1f);

		// When music is disabled, the source is paused right after being scheduled, so the clip is
		// set but silent until DisableBGM is turned off.
		if (DisableBGM)
			Instance.m_pobjBGM.Pause();
    }

    public static void PlaySoundEffect(AudioClip clip, GameObject obj) 
    {
		// 一些音效同一帧可能会允许一次以上，则屏蔽
		if (clipPlayedTimes.ContainsKey(clip))
			return;
		// With counter 2, LateUpdate lowers it to 1 this frame and removes it the next frame, so
		// repeats of the clip are dropped for about two frames.
		clipPlayedTimes[clip] = new AudioClipPlayedRecord(2);

		var source = Instance.GetComponent<AudioSource>();
		if (source == null) 
		{
			source = Instance.gameObject.AddComponent<AudioSource>();
		}
		source.volume = SFXVolume;
		source.PlayOneShot(clip);
    }

    public static void Stop()
    {
        if (Instance.m_pobjBGM != null)
        {
			Instance.m_pobjBGM.Stop();
        }
    }

    public static void SetVolume(float volume)
    {
        // Sets the global listener volume, which affects all sources, independently of the BGM and
        // SFX values.
        AudioListener.volume = volume;
    }

	void LateUpdate()
	{
		// Keys are collected first because a Dictionary cannot be modified while it is being
		// enumerated.
		var removeKeys = new List<AudioClip>();
		foreach (var kvp in clipPlayedTimes)
		{
			--kvp.Value.counter;
			if (kvp.Value.counter <= 0)
				removeKeys.Add(kvp.Key);
		}
		foreach (var key in removeKeys)
		{
			clipPlayedTimes.Remove(key);
		}
	}
	#endregion
}
