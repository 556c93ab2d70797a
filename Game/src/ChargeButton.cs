/*
 * On click opens the recharge window when an ID card or phone is bound, else the binding-type
 * chooser, then destroys its own object as a message box.
 */
using UnityEngine;

public class ChargeButton : MonoBehaviour
{
    void OnClick()
    {
        if (UserPassportData.isIDCardBound || UserPassportData.isPhoneBound)
        {
            UISystem.Instance.CreateWindow("GUI/Store/Recharge");
        }
        else
        {
            UISystem.Instance.CreateMessageBox("GUI/Store/ChooseBindingTypeMessagebox", (box) =>
            {

            });
        }
        UISystem.Instance.DestroyMessageBox(this.gameObject);
    }
}
