/*
 * One cell of the roulette ring. Init, given the parent interface and a ring index, loads the
 * card's head icon (or a fixed texture for cards under three stars), tints the race bars, and
 * places the cell on the rectangle outlined by the parent's Corner, Width and Height. LightUP and
 * HightLight change its highlighting; clicks either bet on m_nBetID or, outside single-bet mode,
 * show the card's details. OnRefreshTokens, broadcast by the parent, syncs the shown stake.
 */
using UnityEngine;

public class RouletteItem : MonoBehaviour 
{
    public float m_fWidth = 71;
    
    public UITexture m_pobjIcon;
    public StringIDLabel m_pobjBetCount;
    public UISprite m_pobjFlag;
    public UISprite[] m_pobjRaceBar;
    [HideInInspector]
    public int m_nCardID;
    [HideInInspector]
    public int m_nBetID;
    private int m_nIndex;
    private bool m_bIsCard = true;

    private TweenScale m_pobjTweener;
    private Vector3 m_vec3Postion;
    private RouletteInterface m_pobjParent;

    /// <summary>
    /// Race bar colours: Race is parsed as a 1-based index into this array, and cards under three
    /// stars use the last entry.
    /// </summary>
    Color[] m_szColors = { new Color(0.67f, 0.596f, 0.235f, 1), new Color(0.4f, 0.627f, 0.196f, 1), new Color(0.53f, 0.267f, 0.1176f, 1), new Color(0.141f, 0.478f, 0.5647f, 1), new Color(0.486f, 0.039f, 0.07f, 1)};

    // Use this for initialization
    public void Init(RouletteInterface parent, int index)
    {
        m_nIndex = index;
        m_pobjParent = parent;        
        m_pobjTweener = GetComponent<TweenScale>();

        //cardData
        CardData card = CardDataBase.Instance.GetCardForID(m_nCardID.ToString());
        //card Icon
        ResourceSystem.LoadAsync(Common.GetCardHeadPath(m_nCardID.ToString()), (asset) => {
            m_pobjIcon.mainTexture = asset as Texture;
        });
        //card race
        for (int i = 0; i < m_pobjRaceBar.Length; ++i )
        {
            m_pobjRaceBar[i].color = m_szColors[int.Parse(card.Race) - 1];
            if(card.Star < 3)
            {
                m_pobjRaceBar[i].color = m_szColors[4];
            }

        }
        //card star
        if(card.Star < 3)
        {
            // Cards under three stars are not treated as cards: clicks skip the details view and
            // the flag sprite is hidden.
            m_bIsCard = false;
            int iconId = 0;
            if(m_nCardID == 8008)
                iconId = 17;
            else
                iconId = 19;
            ResourceSystem.LoadAsync("Imgs/AchievementTex/" + iconId, (asset) => {
                m_pobjIcon.mainTexture = asset as Texture;
            });
            m_pobjFlag.gameObject.SetActive(false);
        }
        else
        {
            // Flag sprite named from race and star, e.g. Race "2" and Star 4 give "2_4".
            string spriteName = card.Race + "_" + card.Star;
            m_pobjFlag.spriteName = spriteName;
        }
                        
        Vector3 position = Vector3.zero;
        
        // Walks the ring clockwise from just above the left side's middle. With Width 8, Height 7
        // and 71-unit cells: index 0 sits at (-248.5, 71), index 2 at the top-left corner (-248.5,
        // 213), index 9 top-right (248.5, 213), index 15 bottom-right (248.5, -213), index 22
        // bottom-left (-248.5, -213), and index 25 back at (-248.5, 0).
        if(index < m_pobjParent.Corner[0] || index >= m_pobjParent.Corner[3])			// 左
        {
            position.x = -(m_pobjParent.Width-1) / 2.0f * m_fWidth;
            if(index < m_pobjParent.Corner[0])
            {
                position.y = (index + 1) * m_fWidth;
            }else
            {
                position.y = (index + 1 - m_pobjParent.Corner[3] - (m_pobjParent.Height-1)/2.0f) * m_fWidth;   
            }
        }else if(index < m_pobjParent.Corner[1])			// 上
        {			
            position.x = (index + 1 - m_pobjParent.Corner[0] - (m_pobjParent.Width-1)/2.0f) * m_fWidth;
            position.y = (m_pobjParent.Height-1) / 2.0f * m_fWidth;
        }else if(index < m_pobjParent.Corner[2])			// 右   
        {					
            position.x = (m_pobjParent.Width-1) / 2.0f * m_fWidth;
            position.y = -(index + 1 - m_pobjParent.Corner[1] - (m_pobjParent.Height-1)/2.0f) * m_fWidth;
        }else if(index < m_pobjParent.Corner[3])				// 下
        {
            position.x = -(index + 1 - m_pobjParent.Corner[2] - (m_pobjParent.Width-1)/2.0f) * m_fWidth;
            position.y = -(m_pobjParent.Height-1) / 2.0f * m_fWidth;
        }
                
        // The resting position is kept so LightUP can return the cell after shifting it in z.
        m_vec3Postion = position;		
        transform.localPosition = position;
    }

