/*
 * Lists battles that can be watched, with two tabs that send list type 1 or 2 to the exercise
 * master. GetList records the type and sends the player's uid, nickname and exercise host. The
 * reply brings a host, time and sign, which go to each new WatchObj row along with its list entry.
 * OnRefresh repeats the request for the current type, and Update recolours the tab buttons every
 * frame from the recorded type.
 */
using LitJson;
using System;
using UnityEngine;

public class PeakWatchListInterface : UILayer
{
    private string m_strType;
    private string host;
    private int timestamp;
    private string sign;
    public UIGrid m_objGrids;
    private JsonData m_JsData;
    public UIButton m_L;
    public UIButton m_R;
    public GameObject m_objWatchObj;
    private Vector3 dragPanelPosition;
    private Vector4 UIPanelClip;
    public UIDraggablePanel m_objDraggablePanel;
    public UIPanel m_objPanel;

    private void Clear()
    {
        // Destroy is deferred to frame end, so the children keep their places during this loop and
        // every index stays valid; DetachChildren then takes them all out of the grid.
        for (int i = 0; i < this.m_objGrids.transform.childCount; i++)
        {
            UnityEngine.Object.Destroy(this.m_objGrids.transform.GetChild(i).gameObject);
        }
        this.m_objGrids.gameObject.transform.DetachChildren();
        this.m_objDraggablePanel.ResetPosition();
    }

    private void GetList(string type)
    {
        // The type is recorded before the reply, so Update highlights the chosen tab at once and
        // the reply's rows are built with it.
        this.m_strType = type;
        WWWForm form = new WWWForm();
        form.AddField("Type", type);
        form.AddField("uid", UserData.Instance.Info.UID);
        form.AddField("nickname", UserData.Instance.Info.NickName);
        form.AddField("host", UserData.Instance.PeakOfTheWarData.Excercise.host);
        GameServer.Instance.Request(UserData.Instance.PeakOfTheWarData.ExcerciseMaster + "peakwarmaster.php?do=GetList", form, new System.Action<GameServer.Response>(this.OnGetWatchList));
    }

    private void OnClickBack()
    {
        UISystem.Instance.Backward(base.gameObject);
    }

    /// <summary>
    /// The two tab handlers differ only in button colours and the type sent; the grid is cleared
    /// now and again when the reply arrives.
    /// </summary>
    private void OnClickL()
    {
        UISystem.Instance.StartLoading(base.gameObject);
        if (this.m_objPanel.gameObject.GetComponent<SpringPanel>())
        {
            this.m_objPanel.gameObject.GetComponent<SpringPanel>().enabled = false;
        }
        this.Clear();
        this.m_R.UpdateColor(false, true);
        this.m_L.UpdateColor(true, true);
        this.GetList("1");
    }

    private void OnClickR()
    {
        UISystem.Instance.StartLoading(base.gameObject);
        if (this.m_objPanel.gameObject.GetComponent<SpringPanel>())
        {
            this.m_objPanel.gameObject.GetComponent<SpringPanel>().enabled = false;
        }
        this.Clear();
        this.m_R.UpdateColor(true, true);
        this.m_L.UpdateColor(false, true);
        this.GetList("2");
    }

    protected override void OnLoad(UISystem.Navigation op)
    {
        this.dragPanelPosition = this.m_objGrids.gameObject.transform.parent.transform.localPosition;
        this.UIPanelClip = this.m_objGrids.gameObject.transform.parent.gameObject.GetComponent<UIPanel>().clipRange;
        op.startLoading = true;
        this.m_R.UpdateColor(false, true);
        this.GetList("1");
    }

    private void OnGetWatchList(GameServer.Response res)
    {
        UISystem.Instance.OnLoadOK(base.gameObject);
        if (res.NetError || !res.Success)
        {
            UISystem.Instance.Backward(base.gameObject);
        }
        else
        {
            // The reply's host, time and sign are shared by all rows built from it.
            this.host = res.Data["Host"].ToString();
            this.timestamp = int.Parse(res.Data["Time"].ToString());
            this.sign = res.Data["Sign"].ToString();
            this.m_JsData = res.Data;
            this.Clear();
            if (this.m_JsData != null)
            {
                for (int i = 0; i < this.m_JsData["List"].Count; i++)
                {
                    GameObject obj = UnityEngine.Object.Instantiate(this.m_objWatchObj) as GameObject;
                    obj.transform.parent = this.m_objGrids.transform;
                    obj.transform.localPosition = new Vector3(0f, 0f, 0f);
                    obj.transform.localScale = Vector3.one;
                    obj.GetComponent<WatchObj>().Init(this.m_JsData["List"][i], this.m_strType, this.host, this.timestamp, this.sign);
                    obj.name = i.ToString("000");
                }
            }
            this.m_objGrids.Reposition();
            // The scroll position is reset on the next tick, after Reposition has placed the new
            // rows.
            GameClient.Instance.NextTick(delegate {
                this.m_objDraggablePanel.ResetPosition();
            });
        }
    }

    protected override void OnRefresh(UISystem.Navigation op)
    {
        this.GetList(this.m_strType);
    }

    private void Update()
    {
        // Any type other than 1 highlights the right tab.
        if (this.m_strType == "1")
        {
            this.m_R.UpdateColor(false, true);
            this.m_L.UpdateColor(true, true);
        }
        else
        {
            this.m_R.UpdateColor(true, true);
            this.m_L.UpdateColor(false, true);
        }
    }
}
