/*
 * Keeps spent objects for reuse, inactive, under their names.
 */
using System.Collections.Generic;
using UnityEngine;

public class ObjectPool : MonoBehaviour
{
	public static ObjectPool Instance;

	/// <summary>
	/// Names map to inactive objects; GetPool takes from the front, so the first object added comes
	/// out first.
	/// </summary>
	private Dictionary<string, List<GameObject>> mPool = new Dictionary<string, List<GameObject>>();

	void Awake()
	{
		Instance = this;
	}

	public void AddPool(GameObject go)
	{
		go.SetActive(false);
		// Filed under go.name, so GetPool(path) finds the object only when its name equals the
		// path.
		if (!mPool.ContainsKey(go.name))
		{
			mPool[go.name] = new List<GameObject>();
		}
		mPool[go.name].Add(go);
	}

	public bool InPool(string path)
	{
		return mPool.ContainsKey(path) && mPool[path].Count > 0;
	}

	public GameObject GetPool(string path)
	{
		if (!InPool(path))
		{
			return null;
		}
		GameObject go = mPool[path][0];
		mPool[path].RemoveAt(0);
		go.SetActive(true);
		return go;
	}
}
