using UnityEngine;

/// <summary>
/// A label whose text comes from the string table: setting stringID shows that id's string (the id
/// itself when the table has none), Format fills the string's "$n" places, and text can still be
/// set directly.
/// </summary>
public class StringIDLabel : MonoBehaviour
{
    [SerializeField]
    private string m_strStringID = string.Empty;
    private UILabel m_label;

    public UILabel label
    {
        get
        {
            if (m_label == null)
            {
                m_label = GetComponent<UILabel>();
                if (m_label == null)
                    m_label = gameObject.AddComponent<UILabel>();
            }
            return m_label;
        }
    }

    public string stringID
    {
        get { return m_strStringID; }
        set
        {
            m_strStringID = value;
            if (!string.IsNullOrEmpty(value))
                label.text = Lookup(value);
        }
    }

    public string text
    {
        get { return label.text; }
        set { label.text = value; }
    }

    public Color color
    {
        get { return label.color; }
        set { label.color = value; }
    }

    public int lineWidth
    {
        get { return label.lineWidth; }
        set { label.lineWidth = value; }
    }

    /// <summary>Font size in the kit's way: the label's scale.</summary>
    public Vector2 FontSize
    {
        set { label.transform.localScale = new Vector3(value.x, value.y, 1f); }
    }

    public void Format(params string[] values)
    {
        label.text = Common.FillString(Lookup(m_strStringID), values);
    }

    void Start()
    {
        // Text set or formatted before the first frame (e.g. by a message box's Init) is kept.
        if (!string.IsNullOrEmpty(m_strStringID) && string.IsNullOrEmpty(label.text))
            label.text = Lookup(m_strStringID);
    }

    private static string Lookup(string id)
    {
        string str = LanguageSystem.Instance.IDTable.GetUIString(id);
        return str ?? id;
    }
}
