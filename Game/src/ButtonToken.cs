/*
 * Chip-selector button: Active swaps the child sprite between two sprite names to show selection,
 * and a click raises OnClickEvent for any subscriber.
 */
using UnityEngine;

public class ButtonToken : MonoBehaviour
{
    public event System.Action OnClickEvent;

    private UISprite m_pobjBackground;

    public void Active(bool bActive)
    {
        // The child sprite is looked up once, on first use.
        if (m_pobjBackground == null)
        {
            m_pobjBackground = transform.GetComponentInChildren<UISprite>();
        }

        if (bActive)
        {
            m_pobjBackground.spriteName = "button_10";
        }
        else
        {
            m_pobjBackground.spriteName = "button_11";
        }        
    }

    void OnClick()
    {
        if(OnClickEvent != null)
        {
            OnClickEvent();
        }
    }
}
