using UnityEngine;

public class AutoRotation : MonoBehaviour {

    public float m_fASpeed = 180;
	public Vector3 movement = Vector3.up;	// unit/sec

	// Update is called once per frame
	void Update () 
    {
		Vector3 vecEuler = transform.localEulerAngles;
		// Adds m_fASpeed times the axis in degrees per second, e.g. 180 with Vector3.up turns half
		// a turn per second around y.
		vecEuler += m_fASpeed * movement * Time.deltaTime;
        transform.localEulerAngles = vecEuler;
	}
}
