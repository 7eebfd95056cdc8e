/*
 * Command, state and role type values. mState is set under the CMD_ names and read under the
 * ROLE_ names, so each ROLE_ATTACK and ROLE_SKILL equals its CMD_ twin; -1 means none or idle, and
 * 303 is the attack command that RoleController reads as a literal.
 */
public class TankConst
{
	public const int CMD_NONE = -1;
	public const int CMD_MOVE = 1;
	public const int CMD_MOVESTOP = 2;
	public const int CMD_STOP = 3;
	public const int CMD_ATTACK1 = 11;
	public const int CMD_ATTACK2 = 12;
	public const int CMD_ATTACK3 = 13;
	public const int CMD_ATTACK4 = 14;
	public const int CMD_SKILL = 20;
	public const int CMD_BEATTACK = 31;
	public const int CMD_BEATTACKBACK = 32;
	public const int CMD_BEATTACKFLY = 33;
	public const int CMD_STANDUP = 34;
	public const int CMD_ROLE_DIE = 40;

	public const int ROLE_ATTACK1 = CMD_ATTACK1;
	public const int ROLE_ATTACK2 = CMD_ATTACK2;
	public const int ROLE_ATTACK3 = CMD_ATTACK3;
	public const int ROLE_ATTACK4 = CMD_ATTACK4;
	public const int ROLE_SKILL = CMD_SKILL;

	public const int ROLE_PLAYER = 0;
	public const int ROLE_ENEMY = 1;
	public const int ROLE_BOSS = 2;
	public const int ROLE_NPC = 3;
	public const int ROLE_NPCMON = 4;
}
