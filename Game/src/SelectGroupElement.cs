/*
 * One row of the SelectGroup picker, whose look depends on its distance from the picker's centre
 * line. Init stores the centre y and three distances taken from the centre, edge and prepare
 * marker positions. Update recomputes the fade, background width, scale and background swap, but
 * only when the row's world y has changed. Clicking the row while it is centred sends its id
 * upward to OnSelectGroupClickElement, and pressing it calls the picker's EnableSelfReset.
 */
using UnityEngine;

public class SelectGroupElement : MonoBehaviour
{
    StringIDLabel m_uilabTxt;
    int m_n32ID;
    public SelectGroup m_SelectGroup;
    public UISprite m_sprSelBG;
    public UISprite m_sprUnSelBG;
    public Transform m_transBG;

    public AnimationCurve m_shadeCurve;

    public int ID { get { return m_n32ID; } }

    public bool ShowLabel
    {
        get
        {
            return m_uilabTxt.gameObject.activeSelf;
        }
        set
        {
            m_uilabTxt.gameObject.SetActive(value);
        }
    }

    float m_fCenterY;
    float m_fShadeLength;

    float m_fBGFlexLength;
    float m_fPrepareLength;
    float m_fPreparePos;





    Vector3 m_vecBGSmallest = new Vector3(0.8f, 1f, 1f);
    Vector3 m_vecSelect = new Vector3(1.2f, 1.2f, 1f);

    UIPanel m_panel;
    void Awake()
    {
        m_uilabTxt = gameObject.GetComponentInChildren<StringIDLabel>();
        m_panel = GetComponent<UIPanel>();
    }

    public void Init(float center, float edge, float prepare)
    {
        m_fCenterY = center;
        m_fPreparePos = prepare;
        // For example, centre 0, edge 3 and prepare 1 give a shade length of 3, a prepare length
        // of 1 and a flex length of 2.
        m_fShadeLength = Mathf.Abs(edge - center);
        m_fPrepareLength = Mathf.Abs(prepare - center);
        m_fBGFlexLength = Mathf.Abs(edge - prepare);
    }
    public void SetTxt(int id, string txt,Color color)
    {
        m_n32ID = id;
        m_uilabTxt.stringID = txt;
        m_uilabTxt.color = color;
    }

    public void SetTxt(int id, string txt)
    {
        m_n32ID = id;
        m_uilabTxt.stringID = txt;
    }
    public void SetNameTxt(int id, string txt,Color color)
    {
        m_n32ID = id;
        m_uilabTxt.stringID = string.Empty;
        m_uilabTxt.text = txt;
        m_uilabTxt.color = color;
    }
    public void SetNameTxt(int id, string txt)
    {
        // Unlike the overload that takes a colour, this one also makes the label visible.
        ShowLabel = true;
        m_n32ID = id;
        m_uilabTxt.stringID = string.Empty;
        m_uilabTxt.text = txt;
    }
    void OnClickItem()
    {
        UICenterOnChild centerOnChild = transform.parent.GetComponent<UICenterOnChild>();
        if (centerOnChild != null)
        {
            // Only the centred row forwards a click; clicks on other rows do nothing here.
            if (centerOnChild.centeredObject == gameObject)
            {
                SendMessageUpwards("OnSelectGroupClickElement", m_n32ID);
            }
        }
    }
    void OnPress(bool pressed)
    {
        if (pressed)
        {
            m_SelectGroup.EnableSelfReset();
        }
    }
    float m_fPosYRecord;
    void Update()
    {
        // Skips all work while the row has not moved.
        if (m_fPosYRecord == transform.position.y)
        {
            return;
        }
        m_fPosYRecord = transform.position.y;
        float fLength = Mathf.Abs(m_fPosYRecord - m_fCenterY);

        // Alpha follows the curve from t = 1 at the centre down to t = 0 at the shade distance and
        // beyond.
        float t = 1f - Mathf.Clamp01(fLength / m_fShadeLength);
        m_panel.alpha = m_shadeCurve.Evaluate(t);

        // The background keeps full width inside the prepare distance, then narrows toward 0.8
        // across the flex length. With the Init example, a distance of 2 gives t = 1 - 1/2 = 0.5,
        // so the x scale is 0.9.
        t = 1f - Mathf.Clamp01(Mathf.Clamp(fLength - m_fPrepareLength, 0, float.MaxValue) / m_fBGFlexLength);
        m_transBG.localScale = Vector3.Lerp(m_vecBGSmallest, Vector3.one, t);


        // Inside the prepare distance the row grows toward 1.2 and fades into the selected
        // background. For example, a distance of 0.5 with a prepare length of 1 gives t = 0.5, so
        // both backgrounds are at half alpha.
        t = 1f - Mathf.Clamp01(fLength / m_fPrepareLength);
        transform.localScale = Vector3.Slerp(Vector3.one, m_vecSelect, t);
        m_sprSelBG.alpha = t;
        m_sprUnSelBG.alpha = 1 - t;
    }
}
