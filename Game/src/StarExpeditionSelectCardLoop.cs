/*
 * Horizontal card strip built with forty slots up front: callers Clear it, add card entries in
 * order, then call Recenter to push each entry's id into the slot at the same position. Each frame
 * it checks the screen width and, on the next tick after a change, resizes the panel's clip so it
 * reaches a right-hand marker.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class StarExpeditionSelectCardLoop : MonoBehaviour
{
    public class CardElementStruct
    {
        public GameObject obj;
        public int index;
        public string id;
        public int level;
        public bool isSelect;
        public bool isAlive;
    }

    public delegate bool OnGUIClickEquip(string id, bool isEquip);

    public GameObject m_objCardElement;
    public Transform m_parent;

    OnGUIClickEquip m_OnGUIClickEquip;

    public Transform m_tranPosLoopRight;

    UIDraggablePanel m_UIDraggablePanel;
    int m_n32WidthRecord;

    Dictionary<int, CardElementStruct> cardElementList = new Dictionary<int, CardElementStruct>();

    public void Init(OnGUIClickEquip ckCard)
    {
        Clear();
        m_OnGUIClickEquip = ckCard;
    }

    void Awake()
    {
        m_UIDraggablePanel = GetComponent<UIDraggablePanel>();
        ViewIntilize();
    }

    void Update()
    {
        // Also true on the first frame, because the recorded width starts at 0, so the layout is
        // set once at start.
        if (Screen.width != m_n32WidthRecord)
        {
            m_n32WidthRecord = Screen.width;

            GameClient.Instance.NextTick(ChangeLayout);
        }
    }

    void ChangeLayout()
    {
        UIPanel temp = m_UIDraggablePanel.panel;

        if(temp.clipping == UIDrawCall.Clipping.None)
            return;

        // Clip width is the marker's x in the panel's parent space minus 20, and its centre is
        // half that plus 10; e.g. a marker at 620 gives width 600 centred at 310, a clip from 10
        // to 610.
        int wd = (int)temp.transform.parent.InverseTransformPoint(m_tranPosLoopRight.position).x - 20;

        Vector3 v = m_UIDraggablePanel.transform.localPosition;
        // Scroll offset goes back to 0 so the clip starts at the strip's left edge.
        v.x = 0;

        m_UIDraggablePanel.transform.localPosition = v;
        temp.clipRange = new Vector4((wd >> 1) + 10, temp.clipRange.y, wd, temp.clipRange.w);
    }

    void ViewIntilize()
    {
        for (int i = 0; i < 40; i++)
        {
            GameObject obj = Instantiate(m_objCardElement, m_parent) as GameObject;
            obj.name = "CardElement_" + i; 
            obj.GetComponent<UIDragPanelContents>().draggablePanel = GetComponent<UIDraggablePanel>();
        }
    }

    public void Recenter()
    {
        StarExpeditionSelectCard[] elements = m_parent.GetComponentsInChildren<StarExpeditionSelectCard>();
        for (int i = 0; i < elements.Length; i++)
        {
            // Every slot is unlocked and emptied first, so slots past the last entry stay empty.
            elements[i].setLock(false, true);
        }

        // AddCardElement keys entries 0..n-1, so key i is placed in slot i.
        for (int i = 0, n = cardElementList.Count; i < n; i++)
        {
            elements[i].setCardID(cardElementList[i].id);
        }
        
        m_parent.GetComponent<UIGrid>().repositionNow = true;
        GetComponent<UIPanel>().Refresh();
    }

    public void Clear()
    {
        UICardPlaceElement[] elements = m_parent.GetComponentsInChildren<UICardPlaceElement>();
        cardElementList.Clear();

        for (int i = 0; i < elements.Length; i++)
        {
            elements[i].setCardID(string.Empty);
        }
    }



    public void AddCardElement(CardElementStruct card)
    {
        // The key is the current count, so keys run consecutively in add order; Clear starts them
        // again at 0.
        cardElementList.Add(cardElementList.Count,card);
    }

}
