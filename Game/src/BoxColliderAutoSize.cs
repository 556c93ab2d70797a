/*
 * Fits one or two box colliders to this object's NGUI widget bounds, measured relative to its
 * parent, whenever the screen width changes or m_bAdjustNow is set. The measurement is deferred to
 * the next tick, and the flag is cleared so each request runs once.
 */
using UnityEngine;

public class BoxColliderAutoSize : MonoBehaviour {
	public Vector3 m_vecSizeAdjust = new Vector3(0, 0, 0);
	public bool m_bAdjustNow;
	public bool m_bSetCenter = true;				// Used when changing resolution
	public BoxCollider	m_colBig;
	public BoxCollider m_colSmall;
	

	public float m_fBigColExtent;

	private float m_fWidthRecorder;
	
	public enum Mode
	{
		SizeAndCenter,
		OnlySize,
		OnlyCenter,
		CenterBasedOnSelfWidth
	}
	void Update()
	{
		if(m_fWidthRecorder == Screen.width && !m_bAdjustNow)
			return;

		m_fWidthRecorder = Screen.width;

		m_bAdjustNow = false;
		GameClient.Instance.NextTick(delegate()
		{ 
		Bounds b = NGUIMath.CalculateRelativeWidgetBounds(transform.parent, transform); //SceneGoldStam is parent
		Vector3 v3Size = b.size + m_vecSizeAdjust;
		if(m_colSmall)
		{
			m_colSmall.size = v3Size;
		}
		
		// Only the big collider gets the extra height; e.g. bounds 200x40 with no adjustment and
		// an extent of 20 give a small box of 200x40 and a big box of 200x60.
		v3Size.y += m_fBigColExtent;
		m_colBig.size = v3Size;
		
		
		
		if (m_bSetCenter == false) return;
		
		v3Size = b.center;
		v3Size.z = 0;
		m_colBig.center = v3Size;
		if(!m_colSmall)
			return;
		v3Size.z = -1;
		m_colSmall.center = v3Size;
		});
	}
}
