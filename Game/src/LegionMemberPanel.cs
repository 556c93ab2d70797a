/*
 * Shows one row of the member list. Init binds a member's JSON entry, loads the avatar
 * asynchronously and fills the name, level, last login, contribution, duty, join time and rank
 * labels. A click highlights the row and reports the uid and nickname to the list screen through
 * SetSelect. Cancel and Active hide or show the highlight by setting the second background's
 * alpha.
 */
using UnityEngine;

public class LegionMemberPanel : MonoBehaviour {
    public GameObject m_objBackground1;
    public GameObject m_objBackground2;
    public GameObject m_objHeaderPic;   
    public GameObject m_objName;        
    public GameObject m_objContribute;  
    public GameObject m_objDuty;        
    public GameObject m_objJoinDate;    
    public GameObject m_objLoginData;   
    public GameObject m_objLevel;       
    public BoxCollider m_objBigCollider;
    public BoxCollider m_objSmallCollider;
    public UILabel m_labelRank;

    private LitJson.JsonData m_JsData;
    private GameObject m_objLegionApplyInterface;


    public string GetUid()
    {
        // Returns null until Init has given the row data, so rows that were never bound match no
        // selected uid.
        if (m_JsData != null && m_JsData.Contains("Uid"))
        {
            return m_JsData["Uid"].ToString();
        }
        else
        {
            return null;
        }
    }

    public void Init(LitJson.JsonData data, GameObject obj)
    {
        m_JsData = data;
        m_objLegionApplyInterface = obj;

        UITexture objTexture = m_objHeaderPic.GetComponent<UITexture>();
        System.String strPath = System.String.Empty;

        // Sex is optional in the entry. Avatar and every label field below are read without a
        // check.
        if (data.Contains("Sex"))
        {
            strPath = Common.GetCardHeadPath(data["Avatar"].ToString(), data["Sex"].ToString());
        }
        else
        {
            strPath = Common.GetCardHeadPath(data["Avatar"].ToString());
        }
        // The avatar appears only when the load completes, after the labels below have already
        // been filled.
        ResourceSystem.LoadAsync(strPath, (UnityEngine.Object asset) =>
        {
            objTexture.mainTexture = asset as Texture;
        });

        UILabel label = m_objName.GetComponent<UILabel>();
        label.text = data["NickName"].ToString();

        label = m_objLevel.GetComponent<UILabel>();
        label.text = data["Level"].ToString();

        label = m_objLoginData.GetComponent<UILabel>();
        label.text = data["LastLoginDate"].ToString();

        label = m_objContribute.GetComponent<UILabel>();
        label.text = data["Contribute"].ToString();

        StringIDLabel sLabel = m_objDuty.GetComponent<StringIDLabel>();
        // Duty goes through a string ID, so a Duty of 2 looks up Duty2.
        sLabel.stringID = "Duty" + data["Duty"].ToString();

        label = m_objJoinDate.GetComponent<UILabel>();
        label.text = data["JoinTime"].ToString();

        m_labelRank.text = data["Rank"].ToString();
    }

    void OnClick()
    {
        // Highlights itself first. SetSelect then clears the previously selected row, or returns
        // at once if this member was already selected.
        Active();

        LegionMemberInterface lmi = m_objLegionApplyInterface.GetComponent<LegionMemberInterface>();
        lmi.SetSelect(m_JsData["Uid"].ToString(), m_JsData["NickName"].ToString());
    }

    public void Cancel()
    {
        Color c = m_objBackground2.GetComponent<UISprite>().color;
        c.a = 0;
        m_objBackground2.GetComponent<UISprite>().color = c;
    }

    public void Active()
    {
        Color c = m_objBackground2.GetComponent<UISprite>().color;
        c.a = 255;
        m_objBackground2.GetComponent<UISprite>().color = c;
    }

    public string GetNickName()
    {
        UILabel label = m_objName.GetComponent<UILabel>();
        return label.text;
    }
}
