/*
 * Fills a player card from a JSON record with name, win rate, rank and head texture. Every frame
 * it also sizes the large collider to the background sprite's scale and keeps the small collider's
 * center at half its width.
 */
using UnityEngine;
using LitJson;

public class PlayerInfoTarget : MonoBehaviour 
{
	public UILabel m_lableName;
	public UILabel m_labelRate;
	public UILabel m_labelRank;
    public BoxCollider m_objBigCollider;
    public BoxCollider m_objSmallCollider;	
	public UITexture m_texHead;
	public UISprite m_objBackground;
	
    public void Init(JsonData data)
    {
        m_lableName.text = data["NickName"].ToString();

        int win = int.Parse(data["Win"].ToString());
        int lose = int.Parse(data["Lose"].ToString());
		
		// With no games played the rate is shown as 0% instead of dividing by zero.
		if(win == 0 && lose == 0)
		{
			m_labelRate.text = "0%";
		}
		else
		{
			// Integer arithmetic truncates: 2 wins and 1 loss give 200 / 3 = 66%.
			m_labelRate.text = (win * 100 / (win + lose)).ToString() + "%";
		}

        m_labelRank.text = data["Rank"].ToString();

        string avatar = string.Empty;

        ResourceSystem.LoadAsync(Common.GetCardHeadPath(data["Avatar"].ToString(), data["Sex"].ToString()), delegate(Object texture)
        {
            m_texHead.mainTexture = texture as Texture;
        });
    }

    void Update()
    {
        // The height is padded by 20 and the center is put at x = width / 2, y = 10, so the box
        // starts at x 0 and the padding is split evenly above and below.
        m_objBigCollider.size = new Vector3(m_objBackground.transform.localScale.x, m_objBackground.transform.localScale.y+20, m_objBigCollider.size.z );
        m_objBigCollider.center = new Vector3(m_objBackground.transform.localScale.x/2, 10, m_objBigCollider.center.z );

        m_objSmallCollider.center = new Vector3(m_objSmallCollider.size.x / 2, m_objSmallCollider.center.y, m_objSmallCollider.center.z);
    }
}
