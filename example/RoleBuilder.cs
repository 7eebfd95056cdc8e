/*
 * Does the engine's part that the stand-in leaves to its caller: builds the scene's objects as
 * their prefabs would, sends animation events by name while their clip plays, and reports a
 * weapon trigger's contacts. The example and the tests build their scenes here.
 */
using System;
using PigeonCoopToolkit.Effects.Trails;
using UnityEngine;

public static class RoleBuilder
{
	public static readonly string[] Clips = { "stand", "run", "attack1", "attack2", "attack3", "attack4", "skill", "damage1", "damage2", "damage3", "standup", "die" };

	// A new scene with the game's managers and the camera, which it returns.
	public static Transform NewScene()
	{
		Engine.NewScene();
		Application.targetFrameRate = 30;
		GameObject game = new GameObject("Game");
		game.AddComponent<RoleManager>();
		game.AddComponent<FightSoundManager>();
		game.AddComponent<ObjectPool>();
		return new GameObject("Main Camera").AddComponent<CameraController>().transform;
	}

	// A role named after its id, with every clip but the missing ones and one weapon.
	public static RoleController Role(int id, Vector3 position, bool agent, params string[] missing)
	{
		GameObject go = new GameObject("role_" + id);
		go.tag = "role";
		Animation anim = go.AddComponent<Animation>();
		foreach (string clip in Clips)
		{
			if (Array.IndexOf(missing, clip) < 0)
			{
				anim.AddClip(new AnimationClip(), clip);
			}
		}
		Child(go.transform, "body").AddComponent<SkinnedMeshRenderer>();
		go.AddComponent<Collider>();
		if (agent)
		{
			go.AddComponent<NavMeshAgent>();
		}
		Transform weapon = Child(go.transform, "wuqi").transform;
		Child(weapon, "tail").AddComponent<Trail>();
		Child(weapon, "Effect");
		GameObject trigger = Child(weapon, "trigger");
		trigger.AddComponent<Collider>();
		trigger.AddComponent<SkillMessageReceiver>();
		go.AddComponent<DamageController>();
		RoleController role = go.AddComponent<RoleController>();
		role.mWuqi = new Transform[] { weapon };
		go.transform.position = position;
		return role;
	}

	private static GameObject Child(Transform parent, string name)
	{
		GameObject go = new GameObject(name);
		go.transform.parent = parent;
		return go;
	}

	public static string Playing(RoleController role)
	{
		return Array.Find(Clips, clip => role.GetComponent<Animation>().IsPlaying(clip));
	}

	public static void Event(RoleController role, string clip, string function)
	{
		if (Playing(role) == clip)
		{
			role.gameObject.SendMessage(function);
		}
	}

	// The weapon's trigger touches (or leaves) another object's collider.
	public static void Touch(RoleController role, GameObject other, bool enter = true)
	{
		role.mWuqi[0].FindChild("trigger").gameObject.SendMessage(enter ? "OnTriggerEnter" : "OnTriggerExit", other.GetComponent<Collider>());
	}

	public static void Frames(int count)
	{
		for (int i = 0; i < count; i++)
		{
			Engine.Frame();
		}
	}
}
