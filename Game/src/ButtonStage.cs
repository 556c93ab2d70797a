/*
 * Shows one stage marker on a map. SetUnlock activates the marker and places it from the stage's
 * data coordinates. It also picks a type icon and a counter badge, writes the name and the
 * map-rank label, and adds one star object per earned star. Init stores the MapUI that receives
 * the stage ID on click.
 */
using UnityEngine;

public class ButtonStage : MonoBehaviour
{
    public StringIDLabel m_pobjName;
    public GridAutoCenter m_pobjGrid;
    public GameObject m_pobjStarPrefab;
    public UISprite m_pobjIconType;
    public UISprite m_pobjIconCounter;

    public string m_strStageID;
    private MapUI m_pobjMap;
    private bool m_bInited = false;

    public UILabel mapId;

    public void Init(MapUI pMap)
    {
        // Only the first call stores the map; later calls keep the original one.
        if (m_bInited)
        {
            return;
        }

        m_bInited = true;
        m_pobjMap = pMap;
    }

    public void SetUnlock(MapDataBase.StageData data, int starCount)
    {
        m_strStageID = data.ID;
        
        gameObject.SetActive(true);
        
        // Data coordinates start at the top left with y pointing down. Shifting by 480 and 320 and
        // flipping y centers them, e.g. (600, 100) becomes (120, 220).
        Vector3 position = transform.localPosition;
        position.x = data.X - 480;
        position.y = 320 - data.Y;
        transform.localPosition = position;

        
        UserStage stage = UserData.Instance.Stages.GetStage(data.ID);
        if (stage == null || !stage.hasCounter)
        {
            m_pobjIconCounter.gameObject.SetActive(false);
        }
        
        string icon = string.Empty;
        // Type 0 gets a disabled crown. Any type not listed leaves the icon empty, and the sprite
        // is then hidden.
        switch (data.Type)
        {
        case 0:
            icon = "icon_crown_disable";
            break;
        case (int) StageKind.STARTERBATTLE:
            icon = "icon_crown";
            break;
        case (int) StageKind.GETTREASURE:
            icon = "icon_treasure";
            break;
        case (int) StageKind.COOPERATION:
            icon = "icon_coop";
            break;
        }

        if (string.IsNullOrEmpty(icon))
        {
            m_pobjIconType.gameObject.SetActive(false);
        }
        else
        {
            m_pobjIconType.spriteName = icon;
        }

        m_pobjName.text = data.Name;
        
        // 地图数字
        mapId.text = data.MapID + "-" + (data.Rank + 1);

        // Each star is a prefab copy placed at the grid origin at 34 by 34; RefreshPosition then
        // lays the stars out.
        for (int i = 0; i < starCount; ++i)
        {
            GameObject starClone = Instantiate(m_pobjStarPrefab) as GameObject;
            starClone.transform.parent = m_pobjGrid.transform;
            starClone.transform.localPosition = Vector3.zero;
            starClone.transform.localScale = new Vector3(34, 34, 1);
            starClone.name = "Star";
        }

        m_pobjGrid.RefreshPosition();
    }

    void OnClick()
    {
        this.m_pobjMap.LoadStage(this.m_strStageID);
    }
}
