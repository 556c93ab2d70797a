/*
 * Shows one player's record for a stage: nickname, level, and as many stars as requested up to the
 * number of star objects. On click, it opens the battle window and replays the record from its
 * URL.
 */
using UnityEngine;
using LitJson;

public class ButtonStageRecord : MonoBehaviour
{
    public UILabel m_pobjName;
    public UILabel m_pobjLevel;
    public GameObject[] m_pobjStars;

    string m_strUrl;

    public void Init(JsonData data, int starCount)
    {
        m_pobjName.text = data["NickName"].ToString();
        m_pobjLevel.text = "LV." + data["Level"].ToString();
        m_strUrl = data["Url"].ToString();
        if (starCount > m_pobjStars.Length)
        {
            starCount = m_pobjStars.Length;
        }

        // Stars are destroyed from the end down to starCount, e.g. 3 objects and 1 star removes
        // indexes 2 and 1.
        for (int i = m_pobjStars.Length - 1; i >= starCount; --i)
        {
            Destroy(m_pobjStars[i]);
        }
    }

    void OnClick()
    {
		// The replay starts only once the window has been created and passed to the callback.
		UISystem.Instance.CreateWindow("GUI/Battle/BattleGround", delegate(UILayer layer)
		{
			BattleGroundBase ground = layer.GetComponent<BattleGroundBase>();
			ground.StartStageRecord(m_strUrl, null);
		});
    }
}
