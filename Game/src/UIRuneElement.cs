/*
 * The rune counterpart of UICardElement. setRune looks up the rune info, using Runes first and
 * CardGroup only when Runes is null, builds a middle-size RuneObject once, and sets its check
 * mark. Clicking asks m_OnGUIClickRuneEquip to accept the toggle; if it does, the check mark flips
 * and OnEquipElement is sent upward, and OnClickCard is sent on every click. Pressing down closes
 * the details view.
 */
using UnityEngine;
using System;

public class UIRuneElement : MonoBehaviour
{
    public delegate bool OnGUIClickRuneEquip(string id, bool isEquip);

    public delegate void OnGUISeeDetails(bool bShow);

    public string runeId
    {
        get;
        protected set;
    }

    public bool bChecked
    {
        get;
        protected set;
    }

    public OnGUIClickRuneEquip m_OnGUIClickRuneEquip;

    public OnGUISeeDetails m_OnGUISeeDetails;

    public CardLoop.CardLoopIWrapper m_CardLoopIWrapper;

    /// <summary>
    /// Created by the first setRune call and reused afterwards.
    /// </summary>
    private RuneObject runeObject;

    public void setRune(string id, int level, bool isSelect)
    {
        UserRuneInfo userRuneInfo = null;
        if (UserData.Instance.Runes != null)
        {
            userRuneInfo = UserData.Instance.Runes.GetUserRuneInfo(id);
        }
        else if (UserData.Instance.CardGroup != null)
        {
            userRuneInfo = UserData.Instance.CardGroup.GetUserRuneInfo(id);
        }

        if (userRuneInfo == null)
        {
            // Logging does not stop the method: the id is stored and Init runs regardless.
            DebugLog.LogError("usercardInfo == null---: " + id);
        }

        runeId = id;

        if (!runeObject)
        {
            runeObject = RuneObject.Create(RuneObject.Type.Middle, gameObject.transform);
            Destroy(runeObject.GetComponent<UIPanel>());
        }
        runeObject.Init(userRuneInfo);

        bChecked = isSelect;
        runeObject.check = bChecked;

        // transform.parent must exist; the wrapper changes only when the parent has a CardLoop.
        CardLoop ground = transform.parent.GetComponent<CardLoop>();

        if (ground != null) m_CardLoopIWrapper = ground.m_CardLoopIWrapper;

    }

    private void OnClick()
    {
        if (m_OnGUIClickRuneEquip != null)
        {
            // Passes the target state, which is the opposite of the current one; the check flips
            // only if the handler returns true.
            if (m_OnGUIClickRuneEquip(runeId, !bChecked))
            {
                bChecked = !bChecked;
                runeObject.check = bChecked;

				CardLoop.EquipStruct s = new CardLoop.EquipStruct();
				s.id = runeId;
				s.equip = bChecked;
				SendMessageUpwards("OnEquipElement", s, SendMessageOptions.DontRequireReceiver);
            }
        }
        // RequireReceiver makes Unity log an error if no parent handles OnClickCard.
        SendMessageUpwards("OnClickCard", transform, SendMessageOptions.RequireReceiver);
    }

    private void OnPress(bool pressed)
    {
        // Only the press-down event closes the details view; releasing does nothing.
        if (pressed)
        {
            if (m_OnGUISeeDetails != null)
            {
                m_OnGUISeeDetails(false);
            }
        }
    }

    private void OnGUIUpRuneEquip(string id)
    {
        // Reacts only when the id in the message equals this element's runeId.
        if (id.Equals(runeId))
        {
            bChecked = true;
            runeObject.check = bChecked;
        }
    }

    private void OnGUIDownRuneEquip(string id)
    {
        if (id.Equals(runeId))
        {
            bChecked = false;
            runeObject.check = bChecked;
        }
    }
}
