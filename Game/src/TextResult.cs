/*
 * Fills a localized StringIDLabel with a fight message. Names are wrapped in NGUI color tags
 * before formatting.
 */
using UnityEngine;

public class TextResult : MonoBehaviour
{
    public StringIDLabel m_strID;
    private string[] m_strAttackResult = new string[4];
    

    void Awake()
    {
    }

    /// <summary>
    /// id picks one of four message keys and must be 0 to 3; any other value fails the array
    /// lookup.
    /// </summary>
    public void SetText(string atkleft,string atkright,int id)
    {
        m_strAttackResult[0] = "corpsFightInfo1";
        m_strAttackResult[1] = "corpsFightInfo2";
        m_strAttackResult[2] = "corpsFightInfo3";
        m_strAttackResult[3] = "corpsFightInfo7";
        string result = "";
        m_strID.stringID = m_strAttackResult[id];
        
        // Ids 0, 1 and 3 take two arguments: the right name first, then the left one.
        if (id == 0 || id == 1 || id == 3)
        {
            m_strID.stringID = m_strAttackResult[id];
            result = "[ff0000]"+atkright+"[-]";
            string left = "[00ff00]" + atkleft + "[-]";
            string[] obj = new string[2];
            obj[0] = result;
            obj[1] = left;

            m_strID.Format(obj);

            
        }
        else
        {
            m_strID.stringID = m_strAttackResult[id];
            string[] obj = new string[1];
            // Id 2 takes one argument: the right name if given, else the left one. With both names
            // null, the argument stays null.
            if (null != atkright)
                obj[0] = "[ff0000]" + atkright + "[-]";
            else if (null != atkleft)
                obj[0] = "[00ff00]" + atkleft + "[-]";

            m_strID.Format(obj);



        }
    }

    public void SetText(string result,int win)
    {
        m_strID.stringID = "corpsFightInfo6";
        string[] obj = new string[1];
        // A win of 1 or 2 picks one of the two colors. Any other value formats with a null
        // argument.
        if(1==win)
            obj[0] = "[00ff00]"+result+"[-]";
        else if(2==win)
            obj[0] = "[ff0000]"+result+"[-]";


        m_strID.Format(obj);
    }



	void OnDestroy()
	{
		GameObject.Destroy (gameObject);
	}
	
}
