/*
 * Sign-in award panel inside the tab layer. Enter requests the award list; the reply rebuilds one
 * AwardInfo row per entry in the grid and shows the last entry's card. It then opens a
 * UserSignAwardInterface message box with the same data. Init must set m_tabController before
 * Enter, because loading and backward navigation target it.
 */
using UnityEngine;

public class SignAwardInterface : MonoBehaviour {

    public CardAward m_cardAward;
    public GameObject m_objAwardInfoPrefab;
    public UIGrid m_objGrid;
    private GameObject[] m_objAwardsInfo = null;
    private GameObject m_tabController = null;

    public void Init(GameObject controller)
    {
        m_tabController = controller;
    }

	public void Enter ()
    {
        UISystem.Instance.StartLoading(m_tabController);
        WWWForm form = new WWWForm();
        GameServer.Instance.Request("activity.php?do=SigninAwardinfo", form,OnAckGetSignAward);
    }

    void OnAckGetSignAward(GameServer.Response res)
    {
        UISystem.Instance.OnLoadOK(m_tabController);
        if (!res.Success)
        {
            UISystem.Instance.Backward(m_tabController);
            return;
        }
        // Earlier rows are destroyed and detached so a repeated Enter does not stack rows, and the
        // draggable panel is moved back to its start; the loop counts down from Length-1 to 0.
        if (m_objAwardsInfo != null)
        {
            int n8Count = m_objAwardsInfo.Length;
            while (-- n8Count > -1)
            {
                Destroy(m_objAwardsInfo[n8Count].gameObject);  
            }
            m_objGrid.transform.DetachChildren();
            m_objGrid.transform.parent.GetComponent<UIDraggablePanel>().ResetPosition();
        }
        
        int _n = res.Data.Count;
        m_objAwardsInfo = new GameObject[res.Data.Count];
        for (int i = 0; i < _n; ++i)
        {
            m_objAwardsInfo[i] = Instantiate(m_objAwardInfoPrefab) as GameObject;
            // Zero-padded names keep number order when sorted as text, e.g. LoginTimes 7 gives
            // "007" ahead of 12 giving "012".
            m_objAwardsInfo[i].name = (int.Parse(res.Data[i]["LoginTimes"].ToString())).ToString("000");
            m_objAwardsInfo[i].transform.parent = m_objGrid.transform;
            m_objAwardsInfo[i].transform.localPosition = new Vector3(0f,0f,-1);
            m_objAwardsInfo[i].transform.localScale = Vector3.one;             
            m_objAwardsInfo[i].GetComponent<AwardInfo>().Init(res.Data[i],i);
        }


        m_objGrid.Reposition();
        m_cardAward.gameObject.SetActive(true);
        // Uses the last entry's AwardValue as a card ID, so the list needs at least one entry.
        m_cardAward.Init(res.Data[_n-1]["AwardValue"].ToString()); 
       
        UISystem.Instance.CreateMessageBox("GUI/CommonWindows/UserSignAwardInterface", delegate(UIMessageBox layer)
        {
            UserSignAwardInterface userSign = layer.GetComponent<UserSignAwardInterface>();
            userSign.Init(res.Data,"Activity");
        });
    }
    
}
