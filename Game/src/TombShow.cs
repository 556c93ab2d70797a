/*
 * Lists a fighter's dead cards in a scrollable grid, newest first. The panel counts as shown while
 * its UIAnchor is enabled, and hiding it moves it to y = 90 and destroys its card views.
 */
using UnityEngine;
using System.Collections.Generic;

public class TombShow : MonoBehaviour {
	
	public UIDraggablePanel m_pobjShowPanel;
	public UIGrid 			m_pobjGrid;

	public bool				show { get { return GetComponent<UIAnchor>().enabled; } }

	public void SetCards(List<FighterBase.Card> list)
	{
		Clear();
		ResourceSystem.LoadAsync("GUI/Battle/Prefabs/TombCard", (prefab)=>{
			// The list is walked backwards so the last card added is created first and named "1",
			// the one before it "2", and so on.
			for(int i = list.Count - 1; i >= 0; --i)
			{
				GameObject pobjCardObj = Object.Instantiate(prefab) as GameObject;
				pobjCardObj.transform.parent = m_pobjGrid.transform;
				pobjCardObj.transform.localPosition = Vector3.zero;
				pobjCardObj.transform.localScale = Vector3.one;
				pobjCardObj.name = (list.Count - i).ToString();
				FightCard pobjTombCard = pobjCardObj.GetComponent<FightCard>();
				pobjTombCard.Init(list[i]);
				pobjTombCard.SetStatus(FighterBase.Card.Status.Cemetery);
			}
			m_pobjGrid.Reposition();
		});
	}

	public void Show(bool flag)
	{
		GetComponent<UIAnchor>().enabled = flag;
		if(!flag)
		{
			Vector3 temp = transform.localPosition;
			temp.y = 90;
			transform.localPosition = temp;
			Clear();
		}
	}

	private void Clear()
	{
		for(int i = 0; i < m_pobjGrid.transform.childCount; ++i)
		{
			Object.Destroy(m_pobjGrid.transform.GetChild(i).gameObject);
		}
		// Destroy only takes effect at the end of the frame, so the children are also detached to
		// leave the grid empty at once for the next Reposition.
		m_pobjGrid.transform.DetachChildren();
	}

	private void OnClickClose()
	{
		Show(false);
	}
}
