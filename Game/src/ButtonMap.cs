/*
 * Drives one map button on the map list. It starts locked; once unlocked, it shows the
 * counter-attack badge from the player's map record and forwards clicks to the owning MapUI.
 * UnLock adds a button effect that SetUnLock alone does not, and the effect is removed on click or
 * selection. Selection moves the button down by m_fHeightAdjust and swaps its default color.
 */
using UnityEngine;

public class ButtonMap : MonoBehaviour
{
    public UISprite m_pobjBackground;
    public UISprite m_pobjLock;
    public UILabel m_pobjID;
    public UIButton m_pobjButton;
    public UISprite m_pobjCounterAttack;
    public Color m_colorSelected;
    public Color m_colorUnSelected;
    public float m_fHeightAdjust;
    
    private string m_strMapID;
    private bool m_bSelected;
    
    [HideInInspector]
    public MapUI m_pobjMap;

    /// <summary>
    /// Clicks are ignored until SetUnLock clears this flag and stores the MapUI.
    /// </summary>
    private bool m_bLocked = true;
    private Effect m_pobjButtonEffect;

    public string ID
    {
        get
        {
            return m_strMapID;
        }
        set
        {
            m_strMapID = value;
            m_pobjID.text = value;
        }
    }

    public void SetUnLock(MapUI pMap)
    {
        m_pobjMap = pMap;

        m_bLocked = false;
        m_pobjBackground.spriteName = "button_map";
        m_pobjLock.gameObject.SetActive(false);
        
        // Reads the map by ID, so ID must be set first. A counter on this map also marks the whole
        // MapUI as having one.
        if(UserData.UserMapStageManager.GetMap(ID).hasCounter)
        {
            m_pobjCounterAttack.gameObject.SetActive(true);
            pMap.hasCounter = true;
        }
        else
        {
            m_pobjCounterAttack.gameObject.SetActive(false);
        }

        // Reapplies the stored selection so the button's position and color match it after
        // unlocking.
        OnSelected(m_bSelected);
    }

    public void UnLock(MapUI pMap)
    {
        CreateEffect();
        SetUnLock(pMap);
    }

    /// <summary>
    /// The effect is dropped on any click, even while the button is still locked.
    /// </summary>
    void OnClick()
    {
        DestroyEffect();
        if (m_bLocked || m_pobjMap == null)
        {
            return;
        }

        m_pobjMap.LoadMap(m_strMapID);
    }

    public void OnSelected(bool selected)
    {
        if (selected)
        {
            DestroyEffect();
            Vector3 position = m_pobjButton.transform.localPosition;
            // The offset applies only on the change from unselected to selected, so selecting
            // twice does not push the button further down; e.g. an adjust of 10 from y 0 gives -10
            // once.
            position.y -= m_fHeightAdjust * (m_bSelected ? 0 : 1);
            m_pobjButton.transform.localPosition = position;
            m_pobjButton.defaultColor = m_colorSelected;
        }
        else
        {
            // Deselection returns the button to the origin rather than adding the offset back.
            m_pobjButton.transform.localPosition = Vector3.zero;
            m_pobjButton.defaultColor = m_colorUnSelected;
        }

        m_bSelected = selected;
        m_pobjButton.UpdateColor(true, true);
    }

    private void CreateEffect()
    {
        if (m_pobjButtonEffect != null)
        {
            return;
        }

        // The effect arrives in a callback and is parented to this button at its origin with unit
        // scale.
        Effect.Create("fx_ui_buttonactive", delegate(Effect effect)
        {
            m_pobjButtonEffect = effect;
            m_pobjButtonEffect.transform.parent = transform;
            m_pobjButtonEffect.transform.localPosition = Vector3.zero;
            m_pobjButtonEffect.transform.localScale = Vector3.one;
        });
    }

    private void DestroyEffect()
    {
        if (m_pobjButtonEffect == null)
        {
            return;
        }

        Destroy(m_pobjButtonEffect.gameObject);
        m_pobjButtonEffect = null;
    }
}
