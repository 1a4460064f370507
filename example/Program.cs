// Does the engine's part for the game's scripts: builds one scene in code, runs the path editor's
// commands from the menu, draws the gizmos, then sends Start and Update each frame and reports
// triggers, printing what comes back. The one argument is the Horizontal axis (the keyboard's stand-in).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using UnityEngine;
using UnityEditor;

static class Program {

	static List<GameObject> scene = new List<GameObject>();
	static LineGenerator level;

	static T Add<T> (string name, float x, float y, float z, Transform parent = null) where T : Component, new() {
		GameObject g = new GameObject(name);
		g.transform.position = new Vector3(x, y, z);
		g.transform.parent = parent;
		scene.Add(g);
		return g.AddComponent<T>();
	}

	static string P (Vector3 v) {
		return string.Format(CultureInfo.InvariantCulture, "({0:F2}, {1:F2}, {2:F2})", v.x, v.y, v.z);
	}

	// Runs an editor command by its menu path, as the editor's menu does, and prints the path's state.
	static void Command (string path, Transform selected) {
		Selection.activeTransform = selected;
		TextWriter console = Console.Out;
		StringWriter log = new StringWriter();
		Console.SetOut(log);
		EditorApplication.ExecuteMenuItem(path);
		Console.SetOut(console);
		string said = log.ToString().Trim();
		LevelVertex point = Selection.activeTransform == null ? null : Selection.activeTransform.GetComponent<LevelVertex>();
		Console.WriteLine(path + ": points " + level.vertices.Length + ", selected index " + Array.IndexOf(level.vertices, point)
			+ ", loop " + level.loop + ", log: " + (said == "" ? "(nothing)" : said));
	}

	static void Main (string[] args) {
		Input.SetAxis("Horizontal", args.Length > 0 ? float.Parse(args[0], CultureInfo.InvariantCulture) : 0);

		// The level: an outline laid clockwise seen along +z, with spans longer than maxlinelength.
		level = Add<LineGenerator>("level", 0, 0, 0);
		level.gameObject.AddComponent<MeshFilter>();
		level.gameObject.AddComponent<MeshCollider>();
		level.gameObject.AddComponent<ParticleEmitter>();
		level.loop = true;
		level.foreground = Add<MeshFilter>("foreground", 0, 0, 0, level.transform);
		float[] outline = { -20, -20, -20, 40, 20, 40, 20, -20 };
		level.vertices = new LevelVertex[outline.Length / 2];
		for (int i = 0; i < level.vertices.Length; i++) {
			level.vertices[i] = Add<LevelVertex>("point " + i, outline[2*i], outline[2*i+1], 0, level.transform);
		}

		// The creature: a head and a tail of three pieces, each with a scaled, wobbling child.
		BlobMotion head = Add<BlobMotion>("head", 0, 0, 0);
		Collider headCollider = head.gameObject.AddComponent<Collider>();
		SegmentNum[] tail = new SegmentNum[3];
		ScaleSegment[] bodies = new ScaleSegment[3];
		Transform target = head.transform;
		for (int i = 0; i < tail.Length; i++) {
			FollowPiece piece = Add<FollowPiece>("piece " + i, 0, 0, -2 * (i + 1));
			piece.target = target;
			tail[i] = piece.gameObject.AddComponent<SegmentNum>();
			bodies[i] = Add<ScaleSegment>("piece " + i + " body", 0, 0, -2 * (i + 1), piece.transform);
			bodies[i].gameObject.AddComponent<Wobble>().phase = 0.2f * i;
			target = piece.transform;
		}
		CameraFollow cam = Add<CameraFollow>("camera", 0, 50, -10);
		cam.target = head.gameObject;
		Collectable[] pickups = new Collectable[10];
		for (int i = 0; i < pickups.Length; i++) {
			pickups[i] = Add<Collectable>("pickup " + i, 0, 0, 30 * (i + 1));
		}

		// The editor's part, before play.
		Command("Path/New To Right", level.vertices[1].transform);
		Command("Path/New To Left", Selection.activeTransform);
		Command("Path/Toggle Loop", level.transform);
		Command("Path/Toggle Loop", level.transform);
		Command("Path/New To Left", null);
		// The copies the commands made belong to the scene too.
		foreach (LevelVertex v in level.vertices) {
			if (!scene.Contains(v.gameObject)) scene.Add(v.gameObject);
		}

		level.gameObject.SendMessage("OnDrawGizmos");
		Console.WriteLine("gizmos: lines " + Gizmos.drawn.FindAll(d => d.StartsWith("Line")).Count + ", rays " + Gizmos.drawn.FindAll(d => d.StartsWith("Ray")).Count
			+ ", spheres " + Gizmos.drawn.FindAll(d => d.StartsWith("Sphere")).Count);

		// Play: Start once, then Update every frame on active objects.
		foreach (GameObject g in scene.ToArray()) g.SendMessage("Start");
		Mesh wall = level.GetComponent<MeshFilter>().mesh, collider = level.GetComponent<MeshCollider>().sharedMesh;
		ParticleEmitter emitter = level.GetComponent<ParticleEmitter>();
		Console.WriteLine("wall: vertices " + wall.vertices.Length + ", triangles " + wall.triangles.Length / 3
			+ "; collider: vertices " + collider.vertices.Length + ", triangles " + collider.triangles.Length / 3
			+ "; foreground: triangles " + level.foreground.mesh.triangles.Length / 3
			+ "; particles: " + emitter.minEmission + " to " + emitter.maxEmission);

		Time.deltaTime = 1f / 60;
		for (int frame = 1; frame <= 20 * 60 && Application.loadedLevel != 1; frame++) {
			Time.time = frame * Time.deltaTime;
			foreach (GameObject g in scene.ToArray()) {
				if (g != null && g.active) g.SendMessage("Update");
			}
			foreach (Collectable c in pickups) {
				if (c != null && Vector3.Distance(c.transform.position, head.transform.position) < 2) {
					Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "{0:F2} s: {1} taken", Time.time, c.name));
					c.gameObject.SendMessage("OnTriggerEnter", headCollider);
				}
			}
			if (frame % 60 == 0) {
				Vector3 f = head.transform.forward;
				Console.WriteLine(frame / 60 + " s: head " + P(head.transform.position) + " heading "
					+ (Math.Atan2(f.x, f.z) * 180 / Math.PI).ToString("F0", CultureInfo.InvariantCulture) + " deg, camera " + P(cam.transform.position));
				for (int i = 0; i < tail.Length; i++) {
					Console.WriteLine("  " + tail[i].name + " " + P(tail[i].transform.position) + " num " + tail[i].num + " scale " + P(bodies[i].transform.localScale));
				}
			}
		}
		if (Application.loadedLevel == 1) Console.WriteLine("level 1 loaded");
	}
}
