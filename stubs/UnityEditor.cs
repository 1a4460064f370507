// Stand-in for the Unity editor (Unity is the host and is not rebuilt): the menu's registry and the
// selection, as the path editor's commands use them.
using System;
using System.Reflection;
using UnityEngine;

namespace UnityEditor {

	// Registers a static method as an editor command under a menu path.
	[AttributeUsage(AttributeTargets.Method)]
	public class MenuItem : Attribute {

		public string path;

		public MenuItem (string itemName) {
			path = itemName;
		}
	}

	public static class Selection {
		public static Transform activeTransform;
	}

	public static class EditorApplication {

		// (host) Runs the static method whose MenuItem has this path, as the editor's menu does.
		public static bool ExecuteMenuItem (string menuItemPath) {
			foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies()) {
				if (Array.Find(a.GetReferencedAssemblies(), n => n.Name == "UnityEngine") == null) continue;
				foreach (Type t in a.GetTypes()) {
					foreach (MethodInfo m in t.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic)) {
						MenuItem item = m.GetCustomAttribute<MenuItem>();
						if (item != null && item.path == menuItemPath) {
							m.Invoke(null, null);
							return true;
						}
					}
				}
			}
			return false;
		}
	}
}
