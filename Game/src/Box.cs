/*
 * Sizes four box colliders so that together they frame the target object and leave its rectangle
 * open. Init reads the UI camera and root from UISystem. For each side it measures the gap between
 * the collider's own position and the target's near edge. It then sizes the box to that gap and
 * offsets its center, so the box reaches from its anchor to the target. Update calls Init every
 * frame, so the frame follows the target's position and scale.
 */
using UnityEngine;

public class Box : MonoBehaviour {

    //物体
    public GameObject m_objTarget;
    //物体的BoxCollider
    public BoxCollider m_BoxLeft;
    public BoxCollider m_BoxRight;
    public BoxCollider m_BoxUp;
    public BoxCollider m_BoxBottom;

    //相机
    private Camera m_objCamera;
    //Root
    private UIRoot m_objRoot;

    //初始化
    public void Init()
    {
        //获取相机
        m_objCamera=UISystem.Instance.uiCamera.GetComponent<Camera>();
        //获取UIRoot
        m_objRoot = UISystem.Instance.uiRoot;

        //计算物体在nguiposition的坐标
        //X
        float p = Mathf.Abs(m_objTarget.transform.localPosition.x + m_objTarget.gameObject.transform.parent.transform.localPosition.x - m_BoxLeft.transform.localPosition.x) - m_objTarget.transform.localScale.x / 2;
        //Left,Right
        m_BoxLeft.size = new Vector3(p, 640, -1f);
        // The center sits at half the width, so the box runs rightward from its anchor to the
        // target's left edge. For example, a target at x=0 with width 100 and a left box at x=-480
        // gives p=430 and a center of 215.
        m_BoxLeft.center = new Vector3(p / 2, 0, -1f);

        p = Mathf.Abs(m_objTarget.transform.localPosition.x + m_objTarget.gameObject.transform.parent.transform.localPosition.x - m_BoxRight.transform.localPosition.x) - m_objTarget.transform.localScale.x / 2;
        m_BoxRight.size = new Vector3(p, 640f, -1f);
        // The negative center mirrors the left case, so the right box runs leftward from its
        // anchor toward the target's right edge.
        m_BoxRight.center = new Vector3(-p / 2, 0, -1f);

        // Determine the screen size based on the viewing rectangle
        Rect rect = m_objCamera.pixelRect;

        float pixelSizeAdjustment = m_objRoot.pixelSizeAdjustment;
        float screenWidth = rect.width;
        float screenHeight = rect.height;

        // When the root adjusts pixel size, the camera's pixel rect is converted to virtual UI
        // units. For example, an activeHeight of 640 on a 1280-pixel-high view gives a scale of
        // 0.5, which halves the width used below.
        if (pixelSizeAdjustment != 1f && screenHeight > 1f)
        {
            float scale = m_objRoot.activeHeight / screenHeight;
            screenWidth *= scale;
            screenHeight *= scale;
        }

        //计算物体在nguiposition的坐标
        //Y
        float r = Mathf.Abs(m_objTarget.transform.localPosition.y + m_objTarget.gameObject.transform.parent.transform.localPosition.y - m_BoxUp.transform.localPosition.y) - m_objTarget.transform.localScale.y / 2;
        // The top and bottom strips span the full scaled screen width, so they also cover the
        // corners beside the 640-high side boxes.
        m_BoxUp.size = new Vector3(screenWidth, r, -1f);
        // The negative center extends the top box downward from its anchor until it reaches the
        // target's top edge.
        m_BoxUp.center = new Vector3(0, -r / 2, -1f);
        r = Mathf.Abs(m_objTarget.transform.localPosition.y + m_objTarget.gameObject.transform.parent.transform.localPosition.y - m_BoxBottom.transform.localPosition.y) - m_objTarget.transform.localScale.y / 2;
        m_BoxBottom.size = new Vector3(screenWidth,  r, -1f);
        m_BoxBottom.center = new Vector3(0, r / 2, -1f);
    }

    void Update()
    {
        // Init needs UISystem's camera and root to exist on every frame this component updates.
        Init();
    }


}
