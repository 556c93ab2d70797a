/*
 * Runs the arena screen. On each load it shows or hides two objects and disables their parent
 * buttons according to the player's level, then raises the arena guide event. Each click handler
 * opens one arena sub-window by resource path, and the back handler returns through UISystem.
 */
using UnityEngine;

public class ArenaInterface : UILayer
{
    public GameObject[] m_objButtons = new GameObject[5];
    public GameObject[] m_objLevels = new GameObject[2]; 

    protected override void OnLoad(UISystem.Navigation op)
    {
      
        // Three tiers by level: at 30 or more both objects are hidden; from 15 to 29 only the
        // first is shown and its parent button disabled; below 15 both are shown and both parent
        // buttons disabled. A level of 20, for example, takes the middle branch.
        if (UserData.Instance.Info.Level >= 30)
        {
            m_objLevels[0].SetActive(false);   
            m_objLevels[1].SetActive(false);   

        }
        else if (UserData.Instance.Info.Level >= 15)
        {
            m_objLevels[0].SetActive(true);   
            m_objLevels[1].SetActive(false);   
            m_objLevels[0].transform.parent.GetComponent<UIButton>().isEnabled = false;
        }
        else
        {
            m_objLevels[0].SetActive(true);
            m_objLevels[1].SetActive(true);
            m_objLevels[0].transform.parent.GetComponent<UIButton>().isEnabled = false;
            m_objLevels[1].transform.parent.GetComponent<UIButton>().isEnabled = false;
        } 
        // Raised on every load, after the gating above.
        Singleton<GuideSystem>.Instance.OnEvent(GuideEvent.EnterArena);
    }

    void OnClickFreeBattle()
    {
        UISystem.Instance.CreateWindow("GUI/Arena/FreeBattle/FreeBattle");
    }

    void OnClickRankBattle()
    {
        UISystem.Instance.CreateWindow("GUI/Arena/RankBattle/RankBattle");
    }

    void OnClickMelleBattle()
    {
        UISystem.Instance.CreateWindow("GUI/Arena/Tournament/TournamentMainInterface");
    }

    void OnClickLegionsBattle()
    {
        UISystem.Instance.CreateWindow("GUI/Arena/LegionsBattle/LegionsBattle");
    }

    void OnClickDungeon()
    {
        UISystem.Instance.CreateWindow("GUI/Arena/Dungeon/DungeonMain");
    }


    private void OnBackButton()
    {
        UISystem.Instance.Backward(gameObject);
    }
}
