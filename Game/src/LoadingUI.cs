using UnityEngine;

public class LoadingUI : MonoBehaviour
{
    public UITexture tex;
    public float speed = 1f;
    float step;

    // Use this for initialization
    void Start()
    {
        step = -14.4f;
    }

    // Update is called once per frame
    void Update()
    {
        // Truncating to whole units turns the spin into ticks; at speed 1 the image turns 14.4
        // degrees each second, a full turn every 25 seconds.
        int t = (int)(speed * Time.realtimeSinceStartup);
        Vector3 temp = tex.transform.localEulerAngles;
        temp.z = t * step;
        tex.transform.localEulerAngles = temp;
    }
}
