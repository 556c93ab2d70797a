/*
 * One material slot. Init hides the slot for PropId "0"; otherwise it loads the prop icon, shows
 * owned and needed counts coloured by whether enough are owned, and keeps the prop record that a
 * click opens in the item detail box.
 */
using UnityEngine;
using LitJson;

public class EnhanceMaterial : MonoBehaviour
{
    public UITexture m_texItem;
    public UILabel m_labNum;
    public UILabel m_labNeedNum;

    public JsonData item;

    public void Init(string PropId = "0", string count = "0", string needcount = "0")
    {
        if(PropId == "0")
        {
            gameObject.SetActive(false);
            return;
        }
        gameObject.SetActive(true);
        string imagePath = "Imgs/props/ICON"+PropId;
        ResourceSystem.LoadAsync(imagePath, delegate(UnityEngine.Object asset)
        {
            m_texItem.mainTexture = asset as Texture;
        });

        m_labNum.text = count;
        m_labNeedNum.text = "/"+needcount;
        // Both counts must parse as integers. Red means more are needed than owned: 2 owned of 5
        // shows red, and 5 of 5 shows green.
        if(int.Parse(needcount) > int.Parse(count))
        {
            m_labNum.color = Color.red;
        }
        else
        {
            m_labNum.color = Color.green;
        }
        // The prop record looked up here is what OnClickItem passes to ItemDetail.
        item = Singleton<PropDataBase>.Instance.GetPropForID(PropId);
    }

    void OnClickItem()
    {
        UISystem.Instance.CreateMessageBox("GUI/Warehouse/ItemDetail", delegate(UIMessageBox box)
        {
            box.GetComponent<ItemDetail>().init(this.item);
        });
    }
}
