/*
 * One test a job of ../shared/JOBS.md, each run from its start as the example runs it.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;
using static TankConst;

/// <summary>
/// xUnit makes a new instance for each test, so Fight's field initializer builds a new scene for
/// every test.
/// </summary>
public class JobTests : Fight
{
	[Fact]
	public void SetUpCollectsTrailsSetsClipSpeedsAndRegisters()
	{
		RoleController player = Role(1, ROLE_PLAYER, Vector3.zero);
		RoleController mon = Role(2, ROLE_NPCMON, Vector3.zero);
		Material mat = player.GetComponentInChildren<SkinnedMeshRenderer>().material;
		Assert.Equal(0.4f, mat.GetFloat("_Factor"));
		Assert.Equal(1f, mat.GetFloat("_V"));
		Assert.Equal(1.25f, player.GetComponent<Animation>()["damage3"].speed);
		Assert.Equal(0.9f, mon.GetComponent<Animation>()["stand"].speed);
		// Right after setup, the expected values are id 1, type 4 (ROLE_NPCMON) and state -1
		// (CMD_NONE).
		Assert.Equal(new[] { 1, ROLE_NPCMON, -1 }, new[] { player.GetId(), mon.GetRoleType(), mon.GetState() });
		player.SetAttackCommand();
		Assert.True(Tail(player).Emit);
		player.SetCommandNone();
		// CommandManager sends to RoleManager.GetPlayer, the first registered ROLE_PLAYER, so only
		// the player reacts; mon gives null because no clip of Clips is playing on it.
		CommandManager.GetInstance().SendCommand(CMD_BEATTACKFLY);
		Assert.Equal("damage3", Playing(player));
		Assert.Null(Playing(mon));
	}

	[Fact]
	public void MoveRunsAlongTheDirectionScaledByFrameRateAndStops()
	{
		RoleController player = Role(1, ROLE_PLAYER, Vector3.zero);
		player.SendCommand(CMD_MOVE, new Vector3(1, 0, 0));
		Engine.Frame();
		Assert.Equal("run", Playing(player));
		// One frame at the 30 frames a second that NewScene sets is expected to move x to 0.075 *
		// 0.005 * 2 = 0.00075; the stop then adds no further move.
		Near(new Vector3(0.075f * 0.005f * 2, 0, 0), player.transform.position);
		Near(new Vector3(1, 0, 0), player.transform.forward);
		player.SendCommand(CMD_MOVESTOP);
		Engine.Frame();
		Assert.Equal("stand", Playing(player));
		Near(new Vector3(0.075f * 0.005f * 2, 0, 0), player.transform.position);
		player.ChangeSpeed(2);
		Assert.Equal(2f, player.GetComponent<Animation>()["run"].speed);
		player.SetCommandMove();
		Assert.Equal(CMD_MOVE, player.GetState());
	}

	[Fact]
	public void PlayerComboPlaysFourHitsWithLunges()
	{
		RoleController player = Role(1, ROLE_PLAYER, Vector3.zero);
		Role(2, ROLE_ENEMY, new Vector3(10, 0, 0));
		player.SetAttackCommand();
		Assert.Equal("attack1", Playing(player));
		RoleBuilder.Frames(10);
		// Each lunge is checked after 10 frames (1/3 s): x reaches 0.4, then 1.2, then 5.1 at
		// attack4, all short of the enemy at x = 10.
		Near(new Vector3(0.4f, 0, 0), player.transform.position);
		// Attack2 follows attack1 with no new press, while attacks 3 and 4 each follow a press
		// made before the end event.
		RoleBuilder.Event(player, "attack1", "Attack1ToStand");
		Assert.Equal("attack2", Playing(player));
		RoleBuilder.Frames(10);
		Near(new Vector3(1.2f, 0, 0), player.transform.position);
		player.SetAttackCommand();
		RoleBuilder.Event(player, "attack2", "Attack2ToStand");
		RoleBuilder.Frames(10);
		player.SetAttackCommand();
		RoleBuilder.Event(player, "attack3", "Attack3ToStand");
		RoleBuilder.Frames(10);
		Assert.Equal("attack4", Playing(player));
		Near(new Vector3(5.1f, 0, 0), player.transform.position);
		// Four attacks have played and the list holds three sounds, drawn from sound1 and sound3
		// of SetSound.
		Assert.Equal(new List<string> { "sound1", "sound3", "sound3" }, Sounds);
		RoleBuilder.Event(player, "attack4", "Attack4ToStand");
		RoleBuilder.Event(player, "attack4", "Attack4Complete");
		Assert.Equal("stand", Playing(player));
		Assert.False(Tail(player).Emit);
		// Role 3 lacks the attack4 clip, so after attack3 ends its state is expected to stay
		// CMD_ATTACK3 (13).
		RoleController three = Role(3, ROLE_PLAYER, Vector3.zero, "attack4");
		three.SetAttackCommand();
		RoleBuilder.Event(three, "attack1", "Attack1ToStand");
		three.SetAttackCommand();
		RoleBuilder.Event(three, "attack2", "Attack2ToStand");
		three.SetAttackCommand();
		RoleBuilder.Event(three, "attack3", "Attack3ToStand");
		Assert.Equal(CMD_ATTACK3, three.GetState());
	}

	[Fact]
	public void QueuedComboPlaysTheQueueForOtherRoles()
	{
		RoleController npc = Role(3, ROLE_NPC, Vector3.zero);
		for (int i = 0; i < 5; i++)
		{
			// 303 is the attack command read as a literal; five are queued, and each end event
			// from attack1 to attack3 moves the NPC on to the next clip.
			npc.SendCommand(303);
		}
		RoleBuilder.Event(npc, "attack1", "Attack1ToStand");
		RoleBuilder.Event(npc, "attack2", "Attack2ToStand");
		RoleBuilder.Event(npc, "attack3", "Attack3ToStand");
		Assert.Equal("attack4", Playing(npc));
		RoleBuilder.Event(npc, "attack4", "Attack4ToStand");
		// After attack4 ends, the state is back at -1 (CMD_NONE).
		Assert.Equal(-1, npc.GetState());
	}

	[Fact]
	public void DamageChecksReleaseTheirListsToTouchedRoles()
	{
		RoleController player = Role(1, ROLE_PLAYER, Vector3.zero);
		RoleController enemy = Role(2, ROLE_ENEMY, new Vector3(1, 0, 0));
		// The player's weapon trigger touches the enemy once before any check, and no exit
		// follows.
		RoleBuilder.Touch(player, enemy.gameObject);
		player.Attack1DamageCheck();
		Assert.Equal("damage1", Playing(enemy));
		player.Attack2DamageCheck();
		Assert.Equal("damage2", Playing(enemy));
		// Hit is the fourth name that Fight.Role passes to SetSound.
		Assert.Equal(new List<string> { "hit", "sound2", "hit" }, Sounds);
		Engine.Frame();
		// After one frame the camera is shaken off the origin; after ten more, which makes 11
		// frames of 1/30 s, it is expected back at zero.
		Assert.False(mCamera.position == Vector3.zero);
		RoleBuilder.Frames(10);
		Near(Vector3.zero, mCamera.position);
		player.Attack3DamageCheck();
		Assert.Equal(CMD_BEATTACKFLY, enemy.GetState());
		// Clears the enemy's CMD_BEATTACKFLY (33) state before the fourth check, which expects
		// damage3.
		enemy.SetCommandNone();
		player.Attack4DamageCheck();
		Assert.Equal("damage3", Playing(enemy));
	}

	[Fact]
	public void HitReactionsPlayAndEnd()
	{
		RoleController player = Role(1, ROLE_PLAYER, Vector3.zero);
		player.SendCommand(CMD_BEATTACK);
		Assert.Equal("damage1", Playing(player));
		player.BeAttackToStand();
		player.SendCommand(CMD_BEATTACKBACK);
		Assert.Equal("damage2", Playing(player));
		player.BeAttackBackToStand();
		Assert.Equal(-1, player.GetState());
		player.SendCommand(CMD_BEATTACKFLY);
		player.BeAttackFlyToStandUp();
		Assert.Equal("standup", Playing(player));
		player.StandUpComplete();
		Assert.Equal("stand", Playing(player));
		// Each of the three reactions adds one hit sound.
		Assert.Equal(new List<string> { "hit", "hit", "hit" }, Sounds);
	}

	[Fact]
	public void ZeroHitPointsDieOnTheNextFrame()
	{
		Role(1, ROLE_PLAYER, Vector3.zero);
		RoleController enemy = Role(2, ROLE_ENEMY, new Vector3(5, 0, 0));
		enemy.SetHp(0);
		// Hit points set to 0 take effect on the next Engine.Frame, which is expected to play die
		// and remove the NavMeshAgent.
		Engine.Frame();
		Assert.Equal("die", Playing(enemy));
		Assert.Equal(CMD_ROLE_DIE, enemy.GetState());
		Assert.Null(enemy.GetComponent<NavMeshAgent>());
		RoleBuilder.Event(enemy, "die", "DieComplete");
		// Null is expected because RoleManager holds no enemy or boss after DieComplete.
		Assert.Null(RoleManager.Instance.GetNeastEnemy());
	}

	[Fact]
	public void SkillsPlayAndForcedSkillsCallBack()
	{
		RoleController player = Role(1, ROLE_PLAYER, Vector3.zero);
		int called = 0;
		// The second callback counts calls; ForcePlaySkill is expected to call it once and set
		// CMD_SKILL (20), even after SetCommandStop.
		player.SetAttackCallBack(null, () => called++);
		player.SendCommand(CMD_SKILL, 1);
		Assert.Equal("skill", Playing(player));
		player.SkillComplete();
		Assert.Equal("stand", Playing(player));
		player.SetCommandStop();
		player.ForcePlaySkill();
		Assert.Equal(new[] { CMD_SKILL, 1 }, new[] { player.GetState(), called });
	}

	[Fact]
	public void StopResetPauseAndResume()
	{
		RoleController enemy = Role(2, ROLE_ENEMY, Vector3.zero);
		NavMeshAgent agent = enemy.GetComponent<NavMeshAgent>();
		enemy.SetCommandStop();
		// While stopped, attack, move and skill commands are expected to leave state CMD_STOP (3)
		// and the stand clip; CMD_NONE ends the stop.
		enemy.SendCommand(303);
		enemy.SendCommand(CMD_MOVE, new Vector3(1, 0, 0));
		enemy.SendCommand(CMD_SKILL, 0);
		Assert.Equal(CMD_STOP, enemy.GetState());
		Assert.Equal("stand", Playing(enemy));
		enemy.SendCommand(CMD_NONE);
		enemy.SendCommand(CMD_MOVE, new Vector3(1, 0, 0));
		Assert.Equal("run", Playing(enemy));
		agent.speed = 4;
		// Pause is expected to zero the agent's speed, and resume to restore the 4 set before it.
		enemy.SetCommandPause();
		Assert.Equal(0f, agent.speed);
		enemy.SetCommandResume();
		Assert.Equal(4f, agent.speed);
		enemy.SetNaveMeshDisable();
		Assert.True(agent.isStopped);
		enemy.SetState(CMD_SKILL);
		Assert.Equal(CMD_SKILL, enemy.GetState());
	}

	[Fact]
	public void LooksChangeTheMaterialEffectAndClipSpeeds()
	{
		RoleController mon = Role(4, ROLE_NPCMON, Vector3.zero);
		Material mat = mon.GetComponentInChildren<SkinnedMeshRenderer>().material;
		mon.SetHSV(0.5f, 0.6f, 0.7f);
		Assert.Equal(new[] { 0.5f, 0.6f, 0.7f }, new[] { mat.GetFloat("_H"), mat.GetFloat("_S"), mat.GetFloat("_V") });
		mon.ShowHightLight();
		Assert.Equal(1f, mat.GetFloat("_Factor"));
		// Seven frames, about 0.23 s, bring _Factor back to 0.4, the value it had at setup.
		RoleBuilder.Frames(7);
		Assert.Equal(0.4f, mat.GetFloat("_Factor"));
		mon.ShowWuqiEffect(false);
		Assert.False(mon.mWuqi[0].FindChild("Effect").gameObject.activeSelf);
		mon.SetSuperSpeed(true);
		// For ROLE_NPCMON the run clip is expected at speed 1.2 with super speed and at 0.9
		// without it.
		Assert.Equal(1.2f, mon.GetComponent<Animation>()["run"].speed);
		mon.SetSuperSpeed(false);
		Assert.Equal(0.9f, mon.GetComponent<Animation>()["run"].speed);
	}

	[Fact]
	public void FootstepsPlayTheSoundAndPoolTheDust()
	{
		RoleController player = Role(1, ROLE_PLAYER, Vector3.zero);
		RoleController enemy = Role(2, ROLE_ENEMY, Vector3.zero);
		string path = "force/effect/yan";
		player.WalkSound();
		enemy.WalkSound();
		enemy.PlayBeAttackSound();
		// Two WalkSound calls are expected to give one footstep, followed by hit from
		// PlayBeAttackSound.
		Assert.Equal(new List<string> { "footstep", "hit" }, Sounds);
		Assert.False(ObjectPool.Instance.InPool(path));
		RoleBuilder.Frames(151);
		// After 151 frames, about 5 s, an object under that path is expected in the pool; the next
		// WalkSound takes it out again.
		Assert.True(ObjectPool.Instance.InPool(path));
		player.WalkSound();
		Assert.False(ObjectPool.Instance.InPool(path));
		RoleBuilder.Frames(151);
		GameObject dust = ObjectPool.Instance.GetPool(path);
		Assert.Equal(new object[] { path, true }, new object[] { dust.name, dust.activeSelf });
		// Only one object was pooled, so the second GetPool finds the list empty and returns null.
		Assert.Null(ObjectPool.Instance.GetPool(path));
		// IResManager caches by path alone, so a different bundle name still returns the first
		// object.
		Assert.Same(IResManager.Instance.GetRes(path, "a"), IResManager.Instance.GetRes(path, "b"));
	}

	[Fact]
	public void ShowTimeLiftsDropsAndShakes()
	{
		RoleController enemy = Role(2, ROLE_ENEMY, new Vector3(1, 0, 0));
		NavMeshAgent agent = enemy.GetComponent<NavMeshAgent>();
		enemy.ShowTime();
		// ShowTime lifts the enemy 2 units up and disables its agent; after 7 frames it is back at
		// y = 0, the agent is enabled and the camera is off the origin.
		Near(new Vector3(1, 2, 0), enemy.transform.position);
		Assert.False(agent.enabled);
		RoleBuilder.Frames(7);
		Near(new Vector3(1, 0, 0), enemy.transform.position);
		Assert.True(agent.enabled);
		Assert.False(mCamera.position == Vector3.zero);
	}

	[Fact]
	public void PausedOrOverFramesNeitherMoveNorKill()
	{
		RoleController player = Role(1, ROLE_PLAYER, Vector3.zero);
		player.SendCommand(CMD_MOVE, new Vector3(1, 0, 0));
		player.SetHp(0);
		// IHelp's flags are static and outlive NewScene, so finally resets them even if a frame
		// throws.
		try
		{
			IHelp.SetGamePause(true);
			Engine.Frame();
			IHelp.SetGamePause(false);
			IHelp.SetFightOver(true);
			Engine.Frame();
		}
		finally
		{
			IHelp.SetGamePause(false);
			IHelp.SetFightOver(false);
		}
		// Neither the paused frame nor the fight-over frame moves the player or kills it at 0 hit
		// points, so it still plays run.
		Near(Vector3.zero, player.transform.position);
		Assert.Equal("run", Playing(player));
	}

	[Fact]
	public void TriggerReportsRolesAndNpcsById()
	{
		SkillMessageReceiver receiver = new GameObject("trigger").AddComponent<SkillMessageReceiver>();
		List<int> entered = new List<int>();
		List<int> left = new List<int>();
		receiver.SetCallBack(entered.Add, left.Add);
		string[,] others = { { "role_12", "role" }, { "npc_7_b", "npc" }, { "wall_3", "Untagged" }, { "boss", "role" } };
		for (int i = 0; i < others.GetLength(0); i++)
		{
			GameObject other = new GameObject(others[i, 0]);
			other.tag = others[i, 1];
			receiver.gameObject.SendMessage("OnTriggerEnter", other.AddComponent<Collider>());
			receiver.gameObject.SendMessage("OnTriggerExit", other.GetComponent<Collider>());
		}
		// Four objects enter and leave, and three ids are expected, each reported again on
		// leaving.
		Assert.Equal(new List<int> { 12, 7, -1 }, entered);
		Assert.Equal(entered, left);
		// Destroy acts at once in this stub and sends OnDestroy to the receiver, after which
		// mTriggerEnter is expected to be null.
		Object.Destroy(receiver.gameObject);
		Assert.Null(receiver.mTriggerEnter);
	}
}
