/*
 * Lists battle records for one dungeon layer. OnLoad only sets the loading flag, so the request is
 * sent only when a caller invokes Init with the layer. The reply then creates one RecordItem per
 * data entry in the grid.
 */
using UnityEngine;

public class Records : UILayer
{
    public UIGrid m_pobjGrid;

    protected override void OnLoad(UISystem.Navigation op)
    {
        op.startLoading = true;
    }

    GameObject m_pobjButtonPrefab;

    public void Init(string layer)
    {
        WWWForm fields = new WWWForm();
        fields.AddField("Layer", layer);
        GameServer.Instance.Request("dungeon.php?do=GetStrategy", fields, OnGetRecord);
    }

    void OnGetRecord(GameServer.Response ret)
    {
        UISystem.Instance.OnLoadOK(gameObject);
        // Only Success is checked here; NetError is not examined.
        if (!ret.Success)
        {
            UISystem.Instance.Backward(gameObject);
            return;
        }

        // The row prefab loads asynchronously, and the grid is repositioned once, after every row
        // is added.
        ResourceSystem.LoadAsync("GUI/Arena/Dungeon/RecordItem", (prefab) =>
        {
            for (int i = 0; i < ret.Data.Count; ++i)
            {
                GameObject go = Instantiate(prefab) as GameObject;
                go.transform.parent = m_pobjGrid.transform;
                go.transform.localPosition = Vector3.zero;
                go.transform.localScale = Vector3.one;

                RecordItem script = go.GetComponent<RecordItem>();
                script.Init(ret.Data[i]);
            }
            m_pobjGrid.Reposition();
        });
    }

    void OnReturn()
    {
        UISystem.Instance.Backward(gameObject);
    }
}
