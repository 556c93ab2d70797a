/*
 * Lists the pending applications to the player's legion and lets the player accept or reject the
 * selected one. Init shows or hides the action buttons from the player's duty, then requests the
 * list. The reply rebuilds one panel per application; each panel is loaded asynchronously into the
 * grid. Panels report clicks through SetSelect, which keeps a single selection (uid plus panel
 * object) that the agree and reject handlers share. Both handlers post the same Handle request
 * with a different Type and, on success, destroy the selected panel and clear the selection. Init
 * must run first, because every loading indicator and the back action use the tab control it
 * stores.
 */
using System;
using UnityEngine;

public class LegionApplyInterface : MonoBehaviour
{
    public GameObject m_objLegionApplyPanelPrefab;
    public GameObject m_objGrids;

    public GameObject m_objAgreeButton;
    public GameObject m_objRejectButton;

    /// <summary>
    /// Uid of the selected application; while it is null or empty, agree and reject do nothing.
    /// </summary>
    private string m_strSelectUdid;
    private GameObject m_objSelectLegionApply;
    /// <summary>
    /// One slot per application in the last reply; slots are filled as prefabs finish loading and
    /// set to null when their panel is handled.
    /// </summary>
    private GameObject[] m_objApplys;
    private GameObject m_objTabControl;

    public void Init(GameObject tabControl)
    {
        // Duties 1 to 3 show the agree and reject buttons and 4 and 5 hide them; any other value
        // leaves them as they were.
        switch(UserData.Instance.Legion.Duty)
        {
            case 1:
            case 2:
            case 3:
                m_objAgreeButton.SetActive(true);
                m_objRejectButton.SetActive(true);
                break;
            case 4:
            case 5:
                m_objAgreeButton.SetActive(false);
                m_objRejectButton.SetActive(false);
                break;
        }
        m_objTabControl = tabControl;
        GameServer.Instance.Request("legion.php?do=ApplyList", null, OnAckApplyLegion);
        UISystem.Instance.StartLoading(m_objTabControl);

    }

    private void OnAckApplyLegion(GameServer.Response res)
    {
        UISystem.Instance.OnLoadOK(m_objTabControl);
        // On failure the tab control is asked to change tab and this interface hides itself,
        // leaving any earlier panels in place.
        if (res.NetError|| !res.Success)
        {
            LegionTabControl control = m_objTabControl.GetComponent<LegionTabControl>();
            control.ChangeTab();
            gameObject.SetActive(false);
            return;
        }

        // Each reply rebuilds the whole list, so the old selection is cancelled and cleared before
        // its panel is destroyed below.
        if (m_objSelectLegionApply != null)
        {
            LegionApplyPanel LegionApplyPanel = m_objSelectLegionApply.GetComponent<LegionApplyPanel>();
            LegionApplyPanel.Cancel();
            m_objSelectLegionApply = null;
            m_strSelectUdid = null;
        }
        if (m_objApplys != null)
        {
            for (int i = 0; i < m_objApplys.Length; ++i)
            {
                Destroy(m_objApplys[i]);
            }
            // Detaching removes the destroyed panels from the grid at once, because Destroy only
            // takes effect at the end of the frame.
            m_objGrids.transform.DetachChildren();
            m_objApplys = null;
        }
        m_objApplys = new GameObject[res.Data["Applys"].Count];
        string path = string.Empty;
        // Only "en" selects the English prefab; "chs" and every other language fall back to the
        // Chinese one.
        if (GameClient.Instance.m_strLanguage == "chs")
        {
            path = "GUI/Society/legion/Apply/LegionApplyPanel_chs";
        }
        else if (GameClient.Instance.m_strLanguage == "en")
        {
            path = "GUI/Society/legion/Apply/LegionApplyPanel_en";
        }
        else
        {
            path = "GUI/Society/legion/Apply/LegionApplyPanel_chs";
        }

        for (int i = 0; i < res.Data["Applys"].Count; ++i)
        {
            // Copies the loop variable so each load callback fills its own slot instead of reading
            // the final value of i.
            int index = i;
            ResourceSystem.LoadAsync(path, (prefab) =>
            {
                if (prefab == null)
                {
                    DebugLog.LogWarning(path + " could not found!");
                    return;
                }
                // Callbacks may finish in any order; each writes by its own index and names the
                // panel LegionApply plus that index, e.g. LegionApply2 for the third entry.
                m_objApplys[index] = Instantiate(prefab) as GameObject;
                m_objApplys[index].transform.parent = m_objGrids.transform;
                m_objApplys[index].transform.localScale = Vector3.one;
                m_objApplys[index].transform.localPosition = new Vector3(0, 0, -1);
                //angular.z = 0
                m_objApplys[index].transform.localEulerAngles = Vector3.zero;
                m_objApplys[index].name = "LegionApply" + index.ToString();
                LegionApplyPanel objLegionApplyPanel = m_objApplys[index].GetComponent<LegionApplyPanel>();
                objLegionApplyPanel.Init(res.Data["Applys"][index], gameObject);
                // The grid is repositioned after every arrival because panels appear one at a time
                // after the loop has returned.
                m_objGrids.GetComponent<UIGrid>().Reposition();
            });
        }

        // This may run before any load has completed, so it cannot be relied on to lay out the new
        // panels.
        UIGrid grids = m_objGrids.GetComponent<UIGrid>();
        grids.Reposition();

    }


