/*
 * Builds a flat level strip from ordered LevelVertex transforms, pushing each point both ways
 * along z into a quad strip for rendering and, when a MeshCollider exists, for collision.
 * CalcPoints supplies the points for the meshes, the gizmos and the particle count: it drops empty
 * vertex slots, optionally closes the loop and subdivides long edges. Start builds everything
 * once, then hides the vertex objects.
 */
using UnityEngine;
using System.Collections.Generic;

public class LineGenerator : MonoBehaviour {

	
	public float 	maxlinelength 	= 10;
	/// <summary>
	/// Points are offset by ±2 × this along z, so the strip is 4 × this deep.
	/// </summary>
	public float 	extrudeamount 	= 1;
	
	
	
	
	public bool 	loop;
	/// <summary>
	/// Treats points in pairs, so only spans 0-1, 2-3 and so on are built, leaving gaps between the
	/// pairs.
	/// </summary>
	public bool		segmentate;
	
	public MeshFilter foreground;
	
	public LevelVertex[] vertices;
	
	
	
	
	
	public static int particledensity = 5;

	
	

	
	
	
	
	
	void OnDrawGizmos () {
		
		if (maxlinelength < 1) {
			return;	
		}
		
		List<Vector3> points = CalcPoints(false, true);
		
		
		Vector3 normal = new Vector3(0, 0, 2 * extrudeamount);
		
		
		for (int i = 0; i < points.Count-1; i++) {
			
			Gizmos.color = new Color(1, 1, 1, 1);
			
			Gizmos.DrawLine(points[i] - normal, points[i+1] - normal);
			Gizmos.DrawLine(points[i] - normal, points[i] + normal);
			Gizmos.DrawLine(points[i] + normal, points[i+1] + normal);
			
			Gizmos.color = new Color(1, 1, 0, 1);
			
			Gizmos.DrawRay((points[i] / 2 + points[i+1] / 2), Vector3.Cross(points[i+1] - points[i], new Vector3(0, 0, extrudeamount) ).normalized);
			
			
			if (segmentate) i++;
			
		}
		
		for (int i = 0; i < points.Count; i++) {
			Gizmos.color = new Color(0, 0, 0, 1);
			Gizmos.DrawSphere(points[i], 0.05f);
		}
		
	}
	
	
	void Start () {
		GenerateMeshes();
		
		if (foreground != null) {
			foreground.mesh = GenerateForegroundMesh();
			foreground.mesh.RecalculateBounds();
		}
		
		// Hidden only after the meshes are built, since CalcPoints reads these transforms.
		for (var i = 0; i < vertices.Length; i++) {
			vertices[i].gameObject.active = false;	
		}
		
		ParticleEmitter p = GetComponent<ParticleEmitter>();
		if (p != null) {
			
			List<Vector3> points = CalcPoints(true, true);
			
			// Emission is fixed at points × density, e.g. 8 points × 5 = 40.
			p.maxEmission = points.Count * particledensity;
			p.minEmission = p.maxEmission;
		}
	
	}


	
	
	
	
	/// <summary>
	/// Local positions feed meshes on this object; world positions feed gizmos.
	/// </summary>
	List<Vector3> CalcPoints (bool local, bool interpolate) {

		List<Vector3> pts = new List<Vector3>();
		
		
		
		// Null must be checked first because ClearFree reads vertices.Length.
		if (vertices == null) return pts;
		ClearFree();
		if (vertices.Length == 0) return pts;
		
		
			
		for (var i = 0; i < vertices.Length; i++) {
			
			if (local) {
				pts.Add(vertices[i].transform.localPosition);
			} else {
				pts.Add(vertices[i].transform.position);	
			}
		}
		
		if (loop) {
			
			if (local) {
				pts.Add(vertices[0].transform.localPosition);			
			} else {
				pts.Add(vertices[0].transform.position);
			}
			
		}
		
		
		
		
		
		
		
		
		
		if (interpolate) {
			bool again = true;
			
			while (again) {
				
				again = false;
				
				// Inserted midpoints are compared again in the same pass, and passes repeat until
				// no span exceeds the limit, so a 25-unit edge with limit 10 ends as four
				// 6.25-unit spans.
				for (int i = 0; i < pts.Count-1; i++) {
					if (Vector3.Distance(pts[i], pts[i+1]) > maxlinelength) {
						
						pts.Insert(i+1, (pts[i] + pts[i+1]) / 2);
						
						again = true;
					}
					
				}
				
			}

		}
		
		
		
		return pts;
		
	}
	
	
	/// <summary>
	/// Compacts vertices in place, dropping destroyed or unassigned entries.
	/// </summary>
	public void ClearFree () {
		List<LevelVertex> vert = new List<LevelVertex>();
		for (int i = 0; i < vertices.Length; i++) {
			if (vertices[i] != null) {
				vert.Add (vertices[i]);	
			}
			
		}
		
		vertices = vert.ToArray();
	}
	
