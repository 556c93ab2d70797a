/*
 * Fills one battle-log row from its JSON entry: name, score, challenger and time text, an avatar
 * loaded asynchronously from Avatar and Sex, and a win or loss flag. The entry's BattleId and
 * replay Url are kept so that clicking the row opens the battle ground window and replays that
 * record.
 */
using System;
using System.Security.Cryptography;
using UnityEngine;
using LitJson;
using System.Security.Cryptography.X509Certificates;

public class ArenakingFightRecordItem : MonoBehaviour {

    private string m_strUrl = string.Empty;
    private string m_strID = string.Empty;
    private string m_strOUid = string.Empty;

    public UISprite m_objBackground;

    public UILabel m_labelName;
    public UILabel m_labelPoints;
    public UILabel m_labelRank;
    public UILabel m_labelTime;
    public UITexture m_objHeaderTex;

    public BoxCollider m_objBigCollider;
    public BoxCollider m_objSmallCollider;

    public GameObject m_objWinFlag;
    public GameObject m_objFailFlag;

    private JsonData m_JsData;

    public string GetNickName()
    {
        return m_JsData["NickName"].ToString();
    }

    public void Init(JsonData data)
    {
        m_JsData = data;
        m_strID = data["BattleId"].ToString();

        m_labelName.text = data["NickName"].ToString();
        m_labelRank.text = data["Score"].ToString();
        m_labelPoints.text = data["Challenger"].ToString();
        m_labelTime.text = data["Time"].ToString();

        ResourceSystem.LoadAsync(Common.GetCardHeadPath(data["Avatar"].ToString(), data["Sex"].ToString()), delegate(UnityEngine.Object texture)
        {
            m_objHeaderTex.mainTexture = texture as Texture;
        });

        // IsWin "1" shows the win flag, "2" the loss flag, and any other value hides both.
        string strWin = data["IsWin"].ToString();
        if (strWin == "1")
        {
            m_objWinFlag.SetActive(true);
            m_objFailFlag.SetActive(false);
        }
        else if (strWin == "2")
        {
            m_objWinFlag.SetActive(false);
            m_objFailFlag.SetActive(true);
        }
        else
        {
            m_objWinFlag.SetActive(false);
            m_objFailFlag.SetActive(false);
        }
        m_strUrl = data["Url"].ToString();
    }

    public void OnClickRecord()
    {
        // Before Init the ID is empty, so a click does nothing; the replay's finish callback is
        // empty, so its result is ignored.
        if ((String.IsNullOrEmpty(m_strID)))
        {
            return;
        }
        UISystem.Instance.CreateWindow("GUI/Battle/BattleGround",
            delegate(UILayer layer)
            {
                BattleGroundBase bg = layer.GetComponent<BattleGroundBase>();
                bg.StartStageRecord(m_strUrl, delegate(bool bWin, JsonData result){});
            });
    }
}