    //-----------------------------------------------------------------------------
    //UI回调
    //-----------------------------------------------------------------------------
    public void SetSelect(string Uid, GameObject obj)
    {
        // Reselecting the same panel keeps it; picking another cancels the previous panel before
        // the new uid and object are stored.
        if (m_objSelectLegionApply && m_objSelectLegionApply != obj)
        {
            LegionApplyPanel LegionApplyPanel = m_objSelectLegionApply.GetComponent<LegionApplyPanel>();
            LegionApplyPanel.Cancel();
        }
        m_strSelectUdid = Uid;
        m_objSelectLegionApply = obj;
    }

    void OnClickBack()
    {
        UISystem.Instance.Backward(m_objTabControl);
    }
    void OnClickAgree()
    {
        if (m_strSelectUdid == null || m_strSelectUdid == string.Empty)
        {
            return;
        }
        WWWForm form = new WWWForm();
        form.AddField("ApplyUid", m_strSelectUdid);
        // Type 1 marks an agreement; reject sends Type 2 to the same endpoint.
        form.AddField("Type", "1");
        GameServer.Instance.Request("legion.php?do=Handle", form, OnAckAgree);
        UISystem.Instance.StartLoading(m_objTabControl);
    }
    void OnAckAgree(GameServer.Response res)
    {
        UISystem.Instance.OnLoadOK(m_objTabControl);
        if (res.NetError || !res.Success)
        {
            DebugLog.Log("agree friend apply failure");
            return;
        }
        // Looks for the selected panel among the slots; if it is not found nothing is destroyed
        // and the selection stays, but the grid is still repositioned.
        if (m_objApplys != null)
        {
            for (int i = 0; i < m_objApplys.Length; i++)
            {
                if (m_objApplys[i] == m_objSelectLegionApply)
                {
                    Destroy(m_objSelectLegionApply);
                    m_objSelectLegionApply = null;
                    // The slot is nulled rather than removed, so the array keeps its length until
                    // the next list reply.
                    m_objApplys[i] = null;
                    m_strSelectUdid = null;
                    break;
                }
            }
            UIGrid grids = m_objGrids.GetComponent<UIGrid>();
            grids.Reposition();
        }


    }

    void OnClickReject()
    {
        if (m_strSelectUdid == null || m_strSelectUdid == string.Empty)
        {
            return;
        }
        WWWForm form = new WWWForm();
        // Type 2 marks a rejection of the selected uid.
        form.AddField("Type", "2");
        form.AddField("ApplyUid", m_strSelectUdid);
        GameServer.Instance.Request("legion.php?do=Handle", form, OnAckDelete);
        UISystem.Instance.StartLoading(m_objTabControl);
    }
    void OnAckDelete(GameServer.Response res)
    {
        UISystem.Instance.OnLoadOK(m_objTabControl);
        if (res.NetError || !res.Success)
        {
            DebugLog.Log("delete friend apply failure");
            return;
        }

        // Same removal as the agree reply: destroy the matching panel, null its slot, clear the
        // selection, then reposition.
        if (m_objApplys != null)
        {
            for (int i = 0; i < m_objApplys.Length; i++)
            {
                if (m_objApplys[i] == m_objSelectLegionApply)
                {
                    Destroy(m_objSelectLegionApply);
                    m_objSelectLegionApply = null;
                    m_objApplys[i] = null;
                    m_strSelectUdid = null;
                    break;
                }
            }
            UIGrid grids = m_objGrids.GetComponent<UIGrid>();
            grids.Reposition();
        }
    }
}
