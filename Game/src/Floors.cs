/*
 * One selectable dungeon floor entry. Either Init overload stores the click callback and index,
 * chooses which condition label is shown, and then calls inner. inner sets the floor text, the
 * finished state and the gray look. Clicking the entry, or calling Setlayer, broadcasts Cancel
 * under the shared parent so that only this entry keeps its selection sprite.
 */
using UnityEngine;
using LitJson;

public class Floors : MonoBehaviour
{
    public delegate void Select(int layer);
    Select m_select;
    public StringIDLabel m_IDlabelCondition;
    public UILabel m_labelCondition;
    public StringIDLabel m_IDlabelFloor;
    public UISprite m_sprite0;
    public UISprite m_sprite1;
    public UITexture m_texFinish;
    public UISprite m_spriteExtra;
    public GameObject m_spriteSelect;

    int m_n32Index;

    /// <summary>
    /// Per instance, so the automatic selection in inner happens at most once for each entry.
    /// </summary>
    bool m_first = true;

    public void Init(JsonData d, int i, bool flag, Select callback, int maxLayer)
    {
        m_select = callback;
        m_n32Index = i;


        // This overload shows the server's Content text in place of the string-ID condition label.
        m_IDlabelCondition.gameObject.SetActive(false);
        m_labelCondition.gameObject.SetActive(true);
        m_labelCondition.text = d["Content"].ToString();

        m_spriteSelect.gameObject.SetActive(false);

        inner(i, flag, maxLayer);
    }
    public void Init(int i, bool flag, Select callback, int maxLayer)
    {
        m_select = callback;
        m_n32Index = i;

        m_IDlabelCondition.gameObject.SetActive(true);
        m_labelCondition.gameObject.SetActive(false);
        m_spriteSelect.gameObject.SetActive(false);

        inner(i, flag, maxLayer);
    }

    void inner(int i, bool flag, int maxLayer)
    {
        m_IDlabelFloor.Format(new string[1] { i.ToString() });
        if (flag)
        {
            m_texFinish.gameObject.SetActive(true);
            m_spriteExtra.gameObject.SetActive(false);
        }
        else
        {
            m_texFinish.gameObject.SetActive(false);
            m_spriteExtra.gameObject.SetActive(true);
        }

        Common.setGrayColor(m_sprite0.gameObject, false);
        Common.setGrayColor(m_sprite1.gameObject, false);

        // A maxLayer of 111 skips the next-floor highlighting entirely.
        if (maxLayer == 111)
        {

        }
        else
        {
            // Example: maxLayer 40 makes entry 41 the next floor. It is grayed, its finished
            // texture is hidden, and it is selected the first time it is set up.
            if (m_n32Index == maxLayer + 1)
            {
                if (m_first)
                {
                    m_first = false;
                    m_spriteSelect.gameObject.SetActive(true);
                }
                m_texFinish.gameObject.SetActive(false);
                Common.setGrayColor(m_sprite0.gameObject, true);
                Common.setGrayColor(m_sprite1.gameObject, true);

            }
        }



    }

    /// <summary>
    /// The callback runs first. Cancel is broadcast from the parent, so it reaches this entry too,
    /// which is why the selection sprite is turned back on afterwards.
    /// </summary>
    void OnClickFloor()
    {
        m_select(m_n32Index);
        gameObject.transform.parent.BroadcastMessage("Cancel", SendMessageOptions.DontRequireReceiver);
        m_spriteSelect.gameObject.SetActive(true);
    }

    public void Setlayer()
    {
        gameObject.transform.parent.BroadcastMessage("Cancel", SendMessageOptions.DontRequireReceiver);
        m_spriteSelect.gameObject.SetActive(true);
    }
    void Cancel()
    {
        m_spriteSelect.gameObject.SetActive(false);
    }

}
