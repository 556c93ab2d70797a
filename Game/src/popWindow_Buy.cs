/*
 * Opens a confirm box for buying energy, with the price set by how many purchases were already
 * made. On confirmation it calls the server, updates cash, purchase count and energy locally, and
 * then asks for fresh user info. Console mode uses a different box.
 */
using UnityEngine;

public class popWindow_Buy : MonoBehaviour
{
    void OnClick()
    {
        PopBuyEnergy();
    }

    public static void PopBuyEnergy()
    {
        string[] argv = new string[2];
        // argv[0] is the amount offered, matching the 60 added on success; argv[1] is the price.
        argv[0] = "60";

        // Tiers by the upcoming purchase number: the 1st costs 40, the 2nd to 6th 80, the 7th to
        // 11th 160, and the 12th onward 320.
        int count = UserData.Instance.Info.EnergyBuyCount + 1;

        if (count < 2)
        {
            argv[1] = "40";
        }
        else if (count < 7)
        {
            argv[1] = "80";
        }
        else if (count < 12)
        {
            argv[1] = "160";
        }
        else
        {
            argv[1] = "320";
        }

        var fncimpl = new System.Action<int>((ret) =>
        {
            // Any result other than 1 leaves things unchanged.
            if (ret != 1)
            {
                return;
            }

            UISystem.Instance.StartLoading(null);
            GameServer.Instance.Request("user.php?do=EditEnergy", null, delegate(GameServer.Response res)
            {
                // Loading is hidden before the success check, so a failed request also clears it.
                UISystem.Instance.OnLoadOK();

                if (!res.Success)
                {
                    return;
                }

                // Cash drops by the Cash value the server returns, and the purchase count takes
                // the server's value. RequestUserInfo then reloads everything from the server.
                UserData.Instance.Info.Cash -= int.Parse(res.Data["Cash"].ToString());
                UserData.Instance.Info.EnergyBuyCount = int.Parse(res.Data["EnergyBuyCount"].ToString());
                UserData.Instance.Info.Energy += 60;

                UserData.Instance.RequestUserInfo();
            });
        });

        if (GameClient.Instance.ConsoleMode)
        {
            UISystem.Instance.CreateMessageBox(
                "Console/GUI/CommonWindows/GeneralMessageBox",
                (UIMessageBox box) =>
                {
                    var _box = (box as GeneralMessageBox);
                    _box.Init(GeneralMessageBox.Style.AgreeCancel);
                    _box.FormatTextID("buyMoveAbility", argv);
                    _box.SetCallback(fncimpl);
                }
            );
        }
        else
        {
            UISystem.Instance.CreateMessageBox(
                "GUI/CommonWindows/Agree_Cancel_Buy_MsgBox",
                (UIMessageBox layer) =>
                {
                    var alpha_layer = layer.GetComponent<Agree_Cancel_Buy_MsgBox>();
                    alpha_layer.Init("buyMoveAbility", argv);
                    alpha_layer.SetCallback(fncimpl);
                }
            );
        }
    }

}
