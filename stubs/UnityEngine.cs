// Stand-in for the Unity engine (Unity is the host and is not rebuilt): only the members that the
// scripts call, plus the few that the host (the example and the tests) needs to play the engine's part.
using System;
using System.Collections.Generic;
using System.Reflection;

#pragma warning disable 660, 661

namespace UnityEngine {

	public class Object {

		internal bool destroyed;

		public virtual string name { get; set; }

		public static void Destroy (Object obj) {
			// Destroy takes effect at once here, so an == null check passes right after the call;
			// Unity delays the destruction until after the current Update loop.
			obj.destroyed = true;
			if (obj is GameObject g) {
				foreach (Component c in g.components) c.destroyed = true;
			}
		}

		// A destroyed object compares equal to null, as the scripts' null checks expect.
		public static bool operator == (Object a, Object b) {
			bool na = (object)a == null || a.destroyed;
			bool nb = (object)b == null || b.destroyed;
			return (na || nb) ? (na && nb) : ReferenceEquals(a, b);
		}

		public static bool operator != (Object a, Object b) {
			return !(a == b);
		}

		/// <summary>
		/// Only the object's own components are copied, and the copy's parent is cleared; unlike
		/// Unity, which copies the whole hierarchy, child objects are not copied.
		/// </summary>
		public static Object Instantiate (Object original, Vector3 position, Quaternion rotation) {
			GameObject g = (GameObject)original;
			GameObject copy = new GameObject(g.name);
			copy.active = g.active;
			copy.components.Clear();
			foreach (Component c in g.components) {
				Component k = (Component)c.MemberwiseClone();
				k.gameObject = copy;
				copy.components.Add(k);
			}
			copy.transform = copy.GetComponent<Transform>();
			copy.transform.parent = null;
			copy.transform.position = position;
			copy.transform.rotation = rotation;
			return copy;
		}
	}

	public class GameObject : Object {

		public bool active = true;
		public Transform transform;
		internal List<Component> components = new List<Component>();

		public GameObject (string name) {
			this.name = name;
			transform = AddComponent<Transform>();
		}

		public T GetComponent<T> () where T : Component {
			foreach (Component c in components) {
				if (c is T) return (T)c;
			}
			return null;
		}

		public T AddComponent<T> () where T : Component, new() {
			T c = new T();
			c.gameObject = this;
			components.Add(c);
			return c;
		}

		// (host) Calls the method, public or not, on each component that has it.
		public void SendMessage (string methodName, object value = null) {
			// When no component has the method, nothing happens; Unity's SendMessage by default
			// logs an error for a message that has no receiver.
			foreach (Component c in components.ToArray()) {
				MethodInfo m = c.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
				if (m != null) m.Invoke(c, m.GetParameters().Length == 0 ? null : new[] { value });
			}
		}
	}

	public class Component : Object {

		public GameObject gameObject { get; internal set; }

		public Transform transform { get { return gameObject.transform; } }

		public override string name {
			get { return gameObject.name; }
			set { gameObject.name = value; }
		}

		public T GetComponent<T> () where T : Component {
			return gameObject.GetComponent<T>();
		}
	}

	public class MonoBehaviour : Component {
	}

	// Rotation and scale are each transform's own: they are not compounded through parents.
	public class Transform : Component {

		public Vector3 position;
		public Quaternion rotation = Quaternion.identity;
		public Vector3 localScale = new Vector3(1, 1, 1);
		public Transform parent;
		Vector3 euler;

		public Vector3 localPosition {
			get { return parent == null ? position : position - parent.position; }
			set { position = parent == null ? value : parent.position + value; }
		}

		public Vector3 localEulerAngles {
			get { return euler; }
			set { euler = value; rotation = Quaternion.Euler(value.x, value.y, value.z); }
		}

		public Vector3 forward { get { return rotation * new Vector3(0, 0, 1); } }
	}

	public struct Vector3 {

		public float x, y, z;

		public Vector3 (float x, float y, float z) {
			this.x = x; this.y = y; this.z = z;
		}

