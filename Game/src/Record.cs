/*
 * One entry in the update-notes list: Init fills the title label and keeps the body text and the
 * owning interface, and a click passes both to that interface's ShowContent, doing nothing if no
 * interface was set.
 */
using UnityEngine;
using System;

public class Record : MonoBehaviour {
    public  UILabel     m_objRecordName;

    protected String    m_strContent;
    protected GameObject    m_objInterface;

    public void Init(LitJson.JsonData data, GameObject obj)
    {
        m_objInterface = obj;

        m_objRecordName.text = data["Title"].ToString();
        m_strContent = data["Content"].ToString();
    }

    void OnClickRecord()
    {
        if (m_objInterface == null)
        {
            return;
        }

        m_objInterface.GetComponent<UpdateRecordInterface>().ShowContent(m_strContent, m_objRecordName.text);
    }
}
