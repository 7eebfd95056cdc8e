/*
 * The rules that the jobs rest on: refusals by state and role type, the combo queues, death from
 * each hit reaction, the far attack, auto-aim and the damage list.
 */
using UnityEngine;
using Xunit;
using static TankConst;

public class RuleTests : Fight
{
	[Fact]
	public void AttacksMovesAndSkillsAreRefusedByState()
	{
		RoleController player = Role(1, ROLE_PLAYER, Vector3.zero);
		// The skill, stop, hit-fly, stand-up and death states all refuse command 303.
		foreach (int state in new[] { CMD_SKILL, CMD_STOP, CMD_BEATTACKFLY, CMD_STANDUP, CMD_ROLE_DIE })
		{
			player.SetCommandNone();
			player.SetState(state);
			player.SendCommand(303);
			Assert.Equal("stand", Playing(player));
		}
		// In each listed state, a move, SetCommandMove and a move stop must leave both the "stand"
		// animation and the forced state unchanged; the list includes the fourth attack and all
		// three hit reactions.
		foreach (int state in new[] { CMD_ROLE_DIE, CMD_SKILL, CMD_STOP, CMD_ATTACK4, CMD_BEATTACK, CMD_BEATTACKBACK, CMD_BEATTACKFLY, CMD_STANDUP })
		{
			player.SetCommandNone();
			player.SetState(state);
			player.SendCommand(CMD_MOVE, new Vector3(1, 0, 0));
			player.SetCommandMove();
			player.SendCommand(CMD_MOVESTOP);
			Assert.Equal(new object[] { "stand", state }, new object[] { Playing(player), player.GetState() });
		}
		// A skill is refused in death, stop, hit-back, hit-fly and stand-up, so the state read
		// back is the one that was forced.
		foreach (int state in new[] { CMD_ROLE_DIE, CMD_STOP, CMD_BEATTACKBACK, CMD_BEATTACKFLY, CMD_STANDUP })
		{
			player.SetState(state);
			player.SendCommand(CMD_SKILL, 0);
			Assert.Equal(state, player.GetState());
		}
		// The plain hit reaction is missing from the refusal list above, so a skill sent from it
		// starts playing "skill".
		player.SetState(CMD_BEATTACK);
		player.SendCommand(CMD_SKILL, 0);
		Assert.Equal("skill", Playing(player));
	}

	[Fact]
	public void HitReactionsAreRefusedByStateAndRoleType()
	{
		RoleController player = Role(1, ROLE_PLAYER, Vector3.zero);
		RoleController enemy = Role(2, ROLE_ENEMY, Vector3.zero);
		player.SetState(CMD_ATTACK1);
		player.SendCommand(CMD_BEATTACK);
		Assert.Equal(CMD_ATTACK1, player.GetState());
		player.SendCommand(CMD_BEATTACKBACK);
		Assert.Equal(CMD_BEATTACKBACK, player.GetState());
		player.SetState(CMD_ATTACK2);
		player.SendCommand(CMD_BEATTACKBACK);
		Assert.Equal(CMD_ATTACK2, player.GetState());
		player.SendCommand(CMD_BEATTACKFLY);
		Assert.Equal(CMD_BEATTACKFLY, player.GetState());
		player.SetState(CMD_SKILL);
		player.SendCommand(CMD_BEATTACKFLY);
		Assert.Equal(CMD_SKILL, player.GetState());
		// An enemy in attack2 still takes the plain hit and then the hit-back, where a player
		// would have ignored the plain hit.
		enemy.SetState(CMD_ATTACK2);
		enemy.SendCommand(CMD_BEATTACK);
		Assert.Equal(CMD_BEATTACK, enemy.GetState());
		enemy.SendCommand(CMD_BEATTACKBACK);
		Assert.Equal(CMD_BEATTACKBACK, enemy.GetState());
		// Across the whole test, Sounds must hold seven entries.
		Assert.Equal(7, Sounds.Count);
	}

