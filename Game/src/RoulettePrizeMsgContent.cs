/*
 * Extends the message box content of a roulette prize popup with a second texture, a second title,
 * a counting number and a particle effect. Init must run first, because it stores the icon's
 * original shader for SetMonochrome(false) to restore. The number and the particle both wait for
 * the slider to come in: the number through the parent's OnSliderInEvent, and the particle through
 * OnSliderIn when SetParticle has enabled it.
 */
using System;
using UnityEngine;

public class RoulettePrizeMsgContent : MessageBoxContent
{
    public UITexture m_pobjTexture2;
    public StringIDLabel m_pobjTitle2;
    public TweenNumber m_pobjNumber;
    public ParticleSystem m_pobjParticle;

    private bool m_bEnableParticle;
    private Shader m_pobjShaderOrigin;

    public void Init(UIMessageBox parent)
    {
        base.Init(parent);
        m_pobjShaderOrigin = m_pobjTextureIcon.shader;
    }

    public void SetTexture2(string iconPath)
    {
        // A null or empty path hides the second texture. Otherwise the texture is shown and filled
        // in asynchronously, and the sprite icon, if present, is hidden.
        if (string.IsNullOrEmpty(iconPath))
        {
            m_pobjTexture2.gameObject.SetActive(false);
            return;
        }
        m_pobjTexture2.gameObject.SetActive(true);
        ResourceSystem.LoadAsync(iconPath, delegate(UnityEngine.Object asset) 
        {
            m_pobjTexture2.mainTexture = asset as Texture;
        });
        if (m_pobjSpriteIcon != null)
        {
            m_pobjSpriteIcon.gameObject.SetActive(false);
        }
    }

    public void ShowTexture2(bool bShow)
    {
        m_pobjTexture2.gameObject.SetActive(bShow);
    }

    public void SetMonochrome(bool bMono)
    {
        if (bMono == true)
        {
            // make it monochrome.
            ResourceSystem.LoadAsync("Shaders/Unlit - ColorGrayed", delegate(UnityEngine.Object shader)
            {               
                m_pobjTextureIcon.shader = shader as Shader;
            });
        }
        else
        {
            m_pobjTextureIcon.shader = m_pobjShaderOrigin;
        }     
    }

    public void SetTitle2(string stringID)
    {
        if (string.IsNullOrEmpty(stringID))
        {
            m_pobjTitle2.gameObject.SetActive(false);
            return;
        }
        m_pobjTitle2.gameObject.SetActive(true);
        m_pobjTitle2.stringID = stringID;
    }

    public void FillTitle2(string[] paramList)
    {
        m_pobjTitle2.Format(paramList);
    }

    public void StepNumber(int to)
    {
        // Resets the number to 0 with a maximum of 100 right away, and defers the 2.0f step to the
        // target until the parent fires its slider-in event. The parent must be a Slider_MsgBox,
        // and each call adds one more handler.
        m_pobjNumber.SetCurrent(0);
        m_pobjNumber.SetMax(100);
        (m_pobjParent as Slider_MsgBox).OnSliderInEvent += delegate 
        {
            m_pobjNumber.StepTo(to, 2.0f, null);
        };
    }

    public void SetParticle(bool bEnable)
    {
        m_bEnableParticle = bEnable;
    }

    void OnSliderIn()
    {
        if (m_bEnableParticle == true)
        {
            m_pobjParticle.Play();
        }           
    }
}
