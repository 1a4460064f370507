/*
 * Eases this object's x and z toward the target each frame and keeps its own height; the blend
 * factor is 10 times the frame time.
 */
using UnityEngine;

public class CameraFollow : MonoBehaviour {

	public GameObject target;

	
	
	void Update () {
		
		
		transform.position = new Vector3(Mathf.Lerp(transform.position.x, target.transform.position.x, 10 * Time.deltaTime),
										 transform.position.y,
										 Mathf.Lerp(transform.position.z, target.transform.position.z, 10 * Time.deltaTime));
	}
}