		public static Vector3 operator + (Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
		public static Vector3 operator - (Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
		public static Vector3 operator * (Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
		public static Vector3 operator / (Vector3 a, float d) { return new Vector3(a.x / d, a.y / d, a.z / d); }

		public float magnitude { get { return (float)Math.Sqrt(Dot(this, this)); } }
		public Vector3 normalized { get { return magnitude > 0 ? this / magnitude : this; } }

		public static float Distance (Vector3 a, Vector3 b) { return (a - b).magnitude; }
		public static float Dot (Vector3 a, Vector3 b) { return a.x * b.x + a.y * b.y + a.z * b.z; }
		public static Vector3 Cross (Vector3 a, Vector3 b) {
			return new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);
		}
		public static Vector3 Lerp (Vector3 a, Vector3 b, float t) { return a + (b - a) * Mathf.Clamp(t, 0, 1); }
	}

	public struct Vector2 {

		public float x, y;

		public Vector2 (float x, float y) {
			this.x = x; this.y = y;
		}
	}

	public struct Color {

		public float r, g, b, a;

		public Color (float r, float g, float b, float a) {
			this.r = r; this.g = g; this.b = b; this.a = a;
		}
	}

	public struct Quaternion {

		internal float x, y, z, w;

		internal Quaternion (float x, float y, float z, float w) {
			this.x = x; this.y = y; this.z = z; this.w = w;
		}

		public static Quaternion identity { get { return new Quaternion(0, 0, 0, 1); } }

		// Degrees; z is applied first, then x, then y.
		public static Quaternion Euler (float x, float y, float z) {
			float h = 3.14159265f / 360;
			return new Quaternion(0, Mathf.Sin(y * h), 0, (float)Math.Cos(y * h))
				* new Quaternion(Mathf.Sin(x * h), 0, 0, (float)Math.Cos(x * h))
				* new Quaternion(0, 0, Mathf.Sin(z * h), (float)Math.Cos(z * h));
		}

		public static Quaternion operator * (Quaternion a, Quaternion b) {
			return new Quaternion(a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
								  a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
								  a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w,
								  a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
		}

		public static Vector3 operator * (Quaternion q, Vector3 v) {
			Vector3 u = new Vector3(q.x, q.y, q.z);
			Vector3 t = Vector3.Cross(u, v) * 2;
			return v + t * q.w + Vector3.Cross(u, t);
		}

		public static Quaternion Slerp (Quaternion a, Quaternion b, float t) {
			t = Mathf.Clamp(t, 0, 1);
			float d = a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w;
			float s = d < 0 ? -1 : 1;
			float angle = (float)Math.Acos(Math.Min(d * s, 1));
			float wa = 1 - t, wb = t;
			if (angle > 0.0001f) {
				wa = Mathf.Sin(wa * angle) / Mathf.Sin(angle);
				wb = Mathf.Sin(t * angle) / Mathf.Sin(angle);
			}
			wb *= s;
			return new Quaternion(wa * a.x + wb * b.x, wa * a.y + wb * b.y, wa * a.z + wb * b.z, wa * a.w + wb * b.w);
		}
	}

	public static class Mathf {

		public static float Sin (float f) { return (float)Math.Sin(f); }

		public static float Clamp (float value, float min, float max) {
			if (value < min) return min;
			if (value > max) return max;
			return value;
		}

		public static float Lerp (float a, float b, float t) { return a + (b - a) * Clamp(t, 0, 1); }

		public static int Max (int a, int b) { return a > b ? a : b; }
	}

	// (host) Set by the host before each frame.
	public static class Time {
		public static float time;
		public static float deltaTime;
	}

	// Stand-in for the keyboard: an axis reads what the host set for it, else 0.
	public static class Input {

		static Dictionary<string, float> axes = new Dictionary<string, float>();

		public static void SetAxis (string axisName, float value) { axes[axisName] = value; }

		public static float GetAxis (string axisName) {
			float value;
			axes.TryGetValue(axisName, out value);
			return value;
		}
	}

	// No scene is loaded: the index asked for is only recorded.
	public static class Application {

		public static int loadedLevel { get; private set; }

		public static void LoadLevel (int index) { loadedLevel = index; }
	}

	public static class Debug {
		/// <summary>
		/// Writes to standard output, which is how the example and the tests capture it; Unity
		/// writes to its own console and log instead.
		/// </summary>
		public static void Log (object message) { Console.WriteLine(message); }
	}

	// There is no renderer: each call is recorded as its kind and colour, e.g. "Line 1 1 1 1".
	public static class Gizmos {

		public static Color color;
		public static readonly List<string> drawn = new List<string>();

		static void Draw (string kind) { drawn.Add(kind + " " + color.r + " " + color.g + " " + color.b + " " + color.a); }

		public static void DrawLine (Vector3 from, Vector3 to) { Draw("Line"); }
		public static void DrawRay (Vector3 from, Vector3 direction) { Draw("Ray"); }
		public static void DrawSphere (Vector3 center, float radius) { Draw("Sphere"); }
	}

	public class Mesh : Object {

		public Vector3[] vertices = new Vector3[0];
		public Vector2[] uv = new Vector2[0];
		public int[] triangles = new int[0];

		public void Clear () {
			vertices = new Vector3[0];
			uv = new Vector2[0];
			triangles = new int[0];
		}

		// The renderer's work: nothing to do without one.
		public void RecalculateNormals () { }
		public void Optimize () { }
		public void RecalculateBounds () { }
	}

	public class MeshFilter : Component {

		Mesh current;

		// An empty mesh when none is set, as the engine gives.
		public Mesh mesh {
			get { if (current == null) current = new Mesh(); return current; }
			set { current = value; }
		}
	}

	public class Collider : Component {
	}

	public class MeshCollider : Collider {
		public Mesh sharedMesh;
	}

	public class ParticleEmitter : Component {
		public float minEmission, maxEmission;
	}
}
