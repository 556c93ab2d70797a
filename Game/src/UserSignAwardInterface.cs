/*
 * Builds a 20-slot sign-in calendar. Each award in data is placed by its LoginTimes day into a
 * five-column grid, and days with no data get blank awards. The user's login count then decides
 * which days are flagged and which single day is animated. OnClick closes the message box.
 */
using UnityEngine;
using LitJson;


public class UserSignAwardInterface : UIMessageBox
{
    public GameObject m_objGrid;
    public GameObject m_objCommonAwardPrefab;
    public StringIDLabel m_strlabMonth;

    private GameObject[] m_objAwards;
    private string m_strSource = string.Empty;

    public void Init(JsonData data, string source)
    {
        if (data == null)
        {
            Debug.Log("UserSignAward Data: null");
            return;
        }
        Debug.Log("UserSignAward Data:" + data.ToJson());
        m_strSource = source;
        // The month string ID comes from the current month on UserData's clock, e.g. ui_month_3 in
        // March.
        string id = "ui_month_" + UserData.Instance.Now.Month;
        m_strlabMonth.Format(new string[] { LanguageSystem.Instance.IDTable.GetUIString(id) });
        // The array is fixed at 20 slots. The second loop fills every slot that data did not
        // cover, so all 20 exist before the flagging loops index them.
        m_objAwards = new GameObject[20];
        for (int i = 0; i < data.Count; i++)
        {
            // LoginTimes is one-based and must be between 1 and 20. Day 7 gives index 6, which is
            // column 1, row 1, placed at (114.5, -114.5).
            int index = int.Parse(data[i]["LoginTimes"].ToString()) - 1;
            m_objAwards[index] = Instantiate(m_objCommonAwardPrefab) as GameObject;
            m_objAwards[index].transform.parent = m_objGrid.transform;
            m_objAwards[index].transform.localPosition = new Vector3(index % 5 * 114.5f, index / 5 * -114.5f, -1);
            m_objAwards[index].transform.localScale = Vector3.one;
            m_objAwards[index].GetComponent<CommonAward>().Init(data[i]["AwardType"].ToString(), data[i]["AwardValue"].ToString());
        }
        for (int i = 0; i < m_objAwards.Length; i++)
        {
            if (m_objAwards[i] == null)
            {
                m_objAwards[i] = Instantiate(m_objCommonAwardPrefab) as GameObject;
                m_objAwards[i].transform.parent = m_objGrid.transform;
                m_objAwards[i].transform.localPosition = new Vector3(i % 5 * 114.5f, i / 5 * -114.5f, -1);
                m_objAwards[i].transform.localScale = Vector3.one;
                m_objAwards[i].GetComponent<CommonAward>().Init(null, null);
            }
        }
   
        if (UserData.Instance.Info == null)
        {
            return;
        }    
        if (UserData.Instance.Info.LoginTimes > 20)//签到大于20，全显示
        {
            for (int i = 0; i < 20; i++)
            {
                m_objAwards[i].GetComponent<CommonAward>().ShowFlag();
            }
        }
        else
        {
            // With LoginTimes 5, days 1 to 4 (indices 0 to 3) are flagged and day 5 is animated;
            // with 0, nothing is marked.
            for (int i = 0; i < UserData.Instance.Info.LoginTimes - 1; i++)
            {
                m_objAwards[i].GetComponent<CommonAward>().ShowFlag();
            }
            if(UserData.Instance.Info.LoginTimes >= 1)
            m_objAwards[UserData.Instance.Info.LoginTimes - 1].GetComponent<CommonAward>().SetAnimation();

        }

    }

    void OnClick()
    {
        UISystem.Instance.DestroyMessageBox(this.gameObject);
    }
}
