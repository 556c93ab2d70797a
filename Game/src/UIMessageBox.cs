/*
 * A message box layer that starts at zero scale with a transparent mask, pops in with a short
 * scale and fade tween when it reaches the top, and shrinks and fades before destroying its
 * GameObject. Cancel, Confirm and Return close the box through UISystem and report one result code
 * to the stored callback, which is then cleared so it fires at most once.
 */
using System;
using UnityEngine;

public class UIMessageBox : UILayer
{
	public const float FadeInOutTime = 0.1f;

	public UIWidget mask;
	public GameObject scaleRoot;

	public override UILayer.Type type
	{
		get
		{
			return UILayer.Type.MessageBox;
		}
	}

	public UILayer.ZOrder zOrder
	{
		get;
		set;
	}

	public override bool hide
	{
		set
		{
			// Shown boxes use zOrder as their z depth, while hidden ones move to the shared
			// hidePosition.
			base.transform.localPosition = (!value) ? new Vector3(0f, 0f, (float)this.zOrder) : UILayer.hidePosition;
		}
	}

	public override bool inited
	{
		get
		{
			return true;
		}
		set
		{
		}
	}

	protected override void OnLoad(UISystem.Navigation op)
	{
		if (this.scaleRoot == null)
		{
			this.scaleRoot = base.gameObject;
		}
		this.scaleRoot.transform.localScale = Vector3.zero;
		if (this.mask)
		{
			// Saves the authored mask alpha so that Show can fade back to it.
			this.origin_alpha = this.mask.alpha;
			this.mask.alpha = 0f;
		}
	}

	protected override void OnAtop(UISystem.Navigation op)
	{
		base.OnAtop(op);
		this.ShowMsgOnAtop();
	}

	protected virtual void ShowMsgOnAtop()
	{
		this.Show();
	}

	public void Show()
	{
		if (this.scaleRoot == null)
		{
			this.scaleRoot = base.gameObject;
		}
		if (this.mask)
		{
			TweenAlpha.Begin(this.mask.gameObject, FadeInOutTime, this.origin_alpha);
		}
		// OnEnter runs only after the pop-in scale finishes, and the handler clears itself so it
		// does not fire again.
		TweenScale.Begin(this.scaleRoot, FadeInOutTime, Vector3.one).onFinished = delegate(UITweener tweener)
		{
			tweener.onFinished = null;
			this.OnEnter();
		};
	}

	protected virtual void OnEnter()
	{
	}

	public virtual void Destroy(Action onFinished)
	{
		if (this.destroyed)
		{
			return;
		}
		this.Destroy();
		if (this.scaleRoot == null)
		{
			this.scaleRoot = base.gameObject;
		}
		if (this.mask)
		{
			TweenAlpha.Begin(this.mask.gameObject, FadeInOutTime, 0f);
		}
		// Shrinks to 0.1 rather than zero, and destroys the GameObject only when the tween ends,
		// then calls onFinished.
		TweenScale.Begin(this.scaleRoot, FadeInOutTime, new Vector3(0.1f, 0.1f, 0.1f)).onFinished = delegate(UITweener tweener)
		{
			UnityEngine.Object.Destroy(base.gameObject);
			onFinished();
		};
	}

	public void SetCallback(Action<int> cb)
	{
		this.m_pfunCallback = cb;
	}

	/// <summary>
	/// Cancel reports 0 and Confirm reports 1, while Return passes any code. Each does nothing once
	/// destroyed is set.
	/// </summary>
	public virtual void Cancel()
	{
		if (this.destroyed)
		{
			return;
		}
		UISystem.Instance.DestroyMessageBox(base.gameObject);
		if (this.m_pfunCallback != null)
		{
			this.m_pfunCallback(0);
		}
		this.m_pfunCallback = null;
	}

	public virtual void Confirm()
	{
		if (this.destroyed)
		{
			return;
		}
		UISystem.Instance.DestroyMessageBox(base.gameObject);
		if (this.m_pfunCallback != null)
		{
			this.m_pfunCallback(1);
		}
		this.m_pfunCallback = null;
	}

	protected virtual void Return(int ret)
	{
		if (this.destroyed)
		{
			return;
		}
		UISystem.Instance.DestroyMessageBox(base.gameObject);
		if (this.m_pfunCallback != null)
		{
			this.m_pfunCallback(ret);
		}
		this.m_pfunCallback = null;
	}

	protected override void OnXboxKey(UILayer.KeyEvent env)
	{
		UILayer.XboxKeyCode key = env.key;
		// Pressing A clicks the selected widget if there is one, and otherwise confirms.
		if (key == UILayer.XboxKeyCode.A && env.pressDown)
		{
			if (base.selected != null)
			{
				base.selected.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
			}
			else
			{
				this.Confirm();
			}
		}
	}

	protected Action<int> m_pfunCallback;

	protected float origin_alpha = 1f;
}
