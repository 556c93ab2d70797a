using UnityEngine;

/// <summary>
/// Lays its active children out in one row, cellWidth apart, centred on the object (e.g. the
/// stars of a stage).
/// </summary>
public class GridAutoCenter : MonoBehaviour
{
    public float cellWidth = 30f;

    public void RefreshPosition()
    {
        int count = 0;
        for (int i = 0; i < transform.childCount; i++)
            if (transform.GetChild(i).gameObject.activeSelf) count++;

        float x = -cellWidth * (count - 1) * 0.5f;
        for (int i = 0; i < transform.childCount; i++)
        {
            Transform child = transform.GetChild(i);
            if (!child.gameObject.activeSelf)
                continue;
            child.localPosition = new Vector3(x, 0f, child.localPosition.z);
            x += cellWidth;
        }
    }
}
