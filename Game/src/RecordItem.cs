/*
 * A battle record entry that shows name and level and, when clicked, replays the stored record URL
 * in a new BattleGround window.
 */
using UnityEngine;

public class RecordItem : MonoBehaviour
{
    public UILabel m_pobjName;
    public UILabel m_pobjLevel;

    string m_strUrl;

    public void Init(LitJson.JsonData data)
    {
        m_pobjName.text = data["NickName"].ToString();
        m_pobjLevel.text ="LV." + data["Level"].ToString();
        m_strUrl = data["Url"].ToString();
    }
    void OnClick()
    {
        UISystem.Instance.CreateWindow("GUI/Battle/BattleGround", (layer) =>
        {
            BattleGroundBase bg = layer.GetComponent<BattleGroundBase>();
            // The URL comes from the entry's Url field, stored by Init.
            bg.StartStageRecord(m_strUrl, null);
        });
    }
}
