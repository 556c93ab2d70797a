/*
 * Shows one competitor row. Init fills the name, level, win rate, battle count, rank badge, avatar
 * and chip icon from one competitor JSON object, and keeps both the object and the owning screen.
 * Clicking the row highlights it and notifies the screen, which calls Cancel on the previously
 * selected row. GetUid supplies the fight target and the avatar lookup.
 */
using UnityEngine;
using LitJson;
using System;


public class FreeBattleTarget : MonoBehaviour {

    public UISprite m_objBackground;
    public UISprite m_sprLeftBG;
    public GameObject m_objHighlight;
    
    public UILabel m_labelName;
    public UILabel m_labelLevel;
    public UILabel m_labelRate;
    public UILabel m_labelCnt;
    public UILabel m_labelRank;
    public UITexture m_objHeaderTex;
	public UISprite m_objChip;

    private JsonData m_JsData = null;
    private FreeBattle m_objInterfaceScript = null;



    public void Init(JsonData data, FreeBattle script)
    {
        m_JsData = data;
        m_objInterfaceScript = script;


		m_labelName.text = data["NickName"].ToString();
		
		m_labelLevel.text = ""+ data["Level"].ToString();
		
        // The total is wins plus losses. The rate is an integer percent that truncates: 2 wins and
        // 1 loss gives 200/3 = 66%. When both counts are zero it shows "--", which avoids dividing
        // by zero.
        int iAllCnt = int.Parse(data["Win"].ToString()) + int.Parse(data["Lose"].ToString());
        if( int.Parse(data["Win"].ToString()) == 0 &&int.Parse(data["Lose"].ToString()) == 0 ){
			m_labelRate.text = "--";
        }
        else {
            m_labelRate.text = (int.Parse(data["Win"].ToString()) * 100 / iAllCnt).ToString() + "%";

        }

        m_labelCnt.text = iAllCnt.ToString();

        string strRank = data["Rank"].ToString();
        m_labelRank.text = strRank;

        // Ranks "1" to "3" have their own badge sprite; any other string, including "10", uses
        // icon_rank_4.
        switch (strRank)
        {
            case "1":
            case "2":
            case "3":
                m_sprLeftBG.spriteName = "icon_rank_" + m_labelRank.text;
                break;

            default:
                m_sprLeftBG.spriteName = "icon_rank_4";
                break;
        }
		// The avatar loads asynchronously; the texture is assigned only when the callback fires.
		ResourceSystem.LoadAsync(Common.GetCardHeadPath(data["Avatar"].ToString(),data["Sex"].ToString()),(UnityEngine.Object texture)=>{
			m_objHeaderTex.mainTexture = texture as Texture;
        });


		// The chip icon is only ever hidden here, never shown; when the flag is true it keeps its
		// prefab state.
		if(!(bool)(data["Chip"]))
		{
			m_objChip.gameObject.SetActive(false);
		}


    }


    public void Cancel()
    {
        m_objHighlight.SetActive(false);
    }

    public string GetUid()
    {
        // Returns null before Init has been called.
        return (m_JsData == null) ? null : m_JsData["Uid"].ToString();
    }


    public void OnClickRecord()
    {
        m_objHighlight.SetActive(true);
        // The highlight is turned on first; the owner then turns off the previous row's highlight.
        m_objInterfaceScript.SelectRecord(this);
    }
    
    private void OnClickAvatar()
    {
		PlayerInfo.ShowOther(GetUid(),true);
    }
}
