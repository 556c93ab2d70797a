/*
 * Every frame, copies the map's position and scale and the hero marker's position from
 * MapInterface.Current, so this overlay stays lined up with the moving map.
 */
using UnityEngine;

public class HeroPanel : MonoBehaviour {

	public Transform m_pobjContent;
	public Transform m_pobjHero;

	// Update is called once per frame
	void Update () {
		Follow();
	}

	void Follow() {
		transform.localPosition	= MapInterface.Current.m_objmapParent.transform.parent.localPosition;
		m_pobjContent.localScale	= MapInterface.Current.m_objmapParent.transform.localScale;
		m_pobjHero.localPosition	= MapInterface.Current.m_pobjHero.transform.localPosition;
	}

}
