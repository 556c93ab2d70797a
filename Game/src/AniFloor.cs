/*
 * Scrolls the floors container upward at m_fSpeed units per second of real time. As each marker in
 * m_pos reaches m_fThreashold in world height, the person object is moved onto it and an entry
 * effect plays. Start puts the person on the first marker. Once the container's local height
 * reaches 1920, the object destroys itself and calls AniOver on the DungeonMain two parents up.
 */
using UnityEngine;

public class AniFloor : MonoBehaviour
{
    public GameObject m_objFloors;
    public GameObject m_objperson;
    public float m_fThreashold;
    /// <summary>
    /// Needs at least one entry, since Start reads element 0.
    /// </summary>
    public GameObject[] m_pos = new GameObject[19];
    public float m_fSpeed = 320;
    /// <summary>
    /// Next marker to attach to; it starts at 1 because Start already used marker 0.
    /// </summary>
    private int index = 1;
    private float m_fSTime;
    private bool m_bFinish = false;
    void Start()
    {
        m_fSTime = Time.realtimeSinceStartup;
        m_objperson.transform.parent = m_pos[0].transform;
        m_objperson.transform.localScale = Vector3.one;
        m_objperson.transform.localPosition = new Vector3(0, 0, 0);
    }
    void Update()
    {
        // The frame time is measured with realtimeSinceStartup, so the scroll does not follow
        // Time.timeScale.
        float ft = Time.realtimeSinceStartup - m_fSTime;
        m_fSTime = Time.realtimeSinceStartup;
        if (m_bFinish)
        {
            return;
        }
        
        if (index < m_pos.Length)
        {
            // At most one marker is passed per frame.
            if ((m_pos[index]).transform.position.y >= m_fThreashold)
            {
                m_objperson.transform.parent = (m_pos[index]).transform;
                m_objperson.transform.localScale = Vector3.one;
                m_objperson.transform.localPosition = new Vector3(0, 0, 0);
                Effect.Create("LegionBattle/fx_legionbattle_enter",
                    (Effect effect) =>
                    {
                        if (effect != null)
                        {
                            effect.transform.parent = m_objperson.transform;
                            effect.transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);
                            effect.transform.localPosition = new Vector3(0, 30, 0);
                        }
                    });
                index++;
            }
        }
        // For example, a speed of 320 over a 0.05 s frame moves the container up 16 units.
        m_objFloors.transform.localPosition = new Vector3(m_objFloors.transform.localPosition.x, m_objFloors.transform.localPosition.y + m_fSpeed*ft, m_objFloors.transform.localPosition.z);

        if (m_objFloors.transform.localPosition.y >= 1920)
        {
            m_bFinish = true;
            // Destroy takes effect at the end of the frame, so the parent lookup on the next line
            // still works; m_bFinish stops any frames that run in between.
            Destroy(this.gameObject);
            this.transform.parent.transform.parent.GetComponent<DungeonMain>().AniOver();
        }

    }
}
