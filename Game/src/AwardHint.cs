/*
 * Clicking this object opens the award list window with a default color.
 */
using UnityEngine;

public class AwardHint : MonoBehaviour {

    private void OnClick()
    {
        UISystem.Instance.CreateWindow("GUI/MainInterface/Award/AwardInterface", default(Color));
    }
}
