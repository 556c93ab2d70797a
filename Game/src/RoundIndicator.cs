/*
 * Shows the round number and whose turn it is, in one of two ways. When m_noticeAnim is assigned,
 * Switch plays a notice built from a sprite-sheet animation and particle effects; otherwise it
 * rolls sun and moon icons around a half circle. The roll is driven by position, which Update
 * moves toward 0 for the controlling side and toward 1 for the other, at m_fRollingSpeed per
 * second, clamping and stopping at the end.
 */
using UnityEngine;

public class RoundIndicator : MonoBehaviour
{
	public float m_fRollingSpeed = 3;
	public UILabel m_pobjLabelRound; 
	public UISprite m_pobjSpriteSun;
	public UISprite m_pobjSpriteMoon;
	/// <summary>
	/// Radius of the icon circle, taken from the sun's distance to the origin at init; the moon is
	/// placed on the same circle.
	/// </summary>
	private float	m_fRadius;

	private float position;
	private bool rolling;
	private bool inited;

	public bool TargetControlSide { get; set; }

	void Start()
	{
		Init();
	}

	/// <summary>
	/// Runs only once, whether from Start or from the first Switch, so a Switch before Start still
	/// has a radius.
	/// </summary>
	void Init()
	{
		if(inited)
			return;
		inited = true;
		rolling = false;
		position = 0;
		if(m_pobjSpriteSun)
		{
			m_fRadius = Vector3.Distance(m_pobjSpriteSun.transform.localPosition, Vector3.zero);
		}
	}

	public void Switch(bool controlSide, int round)
	{
		if(m_noticeAnim)
		{
			ShowNoticeInConsole(controlSide ? "me" : "opp", round, null);
		}
		else
		{
			Init();
			m_pobjLabelRound.text = round.ToString();
			TargetControlSide = controlSide;
			rolling = true;
		}
	}

	void Update()
	{
		if(!rolling)
			return;
		float speed = m_fRollingSpeed;
		if(TargetControlSide)
			speed *= -1;
		position += speed * UnityEngine.Time.deltaTime;
		if(position > 1f)
		{
			rolling = false;
			position = 1;
		}
		else if(position < 0f)
		{
			rolling = false;
			position = 0;
		}
		SampleIconPosition();
	}

	void SampleIconPosition()
	{
		if(!m_pobjSpriteSun)
			return;
		Vector3 originalDir = new Vector3(0, -1, 0);
		// The sun and moon are rotated from straight down in opposite directions around the half
		// circle. At position 0 the sun is at (0, -r) and the moon at (0, r); at 0.5 both reach
		// (r, 0).
		Quaternion rotation1 = Quaternion.Euler(0, 0, position * 180);
		Quaternion rotation2 = Quaternion.Euler(0, 0, (1 - position) * 180);
		Vector3 pos1 = rotation1 * originalDir * m_fRadius;
		Vector3 pos2 = rotation2 * originalDir * m_fRadius;
		m_pobjSpriteSun.transform.localPosition = pos1;
		m_pobjSpriteMoon.transform.localPosition = pos2;
	}
	
	public UITexture m_noticeAnim;
	private const int m_nTotalFrame = 64;
	private int m_nCurFrame = -11;
	private bool m_bPlayAnim = false;
	private GameObject m_objEffect;
	public void ShowNoticeInConsole(string id, int round, System.Action onFinish)
	{
		// The id "start" loads assets named with "play", while the second particle effect below
		// uses the id unchanged.
		string path2 = "Console/effects/SequenceFrame/FightNotice_" + (id == "start" ? "play" : id);
		ResourceSystem.LoadAsync(path2, delegate(Object asset) 
		{
			m_noticeAnim.mainTexture = asset as Texture;
		});
		Effect.CreateConsoleEffect("Particles/EF/005_zhandoufenjiexian_dian_" + (id == "start" ? "play" : id), this.transform, delegate(Effect effect)
		{
			effect.transform.localScale = UISystem.Instance.uniformScale;
			effect.transform.localPosition = new Vector3(0,0,-150);
		});
		Effect.CreateConsoleEffect("Particles/EF/005_zhandoufenjiexian_" + id, this.transform, delegate(Effect effect)
		{
			m_objEffect = effect.gameObject;
			effect.transform.localScale = UISystem.Instance.uniformScale;
			effect.transform.localPosition = new Vector3(-70,-3,-10);
			// onFinish is scheduled only once this effect has been created, with 2 passed to
			// NextTick as its delay.
			GameClient.Instance.NextTick(onFinish, 2);
		});
		GameClient.Instance.NextTick(delegate 
		{
			// The delayed call first checks that the component still exists, since it may have
			// been destroyed during the 0.2 delay.
			if(!this) return;
			m_noticeAnim.gameObject.SetActive(m_bPlayAnim = true);
			// Starting at -1 makes the first FixedUpdate show frame 0.
			m_nCurFrame = -1;
			m_pobjLabelRound.text = round.ToString();
		}, 0.2f);
	}
	void FixedUpdate()
	{
		// Plays 64 frames, one per fixed step, then hides the notice.
		if(!m_bPlayAnim)
			return;
		m_nCurFrame++;
		if(m_nCurFrame < m_nTotalFrame)
		{
			Rect rect = m_noticeAnim.uvRect;
			// The texture is an 8 by 8 frame sheet read row by row from the top, e.g. frame 10
			// gives x = 0.25 and y = 0.75.
			rect.x = (float)(m_nCurFrame % 8) / 8;
			rect.y = 1 - (float)(m_nCurFrame / 8 + 1) / 8;
			m_noticeAnim.uvRect = rect;
		}
		else
		{
			m_noticeAnim.gameObject.SetActive(m_bPlayAnim = false);
		}
	}
	public void DestroyNotice()
	{
		// Fades the notice to transparent over 0.1 seconds and destroys the last created effect.
		if(m_noticeAnim.enabled)
			TweenAlpha.Begin(m_noticeAnim.gameObject, 0.1f, 0);
		if(m_objEffect)
			Destroy(m_objEffect);
	}
}
