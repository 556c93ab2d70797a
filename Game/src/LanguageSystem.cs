/*
 * Persistent singleton that owns the string and sensitive-word tables for the language in
 * GameClient.Instance.m_strLanguage, and swaps fonts and texture assets for localized ones. Init
 * runs once, triggered lazily through IDTable or Sensitive; it loads both tables and, in play
 * mode, replaces the main and title fonts. Setting CurrentLanguage reloads the tables but leaves
 * the fonts as they were.
 */
using UnityEngine;
using LitJson;
using System;

public class LanguageSystem: MonoBehaviour
{
	#region 常量

	public UIFont mainFont;
	public UIFont titleFont;
	public UIAtlas textAtlas;
	public UIAtlas btnRoundAtlas;
	public UIAtlas btnRectAtlas;
	public string[] languages = new string[] { "chs", "en", "ru", "thai", "fr", "de" };

	#endregion
	
	#region 成员变量

	static LanguageSystem _instance = null;
	protected bool m_bIsInited = false;

	StringIDTable mStringIDTable;
	public LanguageSystem()
	{
		mStringIDTable = new StringIDTable();
		m_pobjSensitiveTable = new SensitiveTable();
	}
	#endregion
	
	#region 单实例
	
	public static LanguageSystem Instance
	{
		get
		{
			if (_instance == null) 
			{
				// Falls back to instantiating the Main/LanguageSystem prefab so the fonts and
				// atlases assigned on it are present; DontDestroyOnLoad is applied only while
				// playing.
				_instance = FindObjectOfType(typeof(LanguageSystem)) as LanguageSystem;				
				if(_instance == null)
				{
					GameObject pgo = Instantiate(ResourceSystem.Load("Main/LanguageSystem")) as GameObject;
					_instance = pgo.GetComponent<LanguageSystem>();
				}
				{
					_instance.gameObject.name = "LanguageSystem";
					if(Application.isPlaying)
						DontDestroyOnLoad(_instance.gameObject);
				}
			}
			
			return _instance;
		}
	}
	
	

    #endregion
	
	#region 方法
	public int langIndex
	{
		get
		{
			// Returns the position of the current language in languages, or -1 when it is not
			// listed.
			for (int index = 0; index < languages.Length; ++index)
			{
				if (languages[index] == GameClient.Instance.m_strLanguage)
					return index;
			}
			return -1;
		}
	}

	public string lang
	{
		get
		{
			return GameClient.Instance.m_strLanguage;
		}
	}

	public void Init()
	{
		if (m_bIsInited)
			return;
		m_bIsInited = true;
		mStringIDTable.LoadStrings();
		m_pobjSensitiveTable.LoadStrings();

		// Outside play mode only the tables are loaded, and no font objects are instantiated.
		if (!Application.isPlaying)
			return;

		// 替换字体
		var goFont = ResourceSystem.Load<GameObject>("Localization/" + lang + "/fonts/font_" + lang);
		if (goFont != null)
		{
			var instance = Instantiate<GameObject>(goFont);
			DontDestroyOnLoad(instance);
			mainFont.replacement = instance.GetComponent<UIFont>();
		}

		goFont = ResourceSystem.Load<GameObject>("Localization/" + lang + "/fonts/font_" + lang + "_title");
		if (goFont != null)
		{
			var instance = Instantiate<GameObject>(goFont);
			DontDestroyOnLoad(instance);
			titleFont.replacement = instance.GetComponent<UIFont>();
		}
		else
		{
			// When there is no localized title font, the title font reuses the main font's
			// replacement.
			titleFont.replacement = mainFont.replacement;
		}
	}

	void OnDestroy()
	{
	}

	void ReInit()
	{
		mStringIDTable.LoadStrings();
		m_pobjSensitiveTable.LoadStrings();
	}

	public void ProcessUITexture(UITexture texture)
	{
		if (texture == null || texture.mainTexture == null)
			return;
		bool resetSprite = false;
		float oldWidth = texture.mainTexture.width;
		float oldHeight = texture.mainTexture.height;
		// The name prefix picks the localized folder; textures with any other prefix are left
		// untouched.
		if (texture.mainTexture.name.StartsWith("text_"))
		{
			// If the localized asset is missing, mainTexture becomes null and no rescale is
			// done.
			texture.mainTexture = ResourceSystem.Load("Localization/" + lang + "/textures/text/" + texture.mainTexture.name) as Texture;
			// Only text_ textures whose size changed are marked for rescaling.
			resetSprite = texture.mainTexture != null && (texture.mainTexture.width != oldWidth || texture.mainTexture.height != oldHeight);
		}
		else if (texture.mainTexture.name.StartsWith("rect_"))
		{
			texture.mainTexture = ResourceSystem.Load("Localization/" + lang + "/textures/textBtn_rect/" + texture.mainTexture.name) as Texture;
		}
		else if (texture.mainTexture.name.StartsWith("round_"))
		{
			texture.mainTexture = ResourceSystem.Load("Localization/" + lang + "/textures/textBtn_round/" + texture.mainTexture.name) as Texture;
		}
		else if (texture.mainTexture.name.StartsWith("logo"))
		{
			texture.mainTexture = ResourceSystem.Load("Localization/" + lang + "/textures/Logo/" + texture.mainTexture.name) as Texture;
		}
		else
		{
			return;
		}

		var layer = texture.GetComponentInParent<UILayer>();
		// Rescales only when the enclosing UILayer asks for it and the language is not chs. The
		// texture is first made pixel perfect, then both axes are multiplied by the same constant.
		if (resetSprite && layer != null && layer.resetSprite && lang != "chs")
		{
			texture.MakePixelPerfect();
			var scale = texture.cachedTransform.localScale;
			scale.x *= 0.5925926f;
			scale.y *= 0.5925926f;
			texture.cachedTransform.localScale = scale;
		}
	}

	public string CurrentLanguage 
	{
		set
		{
			if (GameClient.Instance.m_strLanguage != value)
			{
				GameClient.Instance.m_strLanguage = value;

				// Only the tables reload here; the fonts are not replaced again.
				if (m_bIsInited)
					ReInit();
			}
		}
	}
	public StringIDTable IDTable
	{
		get
		{
			Init();
			return mStringIDTable;
		}
	}

	SensitiveTable m_pobjSensitiveTable;
	
	public SensitiveTable Sensitive
	{
		get
		{
			Init();
			return m_pobjSensitiveTable;
		}
	}
	#endregion
}
