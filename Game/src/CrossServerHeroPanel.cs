/*
 * Keeps this overlay panel in step with the battle map each frame by copying the position of the
 * map container's parent, the map's scale and the hero marker's local position from
 * CrossServerBattleMap.Current.
 */
using UnityEngine;

public class CrossServerHeroPanel : MonoBehaviour 
{

	public Transform m_pobjContent;
	public Transform m_pobjHero;
	
	void Update()
	{
		Follow();
	}
	
	void Follow()
	{
		// Reads CrossServerBattleMap.Current every frame, so this panel depends on a current map
		// being set while it is active.
		transform.localPosition = CrossServerBattleMap.Current.m_objmapParent.transform.parent.localPosition;
		m_pobjContent.localScale = CrossServerBattleMap.Current.m_objmapParent.transform.localScale;
		m_pobjHero.localPosition = CrossServerBattleMap.Current.m_pobjHero.transform.localPosition;
	}
	
}
