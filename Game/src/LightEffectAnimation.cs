using UnityEngine;

/// <summary>
/// A simple light effect animation that shifts the texture coordinates.
/// </summary>
public class LightEffectAnimation : MonoBehaviour
{
	public int COUNTMAX = 3;
	Material m;
	int count;
	public UITexture t;
	// Use this for initialization
	void Start ()
	{
	}
	
	// Update is called once per frame
	// change texture coord
	void Update ()
	{
		//reduce the updatecount.
		if ((count % COUNTMAX) == 0) {
			if (t != null) {
				Rect x = t.uvRect;
				x.y += 0.25f;
				x.y %=  1;
				t.uvRect = x;
			}

		}
		count++;
	}
}
