/*
 * One row of the thief list. setThief fills the labels from a Thief, colors the HP text by its
 * ratio, loads the avatar asynchronously, and shows one of three runaway indicators. It grays the
 * background unless the row is selected. A click sends OnClickThieve upward with the row's ID and
 * un-grays the row. OnCancelSelect, broadcast by the list, grays the row again when the ID
 * matches.
 */
using UnityEngine;

public class ThieveElement : MonoBehaviour {

    public StringIDLabel m_strIDThieveType;
    public StringIDLabel m_strIDRunaway_1;
    public UITexture m_strIDRunaway_2;
    public StringIDLabel m_strIDRunaway_3;

    public StringIDLabel m_labelLevel;
    public UILabel m_labelAttack;
    public UILabel m_labelAttackNum;
    public StringIDLabel m_labelDiscoverer;
    public StringIDLabel m_labelLastAttack;
    public UITexture m_texHeaderPic;
    public TimeCountdown m_labelRunawayTime;
    public UISprite m_sprBackground;

    private string m_n32ID;

    void Awake()
    {
        // Makes every child sprite pixel-perfect and removes any UIPanel on the row itself.
        UISprite[] sprite = transform.GetComponentsInChildren<UISprite>();
        for (int i = 0; i < sprite.Length; i++)
        {
            sprite[i].MakePixelPerfect();
        }
        UIPanel pane = transform.GetComponent<UIPanel>();
        if (pane != null)
            Destroy(pane);
    }

    public void setThief(Thief thief,bool isSelect)
    {
        m_n32ID = thief.ID;
        // Type 1 gets the mystic label. Every other type gets the elite label with an [8D4BBB]
        // color tag in front.
        if (thief.Type == 1)
        {
            m_strIDThieveType.text = LanguageSystem.Instance.IDTable.GetUIString("mysticThief");
        }
        else
        {
            m_strIDThieveType.text = "[8D4BBB]" + LanguageSystem.Instance.IDTable.GetUIString("eliteThief");
        }
        m_labelLevel.text = ("" + thief.TypeID);

        // A ratio below 0.5 and above 0.2 shows yellow, and 0.2 or less shows red. For example,
        // 30/100 is yellow and 20/100 is red. An HPMax of 0 skips coloring, and the ratio is never
        // computed.
        if (thief.HPMax > 0 && (float)thief.HP / (float)thief.HPMax < 0.5f && (float)thief.HP / (float)thief.HPMax > 0.2f)
        {
            m_labelAttack.text = "[ffff00]" + thief.HP + "[-]/" + thief.HPMax;
        }
        else if (thief.HPMax > 0 && (float)thief.HP / (float)thief.HPMax <= 0.2f)
        {
            m_labelAttack.text = "[ff0000]" + thief.HP + "[-]/" + thief.HPMax;
        }
        else
        {
            m_labelAttack.text = thief.HP + "/" + thief.HPMax;
        }
        m_labelAttackNum.text = thief.Round + "";
        m_labelDiscoverer.text = thief.NickName;
        m_labelLastAttack.text = thief.LastAttackerName;

        // The texture is assigned only when the load callback runs, after setThief has returned.
        ResourceSystem.LoadAsync(
            Common.GetCardHeadPath(thief.Avatar, thief.Sex),
            (Object asset) =>
            {
                m_texHeaderPic.mainTexture = asset as Texture;
            }
        );

        // Status 2 shows only the texture indicator. Otherwise a FleeTime of 0 or less shows only
        // the third label. A positive FleeTime starts the countdown and shows the first label.
        if (thief.Status == 2)
        {
            m_labelRunawayTime.gameObject.SetActive(false);
            m_strIDRunaway_1.gameObject.SetActive(false);
            m_strIDRunaway_2.gameObject.SetActive(true);
            m_strIDRunaway_3.gameObject.SetActive(false);
        }
        else if (thief.FleeTime <= 0)
        {
            m_labelRunawayTime.gameObject.SetActive(false);
            m_strIDRunaway_1.gameObject.SetActive(false);
            m_strIDRunaway_2.gameObject.SetActive(false);
            m_strIDRunaway_3.gameObject.SetActive(true);
        }
        else
        {
            m_labelRunawayTime.gameObject.SetActive(true);
            m_strIDRunaway_1.gameObject.SetActive(true);
            m_labelRunawayTime.setTime(thief.FleeTime);
            m_strIDRunaway_2.gameObject.SetActive(false);
            m_strIDRunaway_3.gameObject.SetActive(false);
        }

        if (isSelect)
        {
            // Passing false leaves the selected row's background un-grayed.
            Common.setGrayColor(m_sprBackground.gameObject, false);
        }
        else
        {
            Common.setGrayColor(m_sprBackground.gameObject, true);
        }

        
    }
    void OnClick()
    {
        SendMessageUpwards("OnClickThieve", m_n32ID);
        // The row un-grays itself at once, and the list broadcasts OnCancelSelect to gray the
        // previous choice.
        Common.setGrayColor(m_sprBackground.gameObject, false);
    }
    void OnCancelSelect(string id)
    {
        // The broadcast reaches every row, so only the row whose ID matches turns gray.
        if (id.Equals(m_n32ID))
        {
            Common.setGrayColor(m_sprBackground.gameObject, true);
        }

    }
}
