/*
 * Blinks this object's UISprite while ChatServer.Instance.Dirty is set. Update starts the cycle
 * when the flag turns on and stops it when it clears. Change then reschedules itself every 0.3
 * seconds, stepping fillAmount through 1, 0, 0.33, 0.65 and back to 1.
 */
using UnityEngine;

public class ChatHintsAnimation : MonoBehaviour
{
    private GameObject m_objChatUI;
    private bool m_bBlink;
    private int m_n32Cur = 4;

    private void OnChatHintsStartup()
    {
        m_bBlink = true;
        // The first step runs half a second after the flag is seen; each later step runs 0.3
        // seconds after the one before.
        Invoke("Change", 0.5f);
    }

    private void OnChatHintsOff()
    {
        if (m_bBlink)
        {
            // Stopping restores a full sprite and resets the counter to 4, so the next blink
            // starts again at fill 1.
            CancelInvoke("Change");
            UISprite sprite = gameObject.GetComponent<UISprite>();
            sprite.fillAmount = 1;
            m_n32Cur = 4;
            m_bBlink = false;
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (!m_bBlink && ChatServer.Instance.Dirty)
        {
            OnChatHintsStartup();
        }
        if (m_bBlink && !ChatServer.Instance.Dirty)
        {
            OnChatHintsOff();
        }
    }
    private void Change()
    {
        UISprite sprite = gameObject.GetComponent<UISprite>();
        if (m_n32Cur == 4)
        {
            sprite.fillAmount = 1;
            m_n32Cur = 1;
        }
        else if (m_n32Cur == 3)
        {
            sprite.fillAmount = 0.65f;
            m_n32Cur++;
        }
        else if (m_n32Cur == 2)
        {
            sprite.fillAmount = 0.33f;
            m_n32Cur++;
        }
        else if (m_n32Cur == 1)
        {
            sprite.fillAmount = 0;
            m_n32Cur++;
        }
        // The step reschedules itself every time. Only CancelInvoke in OnChatHintsOff ends the
        // loop.
        Invoke("Change", 0.3f);
    }

}
