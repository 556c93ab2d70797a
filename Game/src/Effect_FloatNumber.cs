/*
 * Shows a signed number on a label: positive values get a plus sign, e.g. 5 gives "+5", while 0
 * gives "0" and -3 gives "-3".
 */
using UnityEngine;

public class Effect_FloatNumber : Effect {
	public UILabel m_pobjLabel;
	
	private void SetNumber(int number){
		if (number > 0) {
			m_pobjLabel.text = "+" + number;
		}
		else
		{
			m_pobjLabel.text = number.ToString();
		}
	}
}
