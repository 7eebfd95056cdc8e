/*
 * A small working replacement for iTween, an outside tweening library that no registry serves,
 * written from its callers: MoveTo moves an object over the frames of "time" seconds to
 * "position" (local with "islocal"), lands on it exactly, then sends "oncomplete" by name to
 * "oncompletetarget".
 */
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
	public enum EaseType
	{
		easeInSine,
		linear
	}

	private Hashtable mArgs;

	private Vector3 mFrom;

	private float mElapsed;

	public static Hashtable Hash(params object[] args)
	{
		Hashtable hash = new Hashtable();
		for (int i = 0; i < args.Length; i += 2)
		{
			hash[args[i]] = args[i + 1];
		}
		return hash;
	}

	public static void MoveTo(GameObject target, Hashtable args)
	{
		iTween tween = target.AddComponent<iTween>();
		tween.mArgs = args;
		tween.mFrom = tween.IsLocal() ? target.transform.localPosition : target.transform.position;
	}

	private bool IsLocal()
	{
		return mArgs.ContainsKey("islocal") && (bool)mArgs["islocal"];
	}

	private void Update()
	{
		mElapsed += Time.deltaTime;
		float t = Math.Min(mElapsed / Convert.ToSingle(mArgs["time"]), 1);
		float eased = (EaseType)mArgs["easeType"] == EaseType.easeInSine ? 1 - (float)Math.Cos(t * Math.PI / 2) : t;
		Vector3 to = (Vector3)mArgs["position"];
		Vector3 position = t < 1 ? mFrom + (to - mFrom) * eased : to;
		if (IsLocal())
		{
			transform.localPosition = position;
		}
		else
		{
			transform.position = position;
		}
		if (t < 1)
		{
			return;
		}
		Destroy(this);
		if (mArgs.ContainsKey("oncomplete"))
		{
			((GameObject)mArgs["oncompletetarget"]).SendMessage((string)mArgs["oncomplete"]);
		}
	}
}
