using System;
using System.IO;
using UnityEngine;
using UnityEditor;
using Xunit;

// The stand-in's statics (Time, Input, Gizmos, Selection) are shared by every test.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class ScriptTests {

	// Builds an object as a scene holds it: a GameObject at a position, under a parent, with one script.
	static T Add<T> (float x, float y, float z, Transform parent = null) where T : Component, new() {
		GameObject g = new GameObject(typeof(T).Name);
		g.transform.position = new Vector3(x, y, z);
		g.transform.parent = parent;
		return g.AddComponent<T>();
	}

	// A path: LineGenerator with its mesh, collider and emitter, and a LevelVertex child per (x, y) pair.
	static LineGenerator Level (bool loop, params float[] xy) {
		LineGenerator lg = Add<LineGenerator>(0, 0, 0);
		lg.gameObject.AddComponent<MeshFilter>();
		lg.gameObject.AddComponent<MeshCollider>();
		lg.gameObject.AddComponent<ParticleEmitter>();
		lg.loop = loop;
		// An odd trailing value is dropped by the halving, and no values give an empty vertices
		// array, as the empty-path test uses.
		lg.vertices = new LevelVertex[xy.Length / 2];
		for (int i = 0; i < lg.vertices.Length; i++) {
			// The path sits at the origin, so each point's local position equals its world
			// position in the stub's localPosition.
			lg.vertices[i] = Add<LevelVertex>(xy[2*i], xy[2*i+1], 0, lg.transform);
		}
		return lg;
	}

	static Mesh Fill (params float[] xy) {
		LineGenerator lg = Level(true, xy);
		lg.foreground = Add<MeshFilter>(0, 0, 0, lg.transform);
		// Start reaches only the path's own components; the points are separate GameObjects and
		// get no Start here.
		lg.gameObject.SendMessage("Start");
		return lg.foreground.mesh;
	}

	static void Near (float expected, float actual) {
		// Rounds both values to three decimals, so a difference under about 0.0005 passes.
		Assert.Equal(expected, actual, 3);
	}

	static void Frame (float time, float deltaTime) {
		Time.time = time;
		Time.deltaTime = deltaTime;
	}

	[Fact]
	public void BlobMotionTurnsByTheAxisAndMovesAlongItsForward () {
		BlobMotion head = Add<BlobMotion>(0, 0, 0);
		Input.SetAxis("Horizontal", 1);
		Frame(0.1f, 0.1f);
		head.gameObject.SendMessage("Update");
		// Reset at once because Input is static, and later tests would otherwise read 1.
		Input.SetAxis("Horizontal", 0);
		// Expected move: speed 40 + 15·sin(0.5), about 47.19, times deltaTime 0.1 gives about
		// 4.719 units. The heading is turned 2 degrees by axis 1 in this one frame, so x ≈
		// 4.719·sin 2° ≈ 0.165 and z ≈ 4.716.
		float step = (40 + 15 * (float)Math.Sin(0.5)) * 0.1f, turn = 2 * (float)Math.PI / 180;
		Near(step * (float)Math.Sin(turn), head.transform.position.x);
		Near(step * (float)Math.Cos(turn), head.transform.position.z);
	}

	[Fact]
	public void CameraChasesXAndZAndKeepsItsHeight () {
		CameraFollow cam = Add<CameraFollow>(0, 10, 0);
		cam.target = new GameObject("target");
		cam.target.transform.position = new Vector3(10, 0, 20);
		Frame(1, 0.05f);
		cam.gameObject.SendMessage("Update");
		// The camera starts at (0, 10, 0) and the target is at (10, 0, 20). With deltaTime 0.05
		// the test expects x and z halfway, at 5 and 10, while y keeps the camera's 10 rather than
		// the target's 0.
		Near(5, cam.transform.position.x);
		Near(10, cam.transform.position.y);
		Near(10, cam.transform.position.z);
	}

	[Fact]
	public void TailPieceMovesAndTurnsByDistanceTimesDeltaTimeAtMostAllTheWay () {
		FollowPiece piece = Add<FollowPiece>(0, 0, 0);
		piece.target = new GameObject("target").transform;
		piece.target.position = new Vector3(0, 0, 10);
		piece.target.rotation = Quaternion.Euler(0, 90, 0);
		Frame(1, 0.05f);
		piece.gameObject.SendMessage("Update");
		// First frame: distance 10 times deltaTime 0.05 gives 0.5. The piece moves halfway to z 5
		// and turns halfway from 0 to 90 degrees of yaw, to 45 degrees, whose forward x is √0.5.
		Near(5, piece.transform.position.z);
		Near((float)Math.Sqrt(0.5), piece.transform.forward.x);
		Frame(2, 1);
		piece.gameObject.SendMessage("Update");
		// Second frame: the remaining distance 5 times deltaTime 1 gives 5, which is held to 1, so
		// the piece lands on z 10 and faces +x.
		Near(10, piece.transform.position.z);
		Near(1, piece.transform.forward.x);
	}

	[Fact]
	public void PiecesAreNumberedAlongTheChainAndScaledByTheirNumber () {
		Transform target = new GameObject("head").transform;
		SegmentNum[] pieces = new SegmentNum[3];
		for (int i = 0; i < 3; i++) {
			FollowPiece f = Add<FollowPiece>(0, 0, -i - 1);
			f.target = target;
			pieces[i] = f.gameObject.AddComponent<SegmentNum>();
			target = f.transform;
		}
		ScaleSegment child = Add<ScaleSegment>(0, 0, 0, pieces[2].transform);
		// The rule for a grandchild: its parent has no SegmentNum, so the grandparent's counts.
		ScaleSegment grandchild = Add<ScaleSegment>(0, 0, 0, new GameObject("bone").transform);
		grandchild.transform.parent.parent = pieces[1].transform;
		grandchild.anglemodifierz = 90;
		foreach (SegmentNum p in pieces) p.gameObject.SendMessage("Start");
		child.gameObject.SendMessage("Start");
		grandchild.gameObject.SendMessage("Start");
		// Numbers count from 0 at the piece that follows the head. The child of piece 2 expects x
		// scale 0.1 + 0.6·sin(π/3) ≈ 0.620 and z 0.05. The grandchild under piece 1, with
		// anglemodifierz 90, expects x 0.1 + 0.6·0.5 = 0.4 and z 0.05 + 0.6 = 0.65.
		Assert.Equal(new[] { 0, 1, 2 }, Array.ConvertAll(pieces, p => p.num));
		Near(0.1f + 0.6f * (float)Math.Sin(Math.PI / 3), child.transform.localScale.x);
		Near(0.05f, child.transform.localScale.z);
		Near(0.1f + 0.6f * 0.5f, grandchild.transform.localScale.x);
		Near(0.05f + 0.6f, grandchild.transform.localScale.z);
	}

	[Fact]
	public void WobbleSwingsTheYawAroundItsRestAngles () {
		Wobble w = Add<Wobble>(0, 0, 0);
		w.phase = 0.5f;
		w.offset = 5;
		Frame(1, 0.1f);
		w.gameObject.SendMessage("Update");
		// With phase 0.5, offset 5 and time 1, x stays at 90 and y is expected at 185 + 10·sin 15
		// ≈ 191.50.
		Near(90, w.transform.localEulerAngles.x);
		Near(185 + 10 * (float)Math.Sin(15), w.transform.localEulerAngles.y);
	}

	[Fact]
	public void PickupsAreDestroyedAndOnlyTheTenthLoadsLevelOne () {
		Collider head = Add<Collider>(0, 0, 0);
		for (int i = 1; i <= 10; i++) {
			Assert.Equal(0, Application.loadedLevel);
			Collectable pickup = Add<Collectable>(0, 0, i);
			pickup.gameObject.SendMessage("OnTriggerEnter", head);
			// Goes through the stub's == operator, which treats a destroyed object as null.
			Assert.True(pickup == null);
		}
		Assert.Equal(1, Application.loadedLevel);
	}

	[Fact]
	public void WallsExtrudeTheOutlineHalvingLongSpansAndTheColliderDoesNot () {
		LineGenerator lg = Level(false, 0, 0, 0, 25, 5, 25);
		lg.gameObject.SendMessage("Start");
		Mesh wall = lg.GetComponent<MeshFilter>().mesh;
		// 0-25 is halved twice into four spans of 6.25; 5 stays one span.
		Assert.Equal(12, wall.vertices.Length);
		Assert.Equal(30, wall.triangles.Length);
		Assert.Equal(new Vector3(0, 6.25f, -2), wall.vertices[2]);
		Assert.Equal(new[] { 8, 9, 10, 9, 10, 11 }, wall.triangles[24..]);
		Mesh collider = lg.GetComponent<MeshCollider>().sharedMesh;
		// The collider keeps the three given points: 6 vertices, and two spans of two triangles
		// each make 12 indices.
		Assert.Equal(6, collider.vertices.Length);
		Assert.Equal(12, collider.triangles.Length);
		Assert.All(lg.vertices, v => Assert.False(v.gameObject.active));
	}

	[Fact]
	public void LoopClosesTheRingAndSegmentateLeavesEveryOtherSpanOut () {
		LineGenerator ring = Level(true, 0, 0, 0, 5, 5, 5);
		ring.gameObject.SendMessage("Start");
		// Eight vertices: the three points plus the first again to close the ring, two each. The
		// collider's last vertex lies back at the first point, at z 2.
		Assert.Equal(8, ring.GetComponent<MeshFilter>().mesh.vertices.Length);
		Assert.Equal(new Vector3(0, 0, 2), ring.GetComponent<MeshCollider>().sharedMesh.vertices[7]);

		LineGenerator pieces = Level(false, 0, 0, 0, 25, 5, 25, 5, 0);
		pieces.segmentate = true;
		pieces.gameObject.SendMessage("Start");
		Mesh wall = pieces.GetComponent<MeshFilter>().mesh;
		Assert.Equal(8, wall.vertices.Length);
		// With segmentate the four points give eight vertices, so no halving shows. Of the three
		// spans, the middle one's six indices are all 0, a degenerate quad that covers nothing.
		Assert.Equal(new[] { 0, 1, 2, 1, 2, 3, 0, 0, 0, 0, 0, 0, 4, 5, 6, 5, 6, 7 }, wall.triangles);
	}

	[Fact]
	public void DeletedPointsAreDroppedAndNoPointsGiveNoWall () {
		LineGenerator lg = Level(false, 0, 0, 0, 5, 5, 5, 5, 0);
		UnityEngine.Object.Destroy(lg.vertices[3].gameObject);
		lg.gameObject.SendMessage("Start");
		// The destroyed fourth point is dropped from the array, and vertex 4 is the third point,
		// (5, 5), at z −2.
		Assert.Equal(3, lg.vertices.Length);
		Assert.Equal(new Vector3(5, 5, -2), lg.GetComponent<MeshFilter>().mesh.vertices[4]);

		LineGenerator empty = Level(false);
		empty.gameObject.SendMessage("Start");
		Assert.Empty(empty.GetComponent<MeshFilter>().mesh.vertices);
		Assert.Empty(empty.GetComponent<MeshFilter>().mesh.triangles);
		// A path with no points gives an empty wall and zero emission.
		Assert.Equal(0, empty.GetComponent<ParticleEmitter>().maxEmission);
	}

	[Fact]
	public void ForegroundFillsTheClockwiseOutlineByEarClipping () {
		Mesh square = Fill(0, 0, 0, 4, 4, 4, 4, 0);
		// The square is listed clockwise seen along +z: four vertices and two triangles.
		Assert.Equal(4, square.vertices.Length);
		Assert.Equal(6, square.triangles.Length);
	}

	[Fact]
	public void ConcaveOutlineIsCoveredExactlyAndAWrongWayOutlineIsNotFilled () {
		// A notched triangle of area 10: the first ear holds the notch and is refused.
		Mesh l = Fill(0, 0, 2, 6, 4, 0, 2, 1);
		Assert.Equal(6, l.triangles.Length);
		float area = 0;
		for (int i = 0; i < l.triangles.Length; i += 3) {
			Vector3 a = l.vertices[l.triangles[i]], b = l.vertices[l.triangles[i+1]], c = l.vertices[l.triangles[i+2]];
			// A z of the cross product at or below 0 means the triangle is clockwise. The
			// outline's shoelace sum is −20, so the covered area must come to 10 with no overlap.
			float z = Vector3.Cross(b - a, c - a).z;
			Assert.True(z <= 0);
			area -= z / 2;
		}
		Near(10, area);

		// The same square listed counterclockwise gives no triangles.
		Assert.Empty(Fill(0, 0, 4, 0, 4, 4, 0, 4).triangles);
	}

	[Fact]
	public void EmissionIsPointsTimesDensity () {
		LineGenerator lg = Level(true, 0, 0, 0, 25, 5, 25);
		lg.gameObject.SendMessage("Start");
		// Nine spans: 0-25 and the closing 25.5 are each halved into four, 5 stays one.
		ParticleEmitter p = lg.GetComponent<ParticleEmitter>();
		// Ten points: the nine spans' end points plus the starting point.
		Assert.Equal(10 * LineGenerator.particledensity, p.maxEmission);
		Assert.Equal(p.maxEmission, p.minEmission);
	}

	[Fact]
	public void GizmosDrawEachSpanAndPointAndNothingBelowLengthOne () {
		LineGenerator lg = Level(false, 0, 0, 0, 5, 5, 5, 5, 0);
		Gizmos.drawn.Clear();
		lg.gameObject.SendMessage("OnDrawGizmos");
		// Three spans of length 5 give nine white lines, three yellow rays (one per span) and four
		// black spheres (one per point), 16 calls in all.
		Assert.Equal(9, Gizmos.drawn.FindAll(d => d == "Line 1 1 1 1").Count);
		Assert.Equal(3, Gizmos.drawn.FindAll(d => d == "Ray 1 1 0 1").Count);
		Assert.Equal(4, Gizmos.drawn.FindAll(d => d == "Sphere 0 0 0 1").Count);
		Assert.Equal(16, Gizmos.drawn.Count);

		lg.segmentate = true;
		Gizmos.drawn.Clear();
		lg.gameObject.SendMessage("OnDrawGizmos");
		// With segmentate, two of the three spans are drawn: spans 0 and 2, with three lines and
		// one ray each.
		Assert.Equal(6, Gizmos.drawn.FindAll(d => d.StartsWith("Line")).Count);
		Assert.Equal(2, Gizmos.drawn.FindAll(d => d.StartsWith("Ray")).Count);

		lg.maxlinelength = 0.5f;
		Gizmos.drawn.Clear();
		lg.gameObject.SendMessage("OnDrawGizmos");
		// A maxlinelength of 0.5 is expected to draw nothing at all, not even the spheres.
		Assert.Empty(Gizmos.drawn);
	}

	// Runs an editor command by its menu path and returns what it logged.
	static string Menu (string path, Transform selected) {
		Selection.activeTransform = selected;
		StringWriter log = new StringWriter();
		TextWriter console = Console.Out;
		Console.SetOut(log);
		// Fails the test if no method is registered under the path. The capture also catches
		// Debug.Log, which writes to standard output in the stub.
		Assert.True(EditorApplication.ExecuteMenuItem(path));
		Console.SetOut(console);
		return log.ToString().Trim();
	}

	[Fact]
	public void ToggleLoopFlipsThePathOfTheSelectionOrLogsWhyNot () {
		LineGenerator lg = Level(false, 0, 0, 0, 5);
		// The path toggles whether the path itself or one of its points is selected, and each
		// toggle logs nothing.
		foreach (Transform selected in new[] { lg.transform, lg.transform, lg.vertices[1].transform, lg.vertices[1].transform }) {
			bool before = lg.loop;
			Assert.Equal("", Menu("Path/Toggle Loop", selected));
			Assert.Equal(!before, lg.loop);
		}
		// The three errors: nothing selected, a transform with no parent, and one whose parent has
		// no path.
		Assert.Equal("ERRORA", Menu("Path/Toggle Loop", null));
		Transform loose = new GameObject("loose").transform;
		Assert.Equal("ERRORB", Menu("Path/Toggle Loop", loose));
		Assert.Equal("ERRORC", Menu("Path/Toggle Loop", new GameObject("child") { transform = { parent = loose } }.transform));
	}

	[Fact]
	public void NewPointCopiesTheSelectionBeforeOrAfterItAndSelectsTheCopy () {
		LineGenerator lg = Level(false, 0, 0, 0, 5, 5, 5);
		LevelVertex original = lg.vertices[1];
		// New To Right on point 1 puts the copy at index 1 and moves the original to 2. The copy
		// is selected, parented to the path, and placed at the original's position.
		Assert.Equal("", Menu("Path/New To Right", original.transform));
		Assert.Equal(4, lg.vertices.Length);
		Assert.Same(original, lg.vertices[2]);
		Assert.Same(Selection.activeTransform, lg.vertices[1].transform);
		Assert.NotSame(original, lg.vertices[1]);
		Assert.Same(lg.transform, lg.vertices[1].transform.parent);
		Assert.Equal(new Vector3(0, 5, 0), lg.vertices[1].transform.position);

		LevelVertex copy = lg.vertices[1];
		// New To Left on index 1 puts the new copy at index 2, after the selection, and pushes the
		// original to 3.
		Assert.Equal("", Menu("Path/New To Left", copy.transform));
		Assert.Equal(5, lg.vertices.Length);
		Assert.Same(copy, lg.vertices[1]);
		Assert.Same(Selection.activeTransform, lg.vertices[2].transform);
		Assert.Same(original, lg.vertices[3]);

		foreach (string command in new[] { "Path/New To Right", "Path/New To Left" }) {
			// The errors, in order: nothing selected, the path itself, a point under a non-path
			// parent, and a point under the path but not in its array. None of them changes the
			// count.
			Assert.Equal("ERRORA", Menu(command, null));
			Assert.Equal("ERRORB", Menu(command, lg.transform));
			Assert.Equal("ERRORC", Menu(command, Add<LevelVertex>(0, 0, 0, new GameObject("no path").transform).transform));
			Assert.Equal("ERRORD", Menu(command, Add<LevelVertex>(0, 0, 0, lg.transform).transform));
			Assert.Equal(5, lg.vertices.Length);
		}
	}
}
