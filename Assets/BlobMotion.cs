/*
 * Turns this object by horizontal input and moves it forward at a speed pulsing between 25 and 55
 * units per second.
 */
using UnityEngine;

public class BlobMotion : MonoBehaviour {


	void Start () {
	
	}
	

	void Update () {
		
		float hor = Input.GetAxis("Horizontal");
		
		
		transform.rotation *= Quaternion.Euler(0, hor * 2, 0); 
		transform.position += transform.forward * (40 + 15 * Mathf.Sin(Time.time * 5)) * Time.deltaTime;
	}
}
