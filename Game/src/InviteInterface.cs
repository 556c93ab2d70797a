/*
 * Mirrors RealtimeBattleMessageParser's shared invite list as rows under a grid, re-synced every
 * frame. Update first destroys rows whose invite no longer exists. It then creates rows for list
 * entries past the current row count, so rows pair with entries by position: with 3 rows and 5
 * invites, entries 3 and 4 get new rows.
 */
using System.Collections.Generic;
using UnityEngine;

public class InviteInterface : MonoBehaviour
{
    private int n32Count;
    private List<InviteItem> items = new List<InviteItem>();
    
    public UIGrid m_pobjGrid;
    public GameObject m_pobjItemPrefab;

    void Update()
    {
        for (int i = 0; i < items.Count; i++)
        {
            if (!items[i].invite.exist)
            {
                DestroyImmediate(items[i].gameObject);
                items.RemoveAt(i);
                // Step back so the row shifted into slot i by RemoveAt is checked rather than
                // skipped.
                i--;
            }
        }
        for (int i = items.Count; i < RealtimeBattleMessageParser.inviteList.Count; i++)
        {
            GameObject obj = Instantiate(m_pobjItemPrefab);
            obj.transform.parent = m_pobjGrid.transform;
            obj.transform.localScale = Vector3.one;
            obj.transform.localEulerAngles = Vector3.zero;
            obj.transform.localPosition = Vector3.zero;
            obj.name = "invite_" + n32Count++.ToString("000");

            var item = obj.GetComponent<InviteItem>();

            item.Init(RealtimeBattleMessageParser.inviteList[i]);

            items.Add(item);
        }
        m_pobjGrid.Reposition();
    }

    private void OnClick()
    {
        Destroy(gameObject);
    }
}
