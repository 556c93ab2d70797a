/*
 * Shows a star count on a fixed set of star objects. With no sprite names set it hides the surplus
 * stars and can re-centre the visible ones; with both sprite names set every star stays visible
 * and only its sprite changes.
 */
using UnityEngine;

public class StarNumManager : MonoBehaviour 
{
	public GameObject[] m_objStars;
	public string star1;
    public string star2;
	
	private Vector3[] m_vecPosRecords;
	
	/// <summary>
	/// Stores each star's editor-set position once, since reposition moves the stars and later
	/// layouts need the original slots.
	/// </summary>
	void Awake()
	{
		int starCount = m_objStars.Length;
		if (starCount < 1)
			return;
		m_vecPosRecords = new Vector3[starCount];
		while(--starCount > -1)
			m_vecPosRecords[starCount] = m_objStars[starCount].transform.localPosition;
	}
	
	public void setStarNum(int num)
	{
		setStarNum(num, false);
	}
	
	public void setStarNum(int num, bool reposition)
	{
        // When both sprite names are set, the two-sprite mode is used and reposition is ignored.
        if (!string.IsNullOrEmpty(star1) && !string.IsNullOrEmpty(star2))
        {
            setStar(num);
			return;
        }
		int allMax = m_objStars.Length;
		// The count is capped at the number of star objects.
		int min = num > allMax ? allMax : num;
        for (int i = 0; i < min; ++i)
		{
            m_objStars[i].SetActive(true);
		}
		
        if (min < allMax)
		{
            for (int i = min; i < allMax; ++i)
			{
                m_objStars[i].SetActive(false);
			}
		}
		
		if (reposition)
		{
			if (m_vecPosRecords == null)
				return;
			else if (min > allMax)
				return;
			// Each visible star moves to the average of emptyNum+1 consecutive slots, e.g. 5 slots
			// and 3 stars place star 0 at the mean of slots 0 to 2, which centres the group.
			int emptyNum = allMax - min;
			for (int i = 0; i < min; ++i)
			{
				Vector3 position = Vector3.zero;
				for (int j = i; j < (i + emptyNum + 1); ++j)
					position += m_vecPosRecords[j];
				m_objStars[i].transform.localPosition = position / (emptyNum + 1);
			}
		}
	}

    private void setStar(int num)
    {
        // The first num stars get the star1 sprite and the rest get star2, e.g. num 2 of 5 gives
        // two star1 and three star2.
        int min = num > m_objStars.Length ? m_objStars.Length : num;
     

        for (int i = 0; i < min; ++i)
        {
            UISprite starSprite = m_objStars[i].GetComponent<UISprite>();
            starSprite.spriteName = star1;
            m_objStars[i].SetActive(true);
        }

        if (min < m_objStars.Length)
        {
            for (int i = min; i < m_objStars.Length; ++i)
            {
                UISprite starSprite = m_objStars[i].GetComponent<UISprite>();
                starSprite.spriteName = star2;
                m_objStars[i].SetActive(true);
            }
        }
    }
}
