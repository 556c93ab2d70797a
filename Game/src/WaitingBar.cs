/*
 * Moves the foreground sprite back and forth across the background as an endless waiting
 * indicator. It uses unscaled time, so it keeps moving when Time.timeScale is 0.
 */
using UnityEngine;

public class WaitingBar : MonoBehaviour
{
	public UISprite Background;
	public UISprite Foreground;

	public float speed = 1;
	private float border;
	private float width;

	private bool forward;
	public float value
	{
		get { 
			return (Foreground.transform.localPosition.x - border) / width; 
		} 
		set
		{
			if(value > 1)
				value = 1;
			else if(value < 0)
				value = 0;
			Vector3 temp = Foreground.transform.localPosition;
			temp.x = value * width + border;
			Foreground.transform.localPosition = temp;
		}
	}

	void Start()
	{
		forward = true;
		border = Foreground.transform.localPosition.x;
		// Travel range between the borders: with background width 200, border 10 and foreground
		// width 20 it is 160, so a value of 0.5 puts the foreground at x = 90.
		width = Background.transform.localScale.x - border * 2 - Foreground.transform.localScale.x;
	}
	
	void Update()
	{
		if(forward)
		{
			// The value is clamped to 0..1, so the direction flips as soon as an end is reached.
			if((value += speed * Time.unscaledDeltaTime) >= 1)
			{
				forward = false;
				return;
			}
		}
		else
		{
			if((value -= speed * Time.unscaledDeltaTime) <= 0)
			{
				forward = true;
				return;
			}
		}
	}
}
