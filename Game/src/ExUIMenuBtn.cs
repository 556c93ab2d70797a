/*
 * Acts as one payment-channel tab in a store menu. It holds a channel name, a pay ID and a menu
 * number, changes its sprite and height when the selected number changes, and reports clicks
 * upward. A goods prefab loaded asynchronously in Awake is reused by CreateElement to build goods
 * entries.
 */
using UnityEngine;

public class ExUIMenuBtn : MonoBehaviour
{
    public UISprite     m_btnSprite;
    public string       m_strID;
    public string       m_strChannel;

    private bool        m_bIsSelect;
    /// <summary>
    /// Stays -1 until Init assigns the menu number; SetMenuSelect and OnClick compare and send this
    /// value.
    /// </summary>
    private int         m_n32Index = -1;

    public GameObject m_ElementObj;

    void Awake()
    {
        ResourceSystem.LoadAsync("GUI/Store/RechargeGoods", (prefab) => {
            m_ElementObj = prefab as GameObject;
        });
    }

    public void Init(int index, string id)
    {
        m_n32Index = index;
        m_strID = id;
        gameObject.name = m_n32Index + gameObject.name;
    }

    public GameObject CreateElement(GoodsData parameter)
    {
        // Loads the prefab directly if the asynchronous load in Awake has not finished yet.
        if (m_ElementObj == null)
            m_ElementObj = ResourceSystem.Load("GUI/Store/RechargeGoods") as GameObject;
        GameObject obj = (GameObject)Instantiate(m_ElementObj);
        // Each new instance receives its GoodsData through an InitGoods message; no error is
        // raised if nothing handles it.
        obj.SendMessage("InitGoods", parameter, SendMessageOptions.DontRequireReceiver);
        return obj;
    }

    public void SetMenuSelect(int index)
    {
        Vector3 pos = transform.localPosition;
        if (index == m_n32Index)
        {
            m_btnSprite.spriteName = "button_huodong1";
            pos.y = 0f;
        }
        else
        {
            m_btnSprite.spriteName = "button_huodong2";
            // Unselected tabs sit 2 units higher than the selected one, which stays at y = 0.
            pos.y = 2f;
        }
        transform.localPosition = pos;
    }

    void OnClick()
    {
        // RequireReceiver makes Unity log an error unless some ancestor handles OnClickMenu.
        SendMessageUpwards("OnClickMenu", m_n32Index, SendMessageOptions.RequireReceiver);
    }

    public bool IsSelect
    {
        get { return m_bIsSelect; }
    }

    public string PayChannel
    {
        get { return m_strChannel; }
    }

    public string PayID
    {
        get { return m_strID; }
    }

    public int Index
    {
        get { return m_n32Index; }
    }

}
