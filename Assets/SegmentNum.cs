/*
 * Gives a chain segment its depth: zero when its FollowPiece target has no SegmentNum, otherwise
 * one more than the target's depth.
 */
using UnityEngine;

public class SegmentNum : MonoBehaviour {

	
	
	public int num;
	
	
	void Start () {
		num = GetNum();
	}
	
	
	public int GetNum () {
		
		SegmentNum parent = GetComponent<FollowPiece>().target.GetComponent<SegmentNum>();
		
		
		if (parent == null) {
			return 0;	
		}
		

		
		return (1 + parent.GetNum());
		
		
	}
	
	

	
	
	void Update () {
		
	}
}
