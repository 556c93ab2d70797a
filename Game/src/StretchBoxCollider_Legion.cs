/*
 * Every frame, sizes the parent's BoxCollider to this object's scale plus 30 in height, and
 * centers it at half the width, keeping y and z.
 */
using UnityEngine;

public class StretchBoxCollider_Legion : MonoBehaviour
{
	void Update()
	{
		UIStretch script = gameObject.GetComponent<UIStretch>();
		BoxCollider collider = gameObject.transform.parent.GetComponent<BoxCollider>();
		collider.size = new Vector3(gameObject.transform.localScale.x, gameObject.transform.localScale.y+30, collider.size.z);
		collider.center = new Vector3(gameObject.transform.localScale.x/2, collider.center.y, collider.center.z);
	}
}
