/*
 * Shows the runes from an underscore-separated id string in a CardLoop grid and opens a rune
 * detail view when one is clicked.
 */
using UnityEngine;
using LitJson;

public class ArenakingRunes : UILayer {
	public CardLoop m_parentGrid;
	public GameObject m_objRuneElement;

	protected override void OnLoad (UISystem.Navigation op)
	{

	}

	public void Init (string ids)
	{
		// The grid is reset first, so a repeated Init replaces the elements; an empty string
		// leaves it empty, and "12_40_7" adds three.
		m_parentGrid.onFinished = null;
		m_parentGrid.Init(null, null);
		if (string.IsNullOrEmpty (ids)) {
			return; 
		}
		string[] tmp = ids.Split('_');
		for (int i = 0; i < tmp.Length; ++i) {
			m_parentGrid.addCardElement(tmp[i], 4, false, true); 
		}
		m_parentGrid.Recenter (false);
	}
		
	void OnClickCard(Transform tsform)
	{
		// The clicked transform is expected to carry a UIRuneElement.
		UIRuneElement runeElement = tsform.GetComponent<UIRuneElement>();
		TiptopCardRuneDetails.ShowUserRune( runeElement.runeId, TiptopCardRuneDetails.ButtonType.None, TiptopCardRuneDetails.ButtonType.None, null); 
	}

	void OnGUICancel()
	{
		UISystem.Instance.Backward(gameObject);
	}

}