    public void LightUP(bool enable)
    {
        if(enable)
        {
            // Drops any deferred reset from an earlier LightUP(false) so it cannot undo this
            // highlight when the tween finishes.
            m_pobjTweener.onFinished = null;

            transform.localPosition = m_vec3Postion + new Vector3(0, 0, -5);
            m_pobjTweener.Play(true);   
            m_pobjIcon.color = new Color(1f, 1f, 1f, 1f);
            m_pobjFlag.alpha = 0.5f;

            if(m_pobjParent != null)
            {
                // The roller's effect follows the lit cell.
                m_pobjParent.Roller.m_pobjEffect.transform.localPosition = transform.localPosition;
            }
        }else
        {
            // While the scale tween is still playing forward, the reset waits for it to finish and
            // then plays it back; otherwise the cell is reset at once.
            if(m_pobjTweener.enabled && m_pobjTweener.direction == AnimationOrTween.Direction.Forward)
            {
                m_pobjTweener.onFinished = (UITweener tween) => {
                    transform.localPosition = m_vec3Postion;
                    m_pobjTweener.Play(false);
                    m_pobjIcon.color = new Color(0.5f, 0.5f, 0.5f, 1f);
                    m_pobjFlag.alpha = 1.0f;
                };
            }else{
                transform.localPosition = m_vec3Postion;
                m_pobjTweener.Play(false);   
                m_pobjIcon.color = new Color(0.5f, 0.5f, 0.5f, 1f);
                m_pobjFlag.alpha = 1.0f;
            }
        }
    }
    
    public void HightLight(bool flag)
    {
        if (flag)
        {
            m_pobjIcon.color = new Color(1f, 1f, 1f, 1f);
        }
        else
        {
            m_pobjIcon.color = new Color(0.5f, 0.5f, 0.5f, 1f);
        }

    }

    public void SetBetToken(int count)
    {
        if( count <= 0) { return; }
        // The count label's parent holds the badge, so that is what gets shown or hidden; zero or
        // less leaves it as is.
        m_pobjBetCount.transform.parent.gameObject.SetActive(true);
        m_pobjBetCount.text = count.ToString();
    }

    public void Clear()
    {
        m_pobjBetCount.transform.parent.gameObject.SetActive(false);
        m_pobjBetCount.text = string.Empty;
        LightUP(false);
    }

    void OnClick()
    {
        if(m_pobjParent != null)
        {   
            // Outside single-bet mode a click only shows details, and only for real cards.
            if (!m_pobjParent.Panel.InSingleBet)
            {
                if (m_bIsCard)
                {
                    TiptopCardRuneDetails.ShowBaseCard(m_nCardID.ToString());
                }
                return;
            }
            SetBetToken(m_pobjParent.Bet(m_nBetID));
        }
    }

    void OnRefreshTokens()
    {
        if(m_pobjParent != null && m_pobjParent.m_dictBetTable.ContainsKey(m_nBetID))
        {
            SetBetToken(m_pobjParent.m_dictBetTable[m_nBetID]);
        }else
        {
            m_pobjBetCount.transform.parent.gameObject.SetActive(false);
        }
    }
}
