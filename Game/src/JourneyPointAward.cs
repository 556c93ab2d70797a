/*
 * Popup that lists point-achievement rewards. Init requests their status and starts the global
 * loading state. The reply ends loading and then either destroys the popup on failure or builds
 * one JourneyAwardItem per pointStatus entry. Closing destroys the popup and asks the
 * JourneyInterface on its parent to refresh.
 */
using UnityEngine;
using System;
using LitJson;

public class JourneyPointAward : MonoBehaviour
{
    public UIGrid  m_ItemGrid;
    public void Init()
    {
        GameServer.Instance.Request("Journey.php?do=GetPointsAchievedStatus", null, OnAckGetAwards);
        UISystem.Instance.StartLoading(null);
    }

    void OnAckGetAwards(GameServer.Response res)
    {
        UISystem.Instance.OnLoadOK(null);
        if(res.NetError || !res.Success)
        {
            GameObject.Destroy(this.gameObject);
            return;
        }
        CreateItem(res.Data);
    }

    void CreateItem(JsonData data)
    {
        if(data.Contains("pointStatus"))
        {
            for(int i=0;i<data["pointStatus"].Count;i++)
            {
                // Copying i gives each async callback its own index instead of the loop variable's
                // final value. Items are named 000, 001 and so on.
                Int32 t = i;
                ResourceSystem.LoadAsync("GUI/Journey/JourneyAwardItem" , delegate(UnityEngine.Object prefab)
                {
                    GameObject obj = GameObject.Instantiate(prefab) as GameObject;
                    obj.transform.parent = m_ItemGrid.gameObject.transform;
                    obj.transform.localScale = Vector3.one;
                    obj.transform.localPosition = new Vector3(0f , 0f , -5f );
                    obj.name = t.ToString("000");
                    obj.GetComponent<ItemPrefab>().InitJourney(data["pointStatus"][t]);
                    // Items arrive one at a time as their loads finish, so the grid is laid out
                    // again after each one.
                    m_ItemGrid.Reposition();
                });
            }
            m_ItemGrid.Reposition();
        }
    }

    void OnClickClose()
    {
        GameObject.Destroy(this.gameObject);
        // The parent must carry a JourneyInterface, as it does when OnClickPointAward creates this
        // popup.
        this.gameObject.transform.parent.GetComponent<JourneyInterface>().Refresh();
    }
}
