/*
 * Shows the player's dungeon progress and runs the sweep flow. Each load, refresh or finished
 * sweep requests GetUserDungeon, and OnUserDungeon rebuilds the floor labels, the person marker
 * and the floor bar from CurrentLayer. A sweep goes OnClickSweep, then OnGetSweep, which stores
 * the reply, hides the floor view, plays an animation and locks the buttons. AniOver then opens a
 * ShowSweepResult with the stored reply and fetches the dungeon state again, which unlocks the
 * buttons. The current floor string is kept for the rank window that OnClickRank opens.
 */
using UnityEngine;
using System;
using LitJson;

public class DungeonMain : UILayer
{
    public UIButton m_objBtnSweep;
    public UIButton m_objBtnBattle;
    public UIButton m_objBtnHistory;
    /// <summary>
    /// One sprite per block of ten floors, indexed by floor / 10 in OnUserDungeon, so 11 entries
    /// cover floor 0 up to floor 110.
    /// </summary>
    public UISprite[] m_objFloors = new UISprite[11];
    public UILabel m_labelCurFloor;
    public StringIDLabel m_strlabel1;
    public StringIDLabel m_strlabel2;
    public UITexture m_uiTexBK;
    public UISprite m_spritePerson;
    public GameObject m_PersonParent1;
    public GameObject m_PersonParent2;
    /// <summary>
    /// Floor string passed to DungeonTodayRank.SetFloor; it is set from CurrentLayer in
    /// OnUserDungeon.
    /// </summary>
    string m_strFloor
    {
        get;
        set;
    }
    /// <summary>
    /// Sweep animation instance created in OnGetSweep; OnUserDungeon destroys it only if this field
    /// still holds it.
    /// </summary>
    GameObject m_AniFloor;

    [HideInInspector]
    public GameObject m_objFloorInfo;

