/*
 * Serves a JSON array of the names of active game objects, built by hand with backslashes and
 * quotes escaped.
 */
using UnityEngine;
using CUDLR;

public static class GameObjectRoutes
{
	[Route("^/object/list.json$", "(GET|HEAD)", true)]
	public static void ListGameObjects(RequestContext context)
	{
		string resultDocument = "[";

		// FindObjectsOfType only find active game objects
		var gameObjects = Object.FindObjectsOfType(typeof(GameObject));
		foreach (var gameObject in gameObjects)
		{
			resultDocument += string.Format("\"{0}\", ", gameObject.name.Replace("\\", "\\\\").Replace("\"", "\\\""));
		}

		// Strips the trailing comma and space; with no objects the lone "[" becomes "[]".
		resultDocument = resultDocument.TrimEnd(new char[]{',', ' '}) + "]";

		context.Response.WriteString(resultDocument, "application/json");
	}
}
