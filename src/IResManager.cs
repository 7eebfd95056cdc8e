/*
 * Loads assets from their asset bundles, each once, and keeps them.
 */
using System.Collections.Generic;
using UnityEngine;

public class IResManager
{
	private static IResManager mInstance;

	private Dictionary<string, Object> mRes = new Dictionary<string, Object>();

	public static IResManager Instance
	{
		get
		{
			if (mInstance == null)
			{
				mInstance = new IResManager();
			}
			return mInstance;
		}
	}

	public Object GetRes(string path, string abName)
	{
		if (!mRes.ContainsKey(path))
		{
			mRes[path] = AssetBundle.LoadFromFile(abName).LoadAsset(path);
		}
		return mRes[path];
	}
}
