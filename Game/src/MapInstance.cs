/*
 * Builds the stage buttons for the map chosen in MapUI. Each call first destroys the buttons from
 * the previous map, then creates a ButtonStage for every unlocked stage and passes it that stage's
 * star count. The array keeps each button at its stage index, with null for stages left hidden,
 * and getButtonStage searches it by stage ID.
 */
using UnityEngine;


public class MapInstance : MonoBehaviour
{
    private MapUI m_pobjMap;
    public GameObject m_pobjButtonPrefab;
    public Transform m_pobjContent;

    // 存储当前地图所有的关卡
    private ButtonStage[] m_szButtons;

    void Start()
    {
    }

    // 关卡初始化的方法
    public void Init(MapUI pMap)
    {
        this.m_pobjMap = pMap;
        MapDataBase.MapData data = MapDataBase.Instance.GetMapData(pMap.SelectMapID);
        // The array is sized for each map, and buttons left from a previous map are destroyed first.
        if (m_szButtons != null)
        {
            foreach (ButtonStage oldButton in m_szButtons)
            {
                if (oldButton != null)
                {
                    Destroy(oldButton.gameObject);
                }
            }
        }
        this.m_szButtons = new ButtonStage[data.StageCount];

        for (int i = 0; i < data.StageCount; ++i)
        {
            if (this.m_szButtons[i] != null)
            {
                Destroy(this.m_szButtons[i].gameObject);
                this.m_szButtons[i] = null;
            }

            MapDataBase.StageData stageData = data.Get(i);

            // Nightmare maps read unlock state from HardStages; other maps read it from Stages.
            bool isActive = pMap.CurrentIsNightmare ? UserData.Instance.HardStages.IsStageActive(stageData.ID) : UserData.Instance.Stages.IsStageActive(stageData.ID);
            if (pMap.CurrentIsNightmare)
            {
                // In nightmare, maze stages and the first stage of a chain (Prev "0") are shown
                // even when not unlocked.
                if (stageData.isMaze)
                {
                    isActive = true;
                }
                if (stageData.Prev == "0")
                {
                    isActive = true;
                }
            }
            
            // 没解锁的关卡不显示
            if (!isActive)
            {
                continue;
            }

            // A stage without a player record shows no stars.
            UserStage stage = UserData.UserMapStageManager.GetStage(stageData.ID);
            int starCount = (stage == null) ? 0 : stage.Star;

            GameObject buttonObject = Instantiate(m_pobjButtonPrefab) as GameObject;
            buttonObject.transform.parent = m_pobjContent;
            buttonObject.transform.localScale = Vector3.one;
            buttonObject.transform.localPosition = Vector3.zero;
            buttonObject.name = stageData.ID;

            // The MapUI is stored before SetUnlock so clicks on the new button reach it.
            m_szButtons[i] = buttonObject.GetComponent<ButtonStage>();
            m_szButtons[i].Init(m_pobjMap);
            m_szButtons[i].SetUnlock(stageData, starCount);
        }
    }

    public ButtonStage getButtonStage(string stageId)
    {
        // Returns the first button whose stage ID matches, skipping hidden stages, or null if none
        // match.
        foreach (ButtonStage bs in m_szButtons)
        {
            if (bs != null && bs.m_strStageID == stageId)
            {
                return bs;
            }
        }
        return null;
    }
}
