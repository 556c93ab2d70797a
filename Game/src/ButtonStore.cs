/*
 * A click on this object opens the window at "GUI/Store/UIStore".
 */
using UnityEngine;

public class ButtonStore: MonoBehaviour
{
    void OnClick()
    {
        UISystem.Instance.CreateWindow("GUI/Store/UIStore");
    }
}