	/// <summary>
	/// Ear-clipping fill of the closed outline; non-loops get no mesh.
	/// </summary>
	Mesh GenerateForegroundMesh () {
		
		if (!loop) return null;
		
		
		List<Vector3> pts = CalcPoints(true, true);
		
		// Drops the duplicated closing point added by CalcPoints.
		pts.RemoveAt(pts.Count-1);
		
		
		List<int> nums = new List<int>();
		
		
		for (int i = 0; i < pts.Count; i++) {
			nums.Add(i);
		}
		
		
		List<int> tris = new List<int>();
		
		int count = 0;
		
		// n points need n-2 triangles; after 100·n passes the mesh keeps only what was found.
		while (tris.Count < 3*(pts.Count-2)) {
			
			
			count ++;
			if (count > 100 * pts.Count) {
				
				break;
				
			}
			
			
			for (int i = 0; i < nums.Count; i++) {
				
				int[] current = {nums[i], nums[(i + 1) % nums.Count], nums[(i + 2) % nums.Count] };
				
				if (!PositiveTri(pts[current[0]], pts[current[1]], pts[current[2]])) continue;
				
				
				
					bool found = true;

						
						// Tests each remaining point outside the triple, starting just after it.
						for (int j = 0; j < nums.Count-3; j++) {
							int c = (i+3+j) % nums.Count;
							
							if (PointInTri( pts[current[0]], pts[current[1]], pts[current[2]], pts[nums[c]]  )) {
								found = false;	
								break;
							}
							
						}
					

					
					if (found) {
						tris.Add (current[0]);
						tris.Add (current[1]);
						tris.Add (current[2]);
						
						// Clipping the middle vertex shrinks the outline; break restarts the scan.
						nums.RemoveAt( (i+1) % nums.Count);
						break;
					}
				
				
			}
			
		}
		
		
		Vector3[] points = new Vector3[pts.Count];
		for (int i = 0; i < pts.Count; i++) {
			points[i] = pts[i];	
		}
		
		Vector2[] uvs = new Vector2[pts.Count];
		for (int i = 0; i < pts.Count; i++) {
			uvs[i] = new Vector2((i/2) == 0 ? 0 : 1, i % 2 == 0 ? 0 : 1);	
		}
		
		int[] tr = new int[tris.Count];
		for (int i = 0; i < tris.Count; i++) {
			tr[i] = tris[i];	
		}
		
		
		
		
		Mesh msh = new Mesh();
		msh.Clear();
		msh.vertices = points;
		msh.uv = uvs;
		msh.triangles = tr;
		msh.RecalculateNormals();
		msh.Optimize();
		
		msh.RecalculateBounds();
		
		return msh;
	}
	
	
	
	
	
	/// <summary>
	/// True when the z of (b−a)×(c−a) is zero or negative, so ears are found only for that winding;
	/// collinear triples pass.
	/// </summary>
	bool PositiveTri (Vector3 a, Vector3 b, Vector3 c) {
		
		Vector3 comp1 = b - a;
		Vector3 comp2 = c - a;
		
		float crossz = Vector3.Cross(comp1, comp2).z;
		
		return (crossz <= 0);
		
	}
	
	
	/// <summary>
	/// Barycentric test with strict bounds, so points on edges or corners are outside; e.g.
	/// a=(0,0), b=(0,1), c=(1,0), p=(0.25,0.25) gives u=v=0.25, inside.
	/// </summary>
	bool PointInTri(Vector3 a, Vector3 b, Vector3 c, Vector3 p ){
		Vector3 v0 = c - a;
		Vector3 v1 = b - a;
		Vector3 v2 = p - a;
		
		float dot00 = Vector3.Dot(v0, v0);
		float dot01 = Vector3.Dot(v0, v1);
		float dot02 = Vector3.Dot(v0, v2);
		float dot11 = Vector3.Dot(v1, v1);
		float dot12 = Vector3.Dot(v1, v2);
		
		float invD = 1.0f/ (dot00 * dot11 - dot01 * dot01);
		float u = (dot11 * dot02 - dot01 * dot12)*invD;
		float v = (dot00 * dot12 - dot01 * dot02)*invD;
		
		return  ((u > 0) && (v > 0) && (u + v < 1));
	}

	
		
	
	Mesh GenerateMesh (float eamount, bool interpolate) {
		
		// Subdivision is skipped when segmentate so the pairs stay the authored vertices.
		List<Vector3> pts = CalcPoints(true, interpolate && !segmentate);
		
		
		
		
		
		var normal = new Vector3(0, 0, 2 * eamount);
		
		var points = new Vector3[pts.Count*2];

		for (var i = 0; i < pts.Count; i++) {
		    points[2*i] = pts[i] - normal;
		    points[2*i+1] = pts[i] + normal;
		}

			
		
		var uvs = new Vector2[pts.Count*2];
		for (var i = 0; i < pts.Count; i++) {
		    // v alternates per point, so the texture repeats once per span.
		    uvs[2*i] = new Vector2(0.0f, i % 2 == 0 ? 0.0f : 1.0f);
		    uvs[2*i+1] = new Vector2(1.0f, i % 2 == 0 ? 0.0f : 1.0f);
		}

		
		
		// Two triangles per span; Max keeps an empty list at length zero. Skipped segmentate spans
		// stay zero.
		var triangles = new int[Mathf.Max(0, (pts.Count-1)*2*3)];

		for (var i = 0; i < pts.Count - 1; i++) {
		    triangles[6*i] = 2 * i;
		    triangles[6*i+1] = 2 * i + 1;
		    triangles[6*i+2] = 2 * i + 2;
		    triangles[6*i+3] = 2 * i + 1;
		    triangles[6*i+4] = 2 * i + 2;
		    triangles[6*i+5] = 2 * i + 3;
		    if (segmentate) i++;
		}
		
		
		var mesh = new Mesh();
		mesh.Clear();
		mesh.vertices = points;
		mesh.uv = uvs;
		mesh.triangles = triangles;
		mesh.RecalculateNormals();
		mesh.Optimize();
		
		
		return mesh;
	
	}
	
	
	public void GenerateMeshes () {
		
		
		GetComponent<MeshFilter>().mesh = GenerateMesh(extrudeamount, true);
		GetComponent<MeshFilter>().mesh.RecalculateBounds();
		
		MeshCollider mc = GetComponent<MeshCollider>();
		
		if (mc != null) {
			
			// The collider uses the unsubdivided outline.
			mc.sharedMesh = GenerateMesh(extrudeamount, false);
			mc.sharedMesh.RecalculateBounds();
			
		}

	}
	

}
