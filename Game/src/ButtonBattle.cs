/*
 * Configures one level button inside a stage from the player's star count, comparing it with the
 * level index given earlier through SetLevel. Levels below the star count show the finish mark,
 * the level equal to it stays clickable, and levels above it are grayed. In nightmare maps with a
 * bonus card, the finish mark is replaced by a card chip whose portrait loads asynchronously.
 */
using UnityEngine;

public class ButtonBattle : MonoBehaviour
{
    public UISprite m_pobjBackground;
    public UITexture m_pobjFinish;
    public UISprite m_pobjExtra;
    public StringIDLabel m_pobjOption;
    public GameObject m_pobjChip;
    public UITexture m_texCard;
    public StarNumManager m_stars;

    private int m_n32Level;

    /// <summary>
    /// Must be called before Init, which reads the level data for this index and compares the star
    /// count against it.
    /// </summary>
    public void SetLevel(int n32Level)
    {
        m_n32Level = n32Level;
    }

    public void Init(MapDataBase.StageData stageData, int n32Star)
    {
        MapDataBase.Level levelData = stageData.GetLevel(m_n32Level);
        Common.setGrayColor(gameObject, false);

        // The extra marker stays visible only for a FirstBlood level not yet passed, e.g. level 2
        // with 1 or 2 stars.
        if (!levelData.FirstBlood || n32Star > m_n32Level)
        {
            m_pobjExtra.gameObject.SetActive(false);
        }
        
        if (n32Star <= m_n32Level)
        {
            m_pobjFinish.gameObject.SetActive(false);
        }

        if (n32Star < m_n32Level)
        {
            Common.setGrayColor(gameObject, true);
        }

        // Only the level matching the star count accepts clicks. Every other button loses its
        // collider and has its UIButtonMessage removed.
        if (n32Star == m_n32Level)
        {
            GetComponent<Collider>().enabled = true;
        }
        else
        {
            GetComponent<Collider>().enabled = false;
            Destroy(GetComponent<UIButtonMessage>());
        }

        m_pobjOption.text = levelData.AchievementText;

        int n32ChipLevel = m_n32Level;
        string strItemDescription = levelData.BonusChip;
        // A chip needs a nightmare map and a BonusChip id that is neither empty nor "0".
        bool bonusChipApplies = UserData.UserMapStageManager.IsMapNightmare(stageData.MapID) 
                         && !string.IsNullOrEmpty(strItemDescription) 
                         && strItemDescription != "0";

        
        // Check if is available to get a Bonus Card
        if (!bonusChipApplies)
        {
            m_pobjChip.gameObject.SetActive(false);
        }
        else
        {
            // Once a chip applies, the finish mark is hidden whatever the stars.
            m_pobjFinish.gameObject.SetActive(false);
            
            bool chipHidden = false;
            switch (n32ChipLevel)
            {
            case 0:
                chipHidden = true;
                m_pobjChip.gameObject.SetActive(false);
                break;
            case 1:
                // Level 1 shows its chip only with 1 or 2 stars, and only when level 2 is
                // FirstBlood. With 0 stars, or 3 and more, the chip is hidden.
                bool rowHidesChip = n32Star < n32ChipLevel || n32Star - n32ChipLevel > 1 || !stageData.GetLevel(n32ChipLevel + 1).FirstBlood;
                chipHidden = rowHidesChip;
                if (rowHidesChip)
                {
                    m_pobjChip.gameObject.SetActive(false);
                }
                break;
            default:
                // Other levels show the chip once passed; e.g. level 3 needs 4 or more stars.
                if ((chipHidden = n32Star <= n32ChipLevel))
                {
                    m_pobjChip.gameObject.SetActive(false);
                }
                break;
            }
            
            if (!chipHidden)
            {
                // The portrait arrives later through the callback. The star row falls back to 0
                // when the card id is unknown.
                ResourceSystem.LoadAsync(Common.GetCardHeadPath(strItemDescription), delegate(UnityEngine.Object tex) {
                    m_texCard.mainTexture = tex as Texture;
                });
                
                CardData itemById = CardDataBase.Instance.GetCardForID(strItemDescription);
                m_stars.setStarNum(itemById != null ? itemById.Star : 0);
            }
        }
    }
}
