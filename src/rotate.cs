/*
 * Turns this object about its Y axis, either by a per-frame step built from slider.daysPerSecond
 * and slider.off, or by setting its angle from the time that has passed between a fixed reference
 * date and slider.now.
 */
using UnityEngine;
using System;

[Serializable]
public class rotate : MonoBehaviour {
	public bool simple=false;
	public float speed=5f;
	public float off=0f;
	[NonSerialized]
	public static DateTime initial;
	public float start;
	
	public virtual void Start () {
		start = transform.eulerAngles.y;
		initial = new DateTime (2013, 3, 20);
		initial = initial.ToUniversalTime();
	}

	public virtual void Update () {
		if(simple)transform.Rotate(0,-(speed*slider.off+speed*slider.daysPerSecond*Time.deltaTime),0);
		else{		
			TimeSpan diff = slider.now - initial;
			// Converts elapsed time to degrees at 360 per 365.25 days, so one simulated year at
			// speed 5 gives 1800 degrees.
			float yearDegrees = (float)(diff.TotalSeconds / 60 / 60 / 24 / 365.25f * 360f);
			float degrees = yearDegrees*speed;
			float r = start-degrees;
			transform.localEulerAngles = new Vector3(transform.localEulerAngles.x, r, transform.localEulerAngles.z);
		}



	}
}
