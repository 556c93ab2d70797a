/*
 * On every frame, sets the parent's BoxCollider to this object's scale, with y extra units of
 * height. When m_bSetCenter is true, it also moves the center x to half the width so the box
 * starts at the left edge; a scale x of 300 gives a center of 150.
 */
using UnityEngine;

public class StretchBoxCollider_Friend : MonoBehaviour
{
    public float y;
    BoxCollider objBoxCollider;
    public bool m_bSetCenter = true;
    // Use this for initialization
    void Start()
    {
        objBoxCollider = gameObject.transform.parent.GetComponent<BoxCollider>();
    }
	
	// Update is called once per frame
    void Update()
    {
        objBoxCollider.size = new Vector3(gameObject.transform.localScale.x, gameObject.transform.localScale.y + y, objBoxCollider.size.z);
        if (m_bSetCenter)
        {
            objBoxCollider.center = new Vector3(gameObject.transform.localScale.x / 2, objBoxCollider.center.y, objBoxCollider.center.z);
        }
	}
}
