/*
 * Drop-down server picker that builds one row per entry in SPassportServer.Instance.serverListData
 * and reuses rows across refreshes. updateServerList sizes the row pool, fills the rows and sizes
 * the frame. OpenScrollFrame and CloseScrollFrame show or hide the drop-down and turn off every
 * BoxCollider under go while it is open. Rows report clicks through SendMessageUpwards to
 * OnClickServerElement, which writes the chosen ID back to SPassportServer.
 */
using UnityEngine;
using System.Collections.Generic;

public class AccountLogin_ServerSelect : MonoBehaviour {
    public UITexture btn_down;
    public UITexture btn_up;
    public GameObject scroll;
    public UITexture scrollFrame;
    public UILabel selectedServerName;
    public GameObject m_objServerElement;
    public UIGrid m_objGrids;
    /// <summary>
    /// Pool of row objects. Surplus rows are detached rather than destroyed so a later, longer list
    /// can reuse them.
    /// </summary>
    private List<GameObject> list = new List<GameObject>();
    public GameObject go;
    // Use this for initialization
    void Start()
    {
        // The picker starts collapsed, with its colliders enabled.
        CloseScrollFrame();
    }

    public void updateServerList()
    {
        while (list.Count < SPassportServer.Instance.serverListData.Count)
        {
            GameObject goElement = GameObject.Instantiate(m_objServerElement) as GameObject;
            goElement.transform.parent = m_objGrids.transform;
            goElement.transform.localPosition = Vector3.zero;
            goElement.transform.localScale = Vector3.one;
            goElement.name = "ServerSelectElement_" + list.Count;
            list.Add(goElement);
        }
        // Surplus rows are detached from the grid from the end down. Example: 5 rows and 3 servers
        // detaches i=4 and i=3.
        if (list.Count > SPassportServer.Instance.serverListData.Count)
        {
            for (int i = list.Count - 1; i > SPassportServer.Instance.serverListData.Count - 1; i--)
            {
                list[i].transform.parent = null;
            }
        }
        int lastindex = 0;
        foreach(SPassportServerItem serverItem in SPassportServer.Instance.serverListData)
        {
            // The label is set before AddServerElement, because AddServerElement marks a row
            // selected by comparing its name with this label.
            if (serverItem.SPP_ID == SPassportServer.Instance.selectedServerId)
            {
                this.selectedServerName.text = serverItem.SPP_NAME;
                SPassportServer.Instance.selectedServerId = serverItem.SPP_ID;
            }
            // Rows detached by an earlier, shorter refresh are attached to the grid again.
            if (list[lastindex].transform.parent != m_objGrids.transform)
            {
                list[lastindex].transform.parent = m_objGrids.transform;
                list[lastindex].transform.localScale = Vector3.one;
            }
            AddServerElement(lastindex, serverItem.SPP_ID, serverItem.SPP_NAME);
            lastindex++;
        }
        // The frame height is 50 per row for up to 2 rows, then fixed at 150 with dragging
        // enabled. Examples: 0 rows gives 0, 1 gives 50, 2 gives 100, 5 gives 150.
        scrollFrame.transform.localScale = new Vector3(256, lastindex > 2 ? 150 : lastindex * 50, 0);
        scroll.GetComponent<UIDraggablePanel>().enabled = lastindex > 2;
    }

    public void OpenScrollFrame()
    {
        btn_down.gameObject.SetActive(false);
        btn_up.gameObject.SetActive(true);
        scroll.SetActive(true);
        scrollFrame.gameObject.SetActive(true);
        m_objGrids.Reposition();
        setAllBtnEnable(false);
    }

    public void CloseScrollFrame()
    {
        btn_down.gameObject.SetActive(true);
        btn_up.gameObject.SetActive(false);
        scroll.SetActive(false);
        scrollFrame.gameObject.SetActive(false);
        setAllBtnEnable(true);
    }

    public void AddServerElement(int index, string id, string name)
    {
        GameObject go = list[index];
        ServerSelectElement serverElement = go.GetComponent<ServerSelectElement>();
        // Selection is matched by display name, so two servers with the same name would both show
        // as selected.
        serverElement.setServer(index, id, name, name.Equals(selectedServerName.text));
    }

    private void setAllBtnEnable(bool bl)
    {
        BoxCollider[] boxCollider = go.GetComponentsInChildren<BoxCollider>();
        foreach (BoxCollider bc in boxCollider)
        {
            bc.enabled = bl;
        }
    }

    /// <summary>
    /// Every row is cleared first and the row with the matching ID is then marked. The label and
    /// SPassportServer are updated and the frame closes. The loop variable go hides the field of
    /// the same name.
    /// </summary>
    public void OnClickServerElement(string id)
    {
        Debug.Log("OnClickServerElement:"+id);
        foreach (GameObject go in list)
        {
            ServerSelectElement element = go.GetComponent<ServerSelectElement>();
            element.unSelected();
            if (element.m_strID == id)
            {
                this.selectedServerName.text = element.serverName.text;
                SPassportServer.Instance.selectedServerId = id;
                element.selected();
                CloseScrollFrame();
            }
        }
    }
}
