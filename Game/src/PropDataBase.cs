/*
 * Keeps every prop's JSON keyed by PropId, as a singleton filled from the server. checkNetGetProps
 * fetches only when nothing is loaded, while Refresh always fetches and queues a callback.
 * NetRGetAllProps rebuilds the dictionary and runs the queued callbacks once.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;
using System;


public class PropDataBase : Singleton<PropDataBase>
{

    private bool m_bLoaded;
    private Dictionary< string, JsonData> m_dictProp = new Dictionary<string, JsonData>();
    private System.Action<GameServer.Response> m_pfunOnUpdated;

    public bool IsLoaded
	{
		get{ return m_bLoaded; }
	}

    public PropDataBase()
    {

    }
    /// <summary>
    /// A null ID and an unknown ID both return null.
    /// </summary>
    public JsonData GetPropForID(string PropID)
    {
        if (PropID == null)
        {
            return null;
        }
        if (m_dictProp.ContainsKey(PropID))
        {
            return m_dictProp[PropID];
        }
        return null;
    }

    public PropData GetPropDataForID(string PropID)
    {

        JsonData result = GetPropForID(PropID);
        if (result == null)
        {
            return null;
        }
        else
        {
            return new PropData(result);
        }
    }

	public void checkNetGetProps()
	{
		if(!m_bLoaded)
		{
			NetSGetAllProps();
		}
		
	}

	public void Refresh(System.Action<GameServer.Response> callback)
	{
		m_pfunOnUpdated += callback;
		NetSGetAllProps();
	}

	
	private void NetSGetAllProps()
	{
		// Stays false until a reply succeeds, while the existing dictionary still answers lookups
		// in the meantime.
		m_bLoaded = false;
		GameServer.Instance.Request("prop.php?do=GetAllProp", null,NetRGetAllProps);
	}
	
	
	private void NetRGetAllProps(GameServer.Response res)
    {
        if (res.Success)
        {
			m_bLoaded = true;
			m_dictProp.Clear();
			// Props are read from data.Props in the response body; a repeated PropId makes Add
			// throw.
			JsonData propList = res.Body["data"]["Props"];
			m_dictProp = new Dictionary<string, JsonData>();
			for(int i = 0;i<propList.Count;i++)
			{
				JsonData propData = propList[i];
                m_dictProp.Add(propData["PropId"].ToString(), propData);
			}
        }
        // Runs on failure too, and also after a request started by checkNetGetProps, since queued
        // callbacks wait for any reply.
        if (m_pfunOnUpdated != null)
        {
            m_pfunOnUpdated(res);
            m_pfunOnUpdated = null;
        }
    }
}
