/*
 * Fetches the rule data from the server and adds one card to a grid for each entry in its actCards
 * array.
 */
using UnityEngine;
using System;
using LitJson;

public class JourneyRule : MonoBehaviour {

    public UIGrid m_ItemGrid;

    public void Init()
    {
        // No form is sent; loading stays up until the reply, and the reply ends it on success and
        // failure alike before doing anything else.
        GameServer.Instance.Request("Journey.php?do=GetRules", null, OnAckGetRule);
        UISystem.Instance.StartLoading();
    }

    void OnAckGetRule(GameServer.Response res)
    {
        UISystem.Instance.OnLoadOK();
        if (res.NetError || !res.Success)
        {
            // A failed request removes the rule view.
            Destroy(this.gameObject);
            return;
        }
        CreateItem(res.Data);
    }

    public void CreateItem(JsonData data)
    {
        if (data.Contains("actCards"))
        {
            for (int i = 0; i < data["actCards"].Count; ++i)
            {
                // Copied so that each callback uses its own index rather than the loop variable's
                // final value.
                int index = i;
                ResourceSystem.LoadAsync("GUI/Journey/JourneyCard" , (UnityEngine.Object prefab) => {

                    GameObject obj = Instantiate(prefab) as GameObject;
                    obj.transform.parent = m_ItemGrid.gameObject.transform;
                    obj.transform.localScale = Vector3.one;
                    obj.transform.localPosition = new Vector3(0, 0, -5);
                    // Zero-padded names keep the cards in data order in the grid.
                    obj.name = index.ToString("000");
                    
                    obj.GetComponent<JourneyCard>().Init(data["actCards"][index].ToString());
                    // Cards load asynchronously and in no fixed order, so the grid is laid out
                    // again after each one; the call after the loop may run before any card has
                    // arrived.
                    m_ItemGrid.Reposition();
                
                }); 
            }
            m_ItemGrid.Reposition();
        }
    }

    void OnClickClose()
    {
        Destroy(this.gameObject);
        // Destroy takes effect at the end of the frame, so the parent is still reachable for the
        // JourneyShow refresh.
        if (this.gameObject.transform.parent.GetComponent("JourneyShow") != null)
        {
            this.gameObject.transform.parent.GetComponent<JourneyShow>().RefreshJourneyInfo();
        }
    }
}
