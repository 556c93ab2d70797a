using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The scrolling row of the player's cards or runes on the deck screens. The owner adds entries
/// (addCardElement) and builds the row with Recenter; the element in the centre is SelectCardObj.
/// Clicking an element centres it and calls onFinished, as the end of a drag does. Equip changes
/// reported by the elements (OnEquipElement) are kept on the entries.
/// </summary>
public class CardLoop : MonoBehaviour
{
    public delegate bool OnGUIClickEquip(string id, bool isEquip);
    public delegate void OnGUISeeDetails(bool bShow);

    public struct EquipStruct
    {
        public string id;
        public bool equip;
    }

    /// <summary>Lets a guide take the row over: while paused the guide is active.</summary>
    public class CardLoopIWrapper : IUIWrapper
    {
        private readonly CardLoop m_pobjLoop;

        public CardLoopIWrapper(CardLoop loop)
        {
            m_pobjLoop = loop;
        }

        public void Pause() { m_pobjLoop.m_bActivateGuide = true; }
        public void Resume() { m_pobjLoop.m_bActivateGuide = false; }
        public bool IsPaused() { return m_pobjLoop.m_bActivateGuide; }
        public void Control(string param) { }
    }

    private class Entry
    {
        public string id;
        public int level;
        public bool equip;
        public bool showLock;
    }

    public GameObject m_objCardElement;
    public GameObject m_objRuneElement;
    public float m_f32CellWidth = 160f;

    public bool m_bActivateGuide;
    public CardLoopIWrapper m_CardLoopIWrapper;
    public Action onFinished;
    public event Action<GameObject> OnSelectCardChange;

    public GameObject SelectCardObj { get; private set; }

    private OnGUIClickEquip m_OnGUIClickEquip;
    private OnGUISeeDetails m_OnGUISeeDetails;
    private CardsContainer m_objContainer;
    private readonly List<Entry> m_listEntries = new List<Entry>();
    private readonly List<GameObject> m_listElements = new List<GameObject>();

    void Awake()
    {
        if (m_CardLoopIWrapper == null)
            m_CardLoopIWrapper = new CardLoopIWrapper(this);
    }

    public void Init(OnGUIClickEquip clickEquip, OnGUISeeDetails seeDetails)
    {
        Init(clickEquip, seeDetails, null);
    }

    /// <summary>With a container the entries are its keys and show the container's cards.</summary>
    public void Init(OnGUIClickEquip clickEquip, OnGUISeeDetails seeDetails, CardsContainer container)
    {
        Clear();
        if (m_CardLoopIWrapper == null)
            m_CardLoopIWrapper = new CardLoopIWrapper(this);
        m_OnGUIClickEquip = clickEquip;
        m_OnGUISeeDetails = seeDetails;
        m_objContainer = container;
    }

    public void addCardElement(string id, int level, bool isEquip, bool showLock)
    {
        m_listEntries.Add(new Entry { id = id, level = level, equip = isEquip, showLock = showLock });
    }

    public void Clear()
    {
        foreach (GameObject obj in m_listElements)
            Destroy(obj);
        m_listElements.Clear();
        m_listEntries.Clear();
        SelectCardObj = null;
    }

    /// <summary>Builds the row from the entries (cards, or runes when isCard is false) and selects the first.</summary>
    public void Recenter(bool isCard = true)
    {
        foreach (GameObject obj in m_listElements)
            Destroy(obj);
        m_listElements.Clear();

        for (int i = 0; i < m_listEntries.Count; i++)
        {
            Entry e = m_listEntries[i];
            GameObject obj = Instantiate(isCard ? m_objCardElement : m_objRuneElement) as GameObject;
            obj.name = e.id;
            obj.transform.parent = transform;
            obj.transform.localScale = Vector3.one;
            obj.transform.localPosition = new Vector3(m_f32CellWidth * i, 0f, 0f);
            obj.SetActive(true);
            if (isCard)
                SetCard(obj, e);
            else
                SetRune(obj, e);
            m_listElements.Add(obj);
        }
        Select(m_listElements.Count > 0 ? m_listElements[0] : null);
    }

    private void SetCard(GameObject obj, Entry e)
    {
        UICardElement ele = obj.GetComponent<UICardElement>();
        if (ele == null)
            ele = obj.AddComponent<UICardElement>();
        if (m_objContainer != null)
            ele.setCard(e.id, e.level, e.equip, Singleton<CardDataBase>.Instance.GetCardForID(m_objContainer.GetCardId(e.id)));
        else
            ele.setCard(e.id, e.level, e.equip, e.showLock);
        ele.m_OnGUIClickCardEquip = m_OnGUIClickEquip == null ? null : new UICardElement.OnGUIClickCardEquip(m_OnGUIClickEquip);
        ele.m_OnGUISeeDetails = m_OnGUISeeDetails == null ? null : new UICardElement.OnGUISeeDetails(m_OnGUISeeDetails);
    }

    private void SetRune(GameObject obj, Entry e)
    {
        UIRuneElement ele = obj.GetComponent<UIRuneElement>();
        if (ele == null)
            ele = obj.AddComponent<UIRuneElement>();
        ele.setRune(e.id, e.level, e.equip);
        ele.m_OnGUIClickRuneEquip = m_OnGUIClickEquip == null ? null : new UIRuneElement.OnGUIClickRuneEquip(m_OnGUIClickEquip);
        ele.m_OnGUISeeDetails = m_OnGUISeeDetails == null ? null : new UIRuneElement.OnGUISeeDetails(m_OnGUISeeDetails);
    }

    private void Select(GameObject obj)
    {
        SelectCardObj = obj;
        if (OnSelectCardChange != null)
            OnSelectCardChange(obj);
    }

    /// <summary>Sent up by an element when clicked: it becomes the centre one; a guide that holds the row
    /// hears of the card or rune clicked.</summary>
    void OnClickCard(Transform element)
    {
        Select(element.gameObject);
        if (m_bActivateGuide)
            Singleton<GuideSystem>.Instance.OnEvent(element.GetComponent<UIRuneElement>() != null ? GuideEvent.ClickRune : GuideEvent.ClickCard, m_CardLoopIWrapper);
        if (onFinished != null)
            onFinished();
    }

    /// <summary>Sent by the elements and the owner when an entry is equipped or taken off.</summary>
    void OnEquipElement(EquipStruct s)
    {
        foreach (Entry e in m_listEntries)
        {
            if (e.id == s.id)
                e.equip = s.equip;
        }
    }
}
