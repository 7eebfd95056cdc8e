/*
 * Helpers for game objects.
 */
using UnityEngine;

public class GameObjectTool
{
	public static GameObject Instantiate(Object obj)
	{
		return Object.Instantiate(obj) as GameObject;
	}
}