	[Fact]
	public void EnemiesQueueOneHitAndTheLastHitOfAThreeHitModelHolds()
	{
		RoleController enemy = Role(2, ROLE_ENEMY, Vector3.zero);
		RoleController npc = Role(3, ROLE_NPC, Vector3.zero, "attack4");
		// Each role gets command 303 four times before any attack ends.
		for (int i = 0; i < 4; i++)
		{
			enemy.SendCommand(303);
			npc.SendCommand(303);
		}
		// Ending the enemy's attack1 returns it to "stand", so the three later sends do not carry
		// it into attack2.
		RoleBuilder.Event(enemy, "attack1", "Attack1ToStand");
		Assert.Equal("stand", Playing(enemy));
		RoleBuilder.Event(npc, "attack1", "Attack1ToStand");
		RoleBuilder.Event(npc, "attack2", "Attack2ToStand");
		// After the NPC's attack1 and attack2 end, one more send starts attack3; when attack3
		// ends, the state reads -1.
		npc.SendCommand(303);
		Assert.Equal("attack3", Playing(npc));
		RoleBuilder.Event(npc, "attack3", "Attack3ToStand");
		Assert.Equal(-1, npc.GetState());
	}

	[Fact]
	public void ABossAheadStopsTheLongLunges()
	{
		// The boss sits two units ahead on z, and ten frames run after each attack so movement can
		// happen between the combo steps.
		RoleController player = Role(1, ROLE_PLAYER, Vector3.zero);
		Role(2, ROLE_BOSS, new Vector3(0, 0, 2));
		player.SetAttackCommand();
		RoleBuilder.Frames(10);
		RoleBuilder.Event(player, "attack1", "Attack1ToStand");
		RoleBuilder.Frames(10);
		player.SetAttackCommand();
		RoleBuilder.Event(player, "attack2", "Attack2ToStand");
		RoleBuilder.Frames(10);
		Assert.Equal("attack3", Playing(player));
		// At attack3 the player has stopped at z = 1.2, 0.8 short of the boss.
		Near(new Vector3(0, 0, 1.2f), player.transform.position);
	}

	[Fact]
	public void EachHitReactionEndsInDeathWithoutHitPointsAndABossDiesOnce()
	{
		Role(1, ROLE_PLAYER, Vector3.zero);
		RoleController enemy = Role(2, ROLE_ENEMY, Vector3.zero);
		RoleController boss = Role(3, ROLE_BOSS, Vector3.zero);
		RoleController bare = Role(4, ROLE_ENEMY, Vector3.zero, "die");
		// At zero hit points, the plain hit and the hit-back both end in "die", while the hit-fly
		// ends at its stand-up step in "damage3".
		enemy.SetHp(0);
		enemy.SendCommand(CMD_BEATTACK);
		enemy.BeAttackToStand();
		Assert.Equal("die", Playing(enemy));
		enemy.SetCommandNone();
		enemy.SendCommand(CMD_BEATTACKBACK);
		enemy.BeAttackBackToStand();
		Assert.Equal("die", Playing(enemy));
		enemy.SetCommandNone();
		enemy.SendCommand(CMD_BEATTACKFLY);
		enemy.BeAttackFlyToStandUp();
		Assert.Equal("damage3", Playing(enemy));
		boss.SetHp(0);
		bare.SetHp(0);
		Engine.Frame();
		// The boss finishes dying, yet two frames later it is playing "stand", and no nearest
		// enemy remains among the three zero-hit-point roles.
		boss.DieComplete();
		boss.SetCommandNone();
		Engine.Frame();
		Assert.Equal("stand", Playing(boss));
		Assert.Null(RoleManager.Instance.GetNeastEnemy());
	}

