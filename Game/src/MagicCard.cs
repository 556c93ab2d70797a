/*
 * Shows a card's texture in color or grayed out depending on ownership, and reports the card's
 * index upward when clicked. SetMagicCard stores the index and then, once the shader has loaded,
 * swaps in a new material built from it, copying the current material's properties so only the
 * shader changes.
 */
using UnityEngine;

public class MagicCard : MonoBehaviour
{
    int m_n32Index;
    UITexture m_Tex;
    protected Shader m_pobjShaderOrigin;

    void Awake()
    {
        m_Tex = transform.GetComponentInChildren<UITexture>();
        m_pobjShaderOrigin = m_Tex.shader;
    }

    public void SetMagicCard(int id, bool bHave)
    {
        m_n32Index = id;
        if (!bHave)
        {
            // A card the player doesn't have gets the grayed shader; an owned one gets the normal
            // colored shader.
            ResourceSystem.LoadAsync("Shaders/Unlit - ColorGrayed", (asset) =>
            {
                Shader shader = asset as Shader;
                Material temp = new Material(shader);

                temp.CopyPropertiesFromMaterial(m_Tex.material);
                m_Tex.material = temp;
            });
        }
        else
        {
            ResourceSystem.LoadAsync("Shaders/Unlit - Transparent Colored", (asset) =>
            {
                Shader shader = asset as Shader;
                Material temp = new Material(shader);

                temp.CopyPropertiesFromMaterial(m_Tex.material);
                m_Tex.material = temp;
            });
        }
    }

    /// <summary>
    /// Sends the index stored by SetMagicCard to any OnSetTipText handler on this object or its
    /// parents.
    /// </summary>
    void OnClick()
    {
        SendMessageUpwards("OnSetTipText", m_n32Index);
    }
}
