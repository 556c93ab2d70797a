/*
 * One avatar cell in the picker. Init stores the selection callback and the ID ("0" when there is
 * no card). An active cell loads the card's head texture asynchronously. An inactive cell shows a
 * race icon instead. The arrow marks an active cell whose ID equals the user's current avatar.
 * Clicking reports the cell through the callback only when it is active and has an ID.
 */
using System;
using UnityEngine;
using Object = UnityEngine.Object;

public class HeaderPrefab : MonoBehaviour
{
    public UITexture m_uitexCardTex;
    public UISprite m_uiHeaderSprite;
    public GameObject arrowIcon;

    public string ID { get; protected set; }

    public bool IsActive { get; protected set; }

    private Action<HeaderPrefab> OnSelectHeader;

    public void Init(CardData cardInfo, bool isActive, Action<HeaderPrefab> OnSelectHeader)
    {
        this.OnSelectHeader = OnSelectHeader;
        ID = cardInfo == null ? "0" : cardInfo.CardId;
        // The assignment both stores the flag and selects the branch.
        if ((IsActive = isActive))
        {
            ResourceSystem.LoadAsync(Common.GetCardHeadPath(ID), UserData.Instance.Info.Sex.ToString(), delegate(Object asset)
            {
                // The load finishes later, so the texture is only set if the component still
                // exists; Unity objects compare false once destroyed.
                if (m_uitexCardTex)
                {
                    m_uitexCardTex.mainTexture = asset as Texture;
                }
            });
            m_uitexCardTex.gameObject.SetActive(true);
            m_uiHeaderSprite.gameObject.SetActive(false);
        }
        else
        {
            if (cardInfo != null)
            {
                // Races "1" to "5" pick a sprite; any other race leaves the sprite name unchanged.
                switch (cardInfo.Race)
                {
                    case "1":
                        m_uiHeaderSprite.spriteName = "icon_wangguo.jpg";
                        break;
                    case "2":
                        m_uiHeaderSprite.spriteName = "icon_senlin.jpg";
                        break;
                    case "3":
                        m_uiHeaderSprite.spriteName = "icon_manhuan.jpg";
                        break;
                    case "4":
                        m_uiHeaderSprite.spriteName = "icon_diyu.jpg";
                        break;
                    case "5":
                        m_uiHeaderSprite.spriteName = "icon_mozu";
                        break;
                }
            }
            m_uitexCardTex.gameObject.SetActive(false);
            m_uiHeaderSprite.gameObject.SetActive(true);
        }
        setArrowIconVisible(IsActive && ID == UserData.Instance.Info.Avatar);
    }

    void OnClickHeader()
    {
        if (IsActive && !string.IsNullOrEmpty(ID) && OnSelectHeader != null)
        {
            OnSelectHeader(this);
        }
    }

    public void setArrowIconVisible(bool v)
    {
        arrowIcon.SetActive(v);
    }
}
