/*
 * Loads the welfare tab from the server and shows two kinds of entries. Pay welfare items are each
 * instantiated from a prefab into a scrolling grid. Level welfare is shown one entry at a time in
 * a single shared WelfarePrefab. Init must supply the tab controller first, because loading and
 * back navigation use it.
 */
using UnityEngine;
using LitJson;

public class WelfareInterface : MonoBehaviour
{
    public WelfarePrefab m_scriptLevelWelfare;
    public UIGrid m_Grid;
    JsonData m_JsDataLevel;
    GameObject[] m_objs;
    int m_n32LevelIndex;
    GameObject m_tabController;


    public void Init(GameObject controller)
    {
        m_tabController = controller;
    }

    public void Enter()
    {
        UISystem.Instance.StartLoading(m_tabController);
        GameServer.Instance.Request("shop.php?do=GetWelfare",
                                                null,
                                                OnAckGetWelfare);   
    }
    
    void OnAckGetWelfare(GameServer.Response res)
    {
        UISystem.Instance.OnLoadOK(m_tabController);
        if (!res.Success)
        {
            UISystem.Instance.Backward(m_tabController);            
            return;
        }
        // On a repeat response, the previous items are destroyed and detached at once, because
        // Unity's Destroy only takes effect at the end of the frame. The scroll panel is then
        // reset to its start.
        if (m_objs!=null)
        {
            for (int i = 0; i < m_objs.Length; i++)
            {
                Destroy(m_objs[i]);
            }
            m_objs = null;
            m_Grid.gameObject.transform.DetachChildren();
            m_Grid.transform.parent.GetComponent<UIDraggablePanel>().ResetPosition();
        }
        if (res.Data.Contains("PayWelfare"))
        {
            m_objs = new GameObject[res.Data["PayWelfare"].Count];
            for (int i = 0; i < res.Data["PayWelfare"].Count; i++)
            {
                int index = i;
                ResourceSystem.LoadAsync("GUI/Activity/WelfarePrefab", prefab =>
                {
                    m_objs[index] = Instantiate(prefab) as GameObject;
                    m_objs[index].transform.parent = m_Grid.transform;
                    // Names are the index padded to three digits (7 becomes 007), so name order
                    // matches server order.
                    m_objs[index].name = index.ToString("000");
                    m_objs[index].transform.localScale = Vector3.one;
                    m_objs[index].transform.localPosition = new Vector3(0, 0, 0);
                    WelfarePrefab script = m_objs[index].GetComponent<WelfarePrefab>();
                    script.Init(res.Data["PayWelfare"][index], "1", this);
                    // The grid is repositioned inside each callback because the prefabs arrive
                    // after the loop; the call after the loop runs before any of them may have
                    // loaded.
                    m_Grid.Reposition();
                });
                
            }
            m_Grid.Reposition();
        }
        if (res.Data.Contains("LevelWelfare"))
        {
            m_JsDataLevel = res.Data["LevelWelfare"];
            Refresh();
        }
    }


    public void GetWelfare()
    {
        GameServer.Instance.Request("shop.php?do=GetWelfare",
                                                null,
                                                OnAckGetWelfare);
        UISystem.Instance.StartLoading(m_tabController);
    }

    /// <summary>
    /// Shows the first entry the user has reached but not claimed, and records its index. Failing
    /// that, it shows the first entry above the user's level without updating the index; failing
    /// that, the last entry. With levels 10, 20 and 30, user level 25 and only level 10 claimed,
    /// entry 20 shows and the index becomes 1. The list must not be empty.
    /// </summary>
    public void Refresh()
    {
        for (int i = 0; i < m_JsDataLevel.Count; i++)
        {
            if (int.Parse(m_JsDataLevel[i]["Level"].ToString()) <= UserData.Instance.Info.Level)
            {
                if(!m_JsDataLevel[i].Contains("Get"))
                {
                    m_scriptLevelWelfare.Init(m_JsDataLevel[i], "2", this);
                    m_n32LevelIndex = i;
                    return;
                }
                continue;
            }
            else
            {
                m_scriptLevelWelfare.Init(m_JsDataLevel[i], "2", this);
                return;
            }
        }
        //显示最大等级的活动
        m_scriptLevelWelfare.Init(m_JsDataLevel[m_JsDataLevel.Count - 1], "2", this);
    }

    /// <summary>
    /// Called after a level claim. It advances from the recorded index and stays on the last entry
    /// once the end is reached.
    /// </summary>
    public void Next()
    {
        if(m_n32LevelIndex+1>=m_JsDataLevel.Count)
        {
            //显示最大等级的活动
            m_scriptLevelWelfare.Init(m_JsDataLevel[m_JsDataLevel.Count - 1], "2", this);
        }
        else
        {
            //就说下最小的未领取等级的活动 后台保证数据按顺序
            m_scriptLevelWelfare.Init(m_JsDataLevel[++m_n32LevelIndex], "2", this);
        }
    }
}
