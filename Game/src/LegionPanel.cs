/*
 * Shows one row of the legion list. Init keeps its position and the list screen, takes LegionId
 * from the entry, and fills the emblem picture, frame sprite and labels. A click highlights the
 * row and passes it to the list screen through SetLegion. Cancel removes the highlight.
 */
using UnityEngine;

public class LegionPanel : MonoBehaviour {
    public GameObject  m_objBackground1;
    public GameObject  m_objBackground2;
    public GameObject m_objEmblemPic;
    public GameObject m_objEmblemFrame;
    public GameObject m_objLegionLevel;
    public GameObject m_objPerson;
    public GameObject m_objLegionName;
    public GameObject m_objCapitalName;
    public GameObject m_objCapitalLevel;
    public GameObject m_objSlogan;

    private int m_n32Pos;
    private string LegionId;
    private GameObject m_objLegionListInterface;

    public string GetLegionId()
    {
        return LegionId;
    }

    /// <summary>
    /// Uses the entry as an IDictionary so the key is tested before it is read. A missing key or a
    /// null value both give an empty string.
    /// </summary>
    private static string GetField(LitJson.JsonData data, string key)
    {
        System.Collections.IDictionary dict = data;
        if (!dict.Contains(key) || dict[key] == null)
            return string.Empty;
        return dict[key].ToString();
    }

    public void Init(int pos, GameObject obj, LitJson.JsonData data)
    {
        m_objLegionListInterface = obj;

        m_n32Pos = pos;

        // LegionId is read without a check, unlike the fields below, which all go through
        // GetField.
        LegionId = data["LegionId"].ToString();

        UITexture t = m_objEmblemPic.GetComponent<UITexture>();
        // Emblem 7 loads Imgs/legion/badge7, the same names the badge chooser uses. A missing
        // Emblem asks for plain badge.
        System.String szPicName = "badge" + GetField(data, "Emblem");
        t.mainTexture = Resources.Load("Imgs/legion/" + szPicName, typeof(Texture)) as Texture;
        
        UISprite s = m_objEmblemFrame.GetComponent<UISprite>();
        // An EmblemLevel of 2 gives the sprite legion_frame02.
        s.spriteName = "legion_frame0" + GetField(data, "EmblemLevel");

        UILabel l = m_objLegionLevel.GetComponent<UILabel>();
        l.text = GetField(data, "LegionLevel");

        l = m_objPerson.GetComponent<UILabel>();
        l.text = GetField(data, "MemberCount");

        l = m_objLegionName.GetComponent<UILabel>();
        l.text = GetField(data, "Name");

        l = m_objCapitalName.GetComponent<UILabel>();
        l.text = GetField(data, "HeadName");

        l = m_objCapitalLevel.GetComponent<UILabel>();
        l.text = GetField(data, "HeadLevel");

        l = m_objSlogan.GetComponent<UILabel>();
        l.text = GetField(data, "Slogan");
    }

    void OnClick()
    {
        Color c = m_objBackground2.GetComponent<UISprite>().color;
        c.a = 255;
        m_objBackground2.GetComponent<UISprite>().color = c;

        LegionListInterface ll = m_objLegionListInterface.GetComponent<LegionListInterface>();
        ll.SetLegion(gameObject);
    }

    public void Cancel()
    {
        Color c = m_objBackground2.GetComponent<UISprite>().color;
        c.a = 0;
        m_objBackground2.GetComponent<UISprite>().color = c;
    }
}
