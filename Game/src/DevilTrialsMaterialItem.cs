/*
 * Shows one material offer in the trial shop and buys it. The shop passes each row a JSON entry
 * through setData and then calls updateData, which fills the description and price labels and
 * starts loading the icon. Pressing exchange shows a loading state and posts the entry's PropId.
 * On success, the reply's TrialCoins is subtracted from the coin totals held by both the shop and
 * the trial interface, their labels are refreshed, and a confirmation box opens. The loading state
 * is cleared whether the purchase succeeded or not.
 */
using UnityEngine;
using System;

public class DevilTrialsMaterialItem : MonoBehaviour
{
    public UITexture image;
    public UILabel price;
    public UILabel des;
    public UIButton exchange;

    /// <summary>
    /// Holds the entry given by setData; updateData and exchangeButton both read it, so setData
    /// must run before either of them.
    /// </summary>
    private LitJson.JsonData data = null;

    public void setData(LitJson.JsonData data)
    {
        this.data = data;
    }

    private void setPrice(string price)
    {
        this.price.text = price;
    }

    private void setDescription(string des)
    {
        this.des.text = des;
    }

    private void setMaterialImage(string materialId)
    {
        ResourceSystem.LoadAsync( ("Imgs/props/ICON" + materialId), delegate(UnityEngine.Object texture)
        {
            // The image object is switched on only once the texture has arrived.
            this.image.mainTexture = texture as Texture;
            this.image.gameObject.SetActive(true);
        });
    }

    public void updateData()
    {
        this.setDescription(data["Description"].ToString());
        this.setPrice(data["Price"].ToString());
        this.setMaterialImage(data["PropId"].ToString());
    }

    private void exchangeButton()
    {
        UISystem.Instance.StartLoading(this.gameObject);
        WWWForm o = new WWWForm();
        o.AddField("GoodsId", data["PropId"].ToString());
        // GoodsType is always sent as 1 for every material row.
        o.AddField("GoodsType", "1");
        GameServer.Instance.Request(DevilTrialsUrl.DEVILTRIALS_BUY_ITEMS, o, new Action<GameServer.Response>(this.OnExchangeItem));
    }

    private void OnExchangeItem(GameServer.Response res)
    {
        if (res.Success == true)
        {
            DevilTrialsShop shop = FindObjectOfType<DevilTrialsShop>();
            // The reply's TrialCoins is subtracted as the amount spent: a balance of 500 and a
            // reply of 120 leave 380. The same subtraction is repeated on the interface below so
            // both screens agree.
            shop.data["TrialCoins"] = (int.Parse(shop.data["TrialCoins"].ToString()) - int.Parse(res.Data["TrialCoins"].ToString()));
            shop.setTrialCoins(shop.data["TrialCoins"]);

            DevilTrialsInterface di = FindObjectOfType<DevilTrialsInterface>();
            di.data["TrialCoins"] = (int.Parse(di.data["TrialCoins"].ToString()) - int.Parse(res.Data["TrialCoins"].ToString()));
            di.setTrialCoins(di.data["TrialCoins"]);


            UISystem.Instance.CreateMessageBox("GUI/CommonWindows/Alpha_MsgBox", delegate(UIMessageBox layer)
            {
                Alpha_MsgBox alpha = layer.GetComponent<Alpha_MsgBox>();
                alpha.setInfoText( LanguageSystem.Instance.IDTable.GetUIString("ui_devilTrials_devilTrialsBuyOk"));
                alpha.setHintsID("dialog_sclose");
            });
        }
        UISystem.Instance.OnLoadOK(this.gameObject);
    }
}
