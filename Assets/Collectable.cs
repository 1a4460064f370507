/*
 * Destroyed on trigger entry; the tenth pickup, counted across all instances, loads level 1.
 */
using UnityEngine;

public class Collectable : MonoBehaviour {

	static int count = 0;


	void OnTriggerEnter (Collider other) {
		Destroy(gameObject);
		count++;
		if (count == 10) {
			Application.LoadLevel(1);
		}
	}
}
