/*
 * Shows the rune album. The first Show(true) requests the user's rune ids. The reply instantiates
 * one grid element for each database rune whose property is 1..4, names it property_star_paddedId,
 * and groups it into a list per property. Each owned id is then rebuilt into that name, the
 * element is found among the grid's children and activated, and the grid is repositioned. The
 * property filter toggles whole lists, and the back handler destroys the elements before
 * navigating back.
 */
using UnityEngine;
using System.Collections.Generic;

public class Menu_Runes : MonoBehaviour {

	public AlbumInterface m_albumInterface;
	
	public GameObject m_objElementPrefab;
	public UIGrid m_objGrids;
    public UILabel m_labelCount;
    public StringIDLabel m_racelabel;
    public StringIDLabel m_starlabel;

    List<GameObject> m_objWater = new List<GameObject>();
    List<GameObject> m_objHot = new List<GameObject>();
    List<GameObject> m_objWind = new List<GameObject>();
    List<GameObject> m_objGround = new List<GameObject>();

    /// <summary>
    /// Index property - 1, wired to the four lists in LoadRunesData.
    /// </summary>
    List<GameObject>[] m_objRunes = new List<GameObject>[4];

    int m_SelectRaceID = 0;
    int m_SelectStarID = 0; 

    string[] m_strRecordRaceClass = new string[6];
    string[] m_strRecordStarClass = new string[6];

    /// <summary>
    /// Set only once the reply succeeds.
    /// </summary>
    bool m_bInited = false;
    public void Show(bool show)
    {
        gameObject.SetActive(show);
        m_labelCount.gameObject.SetActive(show);
        if (show && !m_bInited)
            LoadRunesData();
    }
    private void LoadRunesData()
    {
        m_objRunes[0] = m_objGround;
        m_objRunes[1] = m_objWater;
        m_objRunes[2] = m_objWind;
        m_objRunes[3] = m_objHot;

        UISystem.Instance.StartLoading(m_albumInterface.gameObject);
        GameServer.Instance.Request("rune.php?do=GetUserRuneIds", null, OnAckGetUserRuneIds);
    }

    void OnAckGetUserRuneIds(GameServer.Response res)
    {
        if (!res.Success)
        {
            UISystem.Instance.OnWindowLoadFailedAndBackward(m_albumInterface);
            return;
        }
		UISystem.Instance.OnLoadOK(m_albumInterface.gameObject);
        m_bInited = true;

        RuneData[] runes = Singleton<RuneDataBase>.Instance.GetRunes(RuneMask.Property_All | RuneMask.Star_All);
        for (int i = 0; i < runes.Length; i++)
        {
            // Runes whose property is outside 1..4 get no element.
            if (int.Parse(runes[i].Property) < 1 || int.Parse(runes[i].Property) > 4)
                continue;

            GameObject item = Instantiate(m_objElementPrefab) as GameObject;
            item.transform.parent = m_objGrids.gameObject.transform;
            item.transform.localPosition = new Vector3(0, 0, 0);
            item.transform.localScale = Vector3.one;
            // Ten-digit zero-padded id, e.g. "42" becomes "0000000042", giving a name such as
            // "2_3_0000000042"; this name is the key the owned-id loop below uses to find the
            // element.
            string str = int.Parse(runes[i].RuneId).ToString("0000000000");

            item.name = runes[i].Property + "_" + runes[i].Star + "_" + str;
            item.GetComponent<RuneElement>().Init(runes[i]);
            m_objRunes[int.Parse(runes[i].Property) - 1].Add(item);
        }

        for (int i = 0; i < res.Data["RuneIds"].Count; i++)
        {
            RuneData info = Singleton<RuneDataBase>.Instance.GetRuneForID(res.Data["RuneIds"][i].ToString());

            string str = int.Parse(info.RuneId).ToString("0000000000");

            string name = info.Property + "_" + info.Star + "_" + str;

            // An owned rune without an element, such as one with an out-of-range property, is not
            // found and is skipped.
            Transform show = m_objGrids.gameObject.transform.Find(name);

            if (show)
            {
                show.gameObject.GetComponent<RuneElement>().Active(info);
            }
        }

        // Owned id count over all runes returned by the database query, including any that were
        // skipped.
        m_labelCount.text = res.Data["RuneIds"].Count.ToString() + "/" + runes.Length.ToString();
        m_objGrids.Reposition();
    }
    private void Back()
    {
        // Resets the scroll panel that holds the grid.
        m_objGrids.transform.parent.GetComponent<UIDraggablePanel>().ResetPosition();
    }
    /// <summary>
    /// id 0 shows every list, and id n shows only list n - 1 (id 2 shows list 1). The panel reset
    /// is deferred to the next tick through NextTick so that it follows the Reposition.
    /// </summary>
    private void selectRuneProperty(int id)
    {
        for (int i = m_objRunes.Length - 1; i >= 0; i--)
        {
            List<GameObject> objs = m_objRunes[i];
            foreach (GameObject obj in objs)
            {
                obj.SetActive(id == 0 || id - 1 == i);
            }
        }
        m_objGrids.Reposition();
        GameClient.Instance.NextTick(Back);
    }

    /// <summary>
    /// Property choices with ids 0..4, preselecting the current one; the choice goes to
    /// OnClickRunePropertyElement.
    /// </summary>
    private void OnGUIClickRaceProperty()
    {
        UISystem.Instance.CreateMessageBox("GUI/CommonWindows/SelectGroup", delegate(UIMessageBox layer)
        {
            SelectGroup group = layer.GetComponent<SelectGroup>();

            group.AddElement("all_qua", 0);
            group.AddElement("g_qua", 1);
            group.AddElement("w_qua", 2);
            group.AddElement("wi_qua", 3);
            group.AddElement("f_qua", 4); ;

            group.setSelectElement(m_SelectRaceID);
            group.ShowGroup(OnClickRunePropertyElement);
        });
    }

    void OnClickRunePropertyElement(int id)
    {
        // Re-selecting the current property is ignored.
        if (id == m_SelectRaceID) { return; }
        m_SelectRaceID = id;
        selectRuneProperty(id);
        switch (id)
        {
            case 0: m_racelabel.stringID = "all_qua"; break;
            case 1: m_racelabel.stringID = "g_qua"; break;
            case 2: m_racelabel.stringID = "w_qua"; break;
            case 3: m_racelabel.stringID = "wi_qua"; break;
            case 4: m_racelabel.stringID = "f_qua"; break;
            default:m_racelabel.stringID = "all_qua"; break;
        }
    }

    private void OnBackButton()
    {
        // Destroys every element instantiated for this album before leaving.
        for (int i = 0; i < m_objRunes.Length; i++)
        {
            for (int j = 0; j <m_objRunes[i].Count; j++)
            {
                Destroy(m_objRunes[i][j]);
            }
        }

        UISystem.Instance.Backward(gameObject);
    }
}