	[Fact]
	public void TheFirstHitCallsTheFarAttackFromDistanceFive()
	{
		RoleController player = Role(1, ROLE_PLAYER, Vector3.zero);
		RoleController enemy = Role(2, ROLE_ENEMY, Vector3.zero);
		int far = 0;
		player.SetAttackCallBack(() => far++, null);
		RoleBuilder.Touch(player, enemy.gameObject);
		// With an attack distance of 4.9 the touched enemy takes a plain hit and the far callback
		// is not called. At exactly 5 the enemy is left alone and the callback runs once.
		player.SetAttackDistance(4.9f);
		player.Attack1DamageCheck();
		Assert.Equal(new[] { CMD_BEATTACK, 0 }, new[] { enemy.GetState(), far });
		// The enemy's state is cleared here so that the -1 checked below comes from the second
		// damage check alone.
		enemy.SetCommandNone();
		player.SetAttackDistance(5);
		player.Attack1DamageCheck();
		Assert.Equal(new[] { -1, 1 }, new[] { enemy.GetState(), far });
	}

	[Fact]
	public void AutoAimTurnsToTheNearestEnemyUnlessHeldOrInReach()
	{
		RoleController player = Role(1, ROLE_PLAYER, Vector3.zero);
		RoleController near = Role(2, ROLE_ENEMY, new Vector3(5, 0, 0));
		RoleController far = Role(3, ROLE_BOSS, new Vector3(-9, 0, 0));
		// While the joystick is held, an attack keeps the current facing, and a later move sets
		// it. The finally block releases the shared CommandManager so that a failed assertion
		// cannot leave the joystick held.
		CommandManager.GetInstance().SetJoyStickDown(true);
		try
		{
			player.SetAttackCommand();
			Near(new Vector3(0, 0, 1), player.transform.forward);
			player.SendCommand(CMD_MOVE, new Vector3(0, 0, -1));
			RoleBuilder.Event(player, "attack1", "Attack1ToStand");
			Near(new Vector3(0, 0, -1), player.transform.forward);
		}
		finally
		{
			CommandManager.GetInstance().SetJoyStickDown(false);
		}
		player.SetCommandNone();
		// The touched boss is in reach, so the attack keeps facing -z; starting a hit empties the
		// damage list, as the last test shows.
		RoleBuilder.Touch(player, far.gameObject);
		player.SetAttackCommand();
		Near(new Vector3(0, 0, -1), player.transform.forward);
		player.SetCommandNone();
		// With nothing touched, aim turns to the enemy at distance 5 rather than the boss at
		// distance 9, giving +x.
		player.SetAttackCommand();
		Near(new Vector3(1, 0, 0), player.transform.forward);
		player.SetCommandNone();
		// Once both roles are dead there is no target, so the facing stays +z.
		near.DieComplete();
		far.DieComplete();
		player.transform.forward = new Vector3(0, 0, 1);
		player.SetAttackCommand();
		Near(new Vector3(0, 0, 1), player.transform.forward);
	}

	[Fact]
	public void TheDamageListKeepsEachTouchedRoleOnceUntilItLeavesOrAHitStarts()
	{
		RoleController player = Role(1, ROLE_PLAYER, Vector3.zero);
		RoleController enemy = Role(2, ROLE_ENEMY, Vector3.zero);
		RoleController npc = Role(3, ROLE_NPC, Vector3.zero);
		DamageController damage = player.GetComponent<DamageController>();
		// The five touches must leave two entries, and the enemy that was touched twice counts
		// only once.
		RoleBuilder.Touch(player, enemy.gameObject);
		RoleBuilder.Touch(player, enemy.gameObject);
		RoleBuilder.Touch(player, npc.gameObject);
		RoleBuilder.Touch(player, player.gameObject);
		RoleBuilder.Touch(player, npc.gameObject, false);
		Assert.Equal(2, damage.GetAttackNum());
		// Only the enemy reacts to the damage check; the player and the NPC stay at -1. Starting
		// an attack then empties the list.
		player.Attack1DamageCheck();
		Assert.Equal(new[] { -1, CMD_BEATTACK, -1 }, new[] { player.GetState(), enemy.GetState(), npc.GetState() });
		player.SetAttackCommand();
		Assert.Equal(0, damage.GetAttackNum());
	}
}
