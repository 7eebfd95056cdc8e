/*
 * What every test starts from: a new scene from the example's builder, and roles set up as the
 * game sets them up. The engine stand-in's scene is one for all, so the tests run one at a time.
 */
using System.Collections.Generic;
using PigeonCoopToolkit.Effects.Trails;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class Fight
{
	protected Transform mCamera = RoleBuilder.NewScene();

	protected List<string> Sounds
	{
		get { return FightSoundManager.Instance.GetComponent<AudioSource>().played; }
	}

	protected static RoleController Role(int id, int type, Vector3 position, params string[] missing)
	{
		RoleController role = RoleBuilder.Role(id, position, true, missing);
		role.SetRoleType(type);
		role.SetId(id);
		role.SetHp(10);
		role.SetSound("sound1", "sound2", "sound3", "hit");
		return role;
	}

	protected static string Playing(RoleController role)
	{
		return RoleBuilder.Playing(role);
	}

	protected static Trail Tail(RoleController role)
	{
		return role.mWuqi[0].FindChild("tail").GetComponent<Trail>();
	}

	protected static void Near(Vector3 expected, Vector3 actual)
	{
		Assert.True(expected == actual, "expected " + expected + ", got " + actual);
	}
}
