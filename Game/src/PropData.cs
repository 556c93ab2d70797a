/*
 * Wraps one prop's JSON object and reads its fields on demand, parsing numeric fields on every
 * read after stripping double quotes.
 */
using UnityEngine;
using System;
using LitJson;

public class PropData
{
    JsonData m_pobjData;

    public PropData(JsonData data)
    {
        m_pobjData = data;
    }

    //道具ID
    public string PropId
    {
        get { return m_pobjData["PropId"].ToString(); }
    }

    //名字
    public string Name
    {
        get { return m_pobjData["Name"].ToString(); }
    }

    //价格
    public int Price
    {
        // Quotes are removed first, so a value serialized as "\"120\"" parses to 120; a
        // non-numeric value throws FormatException.
        get { return Int32.Parse(m_pobjData["Price"].ToString().Replace("\"", string.Empty)); }
    }

    //类型
    public int Type
    {
        get { return Int32.Parse(m_pobjData["Type"].ToString().Replace("\"", string.Empty)); }
    }

    //描述
    public string Description
    {
        get { return m_pobjData["Description"].ToString(); }
    }

    //最大数量
    public int MaxNum
    {
        get { return Int32.Parse(m_pobjData["MaxNum"].ToString().Replace("\"", string.Empty)); }
    }
}
