using UnityEngine;
using LitJson;

/// <summary>
/// The floor of a maze inside MazeShow: one cell per entry of Map.Items. A fight cell (2 treasure guard,
/// 3 monster, 5 the floor's keeper while the floor is unfinished) starts a battle through MazeShow; a won
/// fight empties the cell and counts the treasure or the monster. The stairs lead to the next or the
/// previous floor once the floor is finished. Each cell is a MazeItem cloned from m_pobjItemPrefab, named by its
/// index, that sends OnClickItem when clicked.
/// </summary>
public class Maze : MonoBehaviour
{
    public GameObject m_pobjItemPrefab;
    MazeShow m_pobjShow;
    JsonData m_pobjMap;
    int m_n32Selected;

    public void Init(MazeShow show, JsonData data, bool upStairs)
    {
        m_pobjShow = show;
        m_pobjMap = data["Map"];
        // Arriving by the stairs up puts the player at the floor's start, by the stairs down at its end.
        m_n32Selected = upStairs ? 0 : m_pobjMap["Items"].Count - 1;
        m_pobjItemPrefab.SetActive(false);
        foreach (Transform old in transform)
        {
            if (old.gameObject != m_pobjItemPrefab)
            {
                Destroy(old.gameObject);
            }
        }
        for (int i = 0; i < m_pobjMap["Items"].Count; i++)
        {
            ShowCell(i);
        }
    }

    /// <summary>
    /// The cells stand in a row from the floor's start; a cell shown again replaces its old object.
    /// </summary>
    void ShowCell(int index)
    {
        Transform old = transform.Find(index.ToString());
        if (old != null)
        {
            Destroy(old.gameObject);
        }
        GameObject cell = (GameObject)Instantiate(m_pobjItemPrefab);
        cell.name = index.ToString();
        cell.transform.parent = transform;
        cell.transform.localScale = Vector3.one;
        cell.transform.localPosition = new Vector3(index * 100 - 250, 0, 0);
        cell.SetActive(true);
        MazeItem item = cell.GetComponent<MazeItem>();
        item.Init(ItemType(index), m_pobjMap["IsFinish"].Equals(true), false);
        item.SetDepth(0);
        UIButtonMessage message = cell.AddComponent<UIButtonMessage>();
        message.target = gameObject;
        message.functionName = "OnClickItem";
    }

    int ItemType(int index)
    {
        return int.Parse(m_pobjMap["Items"][index].ToString());
    }

    /// <summary>
    /// The console stick moves the selection along the cells.
    /// </summary>
    public void OnLAxisMove(Vector2 delta)
    {
        if (m_pobjMap == null || delta.x == 0)
        {
            return;
        }
        int count = m_pobjMap["Items"].Count;
        m_n32Selected = Mathf.Clamp(m_n32Selected + (delta.x > 0 ? 1 : -1), 0, count - 1);
    }

    void OnClickItem(GameObject cell)
    {
        Enter(int.Parse(cell.name));
    }

    void OnSelectItem()
    {
        Enter(m_n32Selected);
    }

    void Enter(int index)
    {
        int type = ItemType(index);
        bool fight = type == 2 || type == 3 || (type == 5 && m_pobjMap["IsFinish"].Equals(false));
        if (!fight)
        {
            return;
        }
        m_pobjShow.Battle(index, delegate (bool win) {
            if (!win)
            {
                return;
            }
            m_pobjMap["Items"][index] = 0;
            ShowCell(index);
            if (type == 2)
            {
                m_pobjShow.RaiseTreasure();
            }
            else if (type == 3)
            {
                m_pobjShow.RaiseMob();
            }
            else
            {
                m_pobjMap["IsFinish"] = true;
            }
        });
    }

    void OnClickUpStairs()
    {
        if (m_pobjMap["IsFinish"].Equals(true))
        {
            m_pobjShow.UpStairs();
        }
    }

    void OnClickDownStairs()
    {
        m_pobjShow.DownStairs();
    }
}
