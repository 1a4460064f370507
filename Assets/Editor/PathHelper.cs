/*
 * Adds editor menu commands that edit a path made of a LineGenerator and its child LevelVertex
 * objects. Each command starts from the current editor selection, and it logs a short code and
 * stops when the selection does not fit. The loop command flips the loop flag on the LineGenerator
 * of the selected object or its parent. The two insert commands clone the selected vertex, select
 * the clone and rebuild the generator's vertices array with the clone next to the original.
 */
using UnityEngine;
using UnityEditor;
using System.Collections.Generic;

internal class PathHelper : MonoBehaviour
{
    [MenuItem("Path/Toggle Loop")]
    private static void ToggleLoop()
    {
        if (Selection.activeTransform == null)
        {
            Debug.Log("ERRORA");
            return;
        }

        LineGenerator lg = Selection.activeTransform.GetComponent<LineGenerator>();
        if (lg != null)
        {
            lg.loop = !lg.loop;
            return;
        }

        // If the selected object has no generator, the command falls back to its parent, so it
        // also works when a vertex is selected.
        if (Selection.activeTransform.parent == null)
        {
            Debug.Log("ERRORB");
            return;
        }

        lg = Selection.activeTransform.parent.GetComponent<LineGenerator>();
        if (lg != null)
        {
            lg.loop = !lg.loop;
            return;
        }

        Debug.Log("ERRORC");
    }

    [MenuItem("Path/New To Right")]
    private static void NewToRight()
    {
        if (Selection.activeTransform == null)
        {
            Debug.Log("ERRORA");
            return;
        }

        Transform obj = Selection.activeTransform;
        LevelVertex lvObj = obj.GetComponent<LevelVertex>();
        if (lvObj == null)
        {
            Debug.Log("ERRORB");
            return;
        }

        Transform lineObj = obj.parent;
        LineGenerator lg = lineObj.GetComponent<LineGenerator>();
        if (lg == null)
        {
            Debug.Log("ERRORC");
            return;
        }

        lg.ClearFree();
        List<LevelVertex> vertexes = new List<LevelVertex>();
        
        // The array is copied into a list so one element can be inserted, and then the array is
        // replaced as a whole.
        for (int i = 0; i < lg.vertices.Length; i++)
        {
            vertexes.Add(lg.vertices[i]);
        }

        // The selected vertex must appear in the generator's array, and a child that is not listed
        // ends with ERRORD before any clone is made.
        int index = vertexes.IndexOf(lvObj);
        if (index == -1)
        {
            Debug.Log("ERRORD");
            return;
        }

        // The clone takes the original's world position and name and gets identity rotation, so
        // the two vertices share a name.
        GameObject vertClone = Instantiate(obj.gameObject, obj.position, Quaternion.identity) as GameObject;
        vertClone.name = lvObj.name;
        vertClone.transform.parent = obj.parent;
        // Because the clone is now selected, running a command again acts on the clone.
        Selection.activeTransform = vertClone.transform;

        // Inserting at index puts the clone before the original: with B selected in [A,B,C] (index
        // 1), the array becomes [A,B',B,C].
        vertexes.Insert(index, vertClone.GetComponent<LevelVertex>());
        lg.vertices = vertexes.ToArray();
    }

    [MenuItem("Path/New To Left")]
    private static void NewToLeft()
    {
        if (Selection.activeTransform == null)
        {
            Debug.Log("ERRORA");
            return;
        }

        Transform obj = Selection.activeTransform;
        LevelVertex lvObj = obj.GetComponent<LevelVertex>();
        if (lvObj == null)
        {
            Debug.Log("ERRORB");
            return;
        }

        Transform lineObj = obj.parent;
        LineGenerator lg = lineObj.GetComponent<LineGenerator>();
        if (lg == null)
        {
            Debug.Log("ERRORC");
            return;
        }

        lg.ClearFree();
        List<LevelVertex> vertexes = new List<LevelVertex>();

        for (int i = 0; i < lg.vertices.Length; i++)
        {
            vertexes.Add(lg.vertices[i]);
        }

        int index = vertexes.IndexOf(lvObj);
        if (index == -1)
        {
            Debug.Log("ERRORD");
            return;
        }

        GameObject vertClone = Instantiate(obj.gameObject, obj.position, Quaternion.identity) as GameObject;
        vertClone.name = lvObj.name;
        vertClone.transform.parent = obj.parent;
        Selection.activeTransform = vertClone.transform;

        // Inserting at index + 1 puts the clone after the original: with B selected in [A,B,C],
        // the array becomes [A,B,B',C].
        vertexes.Insert(index + 1, vertClone.GetComponent<LevelVertex>());
        lg.vertices = vertexes.ToArray();
    }
}
