/*
 * Opens the card group window when the attached object is clicked.
 */
using UnityEngine;

public class ButtonCardGroup : MonoBehaviour {

    void OnClick () {
		UISystem.Instance.CreateWindow("GUI/CardGroup/CardGroup");
	}
}
