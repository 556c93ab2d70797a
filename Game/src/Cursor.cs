/*
 * Highlight sprite that follows a target object: every frame Caculate centers it on the target's
 * bounds and sizes it, hiding it when there is no target, show is off or the parent layer is not
 * on top. Init must run first, since Caculate reads parent.
 */
using UnityEngine;

public class Cursor : MonoBehaviour
{
    public UISprite sprite;

    private GameObject m_pobjTarget;

    public float scale = 1.2f;

    public UILayer parent { get; protected set; }

    public bool show { get; set; }

    public GameObject target
    {
        get { return m_pobjTarget; }
        set 
        {
            // Reassigning the same object returns early, so the tint tween is not reset.
            if (target == value) return;
            m_pobjTarget = value;
            if (target == null)
            {
                sprite.gameObject.SetActive(false);
            }
            else 
            {
                Caculate();
                sprite.GetComponent<TweenColor>().Reset();                
            }
        }
    }

    public void Init(UILayer window)
    {
        parent = window;
        show = true;
        sprite.gameObject.SetActive(false);
    }

    void Update()
    {
        Caculate();
    }

    void Caculate()
    {
        if (target == null || !show || !parent.isTopLayer)
        {
            sprite.gameObject.SetActive(false);
            return;
        }

        if (!sprite.gameObject.activeSelf) sprite.gameObject.SetActive(true);

        Bounds bound = NGUIMath.CalculateRelativeWidgetBounds(target.transform);
        Vector3 scaleTarget = target.transform.localScale;

        transform.position = target.transform.TransformPoint(bound.center);
        // Size is bound size times the target's local scale times scale: a 60×30 widget at scale 1
        // with the default 1.2 gives 72×36, raised to 72×50.
        Vector3 targetSize = new Vector3(bound.size.x * scaleTarget.x * scale, bound.size.y * scaleTarget.y * scale, 1.0f);

        if (targetSize.x < 50)
            targetSize.x=50;
        if (targetSize.y<50)
            targetSize.y=50;

        // Both sides under 100 force 100×100, so 72×50 becomes 100×100; the minimum of 50 only
        // matters when one side reaches 100, e.g. 200×30 becomes 200×50.
        if(targetSize.x<100&&targetSize.y<100)
        {
            targetSize=new Vector3(100,100,1);
        }

        
        sprite.transform.localScale = targetSize;
    }
}
