using UnityEngine;

public class FollowPiece : MonoBehaviour {

	
	public Transform target;
	
	
	void Start () {
	
	}
	
	
	void Update () {
		
		//Do this to ensure that it is always smooth
		float dist = (transform.position - target.position).magnitude;
		// The blend factor grows with distance, so a far-behind piece catches up faster than a
		// near one.
		transform.position = Vector3.Lerp(transform.position, target.position, Mathf.Clamp(0, dist * Time.deltaTime, 1) );
		transform.rotation = Quaternion.Slerp(transform.rotation, target.rotation, Mathf.Clamp(0, dist * Time.deltaTime, 1));
		
	}
}
