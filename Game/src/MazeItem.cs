/*
 * Renders one maze piece. Init picks its sprite from the absolute type code, removes the swords
 * overlay for some types and mirrors stair sprites by side. SetDepth layers the piece by row, and
 * StepTo tweens the piece to a new position and runs a callback on the tick after it arrives.
 */
using System;
using UnityEngine;

public class MazeItem : MonoBehaviour
{
	public UISprite m_pobjSprite;
	public UISprite m_pobjSwords;

	/// <summary>
	/// Keeps the signed type code; SetDepth checks only for 0, which marks the player piece.
	/// </summary>
	private int m_n32Type;

	public TweenPosition m_pobjTweener;
	private Action m_pfuncCallback;

	public void Init(int type, bool bFinished, bool bLeft)
	{
		m_n32Type = type;

		// Using the absolute value gives negative and positive codes the same sprite. Codes not
		// listed keep the prefab's sprite and swords.
		switch (Mathf.Abs(type))
		{
		case 0: // Player
			m_pobjSprite.spriteName = "chess_piece_1";

			Destroy(m_pobjSwords.gameObject);
			m_pobjSwords = null;
			break;

		case 3:
			m_pobjSprite.spriteName = "chess_piece_4";

			break;

		case 100:
			m_pobjSprite.spriteName = "brazier";

			Destroy(m_pobjSwords.gameObject);
			m_pobjSwords = null;
			break;

		case 2: // Treasure
			m_pobjSprite.spriteName = "treasure_close";
			break;

		case 4: // DownStairs
			m_pobjSprite.spriteName = "downstairs";

			Destroy(m_pobjSwords.gameObject);
			m_pobjSwords = null;

			// The two stair types mirror on opposite conditions: downstairs when not left,
			// upstairs when left.
			if (!bLeft)
			{
				m_pobjSprite.transform.localEulerAngles = new Vector3(0, 180, 0);
			}
			break;

		case 5: // UpStairs
			m_pobjSprite.spriteName = "upstairs";

			// Upstairs keep the swords overlay until the floor is finished.
			if (bFinished)
			{
				Destroy(m_pobjSwords.gameObject);
				m_pobjSwords = null;
			}

			if (bLeft)
			{
				m_pobjSprite.transform.localEulerAngles = new Vector3(0, 180, 0);
			}
			break;
		}

		m_pobjSprite.MakePixelPerfect();
	}

	public void SetDepth(int y)
	{
		// Each row gets a band of 5 depths: sprite +1, swords +2, player sprite +3. For example,
		// y=4 gives 21, 22 and 23, so higher rows draw over lower ones.
		m_pobjSprite.depth = (y * 5) + 1;
		if (m_pobjSwords != null)
		{
			m_pobjSwords.depth = (y * 5) + 2;
		}
		if (m_n32Type == 0)
		{
			m_pobjSprite.depth = (y * 5) + 3;
		}
	}

	public void StepTo(Vector3 position, Action cb)
	{
		// The tween runs once from the current local position to the target. The tweener calls
		// OnStepArrive by name on this object when it finishes.
		m_pobjTweener.enabled = true;
		m_pfuncCallback = cb;

		m_pobjTweener.style = UITweener.Style.Once;
		m_pobjTweener.from = this.transform.localPosition;
		m_pobjTweener.to = position;
		m_pobjTweener.eventReceiver = gameObject;
		m_pobjTweener.callWhenFinished = "OnStepArrive";
		m_pobjTweener.Reset();
	}

	void OnStepArrive()
	{
		m_pobjTweener.enabled = false;
		// The callback is deferred to GameClient's next tick after the tween is disabled.
		GameClient.Instance.NextTick(m_pfuncCallback);
	}
}
