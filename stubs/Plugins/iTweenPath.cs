// Plug-in stand-in: iTweenPath, a named list of nodes that iTween.MoveTo can follow as a "path".
using System;
using System.Collections.Generic;
using UnityEngine;

public class iTweenPath : MonoBehaviour
{
	public string pathName = "";
	public List<Vector3> nodes = new List<Vector3>();

	// The nodes of the enabled path of that name on an active object (names ignore case); null when there is none.
	public static Vector3[] GetPath(string requestedName)
	{
		foreach (iTweenPath path in FindObjectsOfType<iTweenPath>())
			if (path.enabled && string.Equals(path.pathName, requestedName, StringComparison.OrdinalIgnoreCase)) return path.nodes.ToArray();
		Debug.Log("No path with that name (" + requestedName + ") exists! Are you sure you wrote it correctly?");
		return null;
	}
}
