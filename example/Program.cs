/*
 * Starts the fight code on the engine stand-in: sets up a player and an enemy, and plays one short
 * fight the way the game and the engine would call it, printing each step.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Program
{
	/// <summary>
	/// The camera's transform as NewScene returns it; Show prints its position at each step.
	/// </summary>
	private static Transform mCamera;

	/// <summary>
	/// How many entries of the sound list Show has printed so far: with 3 shown and 5 played, the
	/// next Show prints entries 3 and 4 only.
	/// </summary>
	private static int mSoundsShown;

	static void Main()
	{
		// Comes first, because it clears the objects of any earlier scene and builds the managers,
		// whose Awake sets the Instance fields that Show reads.
		mCamera = RoleBuilder.NewScene();
		RoleController player = RoleBuilder.Role(1, new Vector3(0, 0, 0), false);
		RoleController enemy = RoleBuilder.Role(2, new Vector3(3, 0, 5), true);
		player.SetRoleType(TankConst.ROLE_PLAYER);
		player.SetId(1);
		player.SetHp(100);
		player.SetSound("swing", "slash", "smash", "hurt");
		enemy.SetRoleType(TankConst.ROLE_ENEMY);
		enemy.SetId(2);
		enemy.SetHp(30);
		enemy.SetSound("claw", "bite", "roar", "squeal");
		Show("set up", player, enemy);

		for (int i = 0; i < 40; i++)
		{
			player.SendCommand(TankConst.CMD_MOVE, new Vector3(0, 0, 1));
			// True at i = 0 and i = 20, so the 40 frames play two footsteps.
			if (i % 20 == 0)
			{
				player.WalkSound();
			}
			Engine.Frame();
		}
		Show("moved for 40 frames", player, enemy);
		player.SendCommand(TankConst.CMD_MOVESTOP);
		Show("move stopped", player, enemy);

		player.SetAttackCommand();
		RoleBuilder.Frames(10);
		Show("attack pressed, turned to the enemy and lunged", player, enemy);
		// Hit 1 was pressed before the loop, and the weapon touches the enemy for hits 1 to 3
		// only; DamageController keeps each id once, so repeated touches add nothing.
		for (int hit = 1; hit <= 4; hit++)
		{
			if (hit > 1)
			{
				player.SetAttackCommand();
			}
			if (hit < 4)
			{
				RoleBuilder.Touch(player, enemy.gameObject);
			}
			// Event sends only while the named clip plays, so each enemy event below acts only if
			// its clip is playing at that moment.
			RoleBuilder.Event(player, "attack" + hit, "Attack" + hit + "DamageCheck");
			RoleBuilder.Frames(5);
			Show("attack" + hit + " hits", player, enemy);
			RoleBuilder.Event(enemy, "damage1", "BeAttackToStand");
			RoleBuilder.Event(enemy, "damage2", "BeAttackBackToStand");
			RoleBuilder.Event(enemy, "damage3", "BeAttackFlyToStandUp");
			RoleBuilder.Event(enemy, "standup", "StandUpComplete");
			RoleBuilder.Event(player, "attack" + hit, "Attack" + hit + "ToStand");
			RoleBuilder.Frames(10);
			Show("attack" + hit + " ends, the enemy recovers", player, enemy);
		}
		RoleBuilder.Event(player, "attack4", "Attack4Complete");
		RoleBuilder.Frames(60);
		Show("combo over", player, enemy);

		enemy.SetHp(0);
		Engine.Frame();
		Show("the enemy's hit points are 0", player, enemy);
		RoleBuilder.Event(enemy, "die", "DieComplete");
		RoleBuilder.Frames(60);
		// "gone" means the enemy has no NavMeshAgent left; "none" means RoleManager holds no enemy
		// or boss, or no player.
		Console.WriteLine("die complete: enemy agent {0}, nearest enemy {1}", enemy.GetComponent<NavMeshAgent>() == null ? "gone" : "kept", RoleManager.Instance.GetNeastEnemy() == null ? "none" : "left");
		Show("after the fight", player, enemy);
	}

	private static void Show(string step, params RoleController[] roles)
	{
		Console.WriteLine(step);
		foreach (RoleController role in roles)
		{
			// Playing names the first clip of RoleBuilder.Clips that the Animation reports as
			// playing, or null.
			Console.WriteLine("  {0}: at {1} facing {2}, state {3}, playing {4}", role.gameObject.name, role.transform.position, role.transform.forward, role.GetState(), RoleBuilder.Playing(role));
		}
		List<string> played = FightSoundManager.Instance.GetComponent<AudioSource>().played;
		Console.WriteLine("  sounds: {0}; camera at {1}", string.Join(", ", played.GetRange(mSoundsShown, played.Count - mSoundsShown)), mCamera.position);
		mSoundsShown = played.Count;
	}
}
