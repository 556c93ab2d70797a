/*
 * A temporary top-bar notice. Create starts a coroutine that waits until the player is out of
 * battle, then asks UISystem for a notice layer. Init fills the label and chains the tweens: play
 * forward, hold for m_fLifeTime, play backward, then schedule onFinished for the next tick and
 * destroy the notice.
 */
using UnityEngine;
using System;
using System.Collections;
#pragma warning disable 168
#pragma warning restore 219
public class NoticeUI : MonoBehaviour {

	public StringIDLabel m_pobjNoticeLabel;
	public TweenPosition m_pobjTopBar;
	public float m_fLifeTime = 1.0f;
	private Action onFinished;

	private void Init(string stringID, string[] paramList, Action onFinished)
	{
		m_pobjNoticeLabel.stringID = stringID;
		m_pobjNoticeLabel.Format(paramList);
		this.onFinished = onFinished;
		// This handler clears itself so the reverse play does not re-enter it. m_fLifeTime is read
		// only when the forward tween finishes, so the value TryCreate sets after Init still takes
		// effect.
		m_pobjTopBar.onFinished = delegate(UITweener tweener) 
		{
			m_pobjTopBar.onFinished = null;
			GameClient.Instance.NextTick( ()=>{
			
				m_pobjTopBar.onFinished = delegate(UITweener tweener2) {
					// The stored action is handed to NextTick before the field is cleared.
					GameClient.Instance.NextTick(this.onFinished);
					this.onFinished = null;
					UISystem.Instance.DestroyNotice(this.gameObject);
				};
				m_pobjTopBar.Play (false);
				
			}, m_fLifeTime);
		};
		m_pobjTopBar.Reset();
		m_pobjTopBar.Play (true);
	}

	public static void Create(string stringID, string[] paramList, float lifeTime = 0f, Action onFinished = null)
	{
		GameClient.Instance.StartCoroutine( TryCreate(stringID, paramList, lifeTime, onFinished) );
	}

	private static IEnumerator TryCreate(string stringID, string[] paramList, float lifeTime, Action onFinished)
	{
		// Checks every 0.05s until the player leaves battle.
		while(UserData.Instance.InBattle)
		{
			yield return new WaitForSeconds(0.05f);
		}
		UISystem.Instance.CreateNotice(
		delegate(GameObject layer) 
		{
			NoticeUI ui = layer.GetComponent<NoticeUI>();
			ui.Init(stringID, paramList,onFinished);

				// A lifeTime of 0 or less keeps the component's own m_fLifeTime, which defaults to
				// 1.0.
				if(lifeTime > 0f)
				{
					ui.m_fLifeTime = lifeTime;
				}
			});
	}
}
