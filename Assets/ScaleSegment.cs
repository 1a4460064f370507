/*
 * On start, scales a segment by its chain depth, read from a SegmentNum on its parent or else its
 * grandparent, so its x and z widths follow sine waves along the chain.
 */
using UnityEngine;

public class ScaleSegment : MonoBehaviour {



	public float anglemodifierz = 0;
	public float anglemodifierx = 30;
	
	public float amountx = 0.6f;
	public float amountz = 0.6f;
	
	public float initx = 0.1f;
	public float initz = 0.05f;


	
	void Start () {
		
		int num = 0;
		
		SegmentNum segment = transform.parent.GetComponent<SegmentNum>();
		
		if (segment != null) {
			num = segment.GetNum();
		} else {
			
			segment = transform.parent.parent.GetComponent<SegmentNum>();
			
			if (segment != null) {
				num = segment.GetNum();	
			} 
			
			
			
		}

		// With defaults, depth 3 gives x = 0.1 + 0.6·sin(90°) = 0.7, and z stays 0.05 because
		// anglemodifierz is 0; if no SegmentNum is found, depth stays 0.
		transform.localScale = new Vector3(initx + amountx*Mathf.Sin(num * anglemodifierx * 3.14159f/180), 1, initz + amountz * Mathf.Sin(num * anglemodifierz * 3.14159f/180));
		
	}
	
	

}
