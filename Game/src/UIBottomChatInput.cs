using UnityEngine;

/// <summary>
/// Chat input bar at the bottom of a screen: Toggle shows or hides it, and the send button hands the
/// typed text to the callback given to Init and clears the input.
/// </summary>
public class UIBottomChatInput : MonoBehaviour
{
    public UIInput m_pobjInput;

    System.Action<string> m_pfunSend;

    public void Init(System.Action<string> onSend)
    {
        m_pfunSend = onSend;
        gameObject.SetActive(false);
    }

    public void Toggle()
    {
        gameObject.SetActive(!gameObject.activeSelf);
    }

    void OnClickSend()
    {
        string text = m_pobjInput.text;
        if (string.IsNullOrEmpty(text))
        {
            return;
        }
        m_pobjInput.text = string.Empty;
        if (m_pfunSend != null)
        {
            m_pfunSend(text);
        }
    }
}