    public UITexture m_texFloor;
    public GameObject m_AniFloorPrefab;
    public GameObject m_objShowSweepRusultPrefab;
    /// <summary>
    /// Sweep reply kept between OnGetSweep and AniOver, which passes it to the result panel.
    /// </summary>
    JsonData m_JsSweep;
    protected override void OnLoad(UISystem.Navigation op)
    {
        op.startLoading = true;
        GameServer.Instance.Request("dungeon.php?do=GetUserDungeon", null, OnUserDungeon);
    }
    /// <summary>
    /// Unlike OnLoad, which sets op.startLoading, a refresh starts the loading indicator itself
    /// before the same request.
    /// </summary>
    protected override void OnRefresh(UISystem.Navigation op)
    {
        UISystem.Instance.StartLoading(gameObject);
        GameServer.Instance.Request("dungeon.php?do=GetUserDungeon", null, OnUserDungeon);

    }
    /// <summary>
    /// On a network or server failure the layer navigates back. Otherwise it restores the views and
    /// button colliders that OnGetSweep turned off and redraws the floor display.
    /// </summary>
    void OnUserDungeon(GameServer.Response res)
    {
        UISystem.Instance.OnLoadOK(gameObject);
        if (res.NetError || res.Success == false)
        {
            UISystem.Instance.Backward(gameObject);
            return;
        }

        if (m_AniFloor != null)
        {
            UnityEngine.Object.Destroy(m_AniFloor);
            m_AniFloor = null;
        }

        m_objFloorInfo.SetActive(true);
        m_texFloor.gameObject.SetActive(true);
        m_objBtnBattle.GetComponent<BoxCollider>().enabled = true;
        m_objBtnHistory.GetComponent<BoxCollider>().enabled = true;
        m_objBtnSweep.GetComponent<BoxCollider>().enabled = true;

        // The sweep button replaces the battle button only when RaidsLayer is above 0 and
        // RaidsStatus is the string "0".
        if (int.Parse(res.Data["UserDungeon"]["RaidsLayer"].ToString()) > 0 && res.Data["UserDungeon"]["RaidsStatus"].ToString() == "0")
        {
            m_objBtnSweep.gameObject.SetActive(true);
            m_objBtnBattle.gameObject.SetActive(false);
        }
        else
        {
            m_objBtnSweep.gameObject.SetActive(false);
            m_objBtnBattle.gameObject.SetActive(true);
        }

        int floor = int.Parse(res.Data["UserDungeon"]["CurrentLayer"].ToString());

        // Floor 110 hides the current-floor and next-floor labels and moves the person marker
        // under the second parent.
        if (floor == 110)
        {
            m_labelCurFloor.transform.parent.gameObject.SetActive(false);
            m_strlabel1.Format(new string[1] { "110" });
            m_strlabel2.transform.parent.gameObject.SetActive(false);

            m_spritePerson.transform.parent = m_PersonParent2.transform;
            m_spritePerson.transform.localPosition = new Vector3(0, 0, -2);
            m_strFloor = "110";
        }
        else if (floor == 109)
        {
            // For 109 the label shows 110, and the decrement below restores 109, so the floor bar
            // is drawn for floor 109.
            floor++;
            m_labelCurFloor.text = floor.ToString();
            m_strlabel1.Format(new string[1] { m_labelCurFloor.text });
            m_strlabel2.transform.parent.gameObject.SetActive(false);

            m_spritePerson.transform.parent = m_PersonParent1.transform;
            m_spritePerson.transform.localPosition = new Vector3(0, 0, -2);
            floor--;
            m_strFloor = "109";
        }
        else
        {
            // Example: CurrentLayer 35 stores "35", the first label shows 36 and the second shows
            // 37.
            m_strFloor = floor.ToString();
            floor++;
            m_labelCurFloor.text = floor.ToString();
            m_strlabel1.Format(new string[1] { m_labelCurFloor.text });
            m_strlabel2.Format(new string[1] { (floor + 1).ToString() });

            m_spritePerson.transform.parent = m_PersonParent1.transform;
            m_spritePerson.transform.localPosition = new Vector3(0, 0, -2);
        }




        // Example: floor 36 gives indexr 3, so sprites 0 to 2 get "002", sprite 3 gets "003" and
        // sprites 4 to 10 get "004".
        int indexr = floor / 10;

        for (int i = 0; i < indexr; i++)
        {
            m_objFloors[i].spriteName = "002";
        }

        // At floor 110, indexr is 11, which equals the array length, so this index is skipped and
        // the last loop does not run.
        if (indexr != m_objFloors.Length)
        {
            m_objFloors[indexr].spriteName = "003";
        }

        for (int j = indexr + 1; j < 11; j++)
        {
            m_objFloors[j].spriteName = "004";
        }

    }
    void OnClickBattle()
    {

        UISystem.Instance.CreateWindow("GUI/Arena/Dungeon/BattleMain", null);
    }
    void OnClickSweep()
    {
        GameServer.Instance.Request("dungeon.php?do=Sweep", null, OnGetSweep);
        UISystem.Instance.StartLoading(gameObject);
    }
    void OnGetSweep(GameServer.Response res)
    {

        UISystem.Instance.OnLoadOK(gameObject);
        if (res.NetError || res.Success == false)
        {
            return;
        }
        m_JsSweep = res.Data;
        m_objFloorInfo.SetActive(false);
        m_texFloor.gameObject.SetActive(false);

        // The animation takes the floor texture's place under the same parent while the floor
        // views are hidden.
        m_AniFloor = (GameObject)UnityEngine.Object.Instantiate(m_AniFloorPrefab);
        m_AniFloor.transform.parent = m_texFloor.transform.parent;
        m_AniFloor.transform.localScale = Vector3.one;
        m_AniFloor.transform.localPosition = new Vector3(0, 0, 0);

        // The colliders stay off until the next OnUserDungeon turns them back on.
        m_objBtnBattle.GetComponent<BoxCollider>().enabled = false;
        m_objBtnHistory.GetComponent<BoxCollider>().enabled = false;
        m_objBtnSweep.GetComponent<BoxCollider>().enabled = false;

    }
    /// <summary>
    /// Public, with no caller in this class. It restores the floor views, shows the sweep result on
    /// top at z -100, and then reloads the dungeon state.
    /// </summary>
    public void AniOver()
    {
        if (m_AniFloor != null)
        {
            // Only the reference is cleared. The object is not destroyed here, and OnUserDungeon
            // then finds null and leaves it alone.
            m_AniFloor = null;
        }
        m_objFloorInfo.SetActive(true);
        m_texFloor.gameObject.SetActive(true);
        GameObject a = (GameObject)GameObject.Instantiate(m_objShowSweepRusultPrefab);
        a.transform.parent = gameObject.transform;
        a.transform.localScale = Vector3.one;
        a.transform.localPosition = new Vector3(0, 0, -100);
        ShowSweepResult b = a.GetComponent<ShowSweepResult>();
        b.Init(m_JsSweep);

        GameServer.Instance.Request("dungeon.php?do=GetUserDungeon", null, OnUserDungeon);
        UISystem.Instance.StartLoading(gameObject);
    }
    void OnClickReturn()
    {
        UISystem.Instance.Backward(gameObject);
    }
    void OnClickRank()
    {
        // The floor string is handed to the rank window, which passes it on to its award window.
        UISystem.Instance.CreateWindow("GUI/Arena/Dungeon/TodayRank", (layer) =>
        {
            layer.GetComponent<DungeonTodayRank>().SetFloor(m_strFloor);
        });
    }
}
