/*
 * Fills one king rank row from a JSON entry and keeps the entry for the name, rank and uid
 * getters. The win rate is Win times 100 over Win plus Lose, in integer division. Every frame,
 * Update sizes the two box colliders from the background sprite's scale.
 */
using LitJson;
using System;
using UnityEngine;

public class KingRankTarget : MonoBehaviour
{
    public UISprite m_objBackground;
    public UILabel m_labelName;
    public UILabel m_labelLevel;
    public UILabel m_labelRate;
    public UILabel m_labelCnt;
    public UILabel m_labelRank;
    public UITexture m_objHeaderTex;
    public BoxCollider m_objBigCollider;
    public BoxCollider m_objSmallCollider;
    private JsonData m_JsData;

    public string GetNickName()
    {
        return this.m_JsData["NickName"].ToString();
    }

    public string GetRank()
    {
        return this.m_JsData["Rank"].ToString();
    }

    public string GetUid()
    {
        return this.m_JsData["Uid"].ToString();
    }

    public void Init(JsonData data)
    {
        this.m_JsData = data;
        this.m_labelName.text = data["NickName"].ToString();
        this.m_labelLevel.text = data["Level"].ToString();
        int gameCount = int.Parse(data["Win"].ToString()) + int.Parse(data["Lose"].ToString());
        // With no games the rate shows -- and the division is skipped; 7 wins and 3 losses give
        // 700 / 10 = 70%, and 2 wins and 1 loss give 200 / 3 = 66%.
        if ((int.Parse(data["Win"].ToString()) == 0) && (int.Parse(data["Lose"].ToString()) == 0))
        {
            this.m_labelRate.text = "--";
        }
        else
        {
            this.m_labelRate.text = (((int.Parse(data["Win"].ToString()) * 100) / gameCount)).ToString() + "%";
        }
        this.m_labelCnt.text = gameCount.ToString();
        this.m_labelRank.text = data["Rank"].ToString();
        ResourceSystem.LoadAsync(Common.GetCardHeadPath(data["Avatar"].ToString(), data["Sex"].ToString()), delegate (UnityEngine.Object texture) {
            this.m_objHeaderTex.mainTexture = texture as Texture;
        });
    }

    private void Update()
    {
        // The big collider follows the background width and is 20 taller, with its centre at half
        // that width and height 10; the small collider is centred on its own width.
        this.m_objBigCollider.size = new Vector3(this.m_objBackground.transform.localScale.x, this.m_objBackground.transform.localScale.y + 20f, this.m_objBigCollider.size.z);
        this.m_objBigCollider.center = new Vector3(this.m_objBackground.transform.localScale.x / 2f, 10f, this.m_objBigCollider.center.z);
        this.m_objSmallCollider.center = new Vector3(this.m_objSmallCollider.size.x / 2f, this.m_objSmallCollider.center.y, this.m_objSmallCollider.center.z);
    }
}
