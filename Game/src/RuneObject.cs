/*
 * Shows one chip (rune) in the chip screen in one of four layouts, from either static RuneData or
 * a player-owned UserRuneInfo. Init resets every overlay (check mark, halo, lock), sets name,
 * stars and level, and loads the main and frame textures asynchronously. A null rune turns the
 * widget into a blank back. Create instantiates the prefab that matches a Type and attaches it to
 * a parent.
 */
using UnityEngine;

/// <summary>
/// Info: 芯片界面的芯片组件
/// </summary>
public class RuneObject : MonoBehaviour
{
	public enum Type
	{
		Big,
		Middle,
		Small,
		Head,
	}

	/// <summary>
	/// Head uses the full rune image instead of the icon, has no frame and does not reposition its
	/// stars.
	/// </summary>
	public RuneObject.Type type;
	// 芯片背景框
	public UITexture tex_frame;
	// 芯片主图片
	public UITexture tex_main;
	// 芯片名
	public UILabel label_name;
	// 芯片等级
	public UILabel label_level;
	public UISprite sprite_halo;
	// 是否选中标记
	public GameObject obj_checkMark;
	public UISprite sprite_lockMark;
	public StarNumManager obj_stars;
	public GameObject obj_back;

	/// <summary>
	/// Stays null unless the widget was filled from a UserRuneInfo.
	/// </summary>
	public UserRuneInfo userRuneInfo { get; protected set; }

	public RuneData baseRuneData { get; protected set; }

	public string name { set { if (label_name != null)label_name.text = value; } }
	public int level { set { if (label_level != null)label_level.text = value.ToString(); } }
	/// <summary>
	/// Stars are re-centred for every type except Head.
	/// </summary>
	public int stars { set { if (obj_stars) obj_stars.setStarNum(value, type != Type.Head); } }
	public bool showHalo
	{
		get { return sprite_halo != null && sprite_halo.gameObject.activeSelf; }
		set { if (sprite_halo != null) sprite_halo.gameObject.SetActive(value); }
	}

	public bool check
	{
		get { return obj_checkMark != null && obj_checkMark.activeSelf; }
		set { if (obj_checkMark != null)obj_checkMark.SetActive(value); }
	}

	public bool locked
	{
		get { return sprite_lockMark != null && sprite_lockMark.gameObject.activeSelf; }
		set { if (sprite_lockMark != null)sprite_lockMark.gameObject.SetActive(value); }
	}

	public bool independentPanel
	{
		// Reports true when the object has its own UIPanel; the setter adds one if it is missing,
		// or destroys it immediately.
		get { return GetComponent<UIPanel>(); }
		set
		{
			UIPanel panel = GetComponent<UIPanel>();
			if (value)
			{
				if (!panel)
					gameObject.AddComponent<UIPanel>();
			}
			else
			{
				DestroyImmediate(panel);
			}
		}
	}

	public bool showName { set { if (label_name) label_name.gameObject.SetActive(value); } }

	public void Init(RuneData rune)
	{
		Init(rune, 0);
	}

	public void Init(RuneData rune, int lv)
	{
		if (rune == null)
		{
			InitBack();
			return;
		}
		if (obj_back)
			obj_back.SetActive(false);
		tex_main.gameObject.SetActive(true);
		// Cleared here so that a plain RuneData init drops any previous owned rune; the
		// UserRuneInfo overload sets it again afterwards.
		userRuneInfo = null;
		baseRuneData = rune;
		name = rune.RuneName;
		stars = rune.Star;
		check = false;
		showHalo = false;
		locked = false;
		level = lv;

		string imgPath = type == Type.Head ? Common.GetRuneImgPath(rune.RuneId) : Common.GetRuneIconPath(rune.RuneId);
		// Loading is asynchronous, so the texture appears when the callback runs, not when Init
		// returns.
		ResourceSystem.LoadAsync(imgPath, delegate(UnityEngine.Object asset)
		{
			tex_main.mainTexture = asset as Texture;
		});

		if (type != Type.Head && tex_frame)
		{
			// The frame texture depends on the rune's Property.
			ResourceSystem.LoadAsync(Common.GetRuneFramePath(rune.Property), delegate(UnityEngine.Object asset)
			{
				tex_frame.mainTexture = asset as Texture;
			});
		}
	}

	public void Init(UserRuneInfo userRune)
	{
		if (userRune == null)
		{
			InitBack();
			return;
		}
		Init(userRune.BaseRune, userRune.Level);
		// Must come after the inner Init, because that call resets userRuneInfo to null.
		userRuneInfo = userRune;
	}

	public void InitBack()
	{
		userRuneInfo = null;
		baseRuneData = null;
		// Head hides its image and stars, while the other types cover the chip with obj_back when
		// it exists.
		if (type == Type.Head)
		{
			stars = 0;
			tex_main.gameObject.SetActive(false);
		}
		else if (obj_back)
		{
			obj_back.SetActive(true);
		}
	}

	/// <summary>
	/// 工厂方法
	/// </summary>
	static public RuneObject Create(Type type, Transform parent)
	{
		// The prefab name is "Rune" followed by the enum name, e.g. Type.Small loads
		// GUI/CardRuneObject/RuneSmall.
		GameObject res = ResourceSystem.Load<GameObject>("GUI/CardRuneObject/Rune" + type.ToString());
		GameObject obj = GameObject.Instantiate(res) as GameObject;
		RuneObject elem = obj.GetComponent<RuneObject>();

		// The local transform is reset so that the new chip sits exactly at the parent's origin.
		obj.transform.parent = parent;
		obj.transform.localPosition = Vector3.zero;
		obj.transform.localScale = Vector3.one;
		obj.transform.localEulerAngles = Vector3.zero;

		return elem;
	}

	static public void Destroy(RuneObject rune)
	{
		if (rune != null)
			GameObject.Destroy(rune.gameObject);
	}
}
