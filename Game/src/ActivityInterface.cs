/*
 * Fetches the activity list from the server and builds one scrollable row per entry. Enter shows a
 * loading indicator on the tab controller until the reply arrives, and then InitData rebuilds the
 * grid. For each row InitData either uses a texture already cached in UserData or starts a
 * download, and it records the row under its picture name. OnAckGetPic later finds the row by that
 * name, fills in the picture and enables its button. The server clock label is refreshed every
 * half second, and grid spacing is recomputed one tick after each rebuild and whenever the screen
 * width changes.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class ActivityInterface : MonoBehaviour {
	public UIGrid m_objUIGrid;
	public GameObject m_objActivityPrefab;
	public UILabel m_labelServerTime;
	public UIWidget m_strechContainer;
	/// <summary>
	/// Rows keyed by picture file name. OnAckGetPic looks rows up by the last segment of the
	/// download URL, so the key must be exactly the "Pic" value.
	/// </summary>
	public Dictionary<string,GameObject> m_objActivity;
    /// <summary>
    /// Set to the entry count, then decremented for each entry whose picture is already cached or
    /// absent.
    /// </summary>
    private int m_n32Cnt;
	private DateTime m_serverT;
	private GameObject m_tabController;
	/// <summary>
	/// Last screen width seen by Update; it starts at 0, so the first frame always triggers a
	/// relayout.
	/// </summary>
	private int m_nWidthRecord;
	
	/// <summary>
	/// Path prefix placed in front of each "Pic" value to form its download address.
	/// </summary>
	private string m_strLaction= "/public/images/activity/";
	
	
	public void Init (GameObject controller) {
		m_tabController = controller;
	}
	
	public void Enter () {
		UISystem.Instance.StartLoading(m_tabController);
		GameServer.Instance.Request("activity.php?do=ActivityInfo",null,OnGetActivity);
	}
	
	private void OnGetActivity(GameServer.Response ret)
	{
		// Cleared before the success check, so a failed request also removes the loading
		// indicator.
		UISystem.Instance.OnLoadOK(m_tabController);
		if( !ret.Success )
			return;
		
		InitData(ret.Data);
	}
	
	private void ShowTime ()
	{
		DateTime dt = UserData.Instance.Now;
		m_labelServerTime.text = dt.Year.ToString() + "/" + dt.Month.ToString("00") + "/" + dt.Day.ToString("00") + "  "
			+ dt.Hour.ToString("00") + ":" + dt.Minute.ToString("00") + ":" + dt.Second.ToString("00");
	}

	public void InitData (LitJson.JsonData res)
	{
		//Delete all object first.
		int n32MaxCount = m_objUIGrid.transform.childCount;
		// Walks children from the last index down to 0. Destroy only takes effect at the end of
		// the frame, so DetachChildren below unparents them at once and the new rows are the only
		// ones the grid sees.
		while((--n32MaxCount) > -1)
		{
			Destroy(m_objUIGrid.transform.GetChild(n32MaxCount).gameObject);
		}
		m_objUIGrid.transform.DetachChildren();
        m_objUIGrid.transform.parent.GetComponent<UIDraggablePanel>().ResetPosition();
		
		// A fresh map, so a download that finishes later only updates a row if its name appears in
		// the new list.
		m_objActivity = new Dictionary<string, GameObject>();
		m_n32Cnt = res.Count;
		ShowTime();
		InvokeRepeating("ShowTime",0,0.5f);
		for(int i=0;i<res.Count;i++)
		{
			GameObject obj=GameObject.Instantiate(m_objActivityPrefab) as GameObject;
			ActivityPrefab act=obj.GetComponent<ActivityPrefab>();
			// Zero-padded index, e.g. entry 7 becomes "0007", so alphabetical order of row names
			// matches server order.
			obj.name=i.ToString("0000");
			if (res[i].Contains("Url")) {
				// A missing Url passes null, which SetUrl ignores; the row keeps an empty link and
				// clicks do nothing.
				act.SetUrl (res[i]["Url"].ToString());
			} else {
				act.SetUrl(null);
			}
			
			if (res[i].Contains("Pic"))
			{
				// With a cached texture the row is complete and clickable. Otherwise it starts
				// blank with its button disabled until OnAckGetPic delivers the picture.
				if(UserData.Instance.m_objTextureData.ContainsKey(res[i]["Pic"].ToString()))
				{
					--m_n32Cnt;
				    act.Init(UserData.Instance.m_objTextureData[res[i]["Pic"].ToString()], m_strechContainer);
                    act.SetButton (true);
				}
				else
				{
					act.Init(null, m_strechContainer);
					WebRequest.GetUrl(m_strLaction + res[i]["Pic"].ToString(),OnAckGetPic);
                    act.SetButton (false);
				}
				if(!m_objActivity.ContainsKey(res[i]["Pic"].ToString()))
				{
				    m_objActivity.Add (res[i]["Pic"].ToString(),obj);
				}
				else
				{
					// A repeated Pic value drops this row before it is parented. The first row
					// with that name is the one that receives the texture.
					Destroy(obj);
					continue;
				}
			}
			else
			{
				--m_n32Cnt;
				act.Init(null, m_strechContainer);
                act.SetButton (true);
			}
			
			// Only rows that reach this point join the grid.
			obj.transform.parent=m_objUIGrid.transform;
			obj.transform.localPosition=new Vector3(0f,0f,-1f);
			obj.transform.localScale=Vector3.one;
			
		}
		
		// Deferred one tick so the new rows are in place before reading Height. Cell height is the
		// first row's Height plus 5 units of spacing.
		GameClient.Instance.NextTick(
		() => {
            if(m_objUIGrid.transform.childCount > 0)
				m_objUIGrid.cellHeight = m_objUIGrid.GetComponentInChildren<ActivityPrefab>().Height + 5;
			m_objUIGrid.Reposition();
		});
	}

    private void OnAckGetPic(WWW www)
    {
        if (!string.IsNullOrEmpty(www.error))
        {
            // A failed download is only logged; that row stays blank with its button disabled.
            DebugLog.Log(www.error);
            return;
        }
        
        if (www.texture != null)
        {
            // Takes the file name from the URL, e.g. ".../activity/a.png" gives "a.png", matching
            // the key InitData used.
            string[] s = www.url.Split(new char[] { '/', '\\' });
            string szName = s[s.Length - 1];

            // Cached so the next InitData can use the texture without downloading.
            UserData.Instance.AddTexture(szName, www.texture);
            // Null only if InitData has never run.
            if (m_objActivity != null)
            {
                if (m_objActivity.ContainsKey(szName))
                {
                    ActivityPrefab act = m_objActivity[szName].GetComponent<ActivityPrefab>();
                    act.Init(www.texture, m_strechContainer);
                    act.SetButton (true);
                }
            }
            else
            {
                DebugLog.Log("activity interface is destroy");
            }
        }
    }
	
	void Update()
	{
		// Relayout happens only on frames where the screen width changed.
		if(Screen.width == m_nWidthRecord)
			return;
		m_nWidthRecord = Screen.width;
		
		GameClient.Instance.NextTick(
		() => {
            if(m_objUIGrid.transform.childCount > 0)
				m_objUIGrid.cellHeight = m_objUIGrid.GetComponentInChildren<ActivityPrefab>().Height + 5;
			m_objUIGrid.Reposition();
		});
			
	}
}
