/*
 * Sets local rotation each frame: a fixed x tilt ox, and a y angle swinging by wobbleamount
 * degrees around oy plus offset, shifted in time by phase.
 */
using UnityEngine;

public class Wobble : MonoBehaviour {

	public float phase;
	public float wobblerate = 10;
	public float wobbleamount = 10;
	public float offset;
	
	
	public float ox = 90;
	public float oy = 180;


	void Update () {
		
		
		transform.localEulerAngles = new Vector3(ox, oy + wobbleamount * Mathf.Sin(wobblerate * (Time.time + phase)) + offset, 0);
		
		
	}
}
