using UnityEngine;

/// <summary>
/// One row of the peak arena card/rune picker (GUI/PeakArena/CardRow, RuneRow): the first child holds one
/// item per column; a column past the end of the row or holding null is hidden.
/// </summary>
public class CardRuneLineIniter : MonoBehaviour
{
    public void Init(UserCardInfo[] cards, PeakArenaEditCardRune script)
    {
        Transform line = transform.GetChild(0);
        for (int i = 0; i < line.childCount; ++i)
        {
            GameObject item = line.GetChild(i).gameObject;
            bool has = cards != null && i < cards.Length && cards[i] != null;
            item.SetActive(has);
            if (has)
            {
                item.GetComponent<CardEditItem>().Init(cards[i], script);
            }
        }
    }

    public void Init(UserRuneInfo[] runes, PeakArenaEditCardRune script)
    {
        Transform line = transform.GetChild(0);
        for (int i = 0; i < line.childCount; ++i)
        {
            GameObject item = line.GetChild(i).gameObject;
            bool has = runes != null && i < runes.Length && runes[i] != null;
            item.SetActive(has);
            if (has)
            {
                item.GetComponent<RuneEditItem>().Init(runes[i], script);
            }
        }
    }
}
